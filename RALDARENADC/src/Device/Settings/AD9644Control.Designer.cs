namespace RALDAREN.ADC.Device.Settings
{
    partial class AD9644Control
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlRandom = new System.Windows.Forms.Panel();
            this.txtRandMult = new System.Windows.Forms.TextBox();
            this.chkRandom = new System.Windows.Forms.CheckBox();
            this.lblRandMult = new System.Windows.Forms.Label();
            this.chkDoChSel = new System.Windows.Forms.CheckBox();
            this.cmbTestMode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkDebug = new System.Windows.Forms.CheckBox();
            this.pnlRandom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlRandom
            // 
            this.pnlRandom.Controls.Add(this.txtRandMult);
            this.pnlRandom.Controls.Add(this.chkRandom);
            this.pnlRandom.Controls.Add(this.lblRandMult);
            this.pnlRandom.Location = new System.Drawing.Point(8, 64);
            this.pnlRandom.Name = "pnlRandom";
            this.pnlRandom.Size = new System.Drawing.Size(200, 48);
            this.pnlRandom.TabIndex = 10;
            // 
            // txtRandMult
            // 
            this.txtRandMult.Location = new System.Drawing.Point(80, 24);
            this.txtRandMult.Name = "txtRandMult";
            this.txtRandMult.Size = new System.Drawing.Size(120, 20);
            this.txtRandMult.TabIndex = 5;
            this.txtRandMult.TextChanged += new System.EventHandler(this.txtRandMult_TextChanged);
            // 
            // chkRandom
            // 
            this.chkRandom.AutoSize = true;
            this.chkRandom.Location = new System.Drawing.Point(0, 0);
            this.chkRandom.Name = "chkRandom";
            this.chkRandom.Size = new System.Drawing.Size(121, 17);
            this.chkRandom.TabIndex = 3;
            this.chkRandom.Text = "Add random number";
            this.chkRandom.UseVisualStyleBackColor = true;
            this.chkRandom.CheckedChanged += new System.EventHandler(this.chkRandom_CheckedChanged);
            // 
            // lblRandMult
            // 
            this.lblRandMult.AutoSize = true;
            this.lblRandMult.Location = new System.Drawing.Point(16, 24);
            this.lblRandMult.Name = "lblRandMult";
            this.lblRandMult.Size = new System.Drawing.Size(40, 13);
            this.lblRandMult.TabIndex = 4;
            this.lblRandMult.Text = "Scalar:";
            // 
            // chkDoChSel
            // 
            this.chkDoChSel.AutoSize = true;
            this.chkDoChSel.Location = new System.Drawing.Point(8, 40);
            this.chkDoChSel.Name = "chkDoChSel";
            this.chkDoChSel.Size = new System.Drawing.Size(199, 17);
            this.chkDoChSel.TabIndex = 9;
            this.chkDoChSel.Text = "Automatically select capture channel";
            this.chkDoChSel.UseVisualStyleBackColor = true;
            this.chkDoChSel.CheckedChanged += new System.EventHandler(this.chkDoChSel_CheckedChanged);
            // 
            // cmbTestMode
            // 
            this.cmbTestMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTestMode.FormattingEnabled = true;
            this.cmbTestMode.Location = new System.Drawing.Point(88, 8);
            this.cmbTestMode.Name = "cmbTestMode";
            this.cmbTestMode.Size = new System.Drawing.Size(121, 21);
            this.cmbTestMode.TabIndex = 8;
            this.cmbTestMode.SelectedIndexChanged += new System.EventHandler(this.cmbTestMode_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Output Mode:";
            // 
            // chkDebug
            // 
            this.chkDebug.AutoSize = true;
            this.chkDebug.Location = new System.Drawing.Point(8, 40);
            this.chkDebug.Name = "chkDebug";
            this.chkDebug.Size = new System.Drawing.Size(139, 17);
            this.chkDebug.TabIndex = 11;
            this.chkDebug.Text = "Enable all bits for debug";
            this.chkDebug.UseVisualStyleBackColor = true;
            this.chkDebug.CheckedChanged += new System.EventHandler(this.chkDebug_CheckedChanged);
            // 
            // AD9644Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkDebug);
            this.Controls.Add(this.cmbTestMode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlRandom);
            this.Controls.Add(this.chkDoChSel);
            this.Name = "AD9644Control";
            this.Size = new System.Drawing.Size(220, 124);
            this.pnlRandom.ResumeLayout(false);
            this.pnlRandom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel pnlRandom;
        private System.Windows.Forms.TextBox txtRandMult;
        private System.Windows.Forms.CheckBox chkRandom;
        private System.Windows.Forms.Label lblRandMult;
        private System.Windows.Forms.CheckBox chkDoChSel;
        private System.Windows.Forms.ComboBox cmbTestMode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkDebug;
    }
}
