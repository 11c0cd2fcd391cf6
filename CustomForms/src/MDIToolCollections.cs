using System;
using System.Collections;
using System.Windows.Forms;

namespace CustomForms
{
	/// <summary>
	/// List of tool forms, of a container or of one toolbar. A form counts as docked while an
	/// MDIToolbar holds it.
	/// </summary>
	public class MDIToolFormsCollection : CollectionBase
	{
		internal event MDIToolFormEventHandler FormAdded;
		internal event MDIToolFormEventHandler FormRemoved;

		public MDIToolForm this[int index]
		{
			get
			{
				return (MDIToolForm)List[index];
			}
		}

		public int Add(MDIToolForm value)
		{
			return List.Add(value);
		}

		public void Remove(MDIToolForm value)
		{
			// frmMain removes its log window also when it was never added.
			if (List.Contains(value))
				List.Remove(value);
		}

		public int IndexOf(MDIToolForm value)
		{
			return List.IndexOf(value);
		}

		public int GetDockCount()
		{
			int count = 0;
			foreach (MDIToolForm frm in List)
			{
				if (frm.Parent is MDIToolbar)
					count++;
			}
			return count;
		}

		public int GetVisibleDockCount()
		{
			int count = 0;
			foreach (MDIToolForm frm in List)
			{
				if (frm.Parent is MDIToolbar && frm.Visible)
					count++;
			}
			return count;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			if (FormAdded != null)
				FormAdded(this, new MDIToolFormEventArgs((MDIToolForm)value));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (FormRemoved != null)
				FormRemoved(this, new MDIToolFormEventArgs((MDIToolForm)value));
		}
	}

	/// <summary>
	/// The dock strips of a container. ToolbarAdded and ToolbarRemoved put a strip on the form and
	/// take it off again.
	/// </summary>
	public class MDIToolbarsCollection : CollectionBase
	{
		public event ToolBarsEventHandler ToolbarAdded;
		public event ToolBarsEventHandler ToolbarRemoved;

		public MDIToolbar this[int index]
		{
			get
			{
				return (MDIToolbar)List[index];
			}
		}

		public int Add(MDIToolbar value)
		{
			return List.Add(value);
		}

		public void Remove(MDIToolbar value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Index of the toolbar whose Forms holds the form, or -1.
		/// </summary>
		public int IndexOf(MDIToolForm value)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (this[i].Forms.IndexOf(value) > -1)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Index of the first toolbar on that edge, or -1.
		/// </summary>
		public int IndexOf(DockStyle value)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (this[i].Dock == value)
					return i;
			}
			return -1;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			if (ToolbarAdded != null)
				ToolbarAdded(this, new ToolBarsEventArgs((MDIToolbar)value));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (ToolbarRemoved != null)
				ToolbarRemoved(this, new ToolBarsEventArgs((MDIToolbar)value));
		}
	}
}
