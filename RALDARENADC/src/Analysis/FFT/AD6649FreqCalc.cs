using System;
using System.Collections.Generic;
using System.Xml;

using RALDAREN.Signal.Analysis;
using RALDAREN.Signal.Analysis.FFT;
using RALDAREN.Scripting;

namespace RALDAREN.ADC.Analysis.FFT
{
	/// <summary>
	/// Determines frequency bin locations in FFT analysis for the AD6649.
	/// </summary>
	public class AD6649FreqCalc : FrequencyBandCalculator
	{
		#region Members

		private int _nyquistZone;				//< Which nyquist zone
		private bool _isNcoEnabled;				//< Is the NCO enabled
		private double _ncoFrequency;			//< What is the NCO frequency

		#endregion
		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AD6649FreqCalc() :
			base("AD6649 Frequency Calculator", "AD6649FreqCalc", "Accounts for NCO and fs/4 shift in the FFT analysis.")
		{
			_nyquistZone = 1;
			_isNcoEnabled = false;
			_ncoFrequency = 61.44e6;
		}

		/// <summary>
		/// Element-based constructor.
		/// </summary>
		/// <param name="elem"></param>
		public AD6649FreqCalc(XmlElement elem) :
			base(elem)
		{
			_nyquistZone = 1;
			_isNcoEnabled = false;
			_ncoFrequency = 61.44e6;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Computes the actual frequency of the tone when the frequency in the
		/// spectrum is this.
		/// </summary>
		/// <param name="inputFrequency">The tone frequency same as presented by FFT Analysis</param>
		/// <param name="fs">Sample frequency in Hz</param>
		/// <param name="complex">True if the spectrum is complex</param>
		/// <returns>The actual frequency of the tone</returns>
		public override double AdjustFoundFrequency(double inputFrequency, double fs, bool complex)
		{
			// The system described here has an NCO on the existing signal and then a fs/4
			// rotation we need to take out. If there is no NCO, then there is just the fs/4
			double fs_avg = fs / 4;
			// NCO frequency folded into [0, fs). For example 61.44e6 with fs = 245.76e6 gives
			// Floor(0.25) = 0, so nco_pts stays 61.44e6. A negative NCO frequency also lands in
			// [0, fs) because Floor rounds down.
			double nco_pts = _ncoFrequency - System.Math.Floor(_ncoFrequency / fs) * fs;
			// The fs/4 rotation is removed first. The NCO term is then applied on top of it with
			// the opposite sign.
			double newFreq = inputFrequency - fs_avg;

			// When the folded NCO point is above fs/2 it is treated as the negative offset fs -
			// nco_pts. A point at exactly fs/2 takes the else branch.
			if (_isNcoEnabled)
			{
				// This NCO has an effect similar to but opposite to fs/4.
				if (nco_pts > fs / 2)
					newFreq -= fs - nco_pts;
				else
					newFreq += nco_pts;
			}

			// Compute Nyquist band properly.
			if (_nyquistZone % 2 == 1)
				newFreq = System.Math.Floor(_nyquistZone / 2d) * fs + newFreq;
			else
				newFreq = System.Math.Ceiling(_nyquistZone / 2d) * fs - newFreq;

			// Odd zones add whole multiples of fs, so zone 3 gives fs + newFreq. Even zones
			// mirror, so zone 2 gives fs - newFreq. With zone 0 this gives -newFreq, and negative
			// zones give other signs.
			return newFreq;
		}

		/// <summary>
		/// Returns up to two bands, the shifted tone and its mirror image. A band is kept only when
		/// it lands inside 0 to fs/2 in MHz.
		/// </summary>
		public override IEnumerable<FrequencyBand> ConfigureBand(FrequencyBand inputBand, double fs, bool complex)
		{
			List<FrequencyBand> list = new List<FrequencyBand>(2);
			double fs_mhz = fs / 1E6;			// sampling rate in MHz
			double fs_avg_mhz = fs_mhz / 4;
			// Same fold into [0, fs) as in AdjustFoundFrequency, but expressed in MHz because the
			// band frequencies here are in MHz.
			double nco_pt_mhz = (_ncoFrequency - System.Math.Floor(_ncoFrequency / fs) * fs) / 1E6; // NCO frequency in MHz
			// The band frequency string is parsed with the current culture, so it must be in MHz
			// and must be numeric.
			double top_Freq_mhz = Convert.ToDouble(inputBand.Frequency);

			// Calculate the alias frequency of the signal.
			double aliasFreq = adianalysis.AliasFrequency(1, top_Freq_mhz, fs_mhz);
			// The image starts at the negative alias. It then gets the same NCO and fs/4 shifts,
			// so it stays the mirror of the tone.
			double imageAlias = -aliasFreq;

			// The signs here are the reverse of those in AdjustFoundFrequency, because this maps
			// the real frequency onto the spectrum rather than back from it.
			if (_isNcoEnabled)
			{
				// The NCO has an effect similar to but opposite to the fs/4 term.
				if (nco_pt_mhz > fs_mhz / 2)
				{
					aliasFreq += fs_mhz - nco_pt_mhz;
					imageAlias += fs_mhz - nco_pt_mhz;
				}
				else
				{
					aliasFreq -= nco_pt_mhz;
					imageAlias -= nco_pt_mhz;
				}
			}

			// Account for the fs/4 shift.
			aliasFreq += fs_avg_mhz;
			imageAlias += fs_avg_mhz;

			if (adianalysis.IsFrequencyInBand(aliasFreq, 0, fs_mhz / 2) == 1)
				list.Add(new FrequencyBand(inputBand.Name, inputBand.Symbol, aliasFreq.ToString(),
					inputBand.SingleSideBand, inputBand.SingleSideBandUnits,
					inputBand.Calc, inputBand.Power,
					inputBand.Method, inputBand.Variable));
			// When the tone and the image coincide, only one band is added, so the same bin is not
			// counted twice.
			if (imageAlias != aliasFreq &&
				adianalysis.IsFrequencyInBand(imageAlias, 0, fs_mhz / 2) == 1)
				list.Add(new FrequencyBand(inputBand.Name + " (Image)", inputBand.Symbol + " (I)", imageAlias.ToString(),
					inputBand.SingleSideBand, inputBand.SingleSideBandUnits,
					inputBand.Calc, inputBand.Power,
					inputBand.Method, inputBand.Variable));

			return list;
		}

		/// <summary>
		/// Method to add a DC component -since the fs/4 shift ruins how AD91xx FC reports DC.
		/// </summary>
		public override FrequencyBandList PostConfigureBandList(FrequencyBandList input_list, double[] fft_data, double fs, bool complex)
		{
			// A new list is built so the caller's list is left unchanged. The DC band at index 0
			// is prepended to every result.
			FrequencyBandList output = new FrequencyBandList();

			// Copy over the list.
			output.AddRange(input_list);

			// Add DC.
			output.Insert(0, new FrequencyBand("DC Output", "", "0", "6",
				FrequencyBand.Units.Bins, FrequencyBand.Calculation.Remove, "",
				FrequencyBand.LocateMethod.Frequency, ""));

			return output;
		}

		/// <summary>
		/// Get the settings control for the AD6649.
		/// </summary>
		public override ISettingsControl SettingsControl
		{
			get
			{
				Settings.AD6649FreqCalcControl ctrl = new Settings.AD6649FreqCalcControl();
				// A fresh control is created on each get. Edits made in it take effect only
				// through ApplySettings.
				ctrl.NyquistZone = _nyquistZone;
				ctrl.IsNcoEnabled = _isNcoEnabled;
				ctrl.NcoFrequency = _ncoFrequency;
				return ctrl;
			}
		}

		/// <summary>
		/// Tell the plugin about any changes made
		/// to the settings.
		/// </summary>
		/// <param name="settings_control"></param>
		public override void ApplySettings(ISettingsControl settings_control)
		{
			// This assumes the control came from SettingsControl. Any other type gives null here
			// and then a NullReferenceException.
			Settings.AD6649FreqCalcControl ctrl = settings_control as Settings.AD6649FreqCalcControl;
			_nyquistZone = ctrl.NyquistZone;
			_isNcoEnabled = ctrl.IsNcoEnabled;
			_ncoFrequency = ctrl.NcoFrequency;
		}

		/// <summary>
		/// XML Interfacing.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public override bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			// Base data is read first, and the attributes are read only if that succeeds. A
			// missing attribute reads as an empty string, and Convert then throws FormatException.
			if (base.FromXmlNode(doc, node))
			{
				// All succeeded, then get our data.
				_nyquistZone = Convert.ToInt32(node.GetAttribute("nyquistZone"));
				_isNcoEnabled = Convert.ToBoolean(node.GetAttribute("isNcoEnabled"));
				_ncoFrequency = Convert.ToDouble(node.GetAttribute("ncoFrequency"));
				return true;
			}
			return false;
		}

