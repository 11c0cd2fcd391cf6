using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomForms
{
	/// <summary>
	/// Carries the dock side a tool form has, or asks for.
	/// </summary>
	public class MDIDockEventArgs : EventArgs
	{
		private DockStyle mDock;

		public MDIDockEventArgs(DockStyle Dock)
		{
			mDock = Dock;
		}

		public DockStyle Dock
		{
			get
			{
				return mDock;
			}
		}
	}

	/// <summary>
	/// Lets MDIDockChanging listeners veto a change of dock side.
	/// </summary>
	public class MDIDockCancelEventArgs : CancelEventArgs
	{
		private DockStyle mDock;

		public MDIDockCancelEventArgs(DockStyle Dock)
		{
			mDock = Dock;
		}

		public DockStyle Dock
		{
			get
			{
				return mDock;
			}
		}
	}

	/// <summary>
	/// Asks where a dragged tool form would dock. It starts with the form's screen bounds and
	/// Dock None; the container writes the side and the rectangle the docked form would fill.
	/// </summary>
	public class MDIDockPreviewEventArgs : EventArgs
	{
		private DockStyle mDock = DockStyle.None;
		private Point mMousePosition;
		private Rectangle mBounds;

		public MDIDockPreviewEventArgs(Point MousePosition, Rectangle Bounds)
		{
			mMousePosition = MousePosition;
			mBounds = Bounds;
		}

		public DockStyle Dock
		{
			get
			{
				return mDock;
			}
			set
			{
				mDock = value;
			}
		}

		public Point MousePosition
		{
			get
			{
				return mMousePosition;
			}
		}

		public Point Location
		{
			get
			{
				return mBounds.Location;
			}
			set
			{
				mBounds.Location = value;
			}
		}

		public Size Size
		{
			get
			{
				return mBounds.Size;
			}
			set
			{
				mBounds.Size = value;
			}
		}

		public int Width
		{
			get
			{
				return mBounds.Width;
			}
		}

		public int Height
		{
			get
			{
				return mBounds.Height;
			}
		}
	}
}
