using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Settings form for AD9863 driver.
    /// </summary>
    internal partial class frmAD9863Settings : RALDAREN.Forms.SettingsForm
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public frmAD9863Settings()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Both radio buttons share this handler, and CheckedChanged fires on the one cleared and
        /// the one set, so one pick notifies twice.
        /// </summary>
        private void rbRXSYNC_CheckedChanged( object sender, EventArgs e )
        {
            NotifySettingsChanged();
        }
    }
}
