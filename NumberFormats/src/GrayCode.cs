/*
 * Gray code coding: FromSigned shifts the value to offset binary, flips the top bit into two's
 * complement and Gray-encodes it, and ToSigned reverses those steps. A TwosComplement target uses
 * the Gray decode alone.
 */
using System;
using RALDAREN;

namespace NumberFormats {
  [DisplayInfo("Gray Code")]
  public class GrayCode: FormatBase {
    #region CONSTRUCTORS
    
    public GrayCode(short Resolution) : base(Resolution) {}
    
    public GrayCode(short Resolution,FormatBase FormatConv): base(Resolution,FormatConv) {}
    
    public GrayCode(short Resolution,System.Type FormatType): base(Resolution,FormatType) {}
    
    #endregion

    #region CONVERTERS

    /// <summary>
    /// At resolution 4 (mA 8), -3 becomes 5, then 5^8 = 13, then 13^6 = 11.
    /// </summary>
    protected override double FromSigned(double Value) {
      return FromTwosComplement(System.Convert.ToInt64(Value+mA)^System.Convert.ToInt64(mA));
    }

    protected override double ToSigned(double Value) {
      return (System.Convert.ToInt64(ToTwosComplement(Value))^System.Convert.ToInt64(mA))-mA;
    }

    /// <summary>
    /// Computes x XOR floor(x/2); for example, 13 gives 11.
    /// </summary>
    private double FromTwosComplement(double Value) {
      return System.Convert.ToInt64(Value)^System.Convert.ToInt64(System.Math.Floor(Value/2));
    }

    /// <summary>
    /// XORs every successive halving of the input, so 11, 5, 2 and 1 fold to 13; zero or negative
    /// input returns 0.
    /// </summary>
    private double ToTwosComplement(double Value) {
      double tmp = 0;
      while(Value > 0) {
        tmp = System.Convert.ToInt64(tmp)^System.Convert.ToInt64(Value);
        Value = System.Math.Floor(Value/2);
      }
      return tmp;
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
