using System;

namespace CustomForms
{
	/// <summary>
	/// Carries the tool form an MDIToolbar event refers to.
	/// </summary>
	public class MDIToolFormEventArgs : EventArgs
	{
		private MDIToolForm mForm;

		public MDIToolFormEventArgs(MDIToolForm value)
		{
			mForm = value;
		}

		public MDIToolForm Form
		{
			get
			{
				return mForm;
			}
		}
	}

	/// <summary>
	/// Carries the toolbar added to or removed from an MDIToolbarsCollection.
	/// </summary>
	public class ToolBarsEventArgs : EventArgs
	{
		private MDIToolbar mToolbar;

		public ToolBarsEventArgs(MDIToolbar value)
		{
			mToolbar = value;
		}

		public MDIToolbar Toolbar
		{
			get
			{
				return mToolbar;
			}
		}
	}

	public delegate void MDIToolFormEventHandler(object sender, MDIToolFormEventArgs e);
	public delegate void ToolBarsEventHandler(object sender, ToolBarsEventArgs e);
}
