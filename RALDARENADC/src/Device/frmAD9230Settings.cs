/*
 * Settings dialog for manual data rate and the SDR or DDR FPGA format, where the format choice can
 * only be made while manual rate is checked, and every change reports back to the base settings
 * form.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Settings form of the AD9230: manual data rate control and the SDR/DDR FPGA format.
    /// </summary>
    internal class frmAD9230Settings : RALDAREN.Forms.SettingsForm
    {
        public frmAD9230Settings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only rbSDR is wired to this handler, but it still covers both radio buttons: checking
        /// rbDDR unchecks rbSDR in the same group, which raises rbSDR's CheckedChanged.
        /// </summary>
        private void _Changed(object sender, EventArgs e)
        {
            // Only the manual rate box enables the format choice.
            gbFormat.Enabled = chkManualRate.Checked;
            NotifySettingsChanged();
        }

        private void InitializeComponent()
        {
            this.chkManualRate = new CheckBox();
            this.gbFormat = new GroupBox();
            this.rbSDR = new RadioButton();
            this.rbDDR = new RadioButton();
            this.pnlBody.SuspendLayout();
            this.gbFormat.SuspendLayout();
            this.SuspendLayout();
            this.pnlBody.Controls.Add(this.gbFormat);
            this.pnlBody.Controls.Add(this.chkManualRate);
            this.pnlBody.Size = new System.Drawing.Size(298, 80);
            this.pnlFooter.Location = new System.Drawing.Point(8, 104);
            this.pnlFooter.Size = new System.Drawing.Size(298, 24);
            this.chkManualRate.Location = new System.Drawing.Point(0, 0);
            this.chkManualRate.Size = new System.Drawing.Size(298, 24);
            this.chkManualRate.Text = "Set the data rate manually.";
            this.chkManualRate.CheckedChanged += new EventHandler(this._Changed);
            this.rbSDR.Location = new System.Drawing.Point(8, 20);
            this.rbSDR.Size = new System.Drawing.Size(120, 24);
            this.rbSDR.Text = "SDR (Standard)";
            this.rbSDR.CheckedChanged += new EventHandler(this._Changed);
            this.rbDDR.Location = new System.Drawing.Point(150, 20);
            this.rbDDR.Size = new System.Drawing.Size(120, 24);
            this.rbDDR.Text = "DDR";
            this.gbFormat.Controls.Add(this.rbSDR);
            this.gbFormat.Controls.Add(this.rbDDR);
            this.gbFormat.Enabled = false;
            this.gbFormat.Location = new System.Drawing.Point(0, 28);
            this.gbFormat.Size = new System.Drawing.Size(298, 50);
            this.gbFormat.Text = "FPGA Data Format";
            this.ClientSize = new System.Drawing.Size(314, 134);
            this.Name = "frmAD9230Settings";
            this.ShowApply = false;
            this.Text = "AD9230 Settings";
            this.gbFormat.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private GroupBox gbFormat;
        protected internal CheckBox chkManualRate;
        protected internal RadioButton rbSDR;
        protected internal RadioButton rbDDR;
    }
}
