/*
 * Base for the bit-processing converters: it derives mBR, mA and mMask from the resolution and
 * routes both ConvertHex forms through the subclass's Convert.
 */
using System;

namespace NumberFormats {
  public abstract class BitProcessBase: ConversionBase {
    [CLSCompliant(false)]
    protected ushort mBR;
        
    protected double mA;

    protected long mMask;

    public BitProcessBase(short Resolution) {
      SetResolution(Resolution);
    }

    public override string ConvertHex(double Value) {
      return Convert(Value)+"";
    }

    public override double ConvertHex(string Value) {
      return Convert(System.Convert.ToDouble(System.Convert.ToInt64(Value,16)));
    }

    /// <summary>
    /// ToUInt16 throws OverflowException for a negative resolution; for 8 the values are mBR 8, mA
    /// 128 and mMask 255.
    /// </summary>
    private void SetResolution(short Resolution) {
      mBR = System.Convert.ToUInt16(Resolution);
      mA = Math.Pow(2,System.Convert.ToDouble(mBR)-1);
      mMask = System.Convert.ToInt64(Math.Pow(2,System.Convert.ToDouble(mBR))-1);
    }
  }
}
