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
    public class AD6659NsrCalc : FrequencyBandCalculator
    {
        #region Members

        /// <summary>
        /// Mode 0 is low pass, 1 is high pass and 2 is band pass. The band width stays fixed at 0.2
        /// of fs.
        /// </summary>
        private int _nsr_mode;          // NSR Mode
        private double _bw;             // Bandwidth

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AD6659NsrCalc()
            : base("AD6659 NSR", "AD6659NsrCalc", "Accounts for NSR in the FFT analysis.")
        {
            _nsr_mode = 0;
            // _bw is not saved to XML or exposed in settings, so it is always 0.2.
            _bw = 0.2;
        }

        /// <summary>
        /// Element-based constructor.
        /// </summary>
        /// <param name="elem"></param>
        public AD6659NsrCalc(XmlElement elem)
            : base(elem)
        {
            _nsr_mode = 0;
            _bw = 0.2;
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
                // Only 0 to 2 are accepted here. ApplySettings and FromXmlNode bypass this check,
                // and any other value falls into the band pass default branch.
                if (value >= 0 && value <= 2)
                    _nsr_mode = value;
                else
                    throw new ArgumentException("NSR mode must be 0 (low pass), 1 (high pass), or 2 (band pass).");
            }
        }

        /// <summary>
        /// Get the settings control for the AD6659.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                Settings.AD6659NsrCalcControl ctrl = new Settings.AD6659NsrCalcControl();
                ctrl.NsrMode = _nsr_mode;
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
            Settings.AD6659NsrCalcControl ctrl = settings_control as Settings.AD6659NsrCalcControl;
            _nsr_mode = ctrl.NsrMode;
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

            // Compute start frequency of what we care about.
            double f = 0;
            switch (_nsr_mode)
            {
                case 0: f = 0; break;
                case 1: f = 0.3 * fs; break;
                // Example for band pass: the wanted band is 0.15fs to 0.35fs. The removed halves
                // are then 0.075fs wide below and (0.5 - 0.35) / 2 = 0.075fs wide above.
                default: f = 0.15 * fs; break;
            }

            // Computed low and high frequencies we care about.
            double low_freq = f + _bw * fs;
            // The names are swapped: low_freq is the upper edge of the wanted band and high_freq
            // is the lower edge.
            double high_freq = f;

            // Compute half-widths of the bands to be removed.
            double low_limit = high_freq / 2;					// Half-width below the band
            // For high pass the upper edge is exactly 0.5fs, so high_limit is 0 and no high
            // removal band is made unless FrequencyToBin rounds up.
            double high_limit = (fs / 2 - low_freq) / 2;		// Half-width above the band

            // Compute center frequencies of the bands to be deleted.
            double low_del = low_limit;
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
                // Remove Low always goes first. Remove High goes at index 1, which requires the
                // input list to be non-empty when Remove Low is skipped.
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
                return true;
            }
            return false;
        }
        #endregion
    }
}
