/*
 * Declares value-to-value conversion and its hex-text counterparts, each as single and array
 * overloads; ConversionBase implements both interfaces.
 */
using System;
using RALDAREN;

namespace NumberFormats {
  public interface IHexConversion {

    double ConvertHex(string Value);

    double[] ConvertHex(string[] Data);

    /// <summary>
    /// ConversionBase strips the header before parsing and prepends it when formatting.
    /// </summary>
    double ConvertHex(string Value,string Header);

    double[] ConvertHex(string[] Data,string Header);
        
    string ConvertHex(double Value);

    string[] ConvertHex(double[] Data);

    string ConvertHex(double Value,string Header);

    string[] ConvertHex(double[] Data,string Header);
  } // IHexConversion

  public interface INumberConversion {

    double Convert(double Value);

    double[] Convert(double[] Data);

  } // INumberConversion
}
