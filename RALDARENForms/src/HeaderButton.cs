/*
 * Holds the state of one button in a HeaderBar. The bar sets its bounds and drawing state, and the
 * caller supplies the outline path drawn inside it. Hit testing checks a point in the bar's client
 * coordinates against the bounds. HeaderButtonClickEventArgs carries the clicked button to
 * ButtonClick listeners.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace RALDAREN.Forms
{
	public class HeaderButton : System.ComponentModel.Component
	{
		private const string CAT_APPEARANCE = "Appearance";
		private const string CAT_BEHAVIOR = "Behavior";

		private System.ComponentModel.Container components = null;

		private Rectangle _bounds;
		private GraphicsPath _path;
		private ButtonState _state;
		
		public HeaderButton ()
		{
			_bounds = Rectangle.Empty;
			_path = null;
			_state = ButtonState.Flat;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		internal Rectangle Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		internal ButtonState State
		{
			get { return _state; }
			set { _state = value; }
		}

		public GraphicsPath Path
		{
			get { return _path; }
			set { _path = value; }
		}

		internal bool HitTest (Point pt)
		{
			// The initial empty rectangle contains no point, so a button that has not been laid
			// out yet can never be hit.
			return _bounds.Contains (pt);
		}
	}

	public class HeaderButtonClickEventArgs : EventArgs
	{
		private HeaderButton _button;

		public HeaderButtonClickEventArgs (HeaderButton button)
		{
			_button = button;
		}

		public HeaderButton Button
		{
			get { return _button; }
		}
	}
}
