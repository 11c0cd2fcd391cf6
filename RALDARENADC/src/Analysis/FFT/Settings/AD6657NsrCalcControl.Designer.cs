using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.ADC.Analysis.FFT.Settings
{
    partial class AD6657NsrCalcControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.label1 = new System.Windows.Forms.Label();
            this.nudNSRTuningWord = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.txtNSRBounds = new System.Windows.Forms.TextBox();
            this.txtNSRBandwidth = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbNSRMode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudNSRTuningWord)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Mode:";
            // 
            // nudNSRTuningWord
            // 
            this.nudNSRTuningWord.Location = new System.Drawing.Point(77, 32);
            this.nudNSRTuningWord.Name = "nudNSRTuningWord";
            this.nudNSRTuningWord.Size = new System.Drawing.Size(104, 20);
            this.nudNSRTuningWord.TabIndex = 9;
            this.nudNSRTuningWord.ValueChanged += new System.EventHandler(this.nudNSRTuningWord_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(-3, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Tuning word:";
            // 
            // txtNSRBounds
            // 
            this.txtNSRBounds.Location = new System.Drawing.Point(77, 88);
            this.txtNSRBounds.Name = "txtNSRBounds";
            this.txtNSRBounds.ReadOnly = true;
            this.txtNSRBounds.Size = new System.Drawing.Size(72, 20);
            this.txtNSRBounds.TabIndex = 5;
            // 
            // txtNSRBandwidth
            // 
            this.txtNSRBandwidth.Location = new System.Drawing.Point(77, 64);
            this.txtNSRBandwidth.Name = "txtNSRBandwidth";
            this.txtNSRBandwidth.Size = new System.Drawing.Size(72, 20);
            this.txtNSRBandwidth.TabIndex = 4;
            this.txtNSRBandwidth.TextChanged += new System.EventHandler(this.txtNSRBandwidth_TextChanged);
            this.txtNSRBandwidth.Validating += new System.ComponentModel.CancelEventHandler(this.txtNSRBandwidth_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-3, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Bandwidth:";
            // 
            // cmbNSRMode
            // 
            this.cmbNSRMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNSRMode.FormattingEnabled = true;
            this.cmbNSRMode.Location = new System.Drawing.Point(77, 0);
            this.cmbNSRMode.Name = "cmbNSRMode";
            this.cmbNSRMode.Size = new System.Drawing.Size(104, 21);
            this.cmbNSRMode.TabIndex = 2;
            this.cmbNSRMode.SelectedIndexChanged += new System.EventHandler(this.cmbNSRMode_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(157, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(25, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "*  fs";
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Location = new System.Drawing.Point(-3, 114);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(90, 13);
            this.lblWarning.TabIndex = 10;
            this.lblWarning.Text = "* Warning Label *";
            // 
            // AD6657NsrCalcControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.nudNSRTuningWord);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbNSRMode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtNSRBounds);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtNSRBandwidth);
            this.Name = "AD6657NsrCalcControl";
            this.Size = new System.Drawing.Size(601, 166);
            ((System.ComponentModel.ISupportInitialize)(this.nudNSRTuningWord)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Label label1;
        private ComboBox cmbNSRMode;
        private TextBox txtNSRBandwidth;
        private Label label2;
        private TextBox txtNSRBounds;
        private Label label4;
        private NumericUpDown nudNSRTuningWord;
        private Label label3;
        private Label lblWarning;


    }
}
