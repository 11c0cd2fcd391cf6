using System;
using System.Collections.Generic;
using System.Xml;

using RALDAREN.Signal.Analysis;
using RALDAREN.Signal.Analysis.FFT;
using RALDAREN.Scripting;

namespace RALDAREN.ADC.Analysis.FFT
{
	/// <summary>
	/// Tells FFT where the NSR band is.
	/// </summary>
	public class AD6657NsrCalc: FrequencyBandCalculator
	{
		#region Members

		/// <summary>
		/// _bandwidths and _twMaxValues are parallel arrays indexed by NSR mode. _bw is a fraction
		/// of fs, capped at 0.5 by the BandWidth setter.
		/// </summary>
		private int _tw;				// Tuning word
		private int _nsr_mode;			// NSR Mode
		private double _bw;				// Bandwidth
		private double[] _bandwidths;
		private int[] _twMaxValues;

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AD6657NsrCalc() :
			base("AD6657 NSR", "AD6657NsrCalc", "Accounts for NSR in the FFT analysis.")
		{
			_tw = 0;
			_nsr_mode = 0;
			this._bandwidths = new double[] { 0.22, 0.33 };
			this._twMaxValues = new int[] { 56, 34};
			_bw = _GetMaxBandWidth(_nsr_mode);
		}

