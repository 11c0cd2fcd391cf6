namespace RALDAREN.ADC.Device
{
    partial class frmAD9969Settings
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
            this.rbRXSYNC_High = new System.Windows.Forms.RadioButton();
            this.rbRXSYNC_Low = new System.Windows.Forms.RadioButton();
            this.gbRxOutputMode = new System.Windows.Forms.GroupBox();
            this.rbNibbleMode = new System.Windows.Forms.RadioButton();
            this.rbWordMode = new System.Windows.Forms.RadioButton();
            this.pnlBody.SuspendLayout();
            this.gbRXSYNC.SuspendLayout();
            this.gbRxOutputMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.gbRxOutputMode);
            this.pnlBody.Size = new System.Drawing.Size(266, 138);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 162);
            this.pnlFooter.Size = new System.Drawing.Size(266, 24);
            // 
            // gbRXSYNC
            // 
            this.gbRXSYNC.Controls.Add(this.rbRXSYNC_High);
            this.gbRXSYNC.Controls.Add(this.rbRXSYNC_Low);
            this.gbRXSYNC.Location = new System.Drawing.Point(8, 72);
            this.gbRXSYNC.Name = "gbRXSYNC";
            this.gbRXSYNC.Size = new System.Drawing.Size(248, 56);
            this.gbRXSYNC.TabIndex = 1;
            this.gbRXSYNC.TabStop = false;
            this.gbRXSYNC.Text = "RXSYNC Polarity";
            // 
            // rbRXSYNC_High
            // 
            this.rbRXSYNC_High.AutoSize = true;
            this.rbRXSYNC_High.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.rbRXSYNC_High.Location = new System.Drawing.Point(136, 24);
            this.rbRXSYNC_High.Name = "rbRXSYNC_High";
            this.rbRXSYNC_High.Size = new System.Drawing.Size(102, 17);
            this.rbRXSYNC_High.TabIndex = 1;
            this.rbRXSYNC_High.Text = "1 == High nibble";
            this.rbRXSYNC_High.CheckedChanged += new System.EventHandler(this.rbRXSYNC_High_CheckedChanged);
            // 
            // rbRXSYNC_Low
            // 
            this.rbRXSYNC_Low.AutoSize = true;
            this.rbRXSYNC_Low.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.rbRXSYNC_Low.Location = new System.Drawing.Point(8, 24);
            this.rbRXSYNC_Low.Name = "rbRXSYNC_Low";
            this.rbRXSYNC_Low.Size = new System.Drawing.Size(100, 17);
            this.rbRXSYNC_Low.TabIndex = 0;
            this.rbRXSYNC_Low.Text = "1 == Low nibble";
            this.rbRXSYNC_Low.CheckedChanged += new System.EventHandler(this.rbRXSYNC_Low_CheckedChanged);
            // 
            // gbRxOutputMode
            // 
            this.gbRxOutputMode.Controls.Add(this.rbNibbleMode);
            this.gbRxOutputMode.Controls.Add(this.gbRXSYNC);
            this.gbRxOutputMode.Controls.Add(this.rbWordMode);
            this.gbRxOutputMode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbRxOutputMode.Location = new System.Drawing.Point(0, 0);
            this.gbRxOutputMode.Name = "gbRxOutputMode";
            this.gbRxOutputMode.Size = new System.Drawing.Size(266, 138);
            this.gbRxOutputMode.TabIndex = 2;
            this.gbRxOutputMode.TabStop = false;
            this.gbRxOutputMode.Text = "Rx Output Mode";
            // 
            // rbNibbleMode
            // 
            this.rbNibbleMode.AutoSize = true;
            this.rbNibbleMode.Location = new System.Drawing.Point(8, 48);
            this.rbNibbleMode.Name = "rbNibbleMode";
            this.rbNibbleMode.Size = new System.Drawing.Size(85, 17);
            this.rbNibbleMode.TabIndex = 1;
            this.rbNibbleMode.TabStop = true;
            this.rbNibbleMode.Text = "Nibble Mode";
            this.rbNibbleMode.UseVisualStyleBackColor = true;
            this.rbNibbleMode.CheckedChanged += new System.EventHandler(this.rbNibbleMode_CheckedChanged);
            // 
            // rbWordMode
            // 
            this.rbWordMode.AutoSize = true;
            this.rbWordMode.Location = new System.Drawing.Point(8, 24);
            this.rbWordMode.Name = "rbWordMode";
            this.rbWordMode.Size = new System.Drawing.Size(81, 17);
            this.rbWordMode.TabIndex = 0;
            this.rbWordMode.TabStop = true;
            this.rbWordMode.Text = "Word Mode";
            this.rbWordMode.UseVisualStyleBackColor = true;
            this.rbWordMode.CheckedChanged += new System.EventHandler(this.rbWordMode_CheckedChanged);
            // 
            // frmAD9966Settings
            // 
            this.ClientSize = new System.Drawing.Size(282, 192);
            this.Name = "frmAD9966Settings";
            this.ShowApply = false;
            this.Text = "AD9966 Settings";
            this.pnlBody.ResumeLayout(false);
            this.gbRXSYNC.ResumeLayout(false);
            this.gbRXSYNC.PerformLayout();
            this.gbRxOutputMode.ResumeLayout(false);
            this.gbRxOutputMode.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbRXSYNC;
        protected internal System.Windows.Forms.RadioButton rbRXSYNC_High;
        protected internal System.Windows.Forms.RadioButton rbRXSYNC_Low;
        private System.Windows.Forms.GroupBox gbRxOutputMode;
        protected internal System.Windows.Forms.RadioButton rbNibbleMode;
        protected internal System.Windows.Forms.RadioButton rbWordMode;
    }
}
