/*
 * Holds the resolution and a signed shift count for BitShiftUp and BitShiftDown; ConvertHex parses
 * hex input before Convert and returns Convert's result in its default string form.
 */
using System;

namespace NumberFormats {
  public abstract class BitShiftBase: ConversionBase {
    [CLSCompliant(false)]
    protected ushort mBR;

    protected short mBShift;

    public BitShiftBase(short Resolution,short ShiftBits) {
      mBR = System.Convert.ToUInt16(Resolution );
      mBShift = ShiftBits;
    }

    public override string ConvertHex(double Value) {
      return Convert(Value)+"";
    }

    public override double ConvertHex(string Value) {
      return Convert(System.Convert.ToDouble(System.Convert.ToInt64(Value,16)));
    }
  }
}
