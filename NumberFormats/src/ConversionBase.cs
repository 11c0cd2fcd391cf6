/*
 * Implements the array and header overloads of both interfaces on top of three abstract
 * single-value members, so a subclass only supplies Convert(double) and the two ConvertHex forms.
 * Each array overload applies its single-value counterpart to the input in order. For empty input
 * it returns a new zero-length array. A null array throws NullReferenceException on Data.Length.
 */
using System;

namespace NumberFormats {
  public abstract class ConversionBase: INumberConversion, IHexConversion {
    #region   INumberConversion implementation

    public abstract double Convert(double Value);

    public abstract double ConvertHex(string Value);

    public abstract string ConvertHex(double Value);

    /// <summary>
    /// Virtual so that subclasses such as BitFlip can hand the whole array to a library routine in
    /// one call.
    /// </summary>
    public virtual double[] Convert(double[] Data) {
      if (Data.Length > 0) {
        double[] tmp = new Double[Data.Length];
        for(int i=0;i<=Data.Length-1;i++) {
          tmp[i] = Convert(Data[i]);
        }
        return tmp;
      }
      return (double[])Array.CreateInstance(typeof(double),0);
    }
    
    public double[] ConvertHex (string[] Data) {
      if (Data.Length > 0) {
        double[] tmp= new double[Data.Length];
        for(int i=0;i<=tmp.Length-1;i++) {
          tmp[i] = ConvertHex(Data[i]);
        }
        return tmp;
      }
      return (double[])Array.CreateInstance(typeof(double),0);
    }

    /// <summary>
    /// Replace removes every occurrence of Header, not just a prefix: "0x1F" with "0x" gives "1F".
    /// An empty Header makes Replace throw ArgumentException.
    /// </summary>
    public double ConvertHex(string Value,string Header) {
      return ConvertHex(Value.Replace(Header,""));
    }

    public double[] ConvertHex(string[] Data,string Header) {
      if (Data.Length > 0) {
	double[] tmp = new double[Data.Length];
	for(int i=0;i<=tmp.Length-1;i++) {
	  tmp[i] = ConvertHex(Data[i],Header);
	}
	return tmp;
      }
      return (double[])Array.CreateInstance(typeof(double),0);
    }

    public string[] ConvertHex(double[] Data) {
      if (Data.Length > 0) {
        string[] tmp = new string[Data.Length];
        for(int i=0;i<=tmp.Length-1;i++) {
          tmp[i] = ConvertHex(Data[i]);
        }
        return tmp;
      }
      return (string[])Array.CreateInstance(typeof(string),0);
    }

    /// <summary>
    /// The header is prepended to the subclass's text; with HexConversion, 255 and "0x" give
    /// "0xff".
    /// </summary>
    public string ConvertHex(double Value,string Header) {
      return Header+ConvertHex(Value);
    }

    public string[] ConvertHex(double[] Data,string Header) {
      if (Data.Length > 0) {
        string[] tmp = new string[Data.Length];
        for(int i=0;i<=tmp.Length-1;i++) {
          tmp[i] = ConvertHex(Data[i],Header);
        }
        return tmp;
      }
      return (string[])Array.CreateInstance(typeof(string),0);
    }
    #endregion
  }
}
