/*
 * A dialog with a single gain list, where the chosen list index is the gain word. The constructor
 * fills the list. OnLoadedSettings selects the entry at GainWord, and the Set button stores the
 * selected index and raises GainChanged.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device
{
    internal class frmAD9239Settings : RALDAREN.Forms.SettingsForm
    {
        #region Fields
        /// <summary>
        /// Holds a list index, not a dB value.
        /// </summary>
        Int32 _gain_word = 0;
        #endregion
        #region Events
        /// <summary>
        /// Carries the selected list index, not the displayed text.
        /// </summary>
        public event EventHandler<ValueEventArgs<Int32>> GainChanged;
        #endregion
        #region Properties
        public Int32 GainWord
        {
            get { return this._gain_word; }
            set { this._gain_word = value; }
        }
        #endregion
        #region Methods
        #region Constructors
        /// <summary>
        /// The entries fill indices in order: 0 is "&lt; -60", 1–9 are -9 to -1, 10 is "0", 11–42
        /// are +1 to +32, and 43 repeats "&lt; -60". For example, index 10 shows "0".
        /// </summary>
        public frmAD9239Settings()
        {
            InitializeComponent();

            this._gain_word = 0;
            cmbGain.Items.Add("< -60");
            for (int idx = -9; idx < 0; idx++)
            {
                cmbGain.Items.Add(idx.ToString());
            }
            cmbGain.Items.Add("0");
            for (int idx = 1; 32 >= idx; idx++)
            {
                cmbGain.Items.Add(String.Format("+{0}", idx));
            }
            cmbGain.Items.Add("< -60");
        }
        #endregion
        #region ISettingsControl Overrides
        protected override void OnLoadedSettings(EventArgs e)
        {
            // The gain word must be a valid index from 0 to 43. Setting SelectedIndex outside that
            // range throws ArgumentOutOfRangeException.
            this.cmbGain.SelectedIndex = this._gain_word;
            base.OnLoadedSettings(e);
        }
        #endregion
        #region Event Handlers
        private void btnGainSet_Click(object sender, EventArgs e)
        {
            // Stores -1 when nothing is selected.
            this._gain_word = this.cmbGain.SelectedIndex;
            this.OnGainChanged(new ValueEventArgs<Int32>(this._gain_word));
        }
        #endregion
        #region Event Raisers
        protected void OnGainChanged(ValueEventArgs<Int32> e)
        {
            // The event is raised only when it has subscribers.
            if (null != this.GainChanged) { this.GainChanged(this, e); }
        }
        #endregion
        #endregion

        #region Windows Form Designer generated code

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
        private System.Windows.Forms.GroupBox gbBoard;
        private System.Windows.Forms.Label lblGain;
        private System.Windows.Forms.Button btnGainSet;
        private System.Windows.Forms.ComboBox cmbGain;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnGainSet = new System.Windows.Forms.Button();
            this.gbBoard = new System.Windows.Forms.GroupBox();
            this.cmbGain = new System.Windows.Forms.ComboBox();
            this.lblGain = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlBody.SuspendLayout();
            this.gbBoard.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.gbBoard);
            this.pnlBody.Size = new System.Drawing.Size(304, 55);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 79);
            this.pnlFooter.Size = new System.Drawing.Size(304, 24);
            // 
            // btnGainSet
            // 
            this.btnGainSet.Location = new System.Drawing.Point(224, 24);
            this.btnGainSet.Name = "btnGainSet";
            this.btnGainSet.Size = new System.Drawing.Size(72, 23);
            this.btnGainSet.TabIndex = 0;
            this.btnGainSet.Text = "Set";
            this.btnGainSet.UseVisualStyleBackColor = true;
            this.btnGainSet.Click += new System.EventHandler(this.btnGainSet_Click);
            // 
            // gbBoard
            // 
            this.gbBoard.Controls.Add(this.label1);
            this.gbBoard.Controls.Add(this.cmbGain);
            this.gbBoard.Controls.Add(this.lblGain);
            this.gbBoard.Controls.Add(this.btnGainSet);
            this.gbBoard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbBoard.Location = new System.Drawing.Point(0, 0);
            this.gbBoard.Name = "gbBoard";
            this.gbBoard.Size = new System.Drawing.Size(304, 55);
            this.gbBoard.TabIndex = 1;
            this.gbBoard.TabStop = false;
            this.gbBoard.Text = "Board Settings";
            // 
            // cmbGain
            // 
            this.cmbGain.FormattingEnabled = true;
            this.cmbGain.Location = new System.Drawing.Point(128, 24);
            this.cmbGain.Name = "cmbGain";
            this.cmbGain.Size = new System.Drawing.Size(56, 21);
            this.cmbGain.TabIndex = 3;
            this.cmbGain.Text = "< -60";
            // 
            // lblGain
            // 
            this.lblGain.AutoSize = true;
            this.lblGain.Location = new System.Drawing.Point(8, 24);
            this.lblGain.Name = "lblGain";
            this.lblGain.Size = new System.Drawing.Size(113, 13);
            this.lblGain.TabIndex = 2;
            this.lblGain.Text = "AD8372 Voltage Gain:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(192, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "dB";
            // 
            // frmAD9239Settings
            // 
            this.ClientSize = new System.Drawing.Size(320, 109);
            this.Name = "frmAD9239Settings";
            this.OKText = "Close";
            this.ShowApply = false;
            this.ShowCancel = false;
            this.Text = "AD9239 Settings";
            this.pnlBody.ResumeLayout(false);
            this.gbBoard.ResumeLayout(false);
            this.gbBoard.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
