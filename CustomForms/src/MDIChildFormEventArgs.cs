/*
 * Event data carrying one MDIChildForm, given at construction and read back through Form.
 */
using System;

namespace CustomForms
{
	public class MDIChildFormEventArgs : EventArgs
	{
		private MDIChildForm mForm;

		public MDIChildFormEventArgs(MDIChildForm value)
		{
			mForm = value;
		}

		public MDIChildForm Form
		{
			get
			{
				return mForm;
			}
		}
	}
}
