namespace RALDAREN.ADC.Device.Settings
{
    internal partial class Kanas2BControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ofdOpenTestDataFile = new System.Windows.Forms.OpenFileDialog();
            this.ckbEnableDataCaptureControls = new System.Windows.Forms.CheckBox();
            this.pnlSubChannelFilter = new System.Windows.Forms.Panel();
            this.cmbPingSelection = new System.Windows.Forms.ComboBox();
            this.lblPingFilter = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbPongSelection = new System.Windows.Forms.ComboBox();
            this.lblPongFilter = new System.Windows.Forms.Label();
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
            this.grpDataCaptureControls = new System.Windows.Forms.GroupBox();
            this.chkEnableKilopassFuse = new System.Windows.Forms.CheckBox();
            this.pnlSPIClockRate = new System.Windows.Forms.Panel();
            this.btnSPIClockRateFast = new System.Windows.Forms.RadioButton();
            this.lblSPIClockRate = new System.Windows.Forms.Label();
            this.btnSPIClockRateSlow = new System.Windows.Forms.RadioButton();
            this.chkIsRampEnabled = new System.Windows.Forms.CheckBox();
            this.chkIsTriggerEnabled = new System.Windows.Forms.CheckBox();
            this.testFileControl = new RALDAREN.ADC.Device.Settings.TestFileControl();
            this.pnlSubChannelFilter.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlBusPowerDown.SuspendLayout();
            this.pnlSystemClock.SuspendLayout();
            this.pnlDataFormatMode.SuspendLayout();
            this.grpDataCaptureControls.SuspendLayout();
            this.pnlSPIClockRate.SuspendLayout();
            this.SuspendLayout();
            // 
            // ofdOpenTestDataFile
            // 
            this.ofdOpenTestDataFile.DefaultExt = "*.dat";
            this.ofdOpenTestDataFile.Filter = "Data Files|*.dat|Text Files|*.txt|Xml Files|*.xml|All Files|*.*";
            this.ofdOpenTestDataFile.Title = "Open Test Data File";
            // 
            // ckbEnableDataCaptureControls
            // 
            this.ckbEnableDataCaptureControls.AutoSize = true;
            this.ckbEnableDataCaptureControls.Location = new System.Drawing.Point(108, 120);
            this.ckbEnableDataCaptureControls.Name = "ckbEnableDataCaptureControls";
            this.ckbEnableDataCaptureControls.Size = new System.Drawing.Size(166, 17);
            this.ckbEnableDataCaptureControls.TabIndex = 15;
            this.ckbEnableDataCaptureControls.Text = "Enable Data Capture Controls";
            this.ckbEnableDataCaptureControls.UseVisualStyleBackColor = true;
            this.ckbEnableDataCaptureControls.CheckedChanged += new System.EventHandler(this.enableDataCaptureControlsChanged);
            // 
            // pnlSubChannelFilter
            // 
            this.pnlSubChannelFilter.Controls.Add(this.cmbPingSelection);
            this.pnlSubChannelFilter.Controls.Add(this.lblPingFilter);
            this.pnlSubChannelFilter.Location = new System.Drawing.Point(3, 2);
            this.pnlSubChannelFilter.Name = "pnlSubChannelFilter";
            this.pnlSubChannelFilter.Size = new System.Drawing.Size(458, 30);
            this.pnlSubChannelFilter.TabIndex = 17;
            // 
            // cmbPingSelection
            // 
            this.cmbPingSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPingSelection.FormattingEnabled = true;
            this.cmbPingSelection.Location = new System.Drawing.Point(104, 4);
            this.cmbPingSelection.Name = "cmbPingSelection";
            this.cmbPingSelection.Size = new System.Drawing.Size(208, 21);
            this.cmbPingSelection.TabIndex = 1;
            this.cmbPingSelection.SelectedIndexChanged += new System.EventHandler(this.cmbPingSelection_SelectedIndexChanged);
            // 
            // lblPingFilter
            // 
            this.lblPingFilter.AutoSize = true;
            this.lblPingFilter.Location = new System.Drawing.Point(24, 9);
            this.lblPingFilter.Name = "lblPingFilter";
            this.lblPingFilter.Size = new System.Drawing.Size(78, 13);
            this.lblPingFilter.TabIndex = 0;
            this.lblPingFilter.Text = "Ping Selection:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbPongSelection);
            this.panel1.Controls.Add(this.lblPongFilter);
            this.panel1.Location = new System.Drawing.Point(3, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(458, 30);
            this.panel1.TabIndex = 18;
            // 
            // cmbPongSelection
            // 
            this.cmbPongSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPongSelection.FormattingEnabled = true;
            this.cmbPongSelection.Location = new System.Drawing.Point(104, 4);
            this.cmbPongSelection.Name = "cmbPongSelection";
            this.cmbPongSelection.Size = new System.Drawing.Size(208, 21);
            this.cmbPongSelection.TabIndex = 1;
            this.cmbPongSelection.SelectedIndexChanged += new System.EventHandler(this.cmbPongSelection_SelectedIndexChanged);
            // 
            // lblPongFilter
            // 
            this.lblPongFilter.AutoSize = true;
            this.lblPongFilter.Location = new System.Drawing.Point(20, 8);
            this.lblPongFilter.Name = "lblPongFilter";
            this.lblPongFilter.Size = new System.Drawing.Size(82, 13);
            this.lblPongFilter.TabIndex = 0;
            this.lblPongFilter.Text = "Pong Selection:";
            // 
            // pnlBusPowerDown
            // 
            this.pnlBusPowerDown.Controls.Add(this.btnBusPowerDownJ2);
            this.pnlBusPowerDown.Controls.Add(this.btnBusPowerDownNone);
            this.pnlBusPowerDown.Controls.Add(this.lblBusPowerDown);
            this.pnlBusPowerDown.Location = new System.Drawing.Point(1, 74);
            this.pnlBusPowerDown.Name = "pnlBusPowerDown";
            this.pnlBusPowerDown.Size = new System.Drawing.Size(450, 30);
            this.pnlBusPowerDown.TabIndex = 16;
            // 
            // btnBusPowerDownJ2
            // 
            this.btnBusPowerDownJ2.AutoSize = true;
            this.btnBusPowerDownJ2.Location = new System.Drawing.Point(187, 7);
            this.btnBusPowerDownJ2.Name = "btnBusPowerDownJ2";
            this.btnBusPowerDownJ2.Size = new System.Drawing.Size(134, 17);
            this.btnBusPowerDownJ2.TabIndex = 2;
            this.btnBusPowerDownJ2.Text = "Bus A/B Has No Clock";
            this.btnBusPowerDownJ2.UseVisualStyleBackColor = true;
            this.btnBusPowerDownJ2.CheckedChanged += new System.EventHandler(this.btnBusPowerDownJ2_CheckedChanged);
            // 
            // btnBusPowerDownNone
            // 
            this.btnBusPowerDownNone.AutoSize = true;
            this.btnBusPowerDownNone.Checked = true;
            this.btnBusPowerDownNone.Location = new System.Drawing.Point(108, 7);
            this.btnBusPowerDownNone.Name = "btnBusPowerDownNone";
            this.btnBusPowerDownNone.Size = new System.Drawing.Size(51, 17);
            this.btnBusPowerDownNone.TabIndex = 1;
            this.btnBusPowerDownNone.TabStop = true;
            this.btnBusPowerDownNone.Text = "None";
            this.btnBusPowerDownNone.UseVisualStyleBackColor = true;
            this.btnBusPowerDownNone.CheckedChanged += new System.EventHandler(this.btnBusPowerDownNone_CheckedChanged);
            // 
            // lblBusPowerDown
            // 
            this.lblBusPowerDown.AutoSize = true;
            this.lblBusPowerDown.Location = new System.Drawing.Point(12, 8);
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
            this.pnlSystemClock.Location = new System.Drawing.Point(1, 46);
            this.pnlSystemClock.Name = "pnlSystemClock";
            this.pnlSystemClock.Size = new System.Drawing.Size(450, 29);
            this.pnlSystemClock.TabIndex = 15;
            // 
            // btnSystemClockJ3
            // 
            this.btnSystemClockJ3.AutoSize = true;
            this.btnSystemClockJ3.Checked = true;
            this.btnSystemClockJ3.Location = new System.Drawing.Point(108, 7);
            this.btnSystemClockJ3.Name = "btnSystemClockJ3";
            this.btnSystemClockJ3.Size = new System.Drawing.Size(73, 17);
            this.btnSystemClockJ3.TabIndex = 2;
            this.btnSystemClockJ3.TabStop = true;
            this.btnSystemClockJ3.Text = "Bus A (J3)";
            this.btnSystemClockJ3.UseVisualStyleBackColor = true;
            this.btnSystemClockJ3.CheckedChanged += new System.EventHandler(this.btnSystemClockJ3_CheckedChanged);
            // 
            // btnSystemClockJ2
            // 
            this.btnSystemClockJ2.AutoSize = true;
            this.btnSystemClockJ2.Location = new System.Drawing.Point(187, 7);
            this.btnSystemClockJ2.Name = "btnSystemClockJ2";
            this.btnSystemClockJ2.Size = new System.Drawing.Size(73, 17);
            this.btnSystemClockJ2.TabIndex = 1;
            this.btnSystemClockJ2.Text = "Bus B (J2)";
            this.btnSystemClockJ2.UseVisualStyleBackColor = true;
            this.btnSystemClockJ2.CheckedChanged += new System.EventHandler(this.btnSystemClockJ2_CheckedChanged);
            // 
            // lblSystemClock
            // 
            this.lblSystemClock.AutoSize = true;
            this.lblSystemClock.Location = new System.Drawing.Point(30, 9);
            this.lblSystemClock.Name = "lblSystemClock";
            this.lblSystemClock.Size = new System.Drawing.Size(74, 13);
            this.lblSystemClock.TabIndex = 0;
            this.lblSystemClock.Text = "System Clock:";
            // 
            // pnlDataFormatMode
            // 
            this.pnlDataFormatMode.Controls.Add(this.cmbDataFormatMode);
            this.pnlDataFormatMode.Controls.Add(this.lblDataFormatMode);
            this.pnlDataFormatMode.Location = new System.Drawing.Point(1, 17);
            this.pnlDataFormatMode.Name = "pnlDataFormatMode";
            this.pnlDataFormatMode.Size = new System.Drawing.Size(450, 30);
            this.pnlDataFormatMode.TabIndex = 14;
            // 
            // cmbDataFormatMode
            // 
            this.cmbDataFormatMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataFormatMode.FormattingEnabled = true;
            this.cmbDataFormatMode.Location = new System.Drawing.Point(108, 4);
            this.cmbDataFormatMode.Name = "cmbDataFormatMode";
            this.cmbDataFormatMode.Size = new System.Drawing.Size(208, 21);
            this.cmbDataFormatMode.TabIndex = 14;
            this.cmbDataFormatMode.SelectedIndexChanged += new System.EventHandler(this.cmbDataFormatMode_SelectedIndexChanged);
            // 
            // lblDataFormatMode
            // 
            this.lblDataFormatMode.AutoSize = true;
            this.lblDataFormatMode.Location = new System.Drawing.Point(6, 9);
            this.lblDataFormatMode.Name = "lblDataFormatMode";
            this.lblDataFormatMode.Size = new System.Drawing.Size(98, 13);
            this.lblDataFormatMode.TabIndex = 13;
            this.lblDataFormatMode.Text = "Data Format Mode:";
            // 
            // grpDataCaptureControls
            // 
            this.grpDataCaptureControls.Controls.Add(this.chkEnableKilopassFuse);
            this.grpDataCaptureControls.Controls.Add(this.pnlSPIClockRate);
            this.grpDataCaptureControls.Controls.Add(this.chkIsRampEnabled);
            this.grpDataCaptureControls.Controls.Add(this.pnlDataFormatMode);
            this.grpDataCaptureControls.Controls.Add(this.chkIsTriggerEnabled);
            this.grpDataCaptureControls.Controls.Add(this.pnlBusPowerDown);
            this.grpDataCaptureControls.Controls.Add(this.pnlSystemClock);
            this.grpDataCaptureControls.Enabled = false;
            this.grpDataCaptureControls.Location = new System.Drawing.Point(1, 143);
            this.grpDataCaptureControls.Name = "grpDataCaptureControls";
            this.grpDataCaptureControls.Size = new System.Drawing.Size(460, 198);
            this.grpDataCaptureControls.TabIndex = 14;
            this.grpDataCaptureControls.TabStop = false;
            this.grpDataCaptureControls.Text = "Data Capture Controls";
            // 
            // chkEnableKilopassFuse
            // 
            this.chkEnableKilopassFuse.AutoSize = true;
            this.chkEnableKilopassFuse.Location = new System.Drawing.Point(107, 106);
            this.chkEnableKilopassFuse.Name = "chkEnableKilopassFuse";
            this.chkEnableKilopassFuse.Size = new System.Drawing.Size(127, 17);
            this.chkEnableKilopassFuse.TabIndex = 20;
            this.chkEnableKilopassFuse.Text = "Enable Kilopass Fuse";
            this.chkEnableKilopassFuse.UseVisualStyleBackColor = true;
            this.chkEnableKilopassFuse.CheckedChanged += new System.EventHandler(this.chkEnableKilopassFuse_CheckedChanged);
            // 
            // pnlSPIClockRate
            // 
            this.pnlSPIClockRate.Controls.Add(this.btnSPIClockRateFast);
            this.pnlSPIClockRate.Controls.Add(this.lblSPIClockRate);
            this.pnlSPIClockRate.Controls.Add(this.btnSPIClockRateSlow);
            this.pnlSPIClockRate.Location = new System.Drawing.Point(18, 168);
            this.pnlSPIClockRate.Name = "pnlSPIClockRate";
            this.pnlSPIClockRate.Size = new System.Drawing.Size(234, 25);
            this.pnlSPIClockRate.TabIndex = 19;
            // 
            // btnSPIClockRateFast
            // 
            this.btnSPIClockRateFast.AutoSize = true;
            this.btnSPIClockRateFast.Location = new System.Drawing.Point(166, 4);
            this.btnSPIClockRateFast.Name = "btnSPIClockRateFast";
            this.btnSPIClockRateFast.Size = new System.Drawing.Size(45, 17);
            this.btnSPIClockRateFast.TabIndex = 11;
            this.btnSPIClockRateFast.Text = "Fast";
            this.btnSPIClockRateFast.UseVisualStyleBackColor = true;
            this.btnSPIClockRateFast.CheckedChanged += new System.EventHandler(this.btnSPIClockRateFast_CheckedChanged);
            // 
            // lblSPIClockRate
            // 
            this.lblSPIClockRate.AutoSize = true;
            this.lblSPIClockRate.Location = new System.Drawing.Point(2, 6);
            this.lblSPIClockRate.Name = "lblSPIClockRate";
            this.lblSPIClockRate.Size = new System.Drawing.Size(83, 13);
            this.lblSPIClockRate.TabIndex = 0;
            this.lblSPIClockRate.Text = "SPI Clock Rate:";
            // 
            // btnSPIClockRateSlow
            // 
            this.btnSPIClockRateSlow.AutoSize = true;
            this.btnSPIClockRateSlow.Checked = true;
            this.btnSPIClockRateSlow.Location = new System.Drawing.Point(89, 4);
            this.btnSPIClockRateSlow.Name = "btnSPIClockRateSlow";
            this.btnSPIClockRateSlow.Size = new System.Drawing.Size(48, 17);
            this.btnSPIClockRateSlow.TabIndex = 10;
            this.btnSPIClockRateSlow.TabStop = true;
            this.btnSPIClockRateSlow.Text = "Slow";
            this.btnSPIClockRateSlow.UseVisualStyleBackColor = true;
            this.btnSPIClockRateSlow.CheckedChanged += new System.EventHandler(this.btnSPIClockRateSlow_CheckedChanged);
            // 
            // chkIsRampEnabled
            // 
            this.chkIsRampEnabled.AutoSize = true;
            this.chkIsRampEnabled.Location = new System.Drawing.Point(107, 128);
            this.chkIsRampEnabled.Name = "chkIsRampEnabled";
            this.chkIsRampEnabled.Size = new System.Drawing.Size(125, 17);
            this.chkIsRampEnabled.TabIndex = 17;
            this.chkIsRampEnabled.Text = "Enable Debug Ramp";
            this.chkIsRampEnabled.UseVisualStyleBackColor = true;
            this.chkIsRampEnabled.CheckedChanged += new System.EventHandler(this.chkIsRampEnabled_CheckedChanged);
            // 
            // chkIsTriggerEnabled
            // 
            this.chkIsTriggerEnabled.AutoSize = true;
            this.chkIsTriggerEnabled.Location = new System.Drawing.Point(107, 150);
            this.chkIsTriggerEnabled.Name = "chkIsTriggerEnabled";
            this.chkIsTriggerEnabled.Size = new System.Drawing.Size(136, 17);
            this.chkIsTriggerEnabled.TabIndex = 18;
            this.chkIsTriggerEnabled.Text = "Enable External Trigger";
            this.chkIsTriggerEnabled.UseVisualStyleBackColor = true;
            this.chkIsTriggerEnabled.CheckedChanged += new System.EventHandler(this.chkIsTriggerEnabled_CheckedChanged);
            // 
            // testFileControl
            // 
            this.testFileControl.ApplyTestDataFile = "";
            this.testFileControl.DefaultExt = "*.dat";
            this.testFileControl.Filter = "Data Files|*.dat|Text Files|*.txt|Xml Files|*.xml|All Files|*.*";
            this.testFileControl.Location = new System.Drawing.Point(3, 62);
            this.testFileControl.Name = "testFileControl";
            this.testFileControl.Size = new System.Drawing.Size(458, 59);
            this.testFileControl.TabIndex = 16;
            this.testFileControl.TestDataFile = "";
            this.testFileControl.UseTestDataFile = false;
            // 
            // Kanas2BControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpDataCaptureControls);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlSubChannelFilter);
            this.Controls.Add(this.testFileControl);
            this.Controls.Add(this.ckbEnableDataCaptureControls);
            this.Name = "Kanas2BControl";
            this.Size = new System.Drawing.Size(464, 344);
            this.pnlSubChannelFilter.ResumeLayout(false);
            this.pnlSubChannelFilter.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlBusPowerDown.ResumeLayout(false);
            this.pnlBusPowerDown.PerformLayout();
            this.pnlSystemClock.ResumeLayout(false);
            this.pnlSystemClock.PerformLayout();
            this.pnlDataFormatMode.ResumeLayout(false);
            this.pnlDataFormatMode.PerformLayout();
            this.grpDataCaptureControls.ResumeLayout(false);
            this.grpDataCaptureControls.PerformLayout();
            this.pnlSPIClockRate.ResumeLayout(false);
            this.pnlSPIClockRate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog ofdOpenTestDataFile;
        private System.Windows.Forms.CheckBox ckbEnableDataCaptureControls;
        public TestFileControl testFileControl;
        private System.Windows.Forms.Panel pnlSubChannelFilter;
        private System.Windows.Forms.ComboBox cmbPingSelection;
        private System.Windows.Forms.Label lblPingFilter;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbPongSelection;
        private System.Windows.Forms.Label lblPongFilter;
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
        private System.Windows.Forms.GroupBox grpDataCaptureControls;
        protected internal System.Windows.Forms.CheckBox chkEnableKilopassFuse;
        protected internal System.Windows.Forms.Panel pnlSPIClockRate;
        protected internal System.Windows.Forms.RadioButton btnSPIClockRateFast;
        protected internal System.Windows.Forms.Label lblSPIClockRate;
        protected internal System.Windows.Forms.RadioButton btnSPIClockRateSlow;
        protected internal System.Windows.Forms.CheckBox chkIsRampEnabled;
        protected internal System.Windows.Forms.CheckBox chkIsTriggerEnabled;



    }
}
