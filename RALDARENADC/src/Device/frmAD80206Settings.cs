/*
 * Settings form for the AD80206. It places a single test mode checkbox in the base form's body
 * panel, hides the Apply button and sizes the form to fit. Turning the checkbox on or off reports
 * through the base form's NotifySettingsChanged.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Settings form of the AD80206: test mode on or off.
    /// </summary>
    internal class frmAD80206Settings : RALDAREN.Forms.SettingsForm
    {
        public frmAD80206Settings()
        {
            this.chkTestMode = new CheckBox();
            this.pnlBody.SuspendLayout();
            this.SuspendLayout();
            this.pnlBody.Controls.Add(this.chkTestMode);
            this.pnlBody.Size = new System.Drawing.Size(298, 42);
            this.pnlFooter.Location = new System.Drawing.Point(8, 66);
            this.pnlFooter.Size = new System.Drawing.Size(298, 24);
            this.chkTestMode.Location = new System.Drawing.Point(0, 0);
            this.chkTestMode.Size = new System.Drawing.Size(298, 24);
            this.chkTestMode.Text = "Test mode";
            // Checked is not set before the handler is attached, so building the form raises no
            // change notice.
            this.chkTestMode.CheckedChanged += new EventHandler(this.chkTestMode_CheckedChanged);
            this.ClientSize = new System.Drawing.Size(314, 96);
            this.Name = "frmAD80206Settings";
            this.ShowApply = false;
            this.Text = "AD80206 Settings";
            this.pnlBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void chkTestMode_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on every toggle, whether the box is checked or cleared.
            NotifySettingsChanged();
        }

        /// <summary>
        /// Protected internal, so code in this assembly can read or set the test mode directly.
        /// </summary>
        protected internal CheckBox chkTestMode;
    }
}
