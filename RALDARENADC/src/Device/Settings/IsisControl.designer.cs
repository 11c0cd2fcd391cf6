using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    partial class IsisControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.Panel pnlSiliconRevision;
        private System.Windows.Forms.RadioButton radioBtnSiliconRevR2;
        private System.Windows.Forms.RadioButton radioBtnSiliconRevR1;
        private System.Windows.Forms.Label lblSiliconRevision;
        private FlowLayoutPanel flowLayoutPanel;
        private Panel pnlDcoControls;
        private CheckBox chkSelectDcoB;
        private CheckBox chkDcoPowerDown;
        private Label label2;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.pnlSiliconRevision = new System.Windows.Forms.Panel();
            this.radioBtnSiliconRevR2 = new System.Windows.Forms.RadioButton();
            this.radioBtnSiliconRevR1 = new System.Windows.Forms.RadioButton();
            this.lblSiliconRevision = new System.Windows.Forms.Label();
            this.pnlDcoControls = new System.Windows.Forms.Panel();
            this.chkSelectDcoB = new System.Windows.Forms.CheckBox();
            this.chkDcoPowerDown = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panelAdditionalControls.SuspendLayout();
            this.pnlSiliconRevision.SuspendLayout();
            this.pnlDcoControls.SuspendLayout();
            this.SuspendLayout();
            //
            // panelAdditionalControls
            //
			this.panelAdditionalControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelAdditionalControls.Controls.Add(this.pnlDcoControls);
			this.panelAdditionalControls.Controls.Add(this.pnlSiliconRevision);
			this.panelAdditionalControls.Size = new System.Drawing.Size(461, 53);
            //
            // panelAdditionalControlsBottom
            //
			this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 274);
            //
            // pnlSiliconRevision
            //
			this.pnlSiliconRevision.Controls.Add(this.radioBtnSiliconRevR2);
			this.pnlSiliconRevision.Controls.Add(this.radioBtnSiliconRevR1);
			this.pnlSiliconRevision.Controls.Add(this.lblSiliconRevision);
			this.pnlSiliconRevision.Location = new System.Drawing.Point(0, 0);
			this.pnlSiliconRevision.Name = "pnlSiliconRevision";
			this.pnlSiliconRevision.Size = new System.Drawing.Size(450, 27);
			this.pnlSiliconRevision.TabIndex = 42;
            // 
            // radioBtnSiliconRevR2
            // 
            this.radioBtnSiliconRevR2.AutoSize = true;
            this.radioBtnSiliconRevR2.Location = new System.Drawing.Point(181, 4);
            this.radioBtnSiliconRevR2.Name = "radioBtnSiliconRevR2";
            this.radioBtnSiliconRevR2.Size = new System.Drawing.Size(73, 17);
            this.radioBtnSiliconRevR2.TabIndex = 1;
            this.radioBtnSiliconRevR2.Text = "R2 Silicon";
            this.radioBtnSiliconRevR2.UseVisualStyleBackColor = true;
            // 
            // radioBtnSiliconRevR1
            // 
            this.radioBtnSiliconRevR1.AutoSize = true;
            this.radioBtnSiliconRevR1.Checked = true;
            this.radioBtnSiliconRevR1.Location = new System.Drawing.Point(102, 4);
            this.radioBtnSiliconRevR1.Name = "radioBtnSiliconRevR1";
            this.radioBtnSiliconRevR1.Size = new System.Drawing.Size(73, 17);
            this.radioBtnSiliconRevR1.TabIndex = 1;
            this.radioBtnSiliconRevR1.TabStop = true;
            this.radioBtnSiliconRevR1.Text = "R1 Silicon";
            this.radioBtnSiliconRevR1.UseVisualStyleBackColor = true;
            // 
            // lblSiliconRevision
            // 
            this.lblSiliconRevision.AutoSize = true;
            this.lblSiliconRevision.Location = new System.Drawing.Point(8, 6);
            this.lblSiliconRevision.Name = "lblSiliconRevision";
            this.lblSiliconRevision.Size = new System.Drawing.Size(88, 13);
            this.lblSiliconRevision.TabIndex = 0;
            this.lblSiliconRevision.Text = "Silicon Revision :";
            //
            // pnlDcoControls
            //
			this.pnlDcoControls.Controls.Add(this.chkSelectDcoB);
			this.pnlDcoControls.Controls.Add(this.chkDcoPowerDown);
			this.pnlDcoControls.Controls.Add(this.label2);
			this.pnlDcoControls.Enabled = true;
			this.pnlDcoControls.Location = new System.Drawing.Point(0, 24);
			this.pnlDcoControls.Name = "pnlDcoControls";
			this.pnlDcoControls.Size = new System.Drawing.Size(451, 26);
			this.pnlDcoControls.TabIndex = 44;
            //
            // chkSelectDcoB
            //
			this.chkSelectDcoB.AutoSize = true;
			this.chkSelectDcoB.Location = new System.Drawing.Point(218, 6);
			this.chkSelectDcoB.Name = "chkSelectDcoB";
			this.chkSelectDcoB.Size = new System.Drawing.Size(92, 17);
			this.chkSelectDcoB.TabIndex = 41;
			this.chkSelectDcoB.Text = "Select DCO B";
			this.chkSelectDcoB.UseVisualStyleBackColor = true;
            //
            // chkDcoPowerDown
            //
			this.chkDcoPowerDown.AutoSize = true;
			this.chkDcoPowerDown.Location = new System.Drawing.Point(104, 6);
			this.chkDcoPowerDown.Name = "chkDcoPowerDown";
			this.chkDcoPowerDown.Size = new System.Drawing.Size(108, 17);
			this.chkDcoPowerDown.TabIndex = 40;
			this.chkDcoPowerDown.Text = "Power Down Bus";
			this.chkDcoPowerDown.UseVisualStyleBackColor = true;
            //
            // label2
            //
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(19, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "DCO Controls :";
            // 
			// flowLayoutPanel
			//
			this.flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			this.flowLayoutPanel.Size = new System.Drawing.Size(460, 277);
			this.flowLayoutPanel.TabIndex = 44;
            //
            // IsisControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel);
            this.DataCaptureControls = ADC.Device.Settings.ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.IsAltRefClkControlEnabled = true;
            this.IsGtxRxEqualizationControlEnabled = true;
            this.Name = "IsisControl";
            this.Size = new System.Drawing.Size(460, 277);
            this.panelAdditionalControls.ResumeLayout(false);
            this.pnlSiliconRevision.ResumeLayout(false);
            this.pnlSiliconRevision.PerformLayout();
            this.pnlDcoControls.ResumeLayout(false);
            this.pnlDcoControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
