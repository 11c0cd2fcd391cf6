using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.ADC.Analysis.FFT.Settings
{
    partial class AD6659NsrCalcControl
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
            this.cmbNSRMode = new System.Windows.Forms.ComboBox();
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
            // AD6659NsrCalcControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbNSRMode);
            this.Controls.Add(this.label1);
            this.Name = "AD6659NsrCalcControl";
            this.Size = new System.Drawing.Size(204, 37);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Label label1;
        private ComboBox cmbNSRMode;


    }
}
