namespace RALDAREN.ADC.Device
{
    partial class frmChSelADCSettings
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
            this.chkSyncChannels = new System.Windows.Forms.CheckBox();
            this.pnlBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.chkSyncChannels);
            this.pnlBody.Size = new System.Drawing.Size(298, 42);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 66);
            this.pnlFooter.Size = new System.Drawing.Size(298, 24);
            // 
            // chkSyncChannels
            // 
            this.chkSyncChannels.Location = new System.Drawing.Point(0, 0);
            this.chkSyncChannels.Name = "chkSyncChannels";
            this.chkSyncChannels.Size = new System.Drawing.Size(298, 24);
            this.chkSyncChannels.TabIndex = 1;
            this.chkSyncChannels.Text = "Capture time-synchronous data across all channels.";
            this.chkSyncChannels.CheckedChanged += new System.EventHandler(this.chkManualRate_CheckedChanged);
            // 
            // frmChSelADCSettings
            // 
            this.ClientSize = new System.Drawing.Size(314, 96);
            this.Name = "frmChSelADCSettings";
            this.ShowApply = false;
            this.Text = "ADxxxx Settings";
            this.pnlBody.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected internal System.Windows.Forms.CheckBox chkSyncChannels;
    }
}
