/*
 * Lets the user read and change AD9963 device settings through a form, writing each change
 * straight to the attached device object. Until Device is assigned, every handler skips the
 * device, so the control only shows its defaults. Assigning Device reads the device's current
 * values into the controls and then enables or disables the half-duplex panel. Most device writes,
 * and reads after the first load, catch every exception and show its message in a box captioned
 * with the parent form's title.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    internal partial class AD9963Control : UserControl, ISettingsControl
    {
        #region Variables

        /// <summary>
        /// Null until the Device setter runs; each handler checks it before touching the device.
        /// </summary>
        private AD9963 _device;

        #endregion

        #region ISettingsControl

        public event EventHandler NotifySettingsChanged;


        /// <summary>
        /// Raises NotifySettingsChanged with this control as sender; does nothing when there is no
        /// subscriber.
        /// </summary>
        protected void OnNotifySettingsChanged(EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }

        public Control AsControl()
        {
            return this;
        }

        #endregion

        // ctor
        public AD9963Control()
        {
            InitializeComponent();

            // Control defaults are set while this is still null, so the change handlers fired
            // below send nothing to a device.
            _device = null;

            txtFreq.Text = "0";
            txtDelay.Text = "0";
            tbDelay.Value = 0;

            cmbRate.Items.Clear();
            // The selected index is the value written to ReceiveDataRate: SDR is 0, DDR is 1.
            cmbRate.Items.AddRange(new object[] { "SDR", "DDR" });
            cmbRate.SelectedIndex = 0;
            cmbPolarity.Items.Clear();
            // The selected index is the value written to ReceivePolarity: "I -> 0" is 0, "Q -> 0"
            // is 1.
            cmbPolarity.Items.AddRange(new object[] { "I -> 0", "Q -> 0" });
            cmbPolarity.SelectedIndex = 0;

            rbFullDuplex.Checked = true;
            rbTwoClock.Checked = true;
            rbReceive.Checked = true;

            // Full-duplex is checked at this point, so the half-duplex panel starts disabled.
            _SetControlState();
        }

        public AD9963 Device
        {
            get
            {
                return _device;
            }
            set
            {
                // The field is set before the refresh, so handlers fired while the controls are
                // loaded can write those values back to the new device.
                _device = value;
                _RefreshSettings();
                _SetControlState();
            }
        }

        // private methods
        private void btnFreqGet_Click(object sender, EventArgs e)
        {
            try
            {
                if (_device != null)
                {
                    txtFreq.Text = _device.ReceiveClockFrequency.ToString();
                }
            }
            catch (Exception ex)
            {
                // On a failed read, the box falls back to "0" rather than keeping a stale
                // frequency.
                txtFreq.Text = "0";

                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void btnDelaySet_Click(object sender, EventArgs e)
        {
            try
            {
                if (_device != null)
                {
                    // Text that is not a whole number throws FormatException before anything is
                    // written. The device is written before the trackbar, whose range is 0 to
                    // 1023, so a value outside that range reaches the device before tbDelay.Value
                    // throws.
                    _device.ReceiveClockDelay = Convert.ToInt32(txtDelay.Text);
                    tbDelay.Value = Convert.ToInt32(txtDelay.Text);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void tbDelay_Scroll(object sender, EventArgs e)
        {
            try
            {
                if (_device != null)
                {
                    _device.ReceiveClockDelay = tbDelay.Value;
                    txtDelay.Text = tbDelay.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void cmbRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_device != null)
                {
                    _device.ReceiveDataRate = cmbRate.SelectedIndex;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void cmbPolarity_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_device != null)
                {
                    _device.ReceivePolarity = cmbPolarity.SelectedIndex;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void rbFullDuplex_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the button being unchecked as well, so only the newly
            // checked button acts.
            if (rbFullDuplex.Checked)
            {
                _SetControlState();
                // BusConfig encoding: 1 is full duplex and 0 is half duplex, matching the test in
                // _RefreshSettings.
                _SetBusConfig(1);
            }
        }

        private void rbHalfDuplex_CheckedChanged(object sender, EventArgs e)
        {
            if (rbHalfDuplex.Checked)
            {
                _SetControlState();
                _SetBusConfig(0);
            }
        }

        private void rbTwoClock_CheckedChanged(object sender, EventArgs e)
        {
            if (rbTwoClock.Checked)
            {
                // ClockConfig encoding: 1 is two clocks and 0 is one clock.
                _SetClockConfig(1);
            }
        }

        private void rbOneClock_CheckedChanged(object sender, EventArgs e)
        {
            if (rbOneClock.Checked)
            {
                _SetClockConfig(0);
            }
        }

        private void rbReceive_CheckedChanged(object sender, EventArgs e)
        {
            if (rbReceive.Checked)
            {
                // Direction encoding: 1 is receive and 0 is transmit.
                _SetDirection(1);
            }
        }

        private void rbTransmit_CheckedChanged(object sender, EventArgs e)
        {
            if (rbTransmit.Checked)
            {
                _SetDirection(0);
            }
        }

        private void _SetBusConfig(int value)
        {
            try
            {
                if (_device != null)
                {
                    _device.BusConfig = value;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void _SetClockConfig(int value)
        {
            try
            {
                if (_device != null)
                {
                    _device.ClockConfig = value;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void _SetDirection(int value)
        {
            try
            {
                if (_device != null)
                {
                    _device.Direction = value;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ParentForm.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies device state into the controls in a fixed order. Any exception is swallowed, so a
        /// failure such as a delay above 1023 or a rate index other than 0 or 1 stops the load, and
        /// the controls after that point keep their old values.
        /// </summary>
        private void _RefreshSettings()
        {
            try
            {
                if (_device != null)
                {
                    txtFreq.Text = _device.ReceiveClockFrequency.ToString();
                    tbDelay.Value = _device.ReceiveClockDelay;
                    // Taken from the trackbar after assignment so the text box and slider show the
                    // same number.
                    txtDelay.Text = tbDelay.Value.ToString();
                    cmbRate.SelectedIndex = _device.ReceiveDataRate;
                    cmbPolarity.SelectedIndex = _device.ReceivePolarity;

                    // Any value other than 1 selects the second button; for example BusConfig 2
                    // shows half duplex.
                    if (_device.BusConfig == 1)
                    {
                        rbFullDuplex.Checked = true;
                    }
                    else
                    {
                        rbHalfDuplex.Checked = true;
                    }

                    if (_device.ClockConfig == 1)
                    {
                        rbTwoClock.Checked = true;
                    }
                    else
                    {
                        rbOneClock.Checked = true;
                    }

                    if (_device.Direction == 1)
                    {
                        rbReceive.Checked = true;
                    }
                    else
                    {
                        rbTransmit.Checked = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void _SetControlState()
        {
            // The clock and direction choices apply only in half-duplex mode, so their panel is
            // enabled only while that button is checked.
            pnlHalfDuplex.Enabled = rbHalfDuplex.Checked;
        }
    }
}