		/// <summary>
		/// XML Interfacing.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public override bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.ToXmlNode(doc, node))
			{
				// The values are written with culture-dependent ToString, which matches how
				// FromXmlNode reads them back with Convert.
				node.SetAttribute("nyquistZone", _nyquistZone.ToString());
				node.SetAttribute("isNcoEnabled", _isNcoEnabled.ToString());
				node.SetAttribute("ncoFrequency", _ncoFrequency.ToString());
				return true;
			}
			return false;
		}
		#endregion

		#region Overrides of plugin

		/// <summary>
		/// Gets or sets the nyquist zone being used by the AD6649
		/// </summary>
		public int NyquistZone
		{
			[Scriptable(Name = "GetNyquistZone", Description = "Gets the nyquist zone.")]
			get { return _nyquistZone; }
			[Scriptable(Name = "SetNyquistZone", Description = "Sets the nyquist zone.")]
			set { _nyquistZone = value; }
		}

		/// <summary>
		/// Enable or disable the NCO.
		/// </summary>
		public bool IsNcoEnabled
		{
			[Scriptable(Name = "GetIsNcoEnabled", Description = "Gets whether the NCO is enabled.")]
			get { return _isNcoEnabled; }
			[Scriptable(Name = "SetIsNcoEnabled", Description = "Sets whether the NCO is enabled.")]
			set { _isNcoEnabled = value; }
		}

		/// <summary>
		/// Gets or sets the NCO frequency.
		/// </summary>
		public double NcoFrequency
		{
			[Scriptable(Name = "GetNcoFrequency", Description = "Gets the NCO frequency.")]
			get { return _ncoFrequency; }
			[Scriptable(Name = "SetNcoFrequency", Description = "Sets the NCO frequency.")]
			set { _ncoFrequency = value; }
		}
		#endregion	
	}
}
