using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Settings form for the channel selection ADC.
    /// </summary>
    internal partial class frmChSelADCSettings : RALDAREN.Forms.SettingsForm
	{
        #region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmChSelADCSettings( )
		{
			InitializeComponent( );
		}


        #endregion

        #region User event handlers

        /// <summary>
        /// Event handler for changes to the "synchronous channels" check box.
        /// </summary>
        private void chkManualRate_CheckedChanged( object sender, EventArgs e )
        {
            // This handler is wired to chkSyncChannels. Checking or clearing the box reports a
            // change either way, so the host sees every toggle.
            NotifySettingsChanged( );
        }

        #endregion

    }
}
