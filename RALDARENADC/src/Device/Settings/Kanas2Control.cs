/*
 * Extends the standard FPGA settings control with more inputs: combo boxes for output mode,
 * sub-channel filter and data format, and radio pairs for system clock and bus power-down. Each
 * public property maps straight onto one control, and the enum properties go through the combo's
 * SelectedIndex. The constructor fills the combos, then uses its debugMode flag to pick the
 * default data format and to decide whether the three combo panels are shown. updateOutputMode
 * ties them together: it enables the output mode and sub-channel panels only for certain mixes of
 * base-class state and data format, and it runs again whenever the format or the base settings
 * change.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    internal class Kanas2Control : ADCStandardFPGAControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlOutputMode;
        private System.Windows.Forms.Label lblOutputMode;
        private System.Windows.Forms.ComboBox cmbOutputMode;
        private System.Windows.Forms.Panel pnlSubChannelFilter;
        private System.Windows.Forms.ComboBox cmbSubChannelFilter;
        private System.Windows.Forms.Label lblSubChannelFilter;
        private System.Windows.Forms.GroupBox grpDataCaptureControlsKanas2;
        private System.Windows.Forms.Panel pnlBusPowerDown;
        private System.Windows.Forms.RadioButton btnBusPowerDownJ2;
        private System.Windows.Forms.RadioButton btnBusPowerDownNone;
        private System.Windows.Forms.Label lblBusPowerDown;
        private System.Windows.Forms.Panel pnlSystemClock;
        private System.Windows.Forms.RadioButton btnSystemClockJ3;
        private System.Windows.Forms.RadioButton btnSystemClockJ2;
        private System.Windows.Forms.Label lblSystemClock;
        private System.Windows.Forms.Panel pnlDataFormatMode;
        private System.Windows.Forms.ComboBox cmbDataFormatMode;
        private System.Windows.Forms.Label lblDataFormatMode;

        /// <summary>
        /// The order must match the strings added in InitializeOutputMode, because OutputMode casts
        /// SelectedIndex straight to this enum; for example, Mode3 is index 3, the fourth item.
        /// </summary>
        public enum OutputModeType
        { 
            Mode0 = 0,
            Mode1,
            Mode2,
            Mode3,
            Mode4,
            Mode5,
            Mode6,
            Mode7,
            Mode8,
            Mode9,
            Mode10,
            Mode11
        }

        /// <summary>
        /// Values line up with the four strings in InitializeSubChannelFilter, with Off at index 0.
        /// </summary>
        public enum SubChannelFilterType
        {
            Off = 0,
            Channel0,
            Channel1,
            Channel2
        }

        /// <summary>
        /// The order matches InitializeDataFormatMode's strings. While capture controls are on,
        /// DualDDR (index 3) is the only format for which updateOutputMode can enable the output
        /// mode panel.
        /// </summary>
        public enum DataFormatModeType
        { 
            SingleDDRRiseFall = 0,
            SingleDDREvenOdd,
            DualSDR,
            DualDDR
        }

        public enum SystemClockType
        { 
            J2 = 0,
            J3
        }

        /// <summary>
        /// Order matters here. InitializeComponent has already attached dataFormatModeChanged to
        /// the data format combo. So the selection made in InitializeDataFormatMode runs
        /// updateOutputMode and sends a settings-changed notification, after
        /// SetInitializationComplete has run.
        /// </summary>
        public Kanas2Control(bool debugMode)
            : base(debugMode)
        {
            InitializeComponent();
            SetInitializationComplete();
            InitializeEventHandlers();
            InitializeOutputMode();
            InitializeSubChannelFilter();
            InitializeDataFormatMode(debugMode);
            InitializeComponentVisibility(debugMode);
        }

        protected sealed override void SetInitializationComplete()
        {
            base.InitializationCompleted = true;
        }

        /// <summary>
        /// The getter yields -1 cast to the enum when nothing is selected. The ComboBox throws
        /// ArgumentOutOfRangeException for any value at or past the item count.
        /// </summary>
        public OutputModeType OutputMode
        {
            get { return (OutputModeType)cmbOutputMode.SelectedIndex; }
            set { cmbOutputMode.SelectedIndex = (int)value; }
        }

        public SubChannelFilterType SubChannelFilter
        {
            get { return (SubChannelFilterType)cmbSubChannelFilter.SelectedIndex; }
            set { cmbSubChannelFilter.SelectedIndex = (int)value; }
        }

        public DataFormatModeType DataFormatMode
        {
            get { return (DataFormatModeType)cmbDataFormatMode.SelectedIndex; }
            set
            {
                // updateOutputMode is called directly because assigning the index that is already
                // selected raises no SelectedIndexChanged, so the handler would not refresh the
                // panels.
                cmbDataFormatMode.SelectedIndex = (int)value;
                updateOutputMode();
            }
        }

        public SystemClockType SystemClock
        {
            get
            {
                // Any state other than J2 checked reads as J3, including neither button checked.
                // The designer starts with J3 checked.
                if (btnSystemClockJ2.Checked)
                {
                    return SystemClockType.J2;
                }
                else
                {
                    return SystemClockType.J3;
                }
            }
            set
            {
                if (value == SystemClockType.J2)
                {
                    btnSystemClockJ2.Checked = true;
                    btnSystemClockJ3.Checked = false;
                }
                else
                {
                    btnSystemClockJ2.Checked = false;
                    btnSystemClockJ3.Checked = true;
                }
            }
        }

        public bool BusPowerDown
        {
            // True means the "Bus A/B Has No Clock" button is checked. The designer starts with
            // None checked, so the default is false.
            get { return btnBusPowerDownJ2.Checked; }
            set
            {
                btnBusPowerDownNone.Checked = !value;
                btnBusPowerDownJ2.Checked = value;
            }
        }

        private void InitializeEventHandlers()
        {
            base.NotifySettingsChanged += new EventHandler(SettingsChanged);
        }

        private void InitializeOutputMode()
        {
            cmbOutputMode.Items.AddRange(new Object[] {
                "Mode 0  (4'h1)",
                "Mode 1  (4'h2) - Raw Data",
                "Mode 2  (4'h3)",
                "Mode 3  (4'h4) - Timing Cal",
                "Mode 4  (4'h5) - Fast Detect Data",
                "Mode 5  (4'h6) - State 3 Residue & Co.",
                "Mode 6  (4'h7) - Stage 2 residue & Co.",
                "Mode 7  (4'h8) - Stage 1 residue & Co.",
                "Mode 8  (4'h9) - GEC corrected data",
                "Mode 9  (4'ha) - Offset Removed Data",
                "Mode 10 (4'hb) - Gain Corrected Data",
                "Mode 11 (4'hc) - Final Data"});

            cmbOutputMode.SelectedIndex = 0;
        }

        private void InitializeSubChannelFilter()
        {
            cmbSubChannelFilter.Items.AddRange(new Object[] {
                "Off",
                "Sub-channel 0",
                "Sub-channel 1",
                "Sub-channel 2"});

            cmbSubChannelFilter.SelectedIndex = 0;
        }

        private void InitializeDataFormatMode(bool debugMode)
        {
            cmbDataFormatMode.Items.AddRange(new Object[] {
                "Single Bus DDR Rise/Fall",
                "Single Bus DDR Even/Odd",
                "Dual Bus SDR",
                "Dual Bus DDR"});

            // Debug mode defaults to DualDDR, the one format that can leave the output mode panel
            // enabled while capture controls are on. Otherwise the default is SingleDDRRiseFall.
            if (debugMode)
            {
                cmbDataFormatMode.SelectedIndex = (int)DataFormatModeType.DualDDR;
            }
            else
            {
                cmbDataFormatMode.SelectedIndex = (int)DataFormatModeType.SingleDDRRiseFall;
            }
        }

        private void InitializeComponentVisibility(bool debugMode)
        {
            // These three panels are shown only in debug mode. Whether they are enabled is decided
            // separately, in updateOutputMode.
            pnlOutputMode.Visible = debugMode;
            pnlSubChannelFilter.Visible = debugMode;
            pnlDataFormatMode.Visible = debugMode;
        }

        /// <summary>
        /// InitializeComponent wires this to the data format combo. It re-evaluates panel enabling
        /// before telling listeners that settings changed.
        /// </summary>
        private void dataFormatModeChanged(object sender, EventArgs e)
        {
            updateOutputMode();

            SendSettingsChangedNotification(sender, e);
        }

        private void updateOutputMode()
        {
            // Worked case: with no test data file, capture controls on, ramp off and DualDDR
            // selected, both panels enable; switching to Dual Bus SDR disables them. With capture
            // controls off, only UseTestDataFile decides.
            pnlOutputMode.Enabled = !UseTestDataFile &&
                                    (!EnableDataCaptureControls ||
                                     (EnableDataCaptureControls && !IsRampEnabled && 
                                      cmbDataFormatMode.SelectedIndex == (int)DataFormatModeType.DualDDR));
            // The sub-channel filter always follows the output mode panel's enabled state.
            pnlSubChannelFilter.Enabled = pnlOutputMode.Enabled;
        }

        private void SettingsChanged(Object sender, EventArgs e)
        {
            // This handles the base class's NotifySettingsChanged. The capture group starts
            // disabled in the designer and follows EnableDataCaptureControls from here on.
            grpDataCaptureControlsKanas2.Enabled = base.EnableDataCaptureControls;

            updateOutputMode();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the output mode and sub-channel panels go into the base's top
        /// additional panel, the capture group goes into the bottom one, and DataCaptureControls is
        /// set to FIFO5Internal.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlOutputMode = new System.Windows.Forms.Panel();
            this.cmbOutputMode = new System.Windows.Forms.ComboBox();
            this.lblOutputMode = new System.Windows.Forms.Label();
            this.pnlSubChannelFilter = new System.Windows.Forms.Panel();
            this.cmbSubChannelFilter = new System.Windows.Forms.ComboBox();
            this.lblSubChannelFilter = new System.Windows.Forms.Label();
            this.grpDataCaptureControlsKanas2 = new System.Windows.Forms.GroupBox();
            this.pnlBusPowerDown = new System.Windows.Forms.Panel();
            this.btnBusPowerDownJ2 = new System.Windows.Forms.RadioButton();
            this.btnBusPowerDownNone = new System.Windows.Forms.RadioButton();
            this.lblBusPowerDown = new System.Windows.Forms.Label();
            this.pnlSystemClock = new System.Windows.Forms.Panel();
            this.btnSystemClockJ3 = new System.Windows.Forms.RadioButton();
            this.btnSystemClockJ2 = new System.Windows.Forms.RadioButton();
            this.lblSystemClock = new System.Windows.Forms.Label();
            this.pnlDataFormatMode = new System.Windows.Forms.Panel();
            this.cmbDataFormatMode = new System.Windows.Forms.ComboBox();
            this.lblDataFormatMode = new System.Windows.Forms.Label();
            this.panelAdditionalControls.SuspendLayout();
            this.panelAdditionalControlsBottom.SuspendLayout();
            this.pnlOutputMode.SuspendLayout();
            this.pnlSubChannelFilter.SuspendLayout();
            this.grpDataCaptureControlsKanas2.SuspendLayout();
            this.pnlBusPowerDown.SuspendLayout();
            this.pnlSystemClock.SuspendLayout();
            this.pnlDataFormatMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.Controls.Add(this.pnlOutputMode);
            this.panelAdditionalControls.Controls.Add(this.pnlSubChannelFilter);
            this.panelAdditionalControls.Size = new System.Drawing.Size(461, 45);
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.Controls.Add(this.grpDataCaptureControlsKanas2);
            this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 191);
            this.panelAdditionalControlsBottom.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.panelAdditionalControlsBottom.Size = new System.Drawing.Size(461, 89);
            // 
            // pnlOutputMode
            // 
            this.pnlOutputMode.Controls.Add(this.cmbOutputMode);
            this.pnlOutputMode.Controls.Add(this.lblOutputMode);
            this.pnlOutputMode.Location = new System.Drawing.Point(0, 0);
            this.pnlOutputMode.Margin = new System.Windows.Forms.Padding(0);
            this.pnlOutputMode.Name = "pnlOutputMode";
            this.pnlOutputMode.Size = new System.Drawing.Size(458, 22);
            this.pnlOutputMode.TabIndex = 11;
            // 
            // cmbOutputMode
            // 
            this.cmbOutputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutputMode.FormattingEnabled = true;
            this.cmbOutputMode.Location = new System.Drawing.Point(104, 0);
            this.cmbOutputMode.Name = "cmbOutputMode";
            this.cmbOutputMode.Size = new System.Drawing.Size(208, 21);
            this.cmbOutputMode.TabIndex = 1;
            // 
            // lblOutputMode
            // 
            this.lblOutputMode.AutoSize = true;
            this.lblOutputMode.Location = new System.Drawing.Point(27, 3);
            this.lblOutputMode.Name = "lblOutputMode";
            this.lblOutputMode.Size = new System.Drawing.Size(72, 13);
            this.lblOutputMode.TabIndex = 0;
            this.lblOutputMode.Text = "Output Mode:";
            // 
            // pnlSubChannelFilter
            // 
            this.pnlSubChannelFilter.Controls.Add(this.cmbSubChannelFilter);
            this.pnlSubChannelFilter.Controls.Add(this.lblSubChannelFilter);
            this.pnlSubChannelFilter.Location = new System.Drawing.Point(0, 24);
            this.pnlSubChannelFilter.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSubChannelFilter.Name = "pnlSubChannelFilter";
            this.pnlSubChannelFilter.Size = new System.Drawing.Size(458, 21);
            this.pnlSubChannelFilter.TabIndex = 12;
            // 
            // cmbSubChannelFilter
            // 
            this.cmbSubChannelFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSubChannelFilter.FormattingEnabled = true;
            this.cmbSubChannelFilter.Location = new System.Drawing.Point(104, 0);
            this.cmbSubChannelFilter.Name = "cmbSubChannelFilter";
            this.cmbSubChannelFilter.Size = new System.Drawing.Size(208, 21);
            this.cmbSubChannelFilter.TabIndex = 1;
            // 
            // lblSubChannelFilter
            // 
            this.lblSubChannelFilter.AutoSize = true;
            this.lblSubChannelFilter.Location = new System.Drawing.Point(4, 3);
            this.lblSubChannelFilter.Name = "lblSubChannelFilter";
            this.lblSubChannelFilter.Size = new System.Drawing.Size(95, 13);
            this.lblSubChannelFilter.TabIndex = 0;
            this.lblSubChannelFilter.Text = "Sub-channel Filter:";
            // 
            // grpDataCaptureControlsKanas2
            // 
            this.grpDataCaptureControlsKanas2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpDataCaptureControlsKanas2.Controls.Add(this.pnlBusPowerDown);
            this.grpDataCaptureControlsKanas2.Controls.Add(this.pnlSystemClock);
            this.grpDataCaptureControlsKanas2.Controls.Add(this.pnlDataFormatMode);
            this.grpDataCaptureControlsKanas2.Enabled = false;
            this.grpDataCaptureControlsKanas2.Location = new System.Drawing.Point(2, 0);
            this.grpDataCaptureControlsKanas2.Margin = new System.Windows.Forms.Padding(0);
            this.grpDataCaptureControlsKanas2.Name = "grpDataCaptureControlsKanas2";
            this.grpDataCaptureControlsKanas2.Padding = new System.Windows.Forms.Padding(0);
            this.grpDataCaptureControlsKanas2.Size = new System.Drawing.Size(452, 89);
            this.grpDataCaptureControlsKanas2.TabIndex = 14;
            this.grpDataCaptureControlsKanas2.TabStop = false;
            // 
            // pnlBusPowerDown
            // 
            this.pnlBusPowerDown.Controls.Add(this.btnBusPowerDownJ2);
            this.pnlBusPowerDown.Controls.Add(this.btnBusPowerDownNone);
            this.pnlBusPowerDown.Controls.Add(this.lblBusPowerDown);
            this.pnlBusPowerDown.Location = new System.Drawing.Point(2, 61);
            this.pnlBusPowerDown.Name = "pnlBusPowerDown";
            this.pnlBusPowerDown.Size = new System.Drawing.Size(447, 21);
            this.pnlBusPowerDown.TabIndex = 16;
            // 
            // btnBusPowerDownJ2
            // 
            this.btnBusPowerDownJ2.AutoSize = true;
            this.btnBusPowerDownJ2.Location = new System.Drawing.Point(187, 0);
            this.btnBusPowerDownJ2.Name = "btnBusPowerDownJ2";
            this.btnBusPowerDownJ2.Size = new System.Drawing.Size(134, 17);
            this.btnBusPowerDownJ2.TabIndex = 2;
            this.btnBusPowerDownJ2.Text = "Bus A/B Has No Clock";
            this.btnBusPowerDownJ2.UseVisualStyleBackColor = true;
            // 
            // btnBusPowerDownNone
            // 
            this.btnBusPowerDownNone.AutoSize = true;
            this.btnBusPowerDownNone.Checked = true;
            this.btnBusPowerDownNone.Location = new System.Drawing.Point(108, 0);
            this.btnBusPowerDownNone.Name = "btnBusPowerDownNone";
            this.btnBusPowerDownNone.Size = new System.Drawing.Size(51, 17);
            this.btnBusPowerDownNone.TabIndex = 1;
            this.btnBusPowerDownNone.TabStop = true;
            this.btnBusPowerDownNone.Text = "None";
            this.btnBusPowerDownNone.UseVisualStyleBackColor = true;
            // 
            // lblBusPowerDown
            // 
            this.lblBusPowerDown.AutoSize = true;
            this.lblBusPowerDown.Location = new System.Drawing.Point(12, 3);
            this.lblBusPowerDown.Name = "lblBusPowerDown";
            this.lblBusPowerDown.Size = new System.Drawing.Size(92, 13);
            this.lblBusPowerDown.TabIndex = 0;
            this.lblBusPowerDown.Text = "Bus Power Down:";
            // 
            // pnlSystemClock
            // 
            this.pnlSystemClock.Controls.Add(this.btnSystemClockJ3);
            this.pnlSystemClock.Controls.Add(this.btnSystemClockJ2);
            this.pnlSystemClock.Controls.Add(this.lblSystemClock);
            this.pnlSystemClock.Location = new System.Drawing.Point(2, 39);
            this.pnlSystemClock.Name = "pnlSystemClock";
            this.pnlSystemClock.Size = new System.Drawing.Size(447, 17);
            this.pnlSystemClock.TabIndex = 15;
            // 
            // btnSystemClockJ3
            // 
            this.btnSystemClockJ3.AutoSize = true;
            this.btnSystemClockJ3.Checked = true;
            this.btnSystemClockJ3.Location = new System.Drawing.Point(108, 0);
            this.btnSystemClockJ3.Name = "btnSystemClockJ3";
            this.btnSystemClockJ3.Size = new System.Drawing.Size(73, 17);
            this.btnSystemClockJ3.TabIndex = 2;
            this.btnSystemClockJ3.TabStop = true;
            this.btnSystemClockJ3.Text = "Bus A (J3)";
            this.btnSystemClockJ3.UseVisualStyleBackColor = true;
            // 
            // btnSystemClockJ2
            // 
            this.btnSystemClockJ2.AutoSize = true;
            this.btnSystemClockJ2.Location = new System.Drawing.Point(187, 0);
            this.btnSystemClockJ2.Name = "btnSystemClockJ2";
            this.btnSystemClockJ2.Size = new System.Drawing.Size(73, 17);
            this.btnSystemClockJ2.TabIndex = 1;
            this.btnSystemClockJ2.Text = "Bus B (J2)";
            this.btnSystemClockJ2.UseVisualStyleBackColor = true;
            // 
            // lblSystemClock
            // 
            this.lblSystemClock.AutoSize = true;
            this.lblSystemClock.Location = new System.Drawing.Point(30, 3);
            this.lblSystemClock.Name = "lblSystemClock";
            this.lblSystemClock.Size = new System.Drawing.Size(74, 13);
            this.lblSystemClock.TabIndex = 0;
            this.lblSystemClock.Text = "System Clock:";
            // 
            // pnlDataFormatMode
            // 
            this.pnlDataFormatMode.Controls.Add(this.cmbDataFormatMode);
            this.pnlDataFormatMode.Controls.Add(this.lblDataFormatMode);
            this.pnlDataFormatMode.Location = new System.Drawing.Point(2, 12);
            this.pnlDataFormatMode.Name = "pnlDataFormatMode";
            this.pnlDataFormatMode.Size = new System.Drawing.Size(447, 25);
            this.pnlDataFormatMode.TabIndex = 14;
            // 
            // cmbDataFormatMode
            // 
            this.cmbDataFormatMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataFormatMode.FormattingEnabled = true;
            this.cmbDataFormatMode.Location = new System.Drawing.Point(108, 0);
            this.cmbDataFormatMode.Name = "cmbDataFormatMode";
            this.cmbDataFormatMode.Size = new System.Drawing.Size(208, 21);
            this.cmbDataFormatMode.TabIndex = 14;
            this.cmbDataFormatMode.SelectedIndexChanged += new System.EventHandler(this.dataFormatModeChanged);
            // 
            // lblDataFormatMode
            // 
            this.lblDataFormatMode.AutoSize = true;
            this.lblDataFormatMode.Location = new System.Drawing.Point(6, 3);
            this.lblDataFormatMode.Name = "lblDataFormatMode";
            this.lblDataFormatMode.Size = new System.Drawing.Size(98, 13);
            this.lblDataFormatMode.TabIndex = 13;
            this.lblDataFormatMode.Text = "Data Format Mode:";
            // 
            // Kanas2Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5Internal;
            this.Name = "Kanas2Control";
            this.Size = new System.Drawing.Size(460, 283);
            this.panelAdditionalControls.ResumeLayout(false);
            this.panelAdditionalControlsBottom.ResumeLayout(false);
            this.pnlOutputMode.ResumeLayout(false);
            this.pnlOutputMode.PerformLayout();
            this.pnlSubChannelFilter.ResumeLayout(false);
            this.pnlSubChannelFilter.PerformLayout();
            this.grpDataCaptureControlsKanas2.ResumeLayout(false);
            this.pnlBusPowerDown.ResumeLayout(false);
            this.pnlBusPowerDown.PerformLayout();
            this.pnlSystemClock.ResumeLayout(false);
            this.pnlSystemClock.PerformLayout();
            this.pnlDataFormatMode.ResumeLayout(false);
            this.pnlDataFormatMode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
