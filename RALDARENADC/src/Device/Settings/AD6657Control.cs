/*
 * Settings panel with no state of its own: each property reads or writes its control directly.
 * Every control event goes to _Changed. _Changed first updates which controls are enabled through
 * _SetState, and then raises NotifySettingsChanged.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>
    /// Settings panel of the AD6657: output mode, channel select, synchronous capture and the
    /// random number added to test mode 2 data.
    /// </summary>
    internal class AD6657Control : UserControl, ISettingsControl
    {
        // The value is passed to the parser as its format mode, so the order must stay.
        public enum DataOutputMode
        {
            Normal = 0,
            TestMode1,
            TestMode2,
            Debug
        }

        private Panel pnlOutputMode;
        private Label lblOutputMode;
        private ComboBox cmbOutputMode;
        private CheckBox chkChannelSelect;
        private CheckBox chkRandomNumber;
        private Label lblRandomScalar;
        private NumericUpDown nudRandomScalar;
        private CheckBox chkSyncCapture;

        public AD6657Control()
        {
            InitializeComponent();
            // The items are added in enum order, so SelectedIndex maps onto DataOutputMode.
            // Selecting index 0 here fires _Changed before anyone can subscribe, so no
            // notification goes out.
            cmbOutputMode.Items.AddRange(new object[] { "Normal", "Test Mode 1", "Test Mode 2", "Debug" });
            cmbOutputMode.SelectedIndex = 0;
            // Sets the enabled state for the starting mode.
            _SetState();
        }

        public bool IsOutputModeEnabled
        {
            // Disabling the panel disables every control in it, but not chkSyncCapture, which sits
            // outside it.
            get { return pnlOutputMode.Enabled; }
            set { pnlOutputMode.Enabled = value; }
        }

        public DataOutputMode OutputMode
        {
            get { return (DataOutputMode)cmbOutputMode.SelectedIndex; }
            // The ComboBox throws ArgumentOutOfRangeException for a value outside 0..3.
            set { cmbOutputMode.SelectedIndex = (int)value; }
        }

        public bool DoChannelSelect
        {
            get { return chkChannelSelect.Checked; }
            set { chkChannelSelect.Checked = value; }
        }

        public bool IsSyncCaptureEnabled
        {
            get { return chkSyncCapture.Checked; }
            set { chkSyncCapture.Checked = value; }
        }

        public bool UseRandomNumber
        {
            get { return chkRandomNumber.Checked; }
            set { chkRandomNumber.Checked = value; }
        }

        public double RandomScalar
        {
            get { return (double)nudRandomScalar.Value; }
            // The control's range is 0 to 1000000, and a value outside it throws
            // ArgumentOutOfRangeException.
            set { nudRandomScalar.Value = (decimal)value; }
        }

        private void _Changed(object sender, EventArgs e)
        {
            _SetState();
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }

        private void _SetState()
        {
            // The random number is only added to test mode 2 data.
            chkRandomNumber.Enabled = (OutputMode == DataOutputMode.TestMode2);
            // Leaving test mode 2 disables both controls but leaves the check mark as it was, so
            // UseRandomNumber can still return true.
            nudRandomScalar.Enabled = chkRandomNumber.Enabled && chkRandomNumber.Checked;
        }

        private void InitializeComponent()
        {
            this.pnlOutputMode = new Panel();
            this.lblOutputMode = new Label();
            this.cmbOutputMode = new ComboBox();
            this.chkChannelSelect = new CheckBox();
            this.chkRandomNumber = new CheckBox();
            this.lblRandomScalar = new Label();
            this.nudRandomScalar = new NumericUpDown();
            this.chkSyncCapture = new CheckBox();
            this.pnlOutputMode.SuspendLayout();
            this.SuspendLayout();
            this.lblOutputMode.Location = new System.Drawing.Point(0, 3);
            this.lblOutputMode.Size = new System.Drawing.Size(80, 20);
            this.lblOutputMode.Text = "Output Mode:";
            this.cmbOutputMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOutputMode.Location = new System.Drawing.Point(85, 0);
            this.cmbOutputMode.Size = new System.Drawing.Size(120, 21);
            this.cmbOutputMode.SelectedIndexChanged += new EventHandler(this._Changed);
            this.chkChannelSelect.Location = new System.Drawing.Point(0, 27);
            this.chkChannelSelect.Size = new System.Drawing.Size(220, 20);
            this.chkChannelSelect.Text = "Select channel with capture board";
            this.chkChannelSelect.CheckedChanged += new EventHandler(this._Changed);
            this.chkRandomNumber.Location = new System.Drawing.Point(0, 51);
            this.chkRandomNumber.Size = new System.Drawing.Size(220, 20);
            this.chkRandomNumber.Text = "Add random number to test mode 2";
            this.chkRandomNumber.CheckedChanged += new EventHandler(this._Changed);
            this.lblRandomScalar.Location = new System.Drawing.Point(0, 78);
            this.lblRandomScalar.Size = new System.Drawing.Size(80, 20);
            this.lblRandomScalar.Text = "Scalar:";
            this.nudRandomScalar.DecimalPlaces = 3;
            this.nudRandomScalar.Maximum = 1000000;
            this.nudRandomScalar.Location = new System.Drawing.Point(85, 75);
            this.nudRandomScalar.Size = new System.Drawing.Size(120, 20);
            this.nudRandomScalar.ValueChanged += new EventHandler(this._Changed);
            this.pnlOutputMode.Controls.AddRange(new Control[] { lblOutputMode, cmbOutputMode, chkChannelSelect, chkRandomNumber, lblRandomScalar, nudRandomScalar });
            this.pnlOutputMode.Location = new System.Drawing.Point(3, 3);
            this.pnlOutputMode.Size = new System.Drawing.Size(230, 100);
            this.chkSyncCapture.Location = new System.Drawing.Point(3, 106);
            this.chkSyncCapture.Size = new System.Drawing.Size(220, 20);
            this.chkSyncCapture.Text = "Synchronous capture";
            this.chkSyncCapture.CheckedChanged += new EventHandler(this._Changed);
            this.Controls.Add(this.pnlOutputMode);
            this.Controls.Add(this.chkSyncCapture);
            this.Name = "AD6657Control";
            this.Size = new System.Drawing.Size(240, 130);
            this.pnlOutputMode.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public Control AsControl()
        {
            // The panel itself is the control that hosts show.
            return this;
        }

        public event EventHandler NotifySettingsChanged;
    }
}
