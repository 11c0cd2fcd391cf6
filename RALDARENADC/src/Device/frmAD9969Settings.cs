/*
 * Lets the user choose word or nibble Rx output mode and the RXSYNC polarity. Every radio change
 * calls NotifySettingsChanged, and mode changes first call _SetEnables.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// Settings form for AD9969 driver.
	/// </summary>
	internal partial class frmAD9969Settings : RALDAREN.Forms.SettingsForm
	{
        #region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		public frmAD9969Settings( )
		{
			InitializeComponent( );
		}

        #endregion 

        #region Event handlers

        private void rbWordMode_CheckedChanged(object sender, EventArgs e)
        {
            // Both mode buttons share a group box, so one switch fires this handler and the nibble
            // handler once each.
            _SetEnables();
            NotifySettingsChanged();
        }

        private void rbNibbleMode_CheckedChanged(object sender, EventArgs e)
        {
            _SetEnables();
            NotifySettingsChanged();
        }

        private void rbRXSYNC_Low_CheckedChanged(object sender, EventArgs e)
        {
            NotifySettingsChanged();
        }

        private void rbRXSYNC_High_CheckedChanged(object sender, EventArgs e)
        {
            NotifySettingsChanged();
        }

        #endregion

        #region Private methods

    	private void _SetEnables(  )
    	{
			// In word mode the polarity group is disabled, along with its buttons.
			gbRXSYNC.Enabled = rbNibbleMode.Checked;
    	}

    	#endregion

    }
}
