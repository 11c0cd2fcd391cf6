using System;

namespace RALDAREN.ADC.Device.Settings
{
    partial class AD9963Control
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
            this.gbTuning = new System.Windows.Forms.GroupBox();
            this.tbDelay = new System.Windows.Forms.TrackBar();
            this.btnDelaySet = new System.Windows.Forms.Button();
            this.txtDelay = new System.Windows.Forms.TextBox();
            this.lblDelay = new System.Windows.Forms.Label();
            this.gbClock = new System.Windows.Forms.GroupBox();
            this.btnFreqGet = new System.Windows.Forms.Button();
            this.txtFreq = new System.Windows.Forms.TextBox();
            this.lblFreq = new System.Windows.Forms.Label();
            this.cmbPolarity = new System.Windows.Forms.ComboBox();
            this.cmbRate = new System.Windows.Forms.ComboBox();
            this.lblTopology = new System.Windows.Forms.Label();
            this.lblPolarity = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gbBusConfig = new System.Windows.Forms.GroupBox();
            this.pnlHalfDuplex = new System.Windows.Forms.Panel();
            this.rbTransmit = new System.Windows.Forms.RadioButton();
            this.rbReceive = new System.Windows.Forms.RadioButton();
            this.rbOneClock = new System.Windows.Forms.RadioButton();
            this.rbTwoClock = new System.Windows.Forms.RadioButton();
            this.rbHalfDuplex = new System.Windows.Forms.RadioButton();
            this.rbFullDuplex = new System.Windows.Forms.RadioButton();
            this.gbClockConfig = new System.Windows.Forms.GroupBox();
            this.gbDirection = new System.Windows.Forms.GroupBox();
            this.gbTuning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbDelay)).BeginInit();
            this.gbClock.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbBusConfig.SuspendLayout();
            this.pnlHalfDuplex.SuspendLayout();
            this.gbClockConfig.SuspendLayout();
            this.gbDirection.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbTuning
            // 
            this.gbTuning.Controls.Add(this.tbDelay);
            this.gbTuning.Controls.Add(this.btnDelaySet);
            this.gbTuning.Controls.Add(this.txtDelay);
            this.gbTuning.Controls.Add(this.lblDelay);
            this.gbTuning.Location = new System.Drawing.Point(8, 72);
            this.gbTuning.Name = "gbTuning";
            this.gbTuning.Size = new System.Drawing.Size(304, 88);
            this.gbTuning.TabIndex = 4;
            this.gbTuning.TabStop = false;
            this.gbTuning.Text = "Clock Tuning";
            // 
            // tbDelay
            // 
            this.tbDelay.AutoSize = false;
            this.tbDelay.Location = new System.Drawing.Point(8, 56);
            this.tbDelay.Maximum = 1023;
            this.tbDelay.Name = "tbDelay";
            this.tbDelay.Size = new System.Drawing.Size(288, 24);
            this.tbDelay.TabIndex = 4;
            this.tbDelay.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbDelay.Scroll += new System.EventHandler(this.tbDelay_Scroll);
            // 
            // btnDelaySet
            // 
            this.btnDelaySet.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDelaySet.Location = new System.Drawing.Point(216, 24);
            this.btnDelaySet.Name = "btnDelaySet";
            this.btnDelaySet.Size = new System.Drawing.Size(80, 24);
            this.btnDelaySet.TabIndex = 3;
            this.btnDelaySet.Text = "Set";
            this.btnDelaySet.Click += new System.EventHandler(this.btnDelaySet_Click);
            // 
            // txtDelay
            // 
            this.txtDelay.Location = new System.Drawing.Point(112, 24);
            this.txtDelay.Name = "txtDelay";
            this.txtDelay.Size = new System.Drawing.Size(96, 20);
            this.txtDelay.TabIndex = 1;
            // 
            // lblDelay
            // 
            this.lblDelay.AutoSize = true;
            this.lblDelay.Location = new System.Drawing.Point(8, 24);
            this.lblDelay.Name = "lblDelay";
            this.lblDelay.Size = new System.Drawing.Size(37, 13);
            this.lblDelay.TabIndex = 0;
            this.lblDelay.Text = "Delay:";
            // 
            // gbClock
            // 
            this.gbClock.Controls.Add(this.btnFreqGet);
            this.gbClock.Controls.Add(this.txtFreq);
            this.gbClock.Controls.Add(this.lblFreq);
            this.gbClock.Location = new System.Drawing.Point(8, 8);
            this.gbClock.Name = "gbClock";
            this.gbClock.Size = new System.Drawing.Size(304, 56);
            this.gbClock.TabIndex = 5;
            this.gbClock.TabStop = false;
            this.gbClock.Text = "Receive Clock";
            // 
            // btnFreqGet
            // 
            this.btnFreqGet.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFreqGet.Location = new System.Drawing.Point(216, 24);
            this.btnFreqGet.Name = "btnFreqGet";
            this.btnFreqGet.Size = new System.Drawing.Size(80, 24);
            this.btnFreqGet.TabIndex = 2;
            this.btnFreqGet.Text = "Get";
            this.btnFreqGet.Click += new System.EventHandler(this.btnFreqGet_Click);
            // 
            // txtFreq
            // 
            this.txtFreq.Location = new System.Drawing.Point(112, 24);
            this.txtFreq.Name = "txtFreq";
            this.txtFreq.ReadOnly = true;
            this.txtFreq.Size = new System.Drawing.Size(96, 20);
            this.txtFreq.TabIndex = 1;
            // 
            // lblFreq
            // 
            this.lblFreq.AutoSize = true;
            this.lblFreq.Location = new System.Drawing.Point(8, 24);
            this.lblFreq.Name = "lblFreq";
            this.lblFreq.Size = new System.Drawing.Size(91, 13);
            this.lblFreq.TabIndex = 0;
            this.lblFreq.Text = "Frequency [MHz]:";
            // 
            // cmbPolarity
            // 
            this.cmbPolarity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPolarity.Location = new System.Drawing.Point(112, 56);
            this.cmbPolarity.Name = "cmbPolarity";
            this.cmbPolarity.Size = new System.Drawing.Size(96, 21);
            this.cmbPolarity.TabIndex = 21;
            this.cmbPolarity.SelectedIndexChanged += new System.EventHandler(this.cmbPolarity_SelectedIndexChanged);
            // 
            // cmbRate
            // 
            this.cmbRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRate.Location = new System.Drawing.Point(112, 24);
            this.cmbRate.Name = "cmbRate";
            this.cmbRate.Size = new System.Drawing.Size(96, 21);
            this.cmbRate.TabIndex = 19;
            this.cmbRate.SelectedIndexChanged += new System.EventHandler(this.cmbRate_SelectedIndexChanged);
            // 
            // lblTopology
            // 
            this.lblTopology.AutoSize = true;
            this.lblTopology.Location = new System.Drawing.Point(8, 24);
            this.lblTopology.Name = "lblTopology";
            this.lblTopology.Size = new System.Drawing.Size(33, 13);
            this.lblTopology.TabIndex = 18;
            this.lblTopology.Text = "Rate:";
            // 
            // lblPolarity
            // 
            this.lblPolarity.AutoSize = true;
            this.lblPolarity.Location = new System.Drawing.Point(8, 56);
            this.lblPolarity.Name = "lblPolarity";
            this.lblPolarity.Size = new System.Drawing.Size(44, 13);
            this.lblPolarity.TabIndex = 20;
            this.lblPolarity.Text = "Polarity:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmbRate);
            this.groupBox1.Controls.Add(this.cmbPolarity);
            this.groupBox1.Controls.Add(this.lblPolarity);
            this.groupBox1.Controls.Add(this.lblTopology);
            this.groupBox1.Location = new System.Drawing.Point(8, 168);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(304, 88);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Receive Mode";
            // 
            // gbBusConfig
            // 
            this.gbBusConfig.Controls.Add(this.pnlHalfDuplex);
            this.gbBusConfig.Controls.Add(this.rbHalfDuplex);
            this.gbBusConfig.Controls.Add(this.rbFullDuplex);
            this.gbBusConfig.Location = new System.Drawing.Point(320, 8);
            this.gbBusConfig.Name = "gbBusConfig";
            this.gbBusConfig.Size = new System.Drawing.Size(232, 248);
            this.gbBusConfig.TabIndex = 23;
            this.gbBusConfig.TabStop = false;
            this.gbBusConfig.Text = "Bus Configuration";
            // 
            // pnlHalfDuplex
            // 
            this.pnlHalfDuplex.Controls.Add(this.gbDirection);
            this.pnlHalfDuplex.Controls.Add(this.gbClockConfig);
            this.pnlHalfDuplex.Location = new System.Drawing.Point(16, 72);
            this.pnlHalfDuplex.Name = "pnlHalfDuplex";
            this.pnlHalfDuplex.Size = new System.Drawing.Size(208, 128);
            this.pnlHalfDuplex.TabIndex = 2;
            // 
            // rbTransmit
            // 
            this.rbTransmit.AutoSize = true;
            this.rbTransmit.Location = new System.Drawing.Point(104, 24);
            this.rbTransmit.Name = "rbTransmit";
            this.rbTransmit.Size = new System.Drawing.Size(65, 17);
            this.rbTransmit.TabIndex = 6;
            this.rbTransmit.TabStop = true;
            this.rbTransmit.Text = "Transmit";
            this.rbTransmit.UseVisualStyleBackColor = true;
            this.rbTransmit.CheckedChanged += new System.EventHandler(this.rbTransmit_CheckedChanged);
            // 
            // rbReceive
            // 
            this.rbReceive.AutoSize = true;
            this.rbReceive.Location = new System.Drawing.Point(8, 24);
            this.rbReceive.Name = "rbReceive";
            this.rbReceive.Size = new System.Drawing.Size(65, 17);
            this.rbReceive.TabIndex = 5;
            this.rbReceive.TabStop = true;
            this.rbReceive.Text = "Receive";
            this.rbReceive.UseVisualStyleBackColor = true;
            this.rbReceive.CheckedChanged += new System.EventHandler(this.rbReceive_CheckedChanged);
            // 
            // rbOneClock
            // 
            this.rbOneClock.AutoSize = true;
            this.rbOneClock.Location = new System.Drawing.Point(104, 24);
            this.rbOneClock.Name = "rbOneClock";
            this.rbOneClock.Size = new System.Drawing.Size(74, 17);
            this.rbOneClock.TabIndex = 3;
            this.rbOneClock.TabStop = true;
            this.rbOneClock.Text = "One clock";
            this.rbOneClock.UseVisualStyleBackColor = true;
            this.rbOneClock.CheckedChanged += new System.EventHandler(this.rbOneClock_CheckedChanged);
            // 
            // rbTwoClock
            // 
            this.rbTwoClock.AutoSize = true;
            this.rbTwoClock.Location = new System.Drawing.Point(8, 24);
            this.rbTwoClock.Name = "rbTwoClock";
            this.rbTwoClock.Size = new System.Drawing.Size(80, 17);
            this.rbTwoClock.TabIndex = 2;
            this.rbTwoClock.TabStop = true;
            this.rbTwoClock.Text = "Two clocks";
            this.rbTwoClock.UseVisualStyleBackColor = true;
            this.rbTwoClock.CheckedChanged += new System.EventHandler(this.rbTwoClock_CheckedChanged);
            // 
            // rbHalfDuplex
            // 
            this.rbHalfDuplex.AutoSize = true;
            this.rbHalfDuplex.Location = new System.Drawing.Point(8, 48);
            this.rbHalfDuplex.Name = "rbHalfDuplex";
            this.rbHalfDuplex.Size = new System.Drawing.Size(80, 17);
            this.rbHalfDuplex.TabIndex = 1;
            this.rbHalfDuplex.TabStop = true;
            this.rbHalfDuplex.Text = "Half-Duplex";
            this.rbHalfDuplex.UseVisualStyleBackColor = true;
            this.rbHalfDuplex.CheckedChanged += new System.EventHandler(this.rbHalfDuplex_CheckedChanged);
            // 
            // rbFullDuplex
            // 
            this.rbFullDuplex.AutoSize = true;
            this.rbFullDuplex.Location = new System.Drawing.Point(8, 24);
            this.rbFullDuplex.Name = "rbFullDuplex";
            this.rbFullDuplex.Size = new System.Drawing.Size(77, 17);
            this.rbFullDuplex.TabIndex = 0;
            this.rbFullDuplex.TabStop = true;
            this.rbFullDuplex.Text = "Full-Duplex";
            this.rbFullDuplex.UseVisualStyleBackColor = true;
            this.rbFullDuplex.CheckedChanged += new System.EventHandler(this.rbFullDuplex_CheckedChanged);
            // 
            // gbClockConfig
            // 
            this.gbClockConfig.Controls.Add(this.rbTwoClock);
            this.gbClockConfig.Controls.Add(this.rbOneClock);
            this.gbClockConfig.Location = new System.Drawing.Point(0, 0);
            this.gbClockConfig.Name = "gbClockConfig";
            this.gbClockConfig.Size = new System.Drawing.Size(208, 56);
            this.gbClockConfig.TabIndex = 7;
            this.gbClockConfig.TabStop = false;
            this.gbClockConfig.Text = "Clock Configuration";
            // 
            // gbDirection
            // 
            this.gbDirection.Controls.Add(this.rbTransmit);
            this.gbDirection.Controls.Add(this.rbReceive);
            this.gbDirection.Location = new System.Drawing.Point(0, 64);
            this.gbDirection.Name = "gbDirection";
            this.gbDirection.Size = new System.Drawing.Size(208, 56);
            this.gbDirection.TabIndex = 8;
            this.gbDirection.TabStop = false;
            this.gbDirection.Text = "Direction";
            // 
            // AD9963Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbBusConfig);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbTuning);
            this.Controls.Add(this.gbClock);
            this.Name = "AD9963Control";
            this.Size = new System.Drawing.Size(556, 269);
            this.gbTuning.ResumeLayout(false);
            this.gbTuning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbDelay)).EndInit();
            this.gbClock.ResumeLayout(false);
            this.gbClock.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbBusConfig.ResumeLayout(false);
            this.gbBusConfig.PerformLayout();
            this.pnlHalfDuplex.ResumeLayout(false);
            this.gbClockConfig.ResumeLayout(false);
            this.gbClockConfig.PerformLayout();
            this.gbDirection.ResumeLayout(false);
            this.gbDirection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbTuning;
        private System.Windows.Forms.TrackBar tbDelay;
        private System.Windows.Forms.Button btnDelaySet;
        private System.Windows.Forms.TextBox txtDelay;
        private System.Windows.Forms.Label lblDelay;
        private System.Windows.Forms.GroupBox gbClock;
        private System.Windows.Forms.Button btnFreqGet;
        private System.Windows.Forms.TextBox txtFreq;
        private System.Windows.Forms.Label lblFreq;
        private System.Windows.Forms.ComboBox cmbPolarity;
        private System.Windows.Forms.ComboBox cmbRate;
        private System.Windows.Forms.Label lblTopology;
        private System.Windows.Forms.Label lblPolarity;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox gbBusConfig;
        private System.Windows.Forms.Panel pnlHalfDuplex;
        private System.Windows.Forms.RadioButton rbHalfDuplex;
        private System.Windows.Forms.RadioButton rbFullDuplex;
        private System.Windows.Forms.RadioButton rbOneClock;
        private System.Windows.Forms.RadioButton rbTwoClock;
        private System.Windows.Forms.RadioButton rbTransmit;
        private System.Windows.Forms.RadioButton rbReceive;
        private System.Windows.Forms.GroupBox gbClockConfig;
        private System.Windows.Forms.GroupBox gbDirection;

    }
}
