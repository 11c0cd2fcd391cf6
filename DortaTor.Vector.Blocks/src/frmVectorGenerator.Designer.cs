namespace DortaTor.Vector.Blocks
{
    partial class frmVectorGenerator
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.vectorComboBox = new System.Windows.Forms.ComboBox();
            this.pnlBody.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.splitContainer1);
            this.pnlBody.Size = new System.Drawing.Size(918, 512);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 536);
            this.pnlFooter.Size = new System.Drawing.Size(918, 24);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.vectorComboBox);
            this.splitContainer1.Size = new System.Drawing.Size(918, 512);
            this.splitContainer1.SplitterDistance = 475;
            this.splitContainer1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Selected Vector:";
            // 
            // vectorComboBox
            // 
            this.vectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.vectorComboBox.FormattingEnabled = true;
            this.vectorComboBox.Location = new System.Drawing.Point(104, 8);
            this.vectorComboBox.Name = "vectorComboBox";
            this.vectorComboBox.Size = new System.Drawing.Size(121, 21);
            this.vectorComboBox.TabIndex = 0;
            this.vectorComboBox.SelectedIndexChanged += new System.EventHandler(this.vectorComboBox_SelectedIndexChanged);
            // 
            // frmVectorGenerator
            // 
            this.ClientSize = new System.Drawing.Size(934, 566);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "frmVectorGenerator";
            this.ShowIcon = false;
            this.Text = "Vector Generator Settings";
            this.pnlBody.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ComboBox vectorComboBox;
        private System.Windows.Forms.Label label1;
    }
}
