namespace RALDAREN.ADC.Device.Settings
{
    partial class AD9650Control
    {
        private System.ComponentModel.IContainer components = null;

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
            this.btnDCOB = new System.Windows.Forms.RadioButton();
            this.chkIsRampEnabled = new System.Windows.Forms.CheckBox();
            this.pnlSPIClockRate = new System.Windows.Forms.Panel();
            this.lblDCO = new System.Windows.Forms.Label();
            this.btnDCOA = new System.Windows.Forms.RadioButton();
            this.chkIsTriggerEnabled = new System.Windows.Forms.CheckBox();
            this.pnlSPIClockRate.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDCOB
            // 
            this.btnDCOB.AutoSize = true;
            this.btnDCOB.Location = new System.Drawing.Point(129, 4);
            this.btnDCOB.Name = "btnDCOB";
            this.btnDCOB.Size = new System.Drawing.Size(32, 17);
            this.btnDCOB.TabIndex = 11;
            this.btnDCOB.Text = "B";
            this.btnDCOB.UseVisualStyleBackColor = true;
            // 
            // chkIsRampEnabled
            // 
            this.chkIsRampEnabled.AutoSize = true;
            this.chkIsRampEnabled.Location = new System.Drawing.Point(15, 13);
            this.chkIsRampEnabled.Name = "chkIsRampEnabled";
            this.chkIsRampEnabled.Size = new System.Drawing.Size(118, 17);
            this.chkIsRampEnabled.TabIndex = 16;
            this.chkIsRampEnabled.Text = "Enable debug ramp";
            this.chkIsRampEnabled.UseVisualStyleBackColor = true;
            // 
            // pnlSPIClockRate
            // 
            this.pnlSPIClockRate.Controls.Add(this.btnDCOB);
            this.pnlSPIClockRate.Controls.Add(this.lblDCO);
            this.pnlSPIClockRate.Controls.Add(this.btnDCOA);
            this.pnlSPIClockRate.Location = new System.Drawing.Point(15, 59);
            this.pnlSPIClockRate.Name = "pnlSPIClockRate";
            this.pnlSPIClockRate.Size = new System.Drawing.Size(178, 25);
            this.pnlSPIClockRate.TabIndex = 18;
            // 
            // lblDCO
            // 
            this.lblDCO.AutoSize = true;
            this.lblDCO.Location = new System.Drawing.Point(2, 6);
            this.lblDCO.Name = "lblDCO";
            this.lblDCO.Size = new System.Drawing.Size(66, 13);
            this.lblDCO.TabIndex = 0;
            this.lblDCO.Text = "Select DCO:";
            // 
            // btnDCOA
            // 
            this.btnDCOA.AutoSize = true;
            this.btnDCOA.Checked = true;
            this.btnDCOA.Location = new System.Drawing.Point(89, 4);
            this.btnDCOA.Name = "btnDCOA";
            this.btnDCOA.Size = new System.Drawing.Size(32, 17);
            this.btnDCOA.TabIndex = 10;
            this.btnDCOA.TabStop = true;
            this.btnDCOA.Text = "A";
            this.btnDCOA.UseVisualStyleBackColor = true;
            // 
            // chkIsTriggerEnabled
            // 
            this.chkIsTriggerEnabled.AutoSize = true;
            this.chkIsTriggerEnabled.Location = new System.Drawing.Point(15, 36);
            this.chkIsTriggerEnabled.Name = "chkIsTriggerEnabled";
            this.chkIsTriggerEnabled.Size = new System.Drawing.Size(131, 17);
            this.chkIsTriggerEnabled.TabIndex = 17;
            this.chkIsTriggerEnabled.Text = "Enable external trigger";
            this.chkIsTriggerEnabled.UseVisualStyleBackColor = true;
            // 
            // AD9650Control
            // 
            this.Controls.Add(this.chkIsRampEnabled);
            this.Controls.Add(this.pnlSPIClockRate);
            this.Controls.Add(this.chkIsTriggerEnabled);
            this.Name = "AD9650Control";
            this.Size = new System.Drawing.Size(276, 102);
            this.pnlSPIClockRate.ResumeLayout(false);
            this.pnlSPIClockRate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected internal System.Windows.Forms.RadioButton btnDCOB;
        protected internal System.Windows.Forms.CheckBox chkIsRampEnabled;
        protected internal System.Windows.Forms.Panel pnlSPIClockRate;
        protected internal System.Windows.Forms.Label lblDCO;
        protected internal System.Windows.Forms.RadioButton btnDCOA;
        protected internal System.Windows.Forms.CheckBox chkIsTriggerEnabled;
    }
}
