/*
 * Maps the SI prefix and unit enums to names, symbols and powers of ten, and formats or parses
 * numbers with those prefixes. Each enum member name holds the symbol before its first underscore
 * and the name after it, so m_milli gives symbol m and name milli, while none gives an empty
 * symbol. The static constructor builds three parallel arrays in ascending prefix order. The
 * nested PrefixFormatProvider searches these arrays by symbol and walks them by magnitude.
 * Formatting divides a value by the chosen power of ten, and unformatting parses the number and
 * multiplies it back.
 */
using System;
using System.Collections.Generic;
using RALDAREN;
using RALDAREN.Strings;

namespace RALDAREN.Math
{
  public sealed class SI
  {
	
    /// <summary>
    /// The three arrays are indexed alike: entry i in each describes the same prefix, so an index
    /// found in one array is used to read the others.
    /// </summary>
    private static SI.Prefixes[] _prefix_enums = null;
    private static string[]      _prefix_symbols = null;
    private static double[]      _prefix_values = null;
		
    static SI()
    {
      _prefix_enums = (SI.Prefixes[])Enum.GetValues(typeof(SI.Prefixes));

      // Sorting orders the members by numeric value, so index 0 is yocto and the last index is
      // yotta; the downward walk in Format relies on this order.
      Array.Sort<SI.Prefixes>(_prefix_enums);

      _prefix_symbols = new string[_prefix_enums.Length];
      _prefix_values = new double[_prefix_enums.Length];

      for(int i = 0; i <= _prefix_enums.Length - 1; i++) {
        // The member none has no underscore, so its symbol is an empty string, and Format and
        // Unformat find its entry by looking up that empty string.
        _prefix_symbols[i] = _GetSymbol(_prefix_enums[i].ToString());
        _prefix_values[i] = GetPrefixValue(_prefix_enums[i]);
      }
    }
	
    public static string GetPrefixName(SI.Prefixes value)
    {
      return _GetName(value.ToString());
    }
	
    public static string GetPrefixSymbol(SI.Prefixes value)
    {
      return _GetSymbol(value.ToString());
    }
	
    public static string[] GetPrefixSymbols(SI.Prefixes value)
    {
      return _prefix_symbols;
    }
	
    public static string[] GetPrefixSymbols(SI.Prefixes min, SI.Prefixes max)
    {
      // Both bounds are converted to positions in the sorted enum array, and those positions
      // select the matching span of the symbol array.
      return (string[])ArrayMethods.SubSet(
        _prefix_symbols,
        Array.IndexOf(_prefix_enums, min),
        Array.IndexOf(_prefix_enums, max));
    }
	
    public static double GetPrefixValue(SI.Prefixes value)
    {
      // The enum's underlying value is the exponent: k_kilo is 3, giving 10^3 = 1000, and none
      // gives 1.
      return System.Math.Pow(10.0, Convert.ToDouble(value));
    }
	
    public static double[] GetPrefixValues()
    {
      return _prefix_values;
    }
	
    public static double[] GetPrefixValues(SI.Prefixes min, SI.Prefixes max)
    {
      return (double[])ArrayMethods.SubSet(
        _prefix_values,
        Array.IndexOf(_prefix_enums, min),
        Array.IndexOf(_prefix_enums, max));
    }

    public static string GetUnitName(SI.Units value)
    {
      return _GetName(value.ToString());
    }
	
    public static string GetUnitSymbol(SI.Units value)
    {
      return _GetSymbol(value.ToString());
    }


    /// <summary>
    /// Drops the symbol and the first underscore and turns any further underscores into spaces; a
    /// value without an underscore, such as none, is returned whole.
    /// </summary>
    private static string _GetName(string value)
    {
      int pos = value.IndexOf("_");

      if(pos > -1)
        return value.Substring(pos+1).Replace("_", " ");
      else
        return value;
    }

