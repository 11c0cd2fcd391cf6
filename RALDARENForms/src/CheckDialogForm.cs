using System;
using System.Windows.Forms;

namespace RALDAREN.Forms
{
	/// <summary>
	/// Message dialog with a check box under the message, e.g. "Do not show this message again."
	/// </summary>
	public class CheckDialogForm : DialogForm
	{
		private CheckBox chkCheck;

		public CheckDialogForm(string message, string caption, string check_text,
			MessageBoxButtons buttons, MessageBoxIcon icon)
			: base(message, caption, buttons, icon)
		{
			chkCheck = new CheckBox();
			chkCheck.Dock = DockStyle.Fill;
			chkCheck.Text = check_text;
			pnlBody.Controls.Add(chkCheck);
		}

		public bool Checked
		{
			get { return chkCheck.Checked; }
		}
	}
}
