/*
 * Holds one frequency band's settings for FFT analysis as editable strings and enums, and raises
 * PropertyChanged when a setter actually changes a value. A static constructor builds parallel
 * arrays of enum values and their display strings from the two nested formatters. CalcString and
 * MethodString use these arrays to translate between display text and enum values by shared index.
 * Frequency and Power read back empty unless the locate method or calculation makes them apply,
 * but the stored text is kept and still cloned and written. Settings round-trip through XML
 * attributes using enum names, not display strings.
 */
using System;
using System.Xml;
using RALDAREN.Scripting.Expression;

namespace RALDAREN.Signal.Analysis.FFT
{
	public class FrequencyBand : ICloneable, IXmlLoadable, IXmlWriteable
	{
		/// <summary>
		/// Both loops fill arrays in Enum.GetValues order, so index i in a strings array names the
		/// value at index i in the matching value array; for example _method_strings[2] is "Next
		/// Max. Power" for NextMaxPower.
		/// </summary>
		static FrequencyBand()
		{
			IFormatProvider ifp = new LocateMethodFormatter();
			_method_array = (LocateMethod[])Enum.GetValues(typeof(LocateMethod));
			_method_strings = new string[_method_array.Length];
			for (int i = 0; i < _method_array.Length; i++)
			{
				_method_strings[i] = String.Format(ifp, "{0}", _method_array[i]);
			}
			ifp = new CalculationFormatter();
			_calc_array = (Calculation[])Enum.GetValues(typeof(Calculation));
			_calc_strings = new string[_calc_array.Length];
			for (int i = 0; i < _calc_array.Length; i++)
			{
				_calc_strings[i] = String.Format(ifp, "{0}", _calc_array[i]);
			}
		}

		public enum LocateMethod
		{
			Frequency,
			MaxPower,
			NextMaxPower
		}

		public enum Calculation
		{
			Reference,
			Harmonic,
			SpurExclude,
			SpurInclude,
			Noise,
			Remove,
			Custom
		}

		public enum Units
		{
			Bins,
			MHz
		}

		/// <summary>
		/// String.Format asks GetFormat for an ICustomFormatter and then calls Format;
		/// LocateMethod.Frequency has no case of its own and comes out as its enum name.
		/// </summary>
		public class LocateMethodFormatter : ICustomFormatter, System.IFormatProvider
		{
			public string Format(string format, object arg,
					IFormatProvider formatProvider)
			{
				if (arg == null) throw new ArgumentNullException("arg");
				try
				{
					LocateMethod lm = (LocateMethod)arg;
					switch (lm)
					{
						case LocateMethod.MaxPower:
							return "Max. Power";
						case LocateMethod.NextMaxPower:
							return "Next Max. Power";
						default:
							return lm.ToString();
					}
				}

				catch (InvalidCastException)
				{
					// An argument that is not a LocateMethod fails the cast and is reported as an
					// argument error instead.
					throw new ArgumentException("Object to format must be a " +
						"FrequencyBand.LocateMethod enumeration.", "arg");
				}
			}

			public object GetFormat(Type formatType)
			{
				if (formatType.Equals(typeof(ICustomFormatter)))
					return this;
				return null;
			}
		}

		/// <summary>
		/// Gives each calculation its display text; the two spur values gain a comma, so
		/// SpurInclude becomes "Spur, Include".
		/// </summary>
		public class CalculationFormatter : ICustomFormatter, System.IFormatProvider
		{
			public string Format(string format, object arg,
					IFormatProvider formatProvider)
			{
				if (arg == null) throw new ArgumentNullException("arg");
				try
				{
					Calculation calc = (Calculation)arg;
					switch (calc)
					{
						case Calculation.Custom:
							return "Custom";
						case Calculation.Harmonic:
							return "Harmonic";
						case Calculation.Noise:
							return "Noise";
						case Calculation.Reference:
							return "Reference";
						case Calculation.Remove:
							return "Remove";
						case Calculation.SpurExclude:
							return "Spur, Exclude";
						case Calculation.SpurInclude:
							return "Spur, Include";
						default:
							// Reached only for numeric values outside the declared members, which
							// Enum.ToString formats as their number.
							return calc.ToString();
					}
				}

				catch (InvalidCastException)
				{
					throw new ArgumentException("Object to format must be a " + 
					"FrequencyBand.Calculation enumeration.", "arg");
				}
			}

