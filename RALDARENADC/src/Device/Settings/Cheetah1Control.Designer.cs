using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    partial class Cheetah1Control
    {
        private IContainer components;

        private Panel pnlDebugMode;
        private ComboBox cmbDebugMode;
        private Label lblDebugMode;

        private Panel panelCheckBoxControls;
        private CheckBox chkEnable4WiredSpi;
        private CheckBox chkDIVCLKDivideBy5;
        private FlowLayoutPanel flowLayoutPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlDebugMode = new System.Windows.Forms.Panel();
            this.cmbDebugMode = new System.Windows.Forms.ComboBox();
            this.lblDebugMode = new System.Windows.Forms.Label();
            this.panelCheckBoxControls = new System.Windows.Forms.Panel();
            this.chkEnable4WiredSpi = new System.Windows.Forms.CheckBox();
            this.chkDIVCLKDivideBy5 = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelAdditionalControls.SuspendLayout();
            this.pnlDebugMode.SuspendLayout();
            this.panelCheckBoxControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelAdditionalControls.Controls.Add(this.pnlDebugMode);
            this.panelAdditionalControls.Controls.Add(this.panelCheckBoxControls);
            this.panelAdditionalControls.Size = new System.Drawing.Size(461, 73);
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 294);
            // 
            // pnlDebugMode
            // 
            this.pnlDebugMode.Controls.Add(this.cmbDebugMode);
            this.pnlDebugMode.Controls.Add(this.lblDebugMode);
            this.pnlDebugMode.Enabled = false;
            this.pnlDebugMode.Location = new System.Drawing.Point(0, 3);
            this.pnlDebugMode.Name = "pnlDebugMode";
            this.pnlDebugMode.Size = new System.Drawing.Size(456, 28);
            this.pnlDebugMode.TabIndex = 11;
            // 
            // cmbDebugMode
            // 
            this.cmbDebugMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDebugMode.FormattingEnabled = true;
            this.cmbDebugMode.Location = new System.Drawing.Point(104, 4);
            this.cmbDebugMode.Name = "cmbDebugMode";
            this.cmbDebugMode.Size = new System.Drawing.Size(346, 21);
            this.cmbDebugMode.TabIndex = 1;
            // 
            // lblDebugMode
            // 
            this.lblDebugMode.AutoSize = true;
            this.lblDebugMode.Location = new System.Drawing.Point(26, 7);
            this.lblDebugMode.Name = "lblDebugMode";
            this.lblDebugMode.Size = new System.Drawing.Size(72, 13);
            this.lblDebugMode.TabIndex = 0;
            this.lblDebugMode.Text = "Debug Mode:";
            //
            // panelCheckBoxControls
            // 
            this.panelCheckBoxControls.AutoSize = true;
            this.panelCheckBoxControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelCheckBoxControls.Controls.Add(this.chkEnable4WiredSpi);
            this.panelCheckBoxControls.Controls.Add(this.chkDIVCLKDivideBy5);
            this.panelCheckBoxControls.Location = new System.Drawing.Point(2, 34);
            this.panelCheckBoxControls.Margin = new System.Windows.Forms.Padding(0);
            this.panelCheckBoxControls.MinimumSize = new System.Drawing.Size(450, 0);
            this.panelCheckBoxControls.Name = "panelCheckBoxControls";
            this.panelCheckBoxControls.Size = new System.Drawing.Size(450, 39);
            this.panelCheckBoxControls.TabIndex = 47;
            // 
            // chkEnable4WiredSpi
            // 
            this.chkEnable4WiredSpi.AutoSize = true;
            this.chkEnable4WiredSpi.Location = new System.Drawing.Point(102, 22);
            this.chkEnable4WiredSpi.Margin = new System.Windows.Forms.Padding(0);
            this.chkEnable4WiredSpi.Name = "chkEnable4WiredSpi";
            this.chkEnable4WiredSpi.Size = new System.Drawing.Size(116, 17);
            this.chkEnable4WiredSpi.TabIndex = 42;
            this.chkEnable4WiredSpi.Text = "Enable 4 wired SPI";
            this.chkEnable4WiredSpi.UseVisualStyleBackColor = true;
            // 
            // chkDIVCLKDivideBy5
            // 
            this.chkDIVCLKDivideBy5.AutoSize = true;
            this.chkDIVCLKDivideBy5.Location = new System.Drawing.Point(102, 3);
            this.chkDIVCLKDivideBy5.Margin = new System.Windows.Forms.Padding(0);
            this.chkDIVCLKDivideBy5.Name = "chkDIVCLKDivideBy5";
            this.chkDIVCLKDivideBy5.Size = new System.Drawing.Size(148, 17);
            this.chkDIVCLKDivideBy5.TabIndex = 41;
            this.chkDIVCLKDivideBy5.Text = "Force DIVCLK divide by 5";
            this.chkDIVCLKDivideBy5.UseVisualStyleBackColor = true;
            //
            // flowLayoutPanel
            //
			this.flowLayoutPanel.AutoSize = true;
			this.flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			this.flowLayoutPanel.Size = new System.Drawing.Size(461, 294);
			this.flowLayoutPanel.TabIndex = 44;
            //
            // Cheetah1Control
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.flowLayoutPanel);
            this.DataCaptureControls = ADC.Device.Settings.ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.IsAltRefClkControlEnabled = true;
            this.IsGtxRxEqualizationControlEnabled = true;
            this.Name = "Cheetah1Control";
            this.Size = new System.Drawing.Size(461, 294);
            this.panelAdditionalControls.ResumeLayout(false);
            this.panelAdditionalControls.PerformLayout();
            this.pnlDebugMode.ResumeLayout(false);
            this.pnlDebugMode.PerformLayout();
            this.panelCheckBoxControls.ResumeLayout(false);
            this.panelCheckBoxControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
