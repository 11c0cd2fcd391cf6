/*
 * Same as BitShiftDown, except that the shift count passed to DotNETRoutines.Math.BitShift is
 * forced positive.
 */
using System;
using RALDAREN;
using DotNETRoutines;

namespace NumberFormats {
  [DisplayInfo("Up")]
  public class BitShiftUp: BitShiftBase {
    /// <summary>
    /// Both 3 and -3 become 3; Math.Abs throws OverflowException for short.MinValue.
    /// </summary>
    public BitShiftUp(short Resolution,short ShiftBits) : base(Resolution,System.Convert.ToInt16(System.Math.Abs(ShiftBits))) {
    }

    public override double Convert(double Value) {
      return System.Convert.ToDouble(DotNETRoutines.Math.BitShift(System.Convert.ToUInt32(Value),mBR,mBShift));
    }

    public override double[] Convert(double[] Data) {
      return DotNETRoutines.Math.BitShift(Data,mBR,mBShift);
    }
  }
}