			public object GetFormat(Type formatType)
			{
				if (formatType.Equals(typeof(ICustomFormatter)))
					return this;
				return null;
			}
		}

		private static LocateMethod[] _method_array;
		private static string[] _method_strings;
		private static Calculation[] _calc_array;
		private static string[] _calc_strings;

		/// <summary>
		/// Defaults are a placeholder name, frequency "1", a one-bin single side band, the
		/// spur-exclude calculation and location by frequency.
		/// </summary>
		public FrequencyBand() : this("(freq band)", "", "1", "1", Units.Bins, Calculation.SpurExclude, 
							  "", LocateMethod.Frequency, "")
		{
		}

		public FrequencyBand(string name, string symbol, string frequency, string single_side_band, Units ssb_units,
			Calculation calc, string power, LocateMethod method, string variable)
		{
			_name = name;
			_symbol = symbol;
			_freq = frequency;
			_ssb = single_side_band;
			_ssb_units = ssb_units;
			_calc = calc;
			_power = power;
			_locate_method = method;
			// A name the variable check rejects becomes empty instead of failing construction.
			if (ExpressionEvaluator.CheckVariableName(variable))
				_variable = variable;
			else
				_variable = "";
			// New bands start visible in both the result and the plot.
			_show_result = true;
			_show_plot = true;
		}

		private string _name;
		private string _symbol;
		private string _freq;
		private string _ssb;
		private string _power;
		private string _variable;
		private Units _ssb_units;
		private LocateMethod _locate_method;
		private Calculation _calc;
		private BinGroup _bg;
		private bool _show_result;
		private bool _show_plot;

