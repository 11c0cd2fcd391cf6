namespace RALDAREN.ADC.Analysis.FFT.Settings
{
    partial class AD6649FreqCalcControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.cmbNyquistZone = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkIsNcoEnabled = new System.Windows.Forms.CheckBox();
            this.pnlNcoFrequency = new System.Windows.Forms.Panel();
            this.txtNcoFrequency = new System.Windows.Forms.TextBox();
            this.pnlNcoFrequency.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(91, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "Frequency (MHz):";
            // 
            // cmbNyquistZone
            // 
            this.cmbNyquistZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNyquistZone.FormattingEnabled = true;
            this.cmbNyquistZone.Location = new System.Drawing.Point(77, 0);
            this.cmbNyquistZone.Name = "cmbNyquistZone";
            this.cmbNyquistZone.Size = new System.Drawing.Size(104, 21);
            this.cmbNyquistZone.TabIndex = 12;
            this.cmbNyquistZone.SelectedIndexChanged += new System.EventHandler(this.cmbNyquistZone_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Nyquist zone:";
            // 
            // chkIsNcoEnabled
            // 
            this.chkIsNcoEnabled.AutoSize = true;
            this.chkIsNcoEnabled.Location = new System.Drawing.Point(0, 30);
            this.chkIsNcoEnabled.Name = "chkIsNcoEnabled";
            this.chkIsNcoEnabled.Size = new System.Drawing.Size(91, 17);
            this.chkIsNcoEnabled.TabIndex = 19;
            this.chkIsNcoEnabled.Text = "NCO Enabled";
            this.chkIsNcoEnabled.UseVisualStyleBackColor = true;
            this.chkIsNcoEnabled.CheckedChanged += new System.EventHandler(this.chkIsNcoEnabled_CheckedChanged);
            // 
            // pnlNcoFrequency
            // 
            this.pnlNcoFrequency.Controls.Add(this.txtNcoFrequency);
            this.pnlNcoFrequency.Controls.Add(this.label2);
            this.pnlNcoFrequency.Location = new System.Drawing.Point(19, 53);
            this.pnlNcoFrequency.Name = "pnlNcoFrequency";
            this.pnlNcoFrequency.Size = new System.Drawing.Size(202, 23);
            this.pnlNcoFrequency.TabIndex = 20;
            // 
            // txtNcoFrequency
            // 
            this.txtNcoFrequency.Location = new System.Drawing.Point(94, 0);
            this.txtNcoFrequency.Name = "txtNcoFrequency";
            this.txtNcoFrequency.Size = new System.Drawing.Size(104, 20);
            this.txtNcoFrequency.TabIndex = 18;
            this.txtNcoFrequency.TextChanged += new System.EventHandler(this.txtNcoFrequency_TextChanged);
            // 
            // AD6649FreqCalcControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlNcoFrequency);
            this.Controls.Add(this.chkIsNcoEnabled);
            this.Controls.Add(this.cmbNyquistZone);
            this.Controls.Add(this.label1);
            this.Name = "AD6649FreqCalcControl";
            this.Size = new System.Drawing.Size(316, 127);
            this.pnlNcoFrequency.ResumeLayout(false);
            this.pnlNcoFrequency.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbNyquistZone;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkIsNcoEnabled;
        private System.Windows.Forms.Panel pnlNcoFrequency;
        private System.Windows.Forms.TextBox txtNcoFrequency;
    }
}
