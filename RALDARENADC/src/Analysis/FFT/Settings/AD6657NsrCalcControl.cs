/*
 * Presents a mode list, a tuning word and a bandwidth box whose limits come from two arrays
 * indexed by the chosen mode. The bandwidth limit is displayed and compared against, and the
 * tuning word maximum bounds the numeric box. Switching modes reapplies both limits. The bandwidth
 * is rechecked on every edit and clamped once focus leaves. Any change to the three inputs raises
 * NotifySettingsChanged for the owner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.ADC.Analysis.FFT.Settings
{
    internal partial class AD6657NsrCalcControl : UserControl, ISettingsControl
    {
        /// <summary>
        /// Limits per mode, indexed by the combo's selected index; one combo entry is made per
        /// element.
        /// </summary>
        double[] _bandwidths;
        /// <summary>
        /// Must be at least as long as _bandwidths, since it is read with the same index.
        /// </summary>
        int[] _twMaxValues;

        public AD6657NsrCalcControl(double[] bandwidths, int[] twMaxValues)
        {
            InitializeComponent();
            _bandwidths = bandwidths;
            _twMaxValues = twMaxValues;            
            nudNSRTuningWord.Value = 0;

            // Needs both arrays set, because choosing index 0 inside triggers _RefreshControls; an
            // empty bandwidth array makes that choice throw.
            _RefreshCombo(_bandwidths);
            _RefreshControls();
        }

        public int NsrMode
        {
            get { return this.cmbNSRMode.SelectedIndex; }
            set { this.cmbNSRMode.SelectedIndex = value; }
        }

        public int NsrTuningWord
        {
            get { return (int)this.nudNSRTuningWord.Value; }
            set { this.nudNSRTuningWord.Value = value; }
        }

        public double NsrBandwidth
        {
            get { 
                try {
                    return Convert.ToDouble(this.txtNSRBandwidth.Text);
                }
                catch (Exception exc){
                    throw new InvalidCastException("Please enter a valid floating-point number for NSR bandwidth.", exc);
                }

            }
            // Writing the text raises TextChanged, which rechecks the value and notifies
            // listeners.
            set { this.txtNSRBandwidth.Text = value.ToString(); }
        }

        private void cmbNSRMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _RefreshControls();
            OnNotifySettingsChanged(new System.EventArgs());
        }

        private void nudNSRTuningWord_ValueChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new System.EventArgs());
        }

        private void txtNSRBandwidth_TextChanged(object sender, EventArgs e)
        {
            // Runs on every edit, so the warning tracks each keystroke.
            _ValidateBandwidth();
            OnNotifySettingsChanged(new System.EventArgs());
        }

        private void txtNSRBandwidth_Validating(object sender, CancelEventArgs e)
        {
            _RefreshControls();
        }

        public event EventHandler NotifySettingsChanged;

        protected virtual void OnNotifySettingsChanged(System.EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }

        private void _ValidateBandwidth()
        {
            try
            {
                int mode = this.cmbNSRMode.SelectedIndex;
                double maxBw = _bandwidths[mode];
                double ourBw = Convert.ToDouble(this.txtNSRBandwidth.Text);

                // A value equal to maxBw is within the limit; limit 0.1 with "0.2" shows the red
                // warning. Failures are swallowed, leaving the display as it was.
                if (ourBw > maxBw)
                {
                    txtNSRBandwidth.ForeColor = System.Drawing.Color.Red;
                    lblWarning.ForeColor = System.Drawing.Color.Red;
                    lblWarning.Text = string.Format("Bandwidth ratio ({0}) exceeds maximum recommended value of {1}", ourBw, maxBw);
                }
                else
                {
                    txtNSRBandwidth.ForeColor = System.Drawing.SystemColors.ControlText;
                    lblWarning.ForeColor = System.Drawing.SystemColors.ControlText;
                    lblWarning.Text = "";
                }

                txtNSRBounds.Refresh();
            }
            catch (Exception)
            {
            }
        }

        private void _RefreshCombo(double[] bandwidths)
        {
            cmbNSRMode.Items.Clear();
            for (int i = 0; i < bandwidths.Length; i++)
            {
                // For limits {0.25, 0.1} this lists "0 (0.25)" and "1 (0.1)".
                cmbNSRMode.Items.Add(string.Format("{0} ({1})", i, bandwidths[i]));
            }

            cmbNSRMode.SelectedIndex = 0;
        }

        private void _RefreshControls()
        {
            int mode = this.cmbNSRMode.SelectedIndex;
            double maxBw = _bandwidths[mode];
            int twMax = _twMaxValues[mode];

            nudNSRTuningWord.Maximum = twMax;
            txtNSRBounds.Text = string.Format("( <= {0} )", maxBw);
            // Checks before the clamp; a rewrite below that changes the text is checked again
            // through TextChanged.
            _ValidateBandwidth();

            try
            {
                // Bounds the value to 0..0.5 regardless of maxBw, so "0.8" gives "0.5"; text that
                // won't parse is replaced by maxBw.
                this.txtNSRBandwidth.Text = Convert.ToString(System.Math.Max(System.Math.Min(Convert.ToDouble(this.txtNSRBandwidth.Text), .5), 0));
            }
            catch (Exception)
            {
                this.txtNSRBandwidth.Text = maxBw.ToString();
            }
        }

        public Control AsControl()
        {
            return this;
        } 
    }
}
