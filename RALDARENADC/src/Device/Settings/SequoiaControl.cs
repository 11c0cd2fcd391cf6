/*
 * Extends the standard FPGA settings control with sync inputs: an enable check box, a
 * single/continuous mode radio pair and an eight-step phase combo. The sync group is shown only
 * when the constructor's isInternal flag is true. The enable box is usable only while the base
 * class's EnableDataCaptureControls is true, and the mode and phase panels follow the enable box.
 * A change to any of these inputs raises the base class's settings-changed notification.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    internal class SequoiaControl : ADCStandardFPGAControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxSyncControls;
        private System.Windows.Forms.Panel pnlSyncEnable;
        private System.Windows.Forms.CheckBox chkSyncEnable;
        private System.Windows.Forms.Panel pnlSyncPhase;
        private System.Windows.Forms.ComboBox cmbSyncPhase;
        private System.Windows.Forms.Label lblSyncPhase;
        private System.Windows.Forms.Panel pnlSyncMode;
        private System.Windows.Forms.RadioButton btnContinuous;
        private System.Windows.Forms.RadioButton btnSingle;
        private System.Windows.Forms.Label lblSyncMode;

        /// <summary>
        /// The order matches InitializeSyncPhase's strings, because SyncPhase casts SelectedIndex;
        /// for example, Deg90 is index 2.
        /// </summary>
        public enum SyncPhaseType
        { 
            Deg0 = 0, 
            Deg45, 
            Deg90, 
            Deg135, 
            Deg180, 
            Deg225, 
            Deg270, 
            Deg315 
        }

        public enum SyncModeType { Single = 0, Continuous = 1 }

        /// <summary>
        /// The phase combo is filled and set to index 0 before InitializeEventHandlers attaches
        /// SendSettingsChangedNotification, so that first selection raises no notification.
        /// </summary>
        public SequoiaControl(bool isInternal)
            : base(isInternal)
        {
            InitializeComponent();
            InitializaSyncVisibility(isInternal);
            SetInitializationComplete();
            InitializeSyncPhase();
            InitializeEventHandlers();
            InitializeComponentVisibility();
        }

        protected sealed override void SetInitializationComplete()
        {
            base.InitializationCompleted = true;
        }

        public SyncPhaseType SyncPhase
        {
            get { return (SyncPhaseType)cmbSyncPhase.SelectedIndex; }
            set { cmbSyncPhase.SelectedIndex = (int)value; }
        }

        public SyncModeType SyncMode
        {
            // Reads Continuous whenever Single is unchecked. The designer starts with Continuous
            // checked.
            get
            {
                if (btnSingle.Checked)
                {
                    return SyncModeType.Single;
                }
                else
                {
                    return SyncModeType.Continuous;
                }
            }
            set
            {
                if (value == SyncModeType.Single)
                {
                    btnSingle.Checked = true;
                    btnContinuous.Checked = false;
                }
                else
                {
                    btnSingle.Checked = false;
                    btnContinuous.Checked = true;
                }
            }
        }

        public bool SyncEnable
        {
            get { return chkSyncEnable.Checked; }
            set { chkSyncEnable.Checked = value; }
        }

        private void UpdateSyncPhaseAndSyncMode()
        {
            // Both panels start disabled in the designer and are enabled only while the sync box
            // is checked.
            pnlSyncMode.Enabled = SyncEnable;
            pnlSyncPhase.Enabled = SyncEnable;
        }

        private void InitializeSyncPhase()
        {
            cmbSyncPhase.Items.AddRange(new Object[] {
                "0 degrees",
                "45 degrees",
                "90 degrees",
                "135 degrees",
                "180 degrees",
                "225 degrees",
                "270 degrees",
                "315 degrees"});

            cmbSyncPhase.SelectedIndex = 0;
        }

        private void InitializaSyncVisibility(bool IsInternal)
        {
            // When IsInternal is false the whole sync group is hidden, but its controls still
            // exist and keep their values.
            groupBoxSyncControls.Visible = IsInternal;
        }

        private void InitializeEventHandlers()
        {
            base.EnableDataCaptureControlsChanged += new EventHandler(EnableSyncCheckBox);

            btnContinuous.CheckedChanged += new EventHandler(SendSettingsChangedNotification);
            btnSingle.CheckedChanged += new EventHandler(SendSettingsChangedNotification);
            chkSyncEnable.CheckedChanged += new EventHandler(SendSettingsChangedNotification);
            cmbSyncPhase.SelectedIndexChanged += new EventHandler(SendSettingsChangedNotification);
        }

        private void InitializeComponentVisibility()
        { 
            //Disable GT RX Equalization for SEQUOIA board since it is not supported currently
            IsGtxRxEqualizationControlEnabled = false;
        }

        /// <summary>
        /// This handles the base EnableDataCaptureControlsChanged event. The check box starts
        /// disabled in the designer, so sync cannot be turned on until the base enables capture
        /// controls.
        /// </summary>
        private void EnableSyncCheckBox(object sender, EventArgs e)
        {
            chkSyncEnable.Enabled = EnableDataCaptureControls;
        }

        /// <summary>
        /// InitializeComponent attaches this to chkSyncEnable.CheckedChanged. It updates the
        /// dependent panels first, then notifies.
        /// </summary>
        private void syncEnable(Object sender, EventArgs e)
        {
            UpdateSyncPhaseAndSyncMode();

            SendSettingsChangedNotification(sender, e);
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
        /// Designer layout: the sync group sits in the base's bottom additional panel, and
        /// DataCaptureControls is set to HADv6Internal.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxSyncControls = new System.Windows.Forms.GroupBox();
            this.pnlSyncEnable = new System.Windows.Forms.Panel();
            this.chkSyncEnable = new System.Windows.Forms.CheckBox();
            this.pnlSyncPhase = new System.Windows.Forms.Panel();
            this.cmbSyncPhase = new System.Windows.Forms.ComboBox();
            this.lblSyncPhase = new System.Windows.Forms.Label();
            this.pnlSyncMode = new System.Windows.Forms.Panel();
            this.btnContinuous = new System.Windows.Forms.RadioButton();
            this.btnSingle = new System.Windows.Forms.RadioButton();
            this.lblSyncMode = new System.Windows.Forms.Label();
            this.panelAdditionalControlsBottom.SuspendLayout();
            this.groupBoxSyncControls.SuspendLayout();
            this.pnlSyncEnable.SuspendLayout();
            this.pnlSyncPhase.SuspendLayout();
            this.pnlSyncMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.Controls.Add(this.groupBoxSyncControls);
            this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 171);
            this.panelAdditionalControlsBottom.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panelAdditionalControlsBottom.Size = new System.Drawing.Size(461, 98);
            // 
            // groupBoxSyncControls
            // 
            this.groupBoxSyncControls.AutoSize = true;
            this.groupBoxSyncControls.Controls.Add(this.pnlSyncEnable);
            this.groupBoxSyncControls.Controls.Add(this.pnlSyncPhase);
            this.groupBoxSyncControls.Controls.Add(this.pnlSyncMode);
            this.groupBoxSyncControls.Location = new System.Drawing.Point(0, -10);
            this.groupBoxSyncControls.Margin = new System.Windows.Forms.Padding(0);
            this.groupBoxSyncControls.Name = "groupBoxSyncControls";
            this.groupBoxSyncControls.Padding = new System.Windows.Forms.Padding(0);
            this.groupBoxSyncControls.Size = new System.Drawing.Size(456, 108);
            this.groupBoxSyncControls.TabIndex = 65;
            this.groupBoxSyncControls.TabStop = false;
            // 
            // pnlSyncEnable
            // 
            this.pnlSyncEnable.Controls.Add(this.chkSyncEnable);
            this.pnlSyncEnable.Location = new System.Drawing.Point(5, 5);
            this.pnlSyncEnable.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSyncEnable.Name = "pnlSyncEnable";
            this.pnlSyncEnable.Size = new System.Drawing.Size(449, 30);
            this.pnlSyncEnable.TabIndex = 68;
            // 
            // chkSyncEnable
            // 
            this.chkSyncEnable.AutoSize = true;
            this.chkSyncEnable.Enabled = false;
            this.chkSyncEnable.Location = new System.Drawing.Point(96, 8);
            this.chkSyncEnable.Margin = new System.Windows.Forms.Padding(0);
            this.chkSyncEnable.Name = "chkSyncEnable";
            this.chkSyncEnable.Size = new System.Drawing.Size(86, 17);
            this.chkSyncEnable.TabIndex = 0;
            this.chkSyncEnable.Text = "Sync Enable";
            this.chkSyncEnable.UseVisualStyleBackColor = true;
            this.chkSyncEnable.CheckedChanged += new System.EventHandler(this.syncEnable);
            // 
            // pnlSyncPhase
            // 
            this.pnlSyncPhase.Controls.Add(this.cmbSyncPhase);
            this.pnlSyncPhase.Controls.Add(this.lblSyncPhase);
            this.pnlSyncPhase.Enabled = false;
            this.pnlSyncPhase.Location = new System.Drawing.Point(5, 65);
            this.pnlSyncPhase.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSyncPhase.Name = "pnlSyncPhase";
            this.pnlSyncPhase.Size = new System.Drawing.Size(449, 30);
            this.pnlSyncPhase.TabIndex = 66;
            // 
            // cmbSyncPhase
            // 
            this.cmbSyncPhase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSyncPhase.FormattingEnabled = true;
            this.cmbSyncPhase.Location = new System.Drawing.Point(96, 4);
            this.cmbSyncPhase.Margin = new System.Windows.Forms.Padding(0);
            this.cmbSyncPhase.Name = "cmbSyncPhase";
            this.cmbSyncPhase.Size = new System.Drawing.Size(206, 21);
            this.cmbSyncPhase.TabIndex = 1;
            // 
            // lblSyncPhase
            // 
            this.lblSyncPhase.AutoSize = true;
            this.lblSyncPhase.Location = new System.Drawing.Point(17, 6);
            this.lblSyncPhase.Margin = new System.Windows.Forms.Padding(0);
            this.lblSyncPhase.Name = "lblSyncPhase";
            this.lblSyncPhase.Size = new System.Drawing.Size(67, 13);
            this.lblSyncPhase.TabIndex = 0;
            this.lblSyncPhase.Text = "Sync Phase:";
            // 
            // pnlSyncMode
            // 
            this.pnlSyncMode.Controls.Add(this.btnContinuous);
            this.pnlSyncMode.Controls.Add(this.btnSingle);
            this.pnlSyncMode.Controls.Add(this.lblSyncMode);
            this.pnlSyncMode.Enabled = false;
            this.pnlSyncMode.Location = new System.Drawing.Point(5, 35);
            this.pnlSyncMode.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSyncMode.Name = "pnlSyncMode";
            this.pnlSyncMode.Size = new System.Drawing.Size(449, 30);
            this.pnlSyncMode.TabIndex = 67;
            // 
            // btnContinuous
            // 
            this.btnContinuous.AutoSize = true;
            this.btnContinuous.Checked = true;
            this.btnContinuous.Location = new System.Drawing.Point(152, 7);
            this.btnContinuous.Margin = new System.Windows.Forms.Padding(0);
            this.btnContinuous.Name = "btnContinuous";
            this.btnContinuous.Size = new System.Drawing.Size(78, 17);
            this.btnContinuous.TabIndex = 4;
            this.btnContinuous.TabStop = true;
            this.btnContinuous.Text = "Continuous";
            this.btnContinuous.UseVisualStyleBackColor = true;
            // 
            // btnSingle
            // 
            this.btnSingle.AutoSize = true;
            this.btnSingle.Location = new System.Drawing.Point(96, 6);
            this.btnSingle.Margin = new System.Windows.Forms.Padding(0);
            this.btnSingle.Name = "btnSingle";
            this.btnSingle.Size = new System.Drawing.Size(54, 17);
            this.btnSingle.TabIndex = 3;
            this.btnSingle.Text = "Single";
            this.btnSingle.UseVisualStyleBackColor = true;
            // 
            // lblSyncMode
            // 
            this.lblSyncMode.AutoSize = true;
            this.lblSyncMode.Location = new System.Drawing.Point(19, 8);
            this.lblSyncMode.Margin = new System.Windows.Forms.Padding(0);
            this.lblSyncMode.Name = "lblSyncMode";
            this.lblSyncMode.Size = new System.Drawing.Size(64, 13);
            this.lblSyncMode.TabIndex = 2;
            this.lblSyncMode.Text = "Sync Mode:";
            // 
            // SequoiaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.Name = "SequoiaControl";
            this.Size = new System.Drawing.Size(461, 269);
            this.panelAdditionalControlsBottom.ResumeLayout(false);
            this.panelAdditionalControlsBottom.PerformLayout();
            this.groupBoxSyncControls.ResumeLayout(false);
            this.pnlSyncEnable.ResumeLayout(false);
            this.pnlSyncEnable.PerformLayout();
            this.pnlSyncPhase.ResumeLayout(false);
            this.pnlSyncPhase.PerformLayout();
            this.pnlSyncMode.ResumeLayout(false);
            this.pnlSyncMode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
