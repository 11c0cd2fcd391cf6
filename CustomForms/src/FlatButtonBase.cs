/*
 * Tracks hover and press for the flat buttons as a ButtonState that subclasses read in OnPaint.
 * Flat means idle, Normal hovered, Pushed held down with the left button, and Inactive disabled.
 * The first mouse move captures the mouse, so moves outside still arrive and leaving is found by
 * hit-testing the pointer. Capture is released on return to Flat. Every change goes through
 * SetButtonState, which repaints and then raises StateChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomForms
{
	public class FlatButtonBase : Control
	{
		public delegate void StateChangedEventHandler(object sender, EventArgs e);
		private StateChangedEventHandler StateChangedEvent;
		public event StateChangedEventHandler StateChanged
		{
			add
			{
				StateChangedEvent += value;
			}
			remove
			{
				StateChangedEvent -= value;
			}
		}

		private ButtonState mSt = ButtonState.Flat;
		private bool mContainsMouse = false;
		private const int WM_INITSTATE = 0x8001;
		private System.ComponentModel.Container components = null;

		public FlatButtonBase()
		{
			//
			// This call is required by the Windows.Forms Designer.
			//
			InitializeComponent();

			// Double-buffered user painting with ResizeRedraw lets subclasses draw everything in
			// OnPaint and repaint on resize without flicker.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.Name = "FlatButtonBase";
			this.Size = new System.Drawing.Size(16, 16);
		}

		#endregion


		protected override void OnClick(EventArgs e)
		{
			// The state after a click depends on where the pointer is now: inside returns to
			// hover, outside resets to Flat, drops capture and raises MouseLeave.
			Point pt = this.PointToClient(Control.MousePosition);
			if (this.ClientRectangle.Contains(pt))
			{
				mContainsMouse = true;
				SetButtonState(ButtonState.Normal);
			}
			else
			{
				mContainsMouse = false;
				SetButtonState(ButtonState.Flat);
				Capture = false;
				base.OnMouseLeave(e);
			}
			base.OnClick(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Presses count only while captured, that is after a move has entered the control; a
			// press from Normal becomes Pushed.
			if (Capture && (e.Button == MouseButtons.Left))
			{
				if (mSt == ButtonState.Normal)
				{
					SetButtonState(ButtonState.Pushed);
				}
				base.OnMouseDown(e);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!Capture)
			{
				Capture = true;
				mContainsMouse = true;
				SetButtonState(ButtonState.Normal);
				base.OnMouseEnter(e);
			}
			else
			{
				Point pt = this.PointToClient(Control.MousePosition);
				// Leaving while hovered resets to Flat and releases capture. Leaving while pressed
				// falls back to Normal but keeps capture so the release is still seen; coming back
				// then re-enters Pushed.
				if (mContainsMouse && !this.ClientRectangle.Contains(pt))
				{
					mContainsMouse = false;
					if (mSt == ButtonState.Normal)
					{
						SetButtonState(ButtonState.Flat);
						Capture = false;
					}
					else if (mSt == ButtonState.Pushed)
					{
						SetButtonState(ButtonState.Normal);
					}
					base.OnMouseMove(e);
					base.OnMouseLeave(e);
					return;
				}
				else if (!mContainsMouse && this.ClientRectangle.Contains(pt))
				{
					mContainsMouse = true;
					if (mSt == ButtonState.Normal)
					{
						SetButtonState(ButtonState.Pushed);
					}
					base.OnMouseEnter(e);
					base.OnMouseMove(e);
					return;
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing inside turns Pushed back into hover; releasing outside ends tracking
			// entirely.
			if (Capture && (e.Button == MouseButtons.Left))
			{
				if (mContainsMouse)
				{
					if (mSt == ButtonState.Pushed)
					{
						SetButtonState(ButtonState.Normal);
					}
				}
				else
				{
					SetButtonState(ButtonState.Flat);
					Capture = false;
				}
				base.OnMouseUp(e);
			}
		}

		public ButtonState State
		{
			get
			{
				return mSt;
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			if (Enabled)
			{
				SetButtonState(ButtonState.Flat);
				Capture = false;
			}
			base.OnVisibleChanged(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (Enabled)
			{
				SetButtonState(ButtonState.Flat);
			}
			else
			{
				SetButtonState(ButtonState.Inactive);
				Capture = false;
			}
			base.OnEnabledChanged(e);
		}

		protected override void OnParentBackColorChanged(EventArgs e)
		{
			if (!Parent.BackColor.Equals(Color.Transparent))
			{
				this.BackColor = Parent.BackColor;
			}
			Refresh();
			base.OnParentBackColorChanged(e);
		}

		protected override void OnParentForeColorChanged(EventArgs e)
		{
			this.ForeColor = Parent.ForeColor;
			Refresh();
			base.OnParentForeColorChanged(e);
		}

		protected virtual void OnStateChanged(EventArgs e)
		{
			if (StateChangedEvent != null)
			{
				StateChangedEvent(this, e);
			}
		}

		protected void SetButtonState(ButtonState value)
		{
			// Runs even when the state is unchanged, so every call repaints and raises
			// StateChanged.
			mSt = value;
			Refresh();
			OnStateChanged(new EventArgs());
		}
	}
}
