/*
 * Lets the user choose an output mode and its options, and hides the options that do not apply to
 * that mode. Each property reads or writes its child control directly, so the control holds no
 * state of its own. Every user edit goes through a handler that calls _SetState when visibility
 * may change and then raises NotifySettingsChanged so the owner can re-read the properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    internal partial class AD9644Control : UserControl, ISettingsControl
    {
        public AD9644Control()
        {
            InitializeComponent();
            // The item order must match the DataOutputMode values, because OutputMode casts
            // SelectedIndex straight to the enum.
            this.cmbTestMode.Items.AddRange(new object[]
            {
                "Normal",
                "Test Mode 1",
                "Test Mode 2",
                "Test Mode 3",
                "Test Mode 4"
            });
            // These assignments can fire the change handlers, but nobody can have subscribed to
            // NotifySettingsChanged yet, so no notification gets out.
            this.cmbTestMode.SelectedIndex = 0;
            this.chkDebug.Checked = false;
            this.chkDoChSel.Checked = false;
            //Random Number
            this.chkRandom.Checked = false;
            this.txtRandMult.Text = "1";
            _SetState();
        }

        public enum DataOutputMode : int
        {
            Normal = 0,
            TestMode1 = 1,
            TestMode2 = 2,
            TestMode3 = 3,
            TestMode4 = 4
        }

        public DataOutputMode OutputMode
        {
            get
            {
                // If nothing is selected this yields (DataOutputMode)(-1).
                return (DataOutputMode)this.cmbTestMode.SelectedIndex;
            }
            set
            {
                // A value outside 0 to 4 makes the ComboBox throw ArgumentOutOfRangeException.
                this.cmbTestMode.SelectedIndex = (int)value;
            }
        }

        public bool EnableDebug
        {
            get
            {
                return this.chkDebug.Checked;
            }
            set
            {
                this.chkDebug.Checked = value;
            }
        }

        public bool DoChannelSelect
        {
            get
            {
                return this.chkDoChSel.Checked;
            }
            set
            {
                this.chkDoChSel.Checked = value;
            }
        }

        public bool UseRandomNumber
        {
            get
            {
                return this.chkRandom.Checked;
            }
            set
            {
                this.chkRandom.Checked = value;
            }
        }

        public double RandomScalar
        {
            get
            {
                // The text is parsed with the current culture, so text that does not parse as a
                // number, including an empty box, throws FormatException.
                return Convert.ToDouble(this.txtRandMult.Text);
            }
            set
            {
                this.txtRandMult.Text = value.ToString();
            }
        }


        private void cmbTestMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _SetState();
            OnNotifySettingsChanged(new EventArgs());
        }

        private void chkDebug_CheckedChanged(object sender, EventArgs e)
        {
            _SetState();
            OnNotifySettingsChanged(new EventArgs());
        }

        private void chkDoChSel_CheckedChanged(object sender, EventArgs e)
        {
            // No _SetState call is needed here, because this checkbox does not affect any other
            // control's visibility.
            OnNotifySettingsChanged(new EventArgs());
        }

        private void chkRandom_CheckedChanged(object sender, EventArgs e)
        {
            _SetState();
            OnNotifySettingsChanged(new EventArgs());
        }

        private void txtRandMult_TextChanged(object sender, EventArgs e)
        {
            OnNotifySettingsChanged(new EventArgs());
        }

        private void _SetState()
        {
            // chkDebug and chkDoChSel share one location, so these two lines keep exactly one of
            // them visible. For example, index 2 with debug off shows chkDebug and pnlRandom and
            // hides chkDoChSel.
            this.chkDebug.Visible = this.cmbTestMode.SelectedIndex != 0;
            this.chkDoChSel.Visible = this.cmbTestMode.SelectedIndex == 0;
            this.pnlRandom.Visible = (this.cmbTestMode.SelectedIndex == 1 || this.cmbTestMode.SelectedIndex == 2) && !this.chkDebug.Checked;
            this.lblRandMult.Enabled = this.chkRandom.Checked;
            this.txtRandMult.Enabled = this.chkRandom.Checked;
        }
        #region Implmentation Of ISettingsControl
        public Control AsControl()
        {
            return this;
        }

        public event EventHandler NotifySettingsChanged;

        protected void OnNotifySettingsChanged(EventArgs e)
        {
            // This check skips raising the event when nobody has subscribed.
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }
        #endregion
    }
}
