/*
 * Offset binary: the signed value plus mA, so at resolution 8 the range -128..127 maps onto
 * 0..255. A TwosComplement target gets a direct shortcut.
 */
using System;
using RALDAREN;

namespace NumberFormats {
  [DisplayInfo("Unsigned Offset")]
  public class UnsignedOffset: FormatBase {
    #region CONSTRUCTORS
    
    public UnsignedOffset(short Resolution) : base(Resolution) {
    }
    
    public UnsignedOffset(short Resolution,FormatBase FormatConv): base(Resolution,FormatConv) {
    }
    
    public UnsignedOffset(short Resolution,System.Type FormatType): base(Resolution,FormatType) {
    }
    
    #endregion
        
    #region CONVERTERS
    
    protected override double FromSigned(double Value) {
      return Value+mA;
    }

    protected override double ToSigned(double Value) {
      return Value-mA;
    }

    /// <summary>
    /// Flips the top bit: at resolution 4, 5 becomes 13, the same result as ToSigned followed by
    /// TwosComplement.FromSigned.
    /// </summary>
    private double ToTwosComplement(double Value) {
      return System.Convert.ToInt64(Value)^System.Convert.ToInt64(mA);
    }

    protected override DlgFormat GetFormatDelegate(System.Type FormatType) {
      if (FormatType == typeof(TwosComplement)) {
	return new DlgFormat(ToTwosComplement);
      }
      return base.GetFormatDelegate(FormatType);
    }

    #endregion
  }
}