    /// <summary>
    /// Returns the text before the first underscore, or an empty string when the value has no
    /// underscore.
    /// </summary>
    private static string _GetSymbol(string value)
    {
      int pos = value.IndexOf("_");

      if(pos > -1)
        return value.Substring(0, value.IndexOf("_"));
      else
        return "";
    }


    /// <summary>
    /// The underlying values are base-ten exponents read by GetPrefixValue; the text before each
    /// underscore is the symbol used in format strings.
    /// </summary>
    public enum Prefixes {
      y_yocto = -24,
      z_zepto = -21,
      a_atto  = -18,
      f_femto = -15,
      p_pico  = -12,
      n_nano  = -9,
      u_micro = -6,
      m_milli = -3,
      c_centi = -2,
      d_deci  = -1,
      none    =  0,
      da_deca =  1,
      h_hecto =  2,
      k_kilo  =  3,
      M_mega  =  6,
      G_giga  =  9,
      T_terra = 12,
      P_peta  = 15,
      E_exa   = 18,
      Z_zetta = 21,
      Y_yotta = 24
    }

    /// <summary>
    /// The underlying values only number the members in sequence; only the member names supply the
    /// symbols and names.
    /// </summary>
    public enum Units {
      none    = 0,
      A_ampere,
      F_farad,
      H_henry,
      Hz_hertz,
      m_meter,
      Ohm_ohm,
      s_second,
      V_volt,
      W_watt
    }

    /// <summary>
    /// GetFormat returns this object as an ICustomFormatter, so passing the provider to
    /// string.Format sends each item through Format; Unformat turns such text back into a double.
    /// </summary>
    public sealed class PrefixFormatProvider : System.ICustomFormatter, System.IFormatProvider, ICustomUnformatter
    {
      /// <summary>
      /// The Units setter keeps _unit_symbol in step with _units, so assign through Units rather
      /// than setting the field directly.
      /// </summary>
      SI.Units _units;
      string _unit_symbol;

      public PrefixFormatProvider()
        : this(SI.Units.none)
      {
      }
				
      public PrefixFormatProvider(SI.Units units)
      {
        this.Units = units;
      }
			
      public SI.Units Units
      {
        get {
          return _units;
        }

        set {
          _units = value;
          _unit_symbol = SI.GetUnitSymbol(_units);
        }
      }

      /// <summary>
      /// In fmt, the text after a lowercase s or an uppercase S names the prefix. With s only the
      /// scaled number is printed; with S a space, the prefix symbol and the unit symbol follow it.
      /// For example, 4700 with Units volt and fmt "0.0Sk" splits into the number format "0.0" and
      /// prefix k, is divided by 1000, and prints "4.7 kV". A lowercase s anywhere in fmt is found
      /// before S, and a null fmt returns arg.ToString().
      /// </summary>
      public string Format(string fmt, object arg, IFormatProvider formatProvider)
      {
        if(arg == null) {
          throw new ArgumentNullException("arg");
        }

        if(fmt != null) {
          int i = 0;
          bool show_unit = false;
          string fmt_prefix = "";
          string fmt_local = fmt.Trim();
          double val = Convert.ToDouble(arg);

          // figure out prefix
          int pos = fmt_local.IndexOf("s");

          if(pos > -1) {
            fmt_prefix = fmt_local.Substring(pos + 1);
            // Removes the marker and everything after it, leaving only the standard numeric format
            // string.
            fmt_local = fmt_local.Remove(pos, fmt_prefix.Length + 1);
            show_unit = false;
          }
          else {
            pos = fmt_local.IndexOf("S");
					
            if(pos > -1) {
              fmt_prefix = fmt_local.Substring(pos + 1);
              fmt_local = fmt_local.Remove(pos, fmt_prefix.Length + 1);
              show_unit = true;
            }
          }				

          // Walks down from the largest prefix. For example, 4700 stops at k and prints 4.7. The
          // loop ends at index 1, so a nonzero value reaching no larger prefix keeps i = 0.
          if(fmt_prefix == "*") {
            // Zero is not at least any prefix value, so the walk finds no prefix and zero is shown
            // with the empty symbol of none.
            if(val == 0.0) {
              i = Array.IndexOf(SI._prefix_symbols, "");
            }
            for(int j = SI._prefix_values.Length - 1; j >= 1; j--) {
              if(System.Math.Abs(val) >= SI._prefix_values[j]) {
                i = j;
                break;
              }
            }
          }
          else {
            // An unknown symbol gives -1, and the value is then printed unscaled and without a
            // unit.
            i = Array.IndexOf(SI._prefix_symbols, fmt_prefix);
          }

          if(i > -1) {
            return _ConvertTo(val, SI._prefix_values[i]).ToString(
              fmt_local,
              formatProvider) + (show_unit ? " " + SI._prefix_symbols[i] + _unit_symbol : "").ToString();
          }
          else {
            return val.ToString(fmt_local, formatProvider);
          }
        }

        return arg.ToString();
      }

