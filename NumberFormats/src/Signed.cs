/*
 * Signed values are the shared intermediate, so ToSigned and FromSigned pass them through
 * unchanged. Direct shortcuts serve TwosComplement and UnsignedOffset targets, and other targets
 * fall back to FormatBase.
 */
using System;
using RALDAREN;

namespace NumberFormats {
  [DisplayInfo("Signed")]
  public class Signed: FormatBase {
    #region CONSTRUCTORS
    
    public Signed(short Resolution) : base(Resolution) {}
    
    public Signed(short Resolution,FormatBase FormatConv): base(Resolution,FormatConv) {}
    
    public Signed(short Resolution,System.Type FormatType): base(Resolution,FormatType) {}
    
    #endregion

    #region CONVERTERS

    protected override double FromSigned(double Value) {
      return Value;
    }

    protected override double ToSigned(double Value) {
      return Value;
    }

    /// <summary>
    /// At resolution 4 (mA 8), -3 gives 5, then 5^8 = 13.
    /// </summary>
    private double ToTwosComplement(double Value) {
      return System.Convert.ToInt64(Value+mA)^System.Convert.ToInt64(mA);
    }

    /// <summary>
    /// At resolution 4, the range -8..7 maps onto 0..15; for example, -3 becomes 5.
    /// </summary>
    private double ToUnsignedOffset(double Value) {
      return Value+mA;
    }

    protected override DlgFormat GetFormatDelegate(System.Type FormatType) {
      if (FormatType == typeof(TwosComplement)) {
	return new DlgFormat(ToTwosComplement);
      } else if (FormatType == typeof(UnsignedOffset)) {
	return new DlgFormat(ToUnsignedOffset);
      }
      return base.GetFormatDelegate(FormatType);
    }

    #endregion
  }
}
