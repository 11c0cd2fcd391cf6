using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CustomForms
{
	/// <summary>
	/// RALDAREN.Forms.SettingsForm as the blocks use it: LoadingSettings and ValidatingSettings of
	/// their own delegate types, ButtonClicked when OK or Apply is pressed (a handler may cancel
	/// through the CancelEventArgs it gets), and OnCancel when Cancel is pressed.
	/// </summary>
	public class SettingsForm : RALDAREN.Forms.SettingsForm
	{
		public delegate void LoadingSettingsEventHandler(object sender, CancelEventArgs e);
		public delegate void ValidatingSettingsEventHandler(object sender, CancelEventArgs e);

		public new event LoadingSettingsEventHandler LoadingSettings;
		public new event ValidatingSettingsEventHandler ValidatingSettings;
		public event EventHandler ButtonClicked;

		public SettingsForm()
		{
			btnCancel.Click += new EventHandler(this.btnCancel_Click);
		}

		protected override void OnLoadingSettings(CancelEventArgs e)
		{
			base.OnLoadingSettings(e);
			if (LoadingSettings != null)
			{
				LoadingSettings(this, e);
			}
		}

		/// <summary>
		/// ButtonClicked comes first; if it cancels, validation does not run and the form stays
		/// open.
		/// </summary>
		protected override void OnValidatingSettings(CancelEventArgs e)
		{
			if (ButtonClicked != null)
			{
				ButtonClicked(this, e);
			}
			if (!e.Cancel)
			{
				base.OnValidatingSettings(e);
				if (ValidatingSettings != null)
				{
					ValidatingSettings(this, e);
				}
			}
		}

		protected virtual void OnCancel(CancelEventArgs e)
		{
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			OnCancel(new CancelEventArgs());
		}
	}
}
