/*
 * Title bar control that draws a gradient caption with a one-pixel text shadow and a row of square
 * buttons packed against its right edge. Its ButtonCollection reports every add, insert, remove or
 * clear back to the bar, and the bar then recomputes all button bounds, as it also does on resize.
 * The mouse handlers move the button under the pointer between Flat, Normal (hover) and Pushed,
 * tracking it in _btn_focus. A left-button release over a pushed button raises ButtonClick.
 * IsFocused switches painting between the configured colors and system colors.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RALDAREN.Drawing;

namespace RALDAREN.Forms
{
	public class HeaderBar : System.Windows.Forms.Control
	{
		private const string CAT_APPEARANCE = "Appearance";
		private const string CAT_BEHAVIOR = "Behavior";

		private System.ComponentModel.IContainer components;
		
		private ButtonCollection _buttons;
		/// <summary>
		/// Button the mouse handlers are tracking, in Normal or Pushed state; when null, the next
		/// mouse move searches the collection for a button under the pointer.
		/// </summary>
		private HeaderButton _btn_focus;
		private Color        _btn_color;
		private bool         _is_focused;

		public HeaderBar()
		{
			InitializeComponent();
			// FixedHeight keeps the height unchanged when the control is auto-scaled, and because
			// buttons are squares of the client height, that height also fixes the button size.
			SetStyle (ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.FixedHeight | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            BackColor = Color.Blue;
            ForeColor = Color.White;
			_btn_color = Color.DarkOrange;
			// The collection keeps a reference to this bar so that each of its changes can call
			// back into _Button_Collection_Change.
			_buttons = new ButtonCollection (this);
			_btn_focus = null;
			_is_focused = false;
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
			this.Size = new System.Drawing.Size(256, 20);
		}
		#endregion

		public event HeaderButtonClickEventHandler ButtonClick;

		public ButtonCollection Buttons
		{
			get { return _buttons; }
		}

		[Category (CAT_APPEARANCE)]
		public Color ButtonColor
		{
			get { return _btn_color; }
			set
			{
				// The setter refreshes even when the new value equals the old one.
				_btn_color = value;
				OnButtonColorChanged (new EventArgs ());
			}
		}

		[Category (CAT_APPEARANCE)]
		[DefaultValue (false)]
		public bool IsFocused
		{
			get { return _is_focused; }
			set
			{
				_is_focused = value;
				OnIsFocusedChanged (new EventArgs ());
			}
		}

		protected virtual void OnHeaderButtonClick (HeaderButtonClickEventArgs e)
		{
			if (ButtonClick != null)
				ButtonClick (this, e);
		}
		
		protected virtual void OnButtonColorChanged (EventArgs e)
		{
			Refresh ();
		}

		protected virtual void OnIsFocusedChanged (EventArgs e)
		{
			Refresh ();
		}

		protected override void OnBackColorChanged (EventArgs e)
		{
			base.OnBackColorChanged (e);
			Refresh ();
		}

		protected override void OnForeColorChanged (EventArgs e)
		{
			base.OnForeColorChanged (e);
			Refresh ();
		}

		protected override void OnFontChanged (EventArgs e)
		{
			base.OnFontChanged (e);
			Refresh ();
		}

		protected override void OnTextChanged (EventArgs e)
		{
			base.OnTextChanged (e);
			Refresh ();
		}

		protected override void OnMouseDown (MouseEventArgs e)
		{
			bool refresh = false;

			// Press the button under the mouse if the left button is pressed
			if (_btn_focus != null && _btn_focus.State == ButtonState.Normal && e.Button == MouseButtons.Left)
			{
				_btn_focus.State = ButtonState.Pushed;
				refresh = true;
			}

			if (refresh)
				Refresh ();

			base.OnMouseDown (e);
		}

		protected override void OnMouseLeave (EventArgs e)
		{
			bool refresh = false;

			// No buttons are focused anymore, all buttons are flat
			_btn_focus = null;
			foreach (HeaderButton button in _buttons)
			{
				if (button.State != ButtonState.Flat)
				{
					button.State = ButtonState.Flat;
					refresh = true;
				}
			}

			if (refresh)
				Refresh ();

			base.OnMouseLeave (e);
		}

		protected override void OnMouseMove (MouseEventArgs e)
		{
			bool refresh = false;
			Point cp = PointToClient (Control.MousePosition);

			if (_btn_focus != null)
			{
				// The current button must be in pushed state
				if (_btn_focus.HitTest (cp))
				{
					// A button that was dragged off while pushed stays tracked in Normal, so
					// moving back onto it with the left button still held pushes it again.
					if (_btn_focus.State == ButtonState.Normal && e.Button == MouseButtons.Left)
					{
						_btn_focus.State = ButtonState.Pushed;
						refresh = true;
					}
				}
				// The current button was pushed, it must be back to normal state
				else if (_btn_focus.State == ButtonState.Pushed)
				{
					// Leaving a pushed button only drops it to Normal and keeps it tracked, so a
					// release away from it reaches OnMouseUp as Normal and flattens it without a
					// click.
					_btn_focus.State = ButtonState.Normal;
					refresh = true;
				}
				// This button is normal and the left mouse button is not pressed, go to flat state
				else if (_btn_focus.State == ButtonState.Normal && e.Button != MouseButtons.Left)
				{
					_btn_focus.State = ButtonState.Flat;
					refresh = true;
					// Clearing the tracked button here lets the search below pick up a different
					// button during the same move.
					_btn_focus = null;
				}
			}

			// If no button is defined, loop through all buttons, find one that will have focus
			if (_btn_focus == null)
			{
				// Buttons are laid out side by side without overlap, so at most one can contain
				// the point, and the loop stops at that match.
				foreach (HeaderButton button in _buttons)
				{
					// Set normal state to the new button with focus if possible
					if (button.HitTest (cp))
					{
						_btn_focus = button;
						_btn_focus.State = ButtonState.Normal;
						refresh = true;
						break;
					}
				}
			}

			if (refresh)
				Refresh ();

			base.OnMouseMove (e);
		}

		protected override void OnMouseUp (MouseEventArgs e)
		{
			bool refresh = false;

			if (_btn_focus != null)
			{
				// Release the button, then go to normal mouse over state
				if ((_btn_focus.State == ButtonState.Pushed) && e.Button == MouseButtons.Left)
				{
					// The button returns to Normal before listeners are notified, so handlers see
					// it as hovered, and it stays tracked for the next move.
					_btn_focus.State = ButtonState.Normal;
					refresh = true;
					// Notify listeners that a buttons was pushed
					OnHeaderButtonClick (new HeaderButtonClickEventArgs (_btn_focus));
				}
				// Normal mouse over state, but left button is no pressed anymore, 
				// go back to flat state
				else if (_btn_focus.State == ButtonState.Normal)
				{
					_btn_focus.State = ButtonState.Flat;
					refresh = true;
					_btn_focus = null;
				}
			}

			if (refresh)
				Refresh ();

			base.OnMouseUp (e);
		}

		protected override void OnPaint (PaintEventArgs pe)
		{
			base.OnPaint (pe);

			Pen xpen_border, xpen_text_back, xpen_text_fore;
			LinearGradientBrush xbrush_button_back, xbrush_text_back, xbrush_fill;
			Color xcolor_button_back, xcolor_text_fore, xcolor_text_back, xcolor_text_btn;

			// A focused bar uses BackColor, ForeColor and ButtonColor. An unfocused bar ignores
			// them and uses system control colors throughout.
			if (_is_focused)
			{
				xcolor_button_back = BackColor;
				xcolor_text_fore = ForeColor;
				xcolor_text_back = ControlPaint.DarkDark (xcolor_text_fore);
				xcolor_text_btn = _btn_color;
				xbrush_button_back = new LinearGradientBrush (ClientRectangle, ControlPaint.LightLight (xcolor_button_back), ControlPaint.Dark(xcolor_button_back), LinearGradientMode.Vertical);
				xbrush_text_back = new LinearGradientBrush (ClientRectangle, ControlPaint.Light (xcolor_button_back), ControlPaint.DarkDark (xcolor_button_back), LinearGradientMode.Vertical);
			}
			else
			{
				xcolor_button_back = SystemColors.Control;
				xcolor_text_fore = SystemColors.ControlDarkDark;
				xcolor_text_back = SystemColors.ControlDark;
				xcolor_text_btn = SystemColors.Control;
				xbrush_button_back = new LinearGradientBrush (ClientRectangle, ControlPaint.Dark (xcolor_button_back), xcolor_button_back, LinearGradientMode.Vertical);
				xbrush_text_back = new LinearGradientBrush (ClientRectangle, ControlPaint.DarkDark (xcolor_button_back), ControlPaint.Dark (xcolor_button_back), LinearGradientMode.Vertical);
			}

			xpen_text_fore = new Pen (xcolor_text_fore);
			xpen_text_back = new Pen (xcolor_text_back);
			// The border is stroked with the caption-shadow gradient, so it darkens from top to
			// bottom like the background.
			xpen_border = new Pen (xbrush_text_back);

			// Fill up whole frame rectangle
			pe.Graphics.FillRectangle (xbrush_button_back, ClientRectangle);
			// DrawRectangle covers width plus one pixel, so shrinking by one keeps the right and
			// bottom edges inside the client area.
			pe.Graphics.DrawRectangle (xpen_border, new Rectangle (ClientRectangle.Location, new Size (ClientSize.Width - 1, ClientSize.Height - 1)));

			// The caption leaves out one square per button plus a 4-pixel margin. For example,
			// 256×20 with 2 buttons gives 256 − 40 − 4 = 212. The width is clamped at 0 when the
			// buttons fill the bar.
			RectangleF xtext_rect = new RectangleF (2, 0, System.Math.Max (ClientSize.Width - ClientSize.Height * _buttons.Count - 4, 0), ClientSize.Height);

			// The caption is first drawn one pixel higher in the shadow color and then at its
			// normal position in the text color, which gives the embossed look.
			pe.Graphics.TranslateTransform (0, -1);
			RALDAREN.Drawing.Text.DrawCaption (pe.Graphics, Text, xtext_rect, Font, xcolor_text_back, ContentAlignment.MiddleLeft, false);
			pe.Graphics.ResetTransform ();
			RALDAREN.Drawing.Text.DrawCaption (pe.Graphics, Text, xtext_rect, Font, xcolor_text_fore, ContentAlignment.MiddleLeft, false);

			// Draw buttons, if any
			for (int i = 0; i < _buttons.Count; i++)
			{
				HeaderButton xbutton = _buttons[i];
				RectangleF xbutton_rect = xbutton.Bounds;
				// The 1-pixel inset leaves a gap between neighbouring buttons and keeps the fill
				// off the bar border.
				xbutton_rect.Inflate (-1, -1);

				switch (xbutton.State)
				{
					case ButtonState.Normal :
						// The gradient spans the whole client rectangle rather than the button, so
						// its shading lines up with the bar height. Normal runs from light at the
						// top to the button color, and Pushed reverses it.
						xbrush_fill = new LinearGradientBrush (ClientRectangle,
							ControlPaint.LightLight (ControlPaint.Light (xcolor_text_btn)), xcolor_text_btn, LinearGradientMode.Vertical);
						pe.Graphics.FillRectangle (xbrush_fill, xbutton_rect);
						xbrush_fill.Dispose ();
						break;
					case ButtonState.Pushed :
						xbrush_fill = new LinearGradientBrush (ClientRectangle,
							xcolor_text_btn, ControlPaint.LightLight (ControlPaint.Light (xcolor_text_btn)), LinearGradientMode.Vertical);
						pe.Graphics.FillRectangle (xbrush_fill, xbutton_rect);
						xbrush_fill.Dispose ();
						break;
					// A Flat button gets no background fill but its outline is still drawn, while
					// any state not listed here skips the outline as well.
					case ButtonState.Flat :
						break;
					default :
						continue;
				}

				if (xbutton.Path != null)
				{
					// Draw the shadow under the path
					pe.Graphics.TranslateTransform (xbutton.Bounds.X + 2, xbutton.Bounds.Y + 1);
					pe.Graphics.DrawPath (xpen_text_back, xbutton.Path);
					pe.Graphics.TranslateTransform (0, 1);
					pe.Graphics.DrawPath (xpen_text_fore, xbutton.Path);
					pe.Graphics.ResetTransform ();
				}
			}

			xpen_text_back.Dispose ();
			xpen_text_fore.Dispose ();
			xpen_border.Dispose ();
			xbrush_text_back.Dispose ();
			xbrush_button_back.Dispose ();
		}
 
		protected override void OnResize (EventArgs e)
		{
			// Bounds are recomputed before base.OnResize raises Resize, so handlers and the
			// repaint requested by ResizeRedraw already see the new layout.
			_Adjust_Buttons ();
			base.OnResize (e);
		}

		private void _Button_Collection_Change (Action action, HeaderButton item, int index)
		{
			// Every change triggers a full relayout from scratch, so the result does not depend on
			// the action, item or index passed in.
			_Adjust_Buttons ();
		}

		private void _Adjust_Buttons ()
		{
			// The null check is needed because InitializeComponent sets Size, and so raises
			// OnResize, before the constructor creates _buttons.
			if (_buttons != null)
			{
				// Buttons are squares of the client height, aligned to the right edge in
				// collection order. For example, 256×20 with 3 buttons starts at 196 and places
				// them at 196, 216 and 236.
				int button_width = ClientSize.Height;
				int button_height = ClientSize.Height;
				int xpos = ClientSize.Width - _buttons.Count * button_width;
				int ypos = 0;


				for (int i = 0; i < _buttons.Count; i++)
				{
					_buttons[i].Bounds = new Rectangle (xpos, ypos, button_width, button_height);
					xpos += button_width;
				}
			}
		}

		private enum Action
		{
			Add, Clear, Insert, Remove
		}

		/// <summary>
		/// Typed button list that calls back into its owning bar after each change made through
		/// these members, so button bounds stay in step with the count and order.
		/// </summary>
		public class ButtonCollection : CollectionBase
		{
			private HeaderBar _owner;

			internal ButtonCollection (HeaderBar owner)
			{
				_owner = owner;
			}

			public HeaderButton this[int index]
			{
				get 
				{ 
					try
					{
						// The "as" cast yields null for an entry that is not a HeaderButton.
						return InnerList[index] as HeaderButton; 
					}
					catch (Exception ex)
					{
						throw ex; 
					}
				}
			}

			public new void Clear ()
			{
				InnerList.Clear ();
				_owner._Button_Collection_Change (Action.Clear, null, -1);
			}

			public void Insert (int index, HeaderButton value)
			{
				try
				{
					InnerList.Insert (index, value);
					_owner._Button_Collection_Change (Action.Insert, value, index);
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}

			public void Remove (HeaderButton value)
			{
				try 
				{
					// A button not in the list gives index −1, which makes RemoveAt throw before
					// the owner is notified.
					int idx = InnerList.IndexOf (value);
					InnerList.RemoveAt (idx);
					_owner._Button_Collection_Change (Action.Remove, value, idx);
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}

			public new void RemoveAt (int index)
			{
				try
				{
					// The item is fetched before removal so it can still be passed to the owner
					// afterwards.
					HeaderButton item = (HeaderButton)InnerList [index];
					InnerList.RemoveAt (index);
					_owner._Button_Collection_Change (Action.Remove, item, index);
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}

			public bool Contains (HeaderButton value)
			{
				return InnerList.Contains (value);
			}

			public int IndexOf (HeaderButton value)
			{
				return InnerList.IndexOf (value);
			}

			public int Add (HeaderButton value)
			{
				// ArrayList.Add returns the new slot index. The same button added twice occupies
				// two slots and is laid out twice.
				int index = InnerList.Add (value);
				_owner._Button_Collection_Change (Action.Add, value, index);
				return index;
			}

			public void AddRange (HeaderButton [] values)
			{
				// Each element goes through Add, so the bar relays out once per button. A null
				// array throws on its Length.
				for (int i = 0; i < values.Length; i++)
					Add (values[i]);
			}
		}
	}

    /// <summary>
    /// Signature of ButtonClick handlers; the event args carry the clicked button.
    /// </summary>
    public delegate void HeaderButtonClickEventHandler(object sender, HeaderButtonClickEventArgs e);
}
