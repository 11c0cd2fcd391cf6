/*
 * Lets the user pick a Nyquist zone from 1 to 6 and, optionally, an NCO frequency typed in MHz,
 * and hands both to callers through properties. Each edit to the combo box, checkbox or text box
 * raises NotifySettingsChanged. Toggling the checkbox also enables or disables the frequency
 * panel.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Analysis.FFT.Settings
{
    /// <summary>
    /// Control for setting the Nyquist zone and optional NCO for the AD6649 chips.
    /// </summary>
    public partial class AD6649FreqCalcControl : UserControl, ISettingsControl
    {
        public event EventHandler NotifySettingsChanged;
        private const int _MAX_NYQUIST = 6;
        /// <summary>
        /// Constructor
        /// </summary>
        public AD6649FreqCalcControl()
        {
            InitializeComponent();
            for (int index = 1; index <= _MAX_NYQUIST; ++index)
            {
                cmbNyquistZone.Items.Add(index);
            }
            // Index 0 holds the item 1, so zone 1 is the default.
            cmbNyquistZone.SelectedIndex = 0;
            txtNcoFrequency.Text = "0";
            _SetEnables();
        }
        public int NyquistZone
        {
            // Items are boxed ints, so assigning 3 matches the third entry by value.
            set { cmbNyquistZone.SelectedItem = value; }

            get { return Convert.ToInt32(cmbNyquistZone.SelectedItem); }
        }
        public bool IsNcoEnabled
        {
            set { chkIsNcoEnabled.Checked = value; }

            get { return chkIsNcoEnabled.Checked; }
        }
        public double NcoFrequency
        {
            // Hz in, MHz shown: 2500000 displays as "2.5".
            set { txtNcoFrequency.Text = (value/1e6).ToString(); }

            get
            {
                try
                {
                    // Convert from MHz to Hz
                    return Convert.ToDouble(txtNcoFrequency.Text) * 1e6;
                }
                catch (Exception ex)
                {
                    // Unparsable text, such as "abc", surfaces as InvalidCastException with the
                    // parse error as its inner exception, so readers of this property must handle
                    // it.
                    throw new System.InvalidCastException("Please enter a valid floating-point number for NCO frequency.", ex);
                }
            }
        }
        private void cmbNyquistZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }
        private void chkIsNcoEnabled_CheckedChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
            // Listeners run before the panel's enabled state is refreshed.
            _SetEnables();
        }
        private void txtNcoFrequency_TextChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }
        private void _SetEnables()
        {
            pnlNcoFrequency.Enabled = chkIsNcoEnabled.Checked;
        }
        
        protected virtual void OnNotifySettingsChanged(EventArgs e)
        {
            // With no subscribers the event field is null, so raising it unchecked would throw.
            if (this.NotifySettingsChanged != null) // If there are any observers
                NotifySettingsChanged(this, e);
        }

        public Control AsControl()
        {
            return this;
        }
    }
}
