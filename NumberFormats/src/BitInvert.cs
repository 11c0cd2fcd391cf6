/*
 * Passes each value, or a whole array, with the inherited resolution mBR to
 * DotNETRoutines.Math.BitInvert.
 */
using System;
using RALDAREN;
using DotNETRoutines;

namespace NumberFormats {
  [DisplayInfo("Invert")]
  public class BitInvert: BitProcessBase {
    public BitInvert(short Resolution) : base(Resolution) {
    }

    public override double Convert(double Value) {
      return System.Convert.ToDouble(DotNETRoutines.Math.BitInvert(System.Convert.ToUInt32(Value),mBR));
    }

    /// <summary>
    /// The whole array goes to the library in one call, bypassing ConversionBase's per-element
    /// loop.
    /// </summary>
    public override double[] Convert(double[] Data) {
      return DotNETRoutines.Math.BitInvert(Data,mBR);
    }
  }
}
