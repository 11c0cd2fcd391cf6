/*
 * Presents the AD9434 output mode and, for the debug modes only, two checkboxes that choose which
 * bits are kept. Every change of the mode or of either checkbox goes through _Changed. _Changed
 * first recomputes visibility and enabling in _SetState and then raises NotifySettingsChanged.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>
    /// Settings panel of the AD9434: the output mode, and for the debug modes which bits are kept.
    /// </summary>
    internal class AD9434Control : UserControl, ISettingsControl
    {
        public enum DataOutputMode
        {
            NormalSdr = 0,
            DebugSdr = 1,
            DebugDdr = 2
        }

        private Label lblOutputMode;
        private ComboBox cmbOutputMode;
        private CheckBox chkHistDataBits;
        private CheckBox chkExtendedRange;

        public AD9434Control(bool allowDebug)
        {
            InitializeComponent();
            cmbOutputMode.Items.Add("SDR");
            // Without allowDebug the list holds only "SDR", so OutputMode can only be NormalSdr,
            // and assigning a debug value is out of range for SelectedIndex.
            if (allowDebug)
            {
                cmbOutputMode.Items.Add("Debug SDR");
                cmbOutputMode.Items.Add("Debug DDR");
            }
            // Raises SelectedIndexChanged, which already runs _Changed. The explicit _SetState
            // that follows leaves the state unchanged.
            cmbOutputMode.SelectedIndex = 0;
            _SetState();
        }

        public DataOutputMode OutputMode
        {
            // Item positions equal the enum values; for example "Debug DDR" at index 2 is
            // DebugDdr.
            get { return (DataOutputMode)cmbOutputMode.SelectedIndex; }
            set { cmbOutputMode.SelectedIndex = (int)value; }
        }

        public bool KeepDataBitsOnly
        {
            get { return chkHistDataBits.Checked; }
            set { chkHistDataBits.Checked = value; }
        }

        public bool UseExtendedRange
        {
            get { return chkExtendedRange.Checked; }
            set { chkExtendedRange.Checked = value; }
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
            // The data-bit options apply to the debug modes only.
            chkHistDataBits.Visible = (cmbOutputMode.SelectedIndex > 0);
            chkExtendedRange.Visible = chkHistDataBits.Visible;
            // Extended range can be edited only while data bits are kept. Disabling the box does
            // not clear its Checked value, so UseExtendedRange can still read true.
            chkExtendedRange.Enabled = chkHistDataBits.Checked;
        }

        private void InitializeComponent()
        {
            this.lblOutputMode = new Label();
            this.cmbOutputMode = new ComboBox();
            this.chkHistDataBits = new CheckBox();
            this.chkExtendedRange = new CheckBox();
            this.SuspendLayout();
            this.lblOutputMode.Location = new System.Drawing.Point(3, 6);
            this.lblOutputMode.Size = new System.Drawing.Size(80, 20);
            this.lblOutputMode.Text = "Output Mode:";
            this.cmbOutputMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbOutputMode.Location = new System.Drawing.Point(88, 3);
            this.cmbOutputMode.Size = new System.Drawing.Size(120, 21);
            this.cmbOutputMode.SelectedIndexChanged += new EventHandler(this._Changed);
            this.chkHistDataBits.Location = new System.Drawing.Point(3, 30);
            this.chkHistDataBits.Size = new System.Drawing.Size(210, 20);
            this.chkHistDataBits.Text = "Keep data bits only";
            this.chkHistDataBits.CheckedChanged += new EventHandler(this._Changed);
            this.chkExtendedRange.Location = new System.Drawing.Point(3, 54);
            this.chkExtendedRange.Size = new System.Drawing.Size(210, 20);
            this.chkExtendedRange.Text = "Use extended range";
            this.chkExtendedRange.CheckedChanged += new EventHandler(this._Changed);
            this.Controls.AddRange(new Control[] { lblOutputMode, cmbOutputMode, chkHistDataBits, chkExtendedRange });
            this.Name = "AD9434Control";
            this.Size = new System.Drawing.Size(215, 78);
            this.ResumeLayout(false);
        }

        public Control AsControl()
        {
            return this;
        }

        public event EventHandler NotifySettingsChanged;
    }
}
