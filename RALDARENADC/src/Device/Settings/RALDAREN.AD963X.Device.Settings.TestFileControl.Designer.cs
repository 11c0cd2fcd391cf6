using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace RALDAREN.ADC.Device.Settings
{
    partial class TestFileControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.chkUseTestDataFile = new System.Windows.Forms.CheckBox();
            this.pnlTestDataFile = new System.Windows.Forms.Panel();
            this.btnOpenTestDataFile = new System.Windows.Forms.Button();
            this.txtTestDataFile = new System.Windows.Forms.TextBox();
            this.lblTestDataFile = new System.Windows.Forms.Label();
            this.ofdOpenTestDataFile = new System.Windows.Forms.OpenFileDialog();
            this.pnlTestDataFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkUseTestDataFile
            // 
            this.chkUseTestDataFile.AutoSize = true;
            this.chkUseTestDataFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkUseTestDataFile.Location = new System.Drawing.Point(105, 4);
            this.chkUseTestDataFile.Name = "chkUseTestDataFile";
            this.chkUseTestDataFile.Size = new System.Drawing.Size(114, 17);
            this.chkUseTestDataFile.TabIndex = 14;
            this.chkUseTestDataFile.Text = "Use Test Data File";
            this.chkUseTestDataFile.UseVisualStyleBackColor = true;
            this.chkUseTestDataFile.CheckedChanged += new System.EventHandler(this.useTestDataFile);
            // 
            // pnlTestDataFile
            // 
            this.pnlTestDataFile.Controls.Add(this.btnOpenTestDataFile);
            this.pnlTestDataFile.Controls.Add(this.txtTestDataFile);
            this.pnlTestDataFile.Controls.Add(this.lblTestDataFile);
            this.pnlTestDataFile.Enabled = false;
            this.pnlTestDataFile.Location = new System.Drawing.Point(0, 27);
            this.pnlTestDataFile.Name = "pnlTestDataFile";
            this.pnlTestDataFile.Size = new System.Drawing.Size(458, 28);
            this.pnlTestDataFile.TabIndex = 15;
            // 
            // btnOpenTestDataFile
            // 
            this.btnOpenTestDataFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOpenTestDataFile.Location = new System.Drawing.Point(381, 2);
            this.btnOpenTestDataFile.Name = "btnOpenTestDataFile";
            this.btnOpenTestDataFile.Size = new System.Drawing.Size(75, 23);
            this.btnOpenTestDataFile.TabIndex = 3;
            this.btnOpenTestDataFile.Text = "Browse...";
            this.btnOpenTestDataFile.UseVisualStyleBackColor = true;
            this.btnOpenTestDataFile.Click += new System.EventHandler(this.openTestDataFile);
            // 
            // txtTestDataFile
            // 
            this.txtTestDataFile.Location = new System.Drawing.Point(103, 4);
            this.txtTestDataFile.Name = "txtTestDataFile";
            this.txtTestDataFile.Size = new System.Drawing.Size(276, 20);
            this.txtTestDataFile.TabIndex = 2;
            // 
            // lblTestDataFile
            // 
            this.lblTestDataFile.AutoSize = true;
            this.lblTestDataFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTestDataFile.Location = new System.Drawing.Point(23, 8);
            this.lblTestDataFile.Name = "lblTestDataFile";
            this.lblTestDataFile.Size = new System.Drawing.Size(76, 13);
            this.lblTestDataFile.TabIndex = 0;
            this.lblTestDataFile.Text = "Test Data File:";
            // 
            // ofdOpenTestDataFile
            // 
            this.ofdOpenTestDataFile.DefaultExt = "*.xml";
            this.ofdOpenTestDataFile.Filter = "Text Files|*.txt|Data Files|*.dat|Xml Files|*.xml|All Files|*.*";
            this.ofdOpenTestDataFile.Title = "Open Test Data File";
            this.ofdOpenTestDataFile.FileOk += new System.ComponentModel.CancelEventHandler(this.openTestDataFileOk);
            // 
            // TestFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkUseTestDataFile);
            this.Controls.Add(this.pnlTestDataFile);
            this.Name = "TestFileControl";
            this.Size = new System.Drawing.Size(460, 59);
            this.pnlTestDataFile.ResumeLayout(false);
            this.pnlTestDataFile.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOpenTestDataFile;
        private System.Windows.Forms.TextBox txtTestDataFile;
        private System.Windows.Forms.Label lblTestDataFile;
        private OpenFileDialog ofdOpenTestDataFile;
        protected internal CheckBox chkUseTestDataFile;
        protected internal Panel pnlTestDataFile;
    }
}
