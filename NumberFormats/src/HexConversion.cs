/*
 * Leaves values unchanged and maps them to and from base-16 text; ToString(long,16) gives
 * lowercase digits, and -1 becomes "ffffffffffffffff".
 */
using System;

namespace NumberFormats {
  public class HexConversion: ConversionBase {
    public override double Convert(double Value) {
      return Value;
    }
    
    public override string ConvertHex(double Value) {
      return System.Convert.ToString(System.Convert.ToInt64(Value),16);
    }
    
    public override double ConvertHex(string Value) {
      return System.Convert.ToDouble(System.Convert.ToInt64(Value,16));
    }
  }
}
