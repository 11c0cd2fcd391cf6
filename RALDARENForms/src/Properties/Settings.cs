/*
 * Empty settings class: the constructor and both private handlers have no bodies.
 */
namespace RALDAREN.Forms.Properties
	{

	internal sealed class Settings
		{
		public Settings ()
			{
			}

		private void SettingChangingEventHandler (object sender, System.Configuration.SettingChangingEventArgs e)
			{
			}

		private void SettingsSavingEventHandler (object sender, System.ComponentModel.CancelEventArgs e)
			{
			}
		}
	}