		public event EventHandler PropertyChanged;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					_name = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public string Symbol
		{
			get
			{
				return _symbol;
			}
			set
			{
				if (_symbol != value)
				{
					_symbol = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public string Frequency
		{
			get
			{
				// Hidden when the peak is found by a power search; _freq itself is untouched and
				// comes back once Method is set to Frequency again.
				if (_locate_method != LocateMethod.Frequency) return String.Empty;
				return _freq;
			}
			set
			{
				if (_freq != value)
				{
					_freq = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public string SingleSideBand
		{
			get
			{
				return _ssb;
			}
			set
			{
				if (_ssb != value)
				{
					_ssb = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public Units SingleSideBandUnits
		{
			get
			{
				return _ssb_units;
			}
			set
			{
				if (_ssb_units != value)
				{
					_ssb_units = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public string CalcString
		{
			get
			{
				return _calc_strings[Array.IndexOf(_calc_array, _calc)];
			}
			set
			{
				// Text that matches no display string is ignored; a match goes through Calc, so
				// PropertyChanged fires only on a real change.
				int index = Array.IndexOf(_calc_strings, value);
				if (index > -1) Calc = _calc_array[index];
			}
		}

		public Calculation Calc
		{
			get
			{
				return _calc;
			}
			set
			{
				if (_calc != value)
				{
					_calc = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public string Power
		{
			get
			{
				// Only a Custom calculation exposes the power text; _power is still kept for the
				// other calculations.
				if (_calc != Calculation.Custom) return String.Empty;
				return _power;
			}
			set
			{
				if (_power != value)
				{
					_power = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public LocateMethod Method
		{
			get
			{
				return _locate_method;
			}
			set
			{
				if (_locate_method != value)
				{
					_locate_method = value;
					OnPropertyChanged(new EventArgs());
				}
			}
		}

		public string MethodString
		{
			get
			{
				return _method_strings[Array.IndexOf(_method_array, _locate_method)];
			}
			set
			{
				int index = Array.IndexOf(_method_strings, value);
				// For example "Next Max. Power" is found at index 2 and sets Method to
				// NextMaxPower.
				if (index > -1) Method = _method_array[index];
			}
		}

		public string Variable
		{
			get
			{
				return _variable;
			}
			set
			{
				if (_variable != value)
				{
					// The empty string clears the variable without a name check; any other name
					// the check rejects leaves the old value and raises no event.
					if (value.Equals(""))
					{
						_variable = value;
						OnPropertyChanged(new EventArgs());
					}
					else if (ExpressionEvaluator.CheckVariableName(value))
					{
						_variable = value;
						OnPropertyChanged(new EventArgs());
					}
				}
			}
		}

		public BinGroup Bins
		{
			get
			{
				return _bg;
			}
			set
			{
				// Set without raising PropertyChanged, as are ShowResult and ShowPlot.
				_bg = value;
			}
		}

		public bool ShowResult
		{
			get
			{
				// An empty name hides the band whatever the stored flag; with _show_result true
				// and _name "" this returns false.
				return _show_result & (_name != "");
			}
			set
			{
				_show_result = value;
			}
		}

		public bool ShowPlot
		{
			get
			{
				return _show_plot & (_name != "");
			}
			set
			{
				_show_plot = value;
			}
		}

		protected virtual void OnPropertyChanged(EventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		#region ICloneable Members

		public object Clone()
		{
			// The constructor resets both show flags to true, so the initializer copies them and
			// the bin group from this band afterwards.
			return new FrequencyBand(_name, _symbol, _freq, _ssb, _ssb_units, _calc, _power, _locate_method, _variable) 
			{
				_bg = _bg, _show_plot = _show_plot, _show_result = _show_result
			};
		}

		#endregion

		#region IXmlLoadable Members

		public bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			try
			{
				// GetAttribute gives an empty string for an absent attribute, so missing text
				// fields load as empty.
				_name = node.GetAttribute("name");
				_symbol = node.GetAttribute("symbol");
				_freq = node.GetAttribute("freq");
				_ssb = node.GetAttribute("ssb");
				string str = node.GetAttribute("ssb_units");
				// An unparsable units name throws into the outer catch, which returns false with
				// the earlier fields already replaced.
				if (str != String.Empty) _ssb_units = (Units)Enum.Parse(typeof(Units), str);

#pragma warning disable 168
				str = node.GetAttribute("calc");
				if (str != String.Empty)
				{
					try
					{
						_calc = (Calculation)Enum.Parse(typeof(Calculation), str);
					}
					catch (Exception exc)
					{
					}
				}

				_power = node.GetAttribute("power");
				str = node.GetAttribute("locate");
				if (str != String.Empty)
				{
					try
					{
						_locate_method = (LocateMethod)Enum.Parse(typeof(LocateMethod), str);
					}
					catch (Exception exc)
					{
					}
				}
#pragma warning restore 168

				_variable = node.GetAttribute("var");
				// Applies the same variable name check as the constructor.
				if (!ExpressionEvaluator.CheckVariableName(_variable))
					_variable = "";
				return true;
			}
			catch
			{
				return false;
			}
		}

		#endregion

		#region IXmlWriteable Members

		/// <summary>
		/// Enums are written by name, the form Enum.Parse in FromXmlNode reads back; the show flags
		/// and the bin group are not written.
		/// </summary>
		public bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			node.SetAttribute("name", _name);
			node.SetAttribute("symbol", _symbol);
			node.SetAttribute("freq", _freq);
			node.SetAttribute("ssb", _ssb);
			node.SetAttribute("ssb_units", _ssb_units.ToString());
			node.SetAttribute("calc", _calc.ToString());
			node.SetAttribute("power", _power.ToString());
			node.SetAttribute("locate", _locate_method.ToString());
			node.SetAttribute("var", _variable);
			return true;
		}

		#endregion
	}
}
