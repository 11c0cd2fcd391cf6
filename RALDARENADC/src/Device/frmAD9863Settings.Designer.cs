namespace RALDAREN.ADC.Device
{
    partial class frmAD9863Settings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && (components != null) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent( )
        {
            this.gbRXSYNC = new System.Windows.Forms.GroupBox();
            this.rbRXSYNC_0 = new System.Windows.Forms.RadioButton();
            this.rbRXSYNC_1 = new System.Windows.Forms.RadioButton();
            this.pnlBody.SuspendLayout();
            this.gbRXSYNC.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.gbRXSYNC);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(242, 58);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 82);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(242, 24);
            // 
            // gbRXSYNC
            // 
            this.gbRXSYNC.Controls.Add(this.rbRXSYNC_1);
            this.gbRXSYNC.Controls.Add(this.rbRXSYNC_0);
            this.gbRXSYNC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbRXSYNC.Location = new System.Drawing.Point(0, 0);
            this.gbRXSYNC.Name = "gbRXSYNC";
            this.gbRXSYNC.Size = new System.Drawing.Size(242, 58);
            this.gbRXSYNC.TabIndex = 0;
            this.gbRXSYNC.TabStop = false;
            this.gbRXSYNC.Text = "RXSYNC Polarity";
            // 
            // rbRXSYNC_0
            // 
            this.rbRXSYNC_0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.rbRXSYNC_0.Location = new System.Drawing.Point(8, 24);
            this.rbRXSYNC_0.Name = "rbRXSYNC_0";
            this.rbRXSYNC_0.Size = new System.Drawing.Size(112, 24);
            this.rbRXSYNC_0.TabIndex = 0;
            this.rbRXSYNC_0.Text = "0 == I, 1 == Q";
            this.rbRXSYNC_0.CheckedChanged += new System.EventHandler(this.rbRXSYNC_CheckedChanged);
            // 
            // rbRXSYNC_1
            // 
            this.rbRXSYNC_1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.rbRXSYNC_1.Location = new System.Drawing.Point(120, 24);
            this.rbRXSYNC_1.Name = "rbRXSYNC_1";
            this.rbRXSYNC_1.Size = new System.Drawing.Size(112, 24);
            this.rbRXSYNC_1.TabIndex = 1;
            this.rbRXSYNC_1.Text = "1 == I, 0 == Q";
            this.rbRXSYNC_1.CheckedChanged += new System.EventHandler(this.rbRXSYNC_CheckedChanged);
            // 
            // frmAD9863Settings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(258, 112);
            this.Name = "frmAD9863Settings";
            this.ShowApply = false;
            this.Text = "AD9863 Settings";
            this.pnlBody.ResumeLayout(false);
            this.gbRXSYNC.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected internal System.Windows.Forms.RadioButton rbRXSYNC_0;
        protected internal System.Windows.Forms.RadioButton rbRXSYNC_1;
        private System.Windows.Forms.GroupBox gbRXSYNC;
        #endregion
    }
}