      public object GetFormat(System.Type formatType)
      {                            
        // Returning null for any other type lets the caller fall back to its default formatting.
        if(formatType == typeof(System.ICustomFormatter))
          return this;
        else
          return null;
      }

      /// <summary>
      /// Splits text such as "4.7 kV" into a leading number and a suffix, replaces the number with
      /// S to build the format "SkV", and passes both parts to the two-argument Unformat. If the
      /// pattern does not match, the input string comes back unchanged.
      /// </summary>
      public object Unformat(string arg_fmt)
      {
        // The pattern accepts only an uppercase E as the exponent marker, and the match also takes
        // in trailing spaces, which is why the suffix loses its space.
        System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^\s*[-+]?\d+\.?\d*(E[-+]?\d+)?\s*");
        System.Text.RegularExpressions.MatchCollection matches = r.Matches(arg_fmt);

        if(matches.Count == 1) {
          return Unformat(r.Replace(arg_fmt, "S"), matches[0].Value.Trim());
        }

        return arg_fmt;
      }

      public object Unformat(string fmt, string arg)
      {
        if(arg == null) {
          throw new ArgumentNullException("arg");
        }

        if(fmt != null) {
          int i;
          string fmt_prefix = "";
          string fmt_local = fmt.Trim();
          // double.Parse reads the number with the current culture and throws on text it cannot
          // parse.
          double val = double.Parse(arg);

          // strip prefix
          int pos = fmt_local.IndexOf("s");

          if(pos > -1) {
            fmt_prefix = fmt_local.Substring(pos + 1);
            fmt_local = fmt_local.Remove(pos, fmt_prefix.Length + 1);
          }
          else {
            pos = fmt_local.IndexOf("S");

            if(pos > -1) {
              fmt_prefix = fmt_local.Substring(pos + 1);
              fmt_local = fmt_local.Remove(pos, fmt_prefix.Length + 1);
            }
          }

          // strip unit symbol
          pos = _unit_symbol.Length > 0 ? fmt_prefix.ToUpper().LastIndexOf(_unit_symbol.ToUpper()) : -1;

          if(pos > -1) {
            fmt_prefix = fmt_prefix.Substring(0, pos);
          }

          // In the "SkV" example the prefix k remains and 4.7 becomes 4700; an unknown prefix
          // returns the parsed number without scaling.
          i = Array.IndexOf(SI._prefix_symbols, fmt_prefix);

          if(i > -1) {
            return _ConvertFrom(val, SI._prefix_values[i]);
          }
          else {
            return val;
          }
        }
			
        // A null fmt returns arg itself, as a string rather than a number.
        return arg;
      }

      private static double _ConvertTo(double arg, double prefix_value)
      {
        return (arg / prefix_value);
      }

      private static double _ConvertFrom(double arg, double prefix_value)
      {
        return (arg * prefix_value);
      }
    }
  }
}
