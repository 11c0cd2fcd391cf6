using System;
using System.Windows.Forms;
//	Declare all the events used for between canvas and its canvas items
namespace BaseBlockControls
{
	//	Event args for the selected state changing

	public class SelectEventArgs : EventArgs
	{
		private bool mbSelected;

		public SelectEventArgs(bool Selected)
		{
			mbSelected = Selected;
		}

		//	Display Selected state
		public bool Selected
		{
			get
			{
				return mbSelected;
			}
		}
	}

	//	Event args for calling a Select event
	public class SelectCancelEventArgs : SelectEventArgs
	{
		/// <summary>
		/// Set by a SelectChanging handler to keep the current selection.
		/// </summary>
		private bool mbCancel;

		public SelectCancelEventArgs(bool Selected, bool Cancel) : base(Selected)
		{
			mbCancel = Cancel;
		}
		public bool Cancel
		{
			get
			{
				return mbCancel;
			}
			set
			{
				mbCancel = value;
			}
		}
	}

}
