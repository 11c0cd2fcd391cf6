namespace RALDAREN.ADC.Device.Settings
{
    partial class AD6641Control
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbOutputMode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkHistDataBits = new System.Windows.Forms.CheckBox();
            this.gbOutputPort = new System.Windows.Forms.GroupBox();
            this.gbFifoSelect = new System.Windows.Forms.GroupBox();
            this.rbFifoB = new System.Windows.Forms.RadioButton();
            this.rbFifoA = new System.Windows.Forms.RadioButton();
            this.rbOutputParallel = new System.Windows.Forms.RadioButton();
            this.rbOutputSpi = new System.Windows.Forms.RadioButton();
            this.rbOutputSport = new System.Windows.Forms.RadioButton();
            this.pnlOutputMode = new System.Windows.Forms.Panel();
            this.chkExtendedRange = new System.Windows.Forms.CheckBox();
            this.pnlSettings = new System.Windows.Forms.Panel();
            this.gbOutputPort.SuspendLayout();
            this.gbFifoSelect.SuspendLayout();
            this.pnlOutputMode.SuspendLayout();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbOutputMode
            // 
            this.cmbOutputMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbOutputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutputMode.FormattingEnabled = true;
            this.cmbOutputMode.Location = new System.Drawing.Point(94, 0);
            this.cmbOutputMode.Name = "cmbOutputMode";
            this.cmbOutputMode.Size = new System.Drawing.Size(142, 21);
            this.cmbOutputMode.TabIndex = 3;
            this.cmbOutputMode.SelectedIndexChanged += new System.EventHandler(this.cmbOutputMode_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Output Mode:";
            // 
            // chkHistDataBits
            // 
            this.chkHistDataBits.AutoSize = true;
            this.chkHistDataBits.Location = new System.Drawing.Point(94, 27);
            this.chkHistDataBits.Name = "chkHistDataBits";
            this.chkHistDataBits.Size = new System.Drawing.Size(116, 17);
            this.chkHistDataBits.TabIndex = 4;
            this.chkHistDataBits.Text = "Keep data bits only";
            this.chkHistDataBits.UseVisualStyleBackColor = true;
            this.chkHistDataBits.CheckedChanged += new System.EventHandler(this.chkHistDataBits_CheckedChanged);
            // 
            // gbOutputPort
            // 
            this.gbOutputPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOutputPort.Controls.Add(this.gbFifoSelect);
            this.gbOutputPort.Controls.Add(this.rbOutputParallel);
            this.gbOutputPort.Controls.Add(this.rbOutputSpi);
            this.gbOutputPort.Controls.Add(this.rbOutputSport);
            this.gbOutputPort.Location = new System.Drawing.Point(6, 83);
            this.gbOutputPort.Name = "gbOutputPort";
            this.gbOutputPort.Size = new System.Drawing.Size(230, 90);
            this.gbOutputPort.TabIndex = 5;
            this.gbOutputPort.TabStop = false;
            this.gbOutputPort.Text = "Output Port";
            // 
            // gbFifoSelect
            // 
            this.gbFifoSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFifoSelect.Controls.Add(this.rbFifoB);
            this.gbFifoSelect.Controls.Add(this.rbFifoA);
            this.gbFifoSelect.Location = new System.Drawing.Point(88, 19);
            this.gbFifoSelect.Name = "gbFifoSelect";
            this.gbFifoSelect.Size = new System.Drawing.Size(136, 49);
            this.gbFifoSelect.TabIndex = 3;
            this.gbFifoSelect.TabStop = false;
            this.gbFifoSelect.Text = "FIFO Select";
            // 
            // rbFifoB
            // 
            this.rbFifoB.AutoSize = true;
            this.rbFifoB.Location = new System.Drawing.Point(61, 23);
            this.rbFifoB.Name = "rbFifoB";
            this.rbFifoB.Size = new System.Drawing.Size(32, 17);
            this.rbFifoB.TabIndex = 1;
            this.rbFifoB.TabStop = true;
            this.rbFifoB.Text = "B";
            this.rbFifoB.UseVisualStyleBackColor = true;
            this.rbFifoB.CheckedChanged += new System.EventHandler(this.rbFifo_CheckedChanged);
            // 
            // rbFifoA
            // 
            this.rbFifoA.AutoSize = true;
            this.rbFifoA.Location = new System.Drawing.Point(6, 23);
            this.rbFifoA.Name = "rbFifoA";
            this.rbFifoA.Size = new System.Drawing.Size(32, 17);
            this.rbFifoA.TabIndex = 0;
            this.rbFifoA.TabStop = true;
            this.rbFifoA.Text = "A";
            this.rbFifoA.UseVisualStyleBackColor = true;
            this.rbFifoA.CheckedChanged += new System.EventHandler(this.rbFifo_CheckedChanged);
            // 
            // rbOutputParallel
            // 
            this.rbOutputParallel.AutoSize = true;
            this.rbOutputParallel.Location = new System.Drawing.Point(6, 65);
            this.rbOutputParallel.Name = "rbOutputParallel";
            this.rbOutputParallel.Size = new System.Drawing.Size(59, 17);
            this.rbOutputParallel.TabIndex = 2;
            this.rbOutputParallel.TabStop = true;
            this.rbOutputParallel.Text = "Parallel";
            this.rbOutputParallel.UseVisualStyleBackColor = true;
            this.rbOutputParallel.CheckedChanged += new System.EventHandler(this.rbOutputPort_CheckedChanged);
            // 
            // rbOutputSpi
            // 
            this.rbOutputSpi.AutoSize = true;
            this.rbOutputSpi.Location = new System.Drawing.Point(6, 42);
            this.rbOutputSpi.Name = "rbOutputSpi";
            this.rbOutputSpi.Size = new System.Drawing.Size(42, 17);
            this.rbOutputSpi.TabIndex = 1;
            this.rbOutputSpi.TabStop = true;
            this.rbOutputSpi.Text = "SPI";
            this.rbOutputSpi.UseVisualStyleBackColor = true;
            this.rbOutputSpi.CheckedChanged += new System.EventHandler(this.rbOutputPort_CheckedChanged);
            // 
            // rbOutputSport
            // 
            this.rbOutputSport.AutoSize = true;
            this.rbOutputSport.Location = new System.Drawing.Point(6, 19);
            this.rbOutputSport.Name = "rbOutputSport";
            this.rbOutputSport.Size = new System.Drawing.Size(62, 17);
            this.rbOutputSport.TabIndex = 0;
            this.rbOutputSport.TabStop = true;
            this.rbOutputSport.Text = "SPORT";
            this.rbOutputSport.UseVisualStyleBackColor = true;
            this.rbOutputSport.CheckedChanged += new System.EventHandler(this.rbOutputPort_CheckedChanged);
            // 
            // pnlOutputMode
            // 
            this.pnlOutputMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOutputMode.Controls.Add(this.chkExtendedRange);
            this.pnlOutputMode.Controls.Add(this.label1);
            this.pnlOutputMode.Controls.Add(this.cmbOutputMode);
            this.pnlOutputMode.Controls.Add(this.chkHistDataBits);
            this.pnlOutputMode.Location = new System.Drawing.Point(0, 0);
            this.pnlOutputMode.Name = "pnlOutputMode";
            this.pnlOutputMode.Size = new System.Drawing.Size(236, 77);
            this.pnlOutputMode.TabIndex = 6;
            // 
            // chkExtendedRange
            // 
            this.chkExtendedRange.AutoSize = true;
            this.chkExtendedRange.Location = new System.Drawing.Point(94, 50);
            this.chkExtendedRange.Name = "chkExtendedRange";
            this.chkExtendedRange.Size = new System.Drawing.Size(122, 17);
            this.chkExtendedRange.TabIndex = 6;
            this.chkExtendedRange.Text = "Use extended range";
            this.chkExtendedRange.UseVisualStyleBackColor = true;
            this.chkExtendedRange.CheckedChanged += new System.EventHandler(this.chkExtendedRange_CheckedChanged);
            // 
            // pnlSettings
            // 
            this.pnlSettings.Controls.Add(this.pnlOutputMode);
            this.pnlSettings.Controls.Add(this.gbOutputPort);
            this.pnlSettings.Location = new System.Drawing.Point(8, 8);
            this.pnlSettings.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new System.Drawing.Size(248, 188);
            this.pnlSettings.TabIndex = 7;
            // 
            // AD6641Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlSettings);
            this.Name = "AD6641Control";
            this.Size = new System.Drawing.Size(271, 206);
            this.gbOutputPort.ResumeLayout(false);
            this.gbOutputPort.PerformLayout();
            this.gbFifoSelect.ResumeLayout(false);
            this.gbFifoSelect.PerformLayout();
            this.pnlOutputMode.ResumeLayout(false);
            this.pnlOutputMode.PerformLayout();
            this.pnlSettings.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ComboBox cmbOutputMode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkHistDataBits;
        private System.Windows.Forms.GroupBox gbOutputPort;
        private System.Windows.Forms.RadioButton rbOutputParallel;
        private System.Windows.Forms.RadioButton rbOutputSpi;
        private System.Windows.Forms.RadioButton rbOutputSport;
        private System.Windows.Forms.Panel pnlOutputMode;
        private System.Windows.Forms.Panel pnlSettings;
        private System.Windows.Forms.GroupBox gbFifoSelect;
        private System.Windows.Forms.RadioButton rbFifoB;
        private System.Windows.Forms.RadioButton rbFifoA;
        private System.Windows.Forms.CheckBox chkExtendedRange;
    }
}
