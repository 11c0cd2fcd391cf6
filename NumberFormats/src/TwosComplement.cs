/*
 * Two's complement held as a non-negative n-bit pattern: FromSigned adds mA and then flips the top
 * bit, and ToSigned flips it back and then subtracts mA. An UnsignedOffset target gets a direct
 * shortcut.
 */
using System;
using RALDAREN;

namespace NumberFormats {
  [DisplayInfo("Two\'s Complement")]
  public class TwosComplement: FormatBase {
    #region CONSTRUCTORS
    
    public TwosComplement(short Resolution) : base(Resolution) {
    }
    
    public TwosComplement(short Resolution,FormatBase FormatConv): base(Resolution,FormatConv) {
    }
    
    public TwosComplement(short Resolution,System.Type FormatType): base(Resolution,FormatType) {
    }
    
    #endregion

    #region CONVERTERS

    protected override double FromSigned(double Value) {
      return System.Convert.ToInt64(Value+mA)^System.Convert.ToInt64(mA);
    }

    /// <summary>
    /// At resolution 4, 13 gives (13^8) - 8 = -3.
    /// </summary>
    protected override double ToSigned(double Value) {
      return (System.Convert.ToInt64(Value)^System.Convert.ToInt64(mA))-mA;
    }

    /// <summary>
    /// Flipping only the top bit gives the offset form: 13 becomes 5.
    /// </summary>
    private double ToUnsignedOffset(double Value) {
      return System.Convert.ToInt64(Value)^System.Convert.ToInt64(mA);
    }

    protected override DlgFormat GetFormatDelegate(System.Type FormatType) {
      if (FormatType == typeof(UnsignedOffset)) {
	return new DlgFormat(ToUnsignedOffset);
      }
      return base.GetFormatDelegate(FormatType);
    }

    #endregion
  }
}