		/// <summary>
		/// Element-based constructor.
		/// </summary>
		/// <param name="elem"></param>
		public AD6657NsrCalc(XmlElement elem) :
			base(elem)
		{
			_tw = 0;
			_nsr_mode = 0;
			this._bandwidths = new double[] { 0.22, 0.33 };
			this._twMaxValues = new int[] { 56, 34 };

			// The "AD6657A" mode attribute adds a third NSR mode. _nsr_mode must stay below
			// _bandwidths.Length, otherwise _GetMaxBandWidth throws.
			if (elem.HasAttribute("Mode") && elem.GetAttribute("Mode") == "AD6657A")
			{
				this._bandwidths = new double[] { 0.22, 0.33, 0.36 };
				this._twMaxValues = new int[] { 56, 34, 28 };
			}

			_bw = _GetMaxBandWidth(_nsr_mode);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the NSR Mode
		/// </summary>
		public int NsrMode
		{
			[Scriptable(Name = "GetNsrMode", Description = "Gets the NSR mode.")]
			get { return _nsr_mode; }
			[Scriptable(Name = "SetNsrMode", Description = "Sets the NSR mode.")]
			set
			{
				// The bandwidth is clamped before the mode is stored. An invalid mode therefore
				// throws and leaves both fields unchanged.
				_bw = System.Math.Min(_bw, _GetMaxBandWidth(value));
				_nsr_mode = value;
			}
		}

		/// <summary>
		/// Gets or sets the NSR tuning word.
		/// </summary>
		public int TuningWord
		{
			[Scriptable(Name = "GetTuningWord", Description = "Gets the NSR tuning word.")]
			get { return _tw; }
			[Scriptable(Name = "SetTuningWord", Description = "Sets the NSR tuning word.")]
			set { _tw = value; }
		}

		/// <summary>
		/// Gets or sets the bandwidth to search for around the tone.
		/// </summary>
		public double BandWidth
		{
			[Scriptable(Name = "GetBandWidth", Description = "Gets the measured bandwidth.")]
			get { return _bw; }
			[Scriptable(Name = "SetBandWidth", Description = "Sets the measured bandwidth.")]
			set { _bw = System.Math.Min(value, 0.5); }
		}

		/// <summary>
		/// Get the settings control for the AD6657.
		/// </summary>
		public override ISettingsControl SettingsControl
		{
			get
			{
				Settings.AD6657NsrCalcControl ctrl = new RALDAREN.ADC.Analysis.FFT.Settings.AD6657NsrCalcControl(
					this._bandwidths, this._twMaxValues);
				ctrl.NsrMode = _nsr_mode;
				ctrl.NsrTuningWord = _tw;
				ctrl.NsrBandwidth = _bw;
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
			// The control is assumed to be the type created by SettingsControl. These values are
			// not clamped the way the property setters clamp them.
			Settings.AD6657NsrCalcControl ctrl = settings_control as RALDAREN.ADC.Analysis.FFT.Settings.AD6657NsrCalcControl;
			_nsr_mode = ctrl.NsrMode;
			_tw = ctrl.NsrTuningWord;
			_bw = ctrl.NsrBandwidth;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Called after the list is generated to correct for bands
		/// which should not be included in the calculation.
		/// </summary>
		/// <param name="input_list">List of frequency bands.</param>
		/// <param name="fft_data">FFT data for the captured sine wave.</param>
		/// <param name="fs">Sampling frequency in Hz.</param>
		/// <param name="complex">Whether the data was taken in complex mode or not.</param>
		/// <returns>Adjusted list of frequency bands (hopefully).</returns>
		public override FrequencyBandList PreConfigureBandList(FrequencyBandList input_list, double[] fft_data, double fs, bool complex)
		{
			FrequencyBandList output = new FrequencyBandList();
			foreach (FrequencyBand band in input_list)
			{
				output.Add(band);
			}

			// Get the max bandwidth for this mode
			double tmpBandwidth = _GetMaxBandWidth(_nsr_mode);

			// Compute start frequency of what we care about.
			double f = 0.005 * fs * _tw + fs * (tmpBandwidth - _bw) / 2;

			// Computed low and high frequencies we care about.
			double low_freq = f + _bw * fs;
			// The names are swapped: low_freq is the upper edge and high_freq is the lower edge.
			// For example, with tw = 10, max bw = 0.22 and _bw = 0.2, f = 0.05fs + 0.01fs = 0.06fs
			// and the upper edge is 0.26fs.
			double high_freq = f;

			// Compute half-widths of the bands to be removed.
			double low_limit = high_freq / 2;					// Half-width below the band
			// With the example above, low_limit = 0.03fs and high_limit = (0.5 - 0.26) / 2 × fs =
			// 0.12fs. A band that reaches past fs/2 makes this negative.
			double high_limit = (fs / 2 - low_freq) / 2;		// Half-width above the band

			// Compute center frequencies of the bands to be deleted.
			double low_del = low_limit;
			// Each removal band is centred halfway between its outer edge and the wanted band, and
			// its half-width covers that whole gap.
			double high_del = fs / 2 - high_limit;

			// Compute bin numbers for deletion.
			int low_bin = adianalysis.FrequencyToBin(0, low_limit, fft_data.Length, fs) + 1; // FFT still starts at DC, so the bin for low deletion has
			int high_bin = adianalysis.FrequencyToBin(0, high_limit, fft_data.Length, fs) + 1; // a unit offset

			// Create frequency band.
			if (low_bin > 1)
			{
				FrequencyBand band = new FrequencyBand("Remove Low", "", Convert.ToString(low_del / 1E6),
					Convert.ToString(low_bin), FrequencyBand.Units.Bins,
                    FrequencyBand.Calculation.Remove, "", FrequencyBand.LocateMethod.Frequency, "");
				band.ShowResult = false;		// from now on, keep this from appearing in the results
				// Insert positions 0 and 1 keep Remove Low ahead of Remove High. When Remove Low
				// is skipped, Remove High goes to index 1 after the first input band. An empty
				// input list would make that insert throw.
				output.Insert(0, band);
			}
			if (high_bin > 1)
			{
				FrequencyBand band = new FrequencyBand("Remove High", "", Convert.ToString(high_del / 1E6),
					Convert.ToString(high_bin), FrequencyBand.Units.Bins,
                    FrequencyBand.Calculation.Remove, "", FrequencyBand.LocateMethod.Frequency, "");
				band.ShowResult = false;		// from now on, keep this from appearing in the results
				output.Insert(1, band);
			}

			return output;
		}

		/// <summary>
		/// Function to get the max bandwidth for a mode
		/// </summary>
		/// <param name="nsr_mode"></param>
		/// <returns></returns>
		private double _GetMaxBandWidth(int nsr_mode)
		{
			// Negative modes are not rejected here, so indexing with one throws
			// IndexOutOfRangeException instead of the range error.
			if (nsr_mode < this._bandwidths.Length)
				return this._bandwidths[nsr_mode];
			else
				throw new ArgumentOutOfRangeException("NSR mode", string.Format("NSR mode must be between {0} and {1}.",
					0, this._bandwidths.Length - 1));
		}

		/// <summary>
		/// Element parsing.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public override bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.FromXmlNode(doc, node))
			{
				// All succeeded, then get our data.
				_nsr_mode = Convert.ToInt32(node.GetAttribute("nsr_mode"));
				_tw = Convert.ToInt32(node.GetAttribute("tw"));
				// Mode, tuning word and bandwidth are loaded without the setter clamps, so an
				// out-of-range nsr_mode throws only later, in PreConfigureBandList.
				_bw = Convert.ToDouble(node.GetAttribute("bw"));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Element saving.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public override bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.ToXmlNode(doc, node))
			{
				// All succeeded, then save our data.
				node.SetAttribute("nsr_mode", _nsr_mode.ToString());
				node.SetAttribute("tw", _tw.ToString());
				node.SetAttribute("bw", _bw.ToString());
				return true;
			}
			return false;
		}
		#endregion
	}
}
