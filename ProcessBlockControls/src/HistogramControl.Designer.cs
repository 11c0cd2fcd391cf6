using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace ProcessBlockControls
{
    partial class HistogramControl
    {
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
            this.gbMain = new System.Windows.Forms.GroupBox();
            this.cmbHistSize = new System.Windows.Forms.ComboBox();
            this.lblHistSize = new System.Windows.Forms.Label();
            this.chkExtraCodes = new System.Windows.Forms.CheckBox();
            this.txtExtraCodes = new System.Windows.Forms.TextBox();
            this.gbMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbMain
            // 
            this.gbMain.Controls.Add(this.txtExtraCodes);
            this.gbMain.Controls.Add(this.chkExtraCodes);
            this.gbMain.Controls.Add(this.cmbHistSize);
            this.gbMain.Controls.Add(this.lblHistSize);
            this.gbMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbMain.Location = new System.Drawing.Point(0, 0);
            this.gbMain.Name = "gbMain";
            this.gbMain.Size = new System.Drawing.Size(256, 88);
            this.gbMain.TabIndex = 0;
            this.gbMain.TabStop = false;
            this.gbMain.Text = "Histogram";
            // 
            // cmbHistSize
            // 
            this.cmbHistSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbHistSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbHistSize.Location = new System.Drawing.Point(112, 24);
            this.cmbHistSize.Name = "cmbHistSize";
            this.cmbHistSize.Size = new System.Drawing.Size(96, 21);
            this.cmbHistSize.TabIndex = 27;
            this.cmbHistSize.SelectedIndexChanged += new System.EventHandler(this.cmbHistSize_SelectedIndexChanged);
            // 
            // lblHistSize
            // 
            this.lblHistSize.Location = new System.Drawing.Point(8, 24);
            this.lblHistSize.Name = "lblHistSize";
            this.lblHistSize.Size = new System.Drawing.Size(104, 24);
            this.lblHistSize.TabIndex = 26;
            this.lblHistSize.Text = "Histogram Size:";
            // 
            // chkExtraCodes
            // 
            this.chkExtraCodes.AutoSize = true;
            this.chkExtraCodes.Location = new System.Drawing.Point(8, 56);
            this.chkExtraCodes.Name = "chkExtraCodes";
            this.chkExtraCodes.Size = new System.Drawing.Size(86, 17);
            this.chkExtraCodes.TabIndex = 28;
            this.chkExtraCodes.Text = "Extra Codes:";
            this.chkExtraCodes.UseVisualStyleBackColor = true;
            this.chkExtraCodes.CheckedChanged += new System.EventHandler(this.chkExtraCodes_CheckedChanged);
            // 
            // txtExtraCodes
            // 
            this.txtExtraCodes.Location = new System.Drawing.Point(112, 56);
            this.txtExtraCodes.Name = "txtExtraCodes";
            this.txtExtraCodes.Size = new System.Drawing.Size(96, 20);
            this.txtExtraCodes.TabIndex = 29;
            this.txtExtraCodes.TextChanged += new System.EventHandler(this.txtExtraCodes_TextChanged);

            // 
            // HistogramControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbMain);
            this.Name = "HistogramControl";
            this.Size = new System.Drawing.Size(256, 88);
            this.gbMain.ResumeLayout(false);
            this.gbMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        private IContainer components;
        private GroupBox gbMain;
        internal ComboBox cmbHistSize;
        internal Label lblHistSize;
        private TextBox txtExtraCodes;
        private CheckBox chkExtraCodes;
    }
}
