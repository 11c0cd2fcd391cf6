/*
 * Passes each value, or a whole array, with the inherited resolution mBR to
 * DotNETRoutines.Math.BitReverse.
 */
using System;
using RALDAREN;
using DotNETRoutines;

namespace NumberFormats {
  [DisplayInfo("Flip")]
  public class BitFlip: BitProcessBase {
    public BitFlip(short Resolution) : base(Resolution) {
    }

    public override double Convert(double Value) {
      // ToUInt32 rounds to the nearest integer and throws OverflowException on negatives.
      return System.Convert.ToDouble(DotNETRoutines.Math.BitReverse(System.Convert.ToUInt32(Value),mBR));
    }

    public override double[] Convert(double[] Data) {
      return DotNETRoutines.Math.BitReverse(Data,mBR);
    }
  }
}
