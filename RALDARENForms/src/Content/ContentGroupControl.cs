using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace RALDAREN.Forms.Content {
	/// <summary>
	/// Suports hierarchical groups of content and drawing of tab strips for
	/// selection of groups.
	/// </summary>
	public class ContentGroupControl : System.Windows.Forms.Control {

		/// <summary>
		/// Action values.
		/// </summary>
		private enum Action {
			Add,
			Clear,
			Insert,
			Remove
		}
		/// <summary>
		/// Appearance category constant.
		/// </summary>
		private const string CAT_APPEARANCE = "Appearance";
		/// <summary>
		/// Behavior category constant.
		/// </summary>
		private const string CAT_BEHAVIOR = "Behavior";
		/// <summary>
		/// Height of tab strip constant.
		/// </summary>
		private const int TAB_HEIGHT = 24;
		/// <summary>
		/// Padding on left of tab strip constant.
		/// </summary>
		private const int TAB_PAD_LEFT = 4;
		/// <summary>
		/// Padding on right of tab strip constant.
		/// </summary>
		private const int TAB_PAD_RIGHT = 4;
		/// <summary>
		/// Extra padding on right of tab strip constant.
		/// </summary>
		private const int TAB_PAD_EDGE = 3;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Display panel for content.
		/// </summary>
		private System.Windows.Forms.Panel _pnl_content;
		/// <summary>
		/// Bounds of tab strip.
		/// </summary>
		private Rectangle _tab_strip_bounds;
		/// <summary>
		/// Panel collection.
		/// </summary>
		private ContentGroupControl.ContentPanelCollection _panels;
		/// <summary>
		/// Item that is selected.
		/// </summary>
		private ContentPanel _select_item;
		/// <summary>
		/// Index of selected item.
		/// </summary>
		private int _select_index;
		/// <summary>
		/// Back color of all tabs.
		/// </summary>
		private Color _tab_back_color;
		/// <summary>
		/// Fore color of all tabs.
		/// </summary>
		private Color _tab_fore_color;
		/// <summary>
		/// Back color of selected tab.
		/// </summary>
		private Color _tab_sel_back_color;
		/// <summary>
		/// Fore color of selected tab.
		/// </summary>
		private Color _tab_sel_fore_color;
		/// <summary>
		/// Font for all tabs.
		/// </summary>
		private Font _tab_font;
		/// <summary>
		/// Font of selected tab.
		/// </summary>
		private Font _tab_sel_font;
		/// <summary>
		/// Alignment of tabs.
		/// </summary>
		private ContentGroupControl.ContentTabAlignment _tab_align;
		/// <summary>
		/// Size mode of all tabs.
		/// </summary>
		private ContentGroupControl.ContentTabSizeMode _tab_size_mode;


		/// <summary>
		/// Structure that encapsulates a collection of content panels.
		/// </summary>
		public class ContentPanelCollection : CollectionBase {
			/// <summary>
			/// Owning group control.
			/// </summary>
			private ContentGroupControl _owner;


			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="owner">Owning group control.</param>
			internal ContentPanelCollection(
					ContentGroupControl owner) {
				
				_owner = owner;
			}


			/// <summary>
			/// Indexer to collection.
			/// </summary>
			public ContentPanel this[int index] {
				get {
					try {
						return this.InnerList[index] as ContentPanel;
					}
					catch (Exception exc) {
						throw exc;
					}
				}
			}


			/// <summary>
			/// Clears the collection.
			/// </summary>
			public new void Clear() {
				this.InnerList.Clear();
				// The owner is notified after the list changes so it can reset selection and
				// layout for the new count.
				_owner._Panel_Collection_Change(
					Action.Clear, null, -1);
			}
			/// <summary>
			/// Adds an item at a given index.
			/// </summary>
			/// <param name="index">Index to add item at.</param>
			/// <param name="value">Item to add.</param>
			public void Insert(int index, 
					ContentPanel value) {
				
				try {
					this.InnerList.Insert(index, value);
					_owner._Panel_Collection_Change(
						Action.Insert, value, index);
				}
				catch (Exception exc) {
					throw exc;
				}
			}
			/// <summary>
			/// Removes an item.
			/// </summary>
			/// <param name="value">Item to remove.</param>
			public void Remove(ContentPanel value) {
				try {
					int i =
						this.InnerList.IndexOf(value);
					// A panel not in the collection gives index -1 and RemoveAt throws before the
					// owner is notified.
					this.InnerList.RemoveAt(i);
					_owner._Panel_Collection_Change(
						Action.Remove, value, i);
				}
				catch (Exception exc) {
					throw exc;
				}
			}
			/// <summary>
			/// Removes an item at a given index.
			/// </summary>
			/// <param name="index">Index to remove item at.</param>
			public new void RemoveAt(int index) {
				try {
					ContentPanel item =
						(ContentPanel) this.InnerList[index];
					this.InnerList.RemoveAt(index);
					_owner._Panel_Collection_Change(
						Action.Remove, item, index);
				}
				catch (Exception exc) {
					throw exc;
				}
			}

			/// <summary>
			/// Indicates if an item is in the collection.
			/// </summary>
			/// <param name="value">Item to check for.</param>
			/// <returns>True if item is in collection.</returns>
			public bool Contains(ContentPanel value) {
				return this.InnerList.Contains(value);
			}
			/// <summary>
			/// Returns the index of the given item.
			/// </summary>
			/// <param name="value">Item to get index of.</param>
			/// <returns>Index of item, -1 if item is not in collection.</returns>
			public int IndexOf(ContentPanel value) {
				return this.InnerList.IndexOf(value);
			}

			/// <summary>
			/// Adds an item.
			/// </summary>
			/// <param name="value">Item to add.</param>
			/// <returns>Index of added item.</returns>
			public int Add(ContentPanel value) {
				int i = 
					this.InnerList.Add(value);
				_owner._Panel_Collection_Change(
					Action.Add, value, i);
				return i;
			}
		}


		/// <summary>
		/// Group control content alignment enumeration.
		/// </summary>
		public enum ContentTabAlignment {
			/// <summary>
			/// Tabs are on the bottom.
			/// </summary>
			Bottom,
			/// <summary>
			/// Tabs are on the top.
			/// </summary>
			Top
		}
		
		/// <summary>
		/// Group control content size mode enumeration.
		/// </summary>
		public enum ContentTabSizeMode {
			/// <summary>
			/// Tabs fit in the client bounds of the control.
			/// </summary>
			FitTabs,
			/// <summary>
			/// Tabs fit their caption text.
			/// </summary>
			FitText
		}


		/// <summary>
		/// Creates a new group content control.
		/// </summary>
		public ContentGroupControl() {
			InitializeComponent();
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
				ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, 
				true);

			_panels = new ContentGroupControl.ContentPanelCollection(
				this);
			
			_pnl_content.Visible = false;
			_tab_strip_bounds = Rectangle.Empty;
			this.Controls.Add(_pnl_content);

			_select_item = null;
			_select_index = -1;
			_tab_back_color = SystemColors.ControlLight;
			_tab_fore_color = SystemColors.GrayText;
			_tab_sel_back_color = SystemColors.Control;
			_tab_sel_fore_color = SystemColors.ControlText;
			_tab_font = new Font(
				FontFamily.GenericSansSerif, 8.0f);
			_tab_sel_font = new Font(
				FontFamily.GenericSansSerif, 8.0f);
			_tab_align = 
				ContentGroupControl.ContentTabAlignment.
					Bottom;
			_tab_size_mode = 
				ContentGroupControl.ContentTabSizeMode.
					FitTabs;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if( disposing )
				if( components != null )
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._pnl_content = new System.Windows.Forms.Panel();
			this._pnl_content.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this._pnl_content.Location = new System.Drawing.Point(17, 17);
			this._pnl_content.Name = "_pnl_content";
			this._pnl_content.TabIndex = 0;
			this.BackColor = SystemColors.ControlDark;
		}
		#endregion


		#region Events

		/// <summary>
		/// Raised when the mouse button is pressed on a content panel.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler ContentMouseDown;
		/// <summary>
		/// Raised when the selected panel property changes.
		/// </summary>
		public event System.EventHandler SelectedPanelChanged;

		#endregion


		#region Structure

		/// <summary>
		/// Collection of contained panels.
		/// </summary>
		public ContentGroupControl.ContentPanelCollection Panels
		{
			get {
				return _panels;
			}
		}
		/// <summary>
		/// Background color of the tab strip, unselected tabs.
		/// </summary>
		[Category(ContentGroupControl.CAT_APPEARANCE)]
		public Color TabBackColor {
			get {
				return _tab_back_color;
			}
			set {
				_tab_back_color = value;
				OnTabBackColorChanged(new System.EventArgs());
			}
		}
		/// <summary>
		/// Foreground color of the tab strip, unselected tabs.
		/// </summary>
		[Category(ContentGroupControl.CAT_APPEARANCE)]
		public Color TabForeColor {
			get {
				return _tab_fore_color;
			}
			set {
				_tab_fore_color = value;
				OnTabForeColorChanged(new System.EventArgs());
			}
		}
		/// <summary>
		/// Font of the tab strip, unselected tabs.
		/// </summary>
		[Category(ContentGroupControl.CAT_APPEARANCE)]
		public Font TabFont {
			get {
				return _tab_font;
			}
			set {
				_tab_font = value;
				OnTabFontChanged(new System.EventArgs());
			}
		}
		/// <summary>
		/// Background color of the tab strip, selected tab.
		/// </summary>
		[Category(ContentGroupControl.CAT_APPEARANCE)]
		public Color TabSelectBackColor {
			get {
				return _tab_sel_back_color;
			}
			set {
				_tab_sel_back_color = value;
				OnTabSelectBackColorChanged(new System.EventArgs());
			}
		}
		/// <summary>
		/// Foreground color of the tab strip, selected tab.
		/// </summary>
		[Category(ContentGroupControl.CAT_APPEARANCE)]
		public Color TabSelectForeColor {
			get {
				return _tab_sel_fore_color;
			}
			set {
				_tab_sel_fore_color = value;
				OnTabSelectForeColorChanged(new System.EventArgs());
			}
		}
		/// <summary>
		/// Font of the tab strip, selected tab.
		/// </summary>
		[Category(ContentGroupControl.CAT_APPEARANCE)]
		public Font TabSelectFont {
			get {
				return _tab_sel_font;
			}
			set {
				_tab_sel_font = value;
				OnTabSelectFontChanged(new System.EventArgs());
			}
		}

		/// <summary>
		/// Alignment of tabs, top or bottom.
		/// </summary>
		[Category(ContentGroupControl.CAT_BEHAVIOR),
		DefaultValue(ContentGroupControl.ContentTabAlignment.
			Bottom)]
		public ContentGroupControl.ContentTabAlignment TabAlignment {
			get {
				return _tab_align;
			}
			set {
				_tab_align = value;
				OnTabAlignmentChanged(new System.EventArgs());
			}
		}
		/// <summary>
		/// Size mode of tabs, tabs fit window or tabs fit text.
		/// </summary>
		[Category(ContentGroupControl.CAT_BEHAVIOR),
		DefaultValue(ContentGroupControl.ContentTabSizeMode.
			FitTabs)]
		public ContentGroupControl.ContentTabSizeMode TabSizeMode {
			get {
				return _tab_size_mode;
			}
			set {
				_tab_size_mode = value;
				OnTabSizeModeChanged(new 
					System.EventArgs());
			}
		}

		/// <summary>
		/// Index of selected panel.
		/// </summary>
		[Browsable(false),
		DefaultValue(-1)]
		public int SelectedIndex {
			get {
				return _select_index;
			}
			set {
				// The index goes straight to the collection indexer, so an out-of-range value
				// throws rather than clearing the selection.
				_SetSelectItem(_panels[value]);
			}
		}
		/// <summary>
		/// Selected panel.
		/// </summary>
		[Browsable(false),
		DefaultValue(null)]
		public ContentPanel SelectedPanel {
			get {
				return _select_item;
			}
			set {
				_SetSelectItem(value);
			}
		}

		/// <summary>
		/// Bounds of tab strip.
		/// </summary>
		[Browsable(false)]
		public Rectangle TabStripBounds {
			get {
				return _tab_strip_bounds;
			}
		}

		#endregion


		#region Operations

		/// <summary>
		/// Indicates if a tab strip contains a given point.
		/// </summary>
		/// <param name="pt">Point to tabstrip tabs.</param>
		/// <returns>True if tab strip contains point.</returns>
		public bool TabStripContains(Point pt) {
			// Points count as inside the strip only when there are at least two panels, matching
			// when it is painted.
			return (_panels.Count > 1 && _tab_strip_bounds.Contains(pt));
		}

		/// <summary>
		/// Gets the index of the panel whose tab contains the given point.
		/// </summary>
		/// <param name="pt">Point to use in search.</param>
		/// <returns>Index of panel tab containing given point, -1 if
		/// point not contained in any panel tabs.</returns>
		public int GetTabIndexAtPoint(Point pt) {
			if (TabStripContains(pt)) {
				for (int i = 0; i < _panels.Count; i++)
					if (_panels[i].TabBounds.Contains(pt))
						return i;
			}
			return -1;
		}

		#endregion


		#region Event Callback

		/// <summary>
		/// Raises the ContentMouseDown event.
		/// </summary>
		protected virtual void OnContentMouseDown(
				System.Windows.Forms.MouseEventArgs e) {
			
			if (ContentMouseDown != null)
				ContentMouseDown(this, e);
			return;
		}
		/// <summary>
		/// Raises the OnMouseDown event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseDown(
				System.Windows.Forms.MouseEventArgs e) {
			
			Point pt = 
				PointToClient(System.Windows.Forms.Control.MousePosition);

			if (TabStripContains(pt)) {
				foreach (ContentPanel cp in _panels) {
					if (cp.TabBounds.Contains(pt)) {
						_SetSelectItem(cp);
						break;
					}
				}
			}
			base.OnMouseDown (e);
		}
		/// <summary>
		/// Raises the SelectedPanelChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnSelectedPanelChanged(System.EventArgs e) {
			// Repainting before raising the event lets handlers see the new selected tab already
			// drawn.
			this.Refresh();
			
			if (SelectedPanelChanged != null)
				SelectedPanelChanged(this, e);
			return;
		}

		/// <summary>
		/// Raises the TabAlignmentChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabAlignmentChanged(System.EventArgs e) {
			_AdjustContentBounds();
			this.Refresh();
			return;
		}
		/// <summary>
		/// Raises the TabBackColorChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabBackColorChanged(System.EventArgs e) {
			this.Refresh();
			return;
		}
		/// <summary>
		/// Raises the TabForeColorChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabForeColorChanged(System.EventArgs e) {
			this.Refresh();
			return;
		}
		/// <summary>
		/// Raises the TabFontChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabFontChanged(System.EventArgs e) {
			this.Refresh();
			return;
		}
		/// <summary>
		/// Raises the TabSelectBackColorChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabSelectBackColorChanged(System.EventArgs e) {
			this.Refresh();
			return;
		}
		/// <summary>
		/// Raises the TabSelectForeColorChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabSelectForeColorChanged(System.EventArgs e) {
			this.Refresh();
			return;
		}
		/// <summary>
		/// Raises the TabSelectFontChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabSelectFontChanged(System.EventArgs e) {
			this.Refresh();
			return;
		}
		/// <summary>
		/// Raises the TabSizeModeChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnTabSizeModeChanged(System.EventArgs e) {
			this.Refresh();
			return;
		}

		/// <summary>
		/// Raises the Paint event and does just about everything to draw this
		/// control, including the tab strip.
		/// </summary>
		/// <param name="pe">Event arguments.</param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe) {
			base.OnPaint(pe);
			
			// The tab strip exists only with two or more panels; a single panel fills the whole
			// client area and no tab bounds are computed.
			if (_panels.Count > 1) {
				_tab_strip_bounds =
					new Rectangle(0, 
						_tab_align == ContentTabAlignment.Top ?
							0 :
							_pnl_content.Height,
						this.ClientSize.Width, TAB_HEIGHT);
				
				Pen pen1, pen2, pen3, pen4;
				switch (_tab_align) {
				case ContentTabAlignment.Top:
					pen1 = 
						new Pen(
							ControlPaint.DarkDark(_tab_sel_back_color));
					pen2 = 
						new Pen(
							ControlPaint.LightLight(_tab_sel_back_color));
					pen3 = 
						new Pen(
							ControlPaint.LightLight(_tab_sel_back_color));
					pen4 = 
						new Pen(
							ControlPaint.DarkDark(_tab_sel_back_color));
					break;
				default:
					pen1 = 
						new Pen(
							ControlPaint.LightLight(_tab_sel_back_color));
					pen2 = 
						new Pen(
							ControlPaint.DarkDark(_tab_sel_back_color));
					pen3 = 
						new Pen(
							ControlPaint.LightLight(_tab_sel_back_color));
					pen4 = 
						new Pen(
							ControlPaint.DarkDark(_tab_sel_back_color));
					// For bottom alignment the drawing is flipped vertically, so the same
					// top-style geometry below renders mirrored at the bottom edge; ResetTransform
					// undoes this before captions are drawn.
					pe.Graphics.TranslateTransform(0, this.ClientSize.Height);
					pe.Graphics.ScaleTransform(1, -1);
					break;
				}

				// Strip drawing uses a local rectangle at the origin because the transform, not
				// the strip's Y, places it on screen.
				Rectangle tsb =
					new Rectangle(0, 0, 
						_tab_strip_bounds.Width, _tab_strip_bounds.Height);
				
				int sx, px, pw;
				switch (_tab_size_mode) {
				case ContentTabSizeMode.FitText:
					sx = TAB_PAD_LEFT;
					// In FitText mode each tab is limited only by its measured width, so tabs may
					// run past the right edge.
					px = int.MaxValue;
					break;
				default:
					sx = TAB_PAD_LEFT;
					// In FitTabs mode the usable width is shared equally. With a 400 pixel strip
					// and 3 panels each tab may be at most (400 - 4 - 4) / 3 = 130 pixels wide.
					px = 
						System.Math.Max(
							(_tab_strip_bounds.Width - TAB_PAD_LEFT - TAB_PAD_RIGHT) /
								_panels.Count, 0);
					break;
				}
				
				int i;
				for (i = 0; i < _panels.Count; i++) {
					Rectangle rc =
						new Rectangle(sx, _tab_strip_bounds.Top, px, TAB_HEIGHT);
					
					// Tab width is edge padding on both sides, plus image width and one more edge
					// pad when an image exists, plus the caption width rounded up; the result is
					// capped by the per-tab maximum.
					pw = TAB_PAD_EDGE * 2;
					if (_panels[i].TabImage != null)
						pw += _panels[i].TabImage.Width +
							TAB_PAD_EDGE;
					pw +=
						(int) System.Math.
							Ceiling(pe.Graphics.MeasureString(_panels[i].Text,
								_panels[i].Font).Width);
					rc.Width = System.Math.Min(pw, px);
					// TabBounds stored here are what hit testing in OnMouseDown and
					// GetTabIndexAtPoint reads, so hit areas are only current after a paint.
					_panels[i].TabBounds = rc;
					sx += rc.Width;
				}

				Pen npen1 = 
					new Pen(
						ControlPaint.DarkDark(_tab_sel_back_color));
				Pen npen2 =
					new Pen(
						ControlPaint.LightLight(_tab_sel_back_color));
				Brush brush1 = 
					new SolidBrush(_tab_back_color);
				Brush brush2 = 
					new System.Drawing.Drawing2D.LinearGradientBrush(
						tsb, Color.White, _tab_sel_back_color,
						System.Drawing.Drawing2D.LinearGradientMode.Vertical);

				pe.Graphics.FillRectangle(brush1, tsb);
				for (i = 0; i < _panels.Count; i++) {
					Rectangle rc =
						_panels[i].TabBounds;
					rc.Y = 0;
					
					// Separators are skipped next to the selected tab so the raised selected tab
					// has no divider lines on its sides.
					if (i != _select_index) {
						if (i == 0) {
							pe.Graphics.DrawLine(npen1,
								rc.Left, rc.Top + 3,
								rc.Left, rc.Bottom - 6);
							pe.Graphics.DrawLine(npen2,
								rc.Left + 1, rc.Top + 3,
								rc.Left + 1, rc.Bottom - 6);
						} 
						
						// A right separator is drawn except for the tab just left of the
						// selection, whose right edge touches the selected tab.
						if (i < _select_index - 1 || i > _select_index) {
							pe.Graphics.DrawLine(npen1,
								rc.Right, rc.Top + 3,
								rc.Right, rc.Bottom - 6);
							pe.Graphics.DrawLine(npen2,
								rc.Right + 1, rc.Top + 3,
								rc.Right + 1, rc.Bottom - 6);
						}
					}
				}
				
				// The selected tab is drawn 3 pixels shorter so it appears raised above the 3
				// pixel band along the content edge.
				Rectangle sel =
					_select_item.TabBounds;
				sel.Y = 3;
				sel.Height -= 3;
				
				pe.Graphics.FillRectangle(brush2,
					tsb.Left, tsb.Height - 3, tsb.Width, 3);

				pe.Graphics.DrawLine(pen4, 
					tsb.Left, tsb.Height - 3,
					tsb.Left, tsb.Top);
				if (_tab_align == ContentTabAlignment.Top) {
					pe.Graphics.DrawLine(pen1, 
						tsb.Left + 0, tsb.Top,
						tsb.Right - 1, tsb.Top);
				} else {
					pe.Graphics.DrawLine(pen1, 
						tsb.Left + 0, tsb.Top + 1,
						tsb.Right - 1, tsb.Top + 1);
				}
				pe.Graphics.DrawLine(pen3, 
					tsb.Right - 1, tsb.Height - 3,
					tsb.Right - 1, tsb.Top);
				pe.Graphics.DrawLine(pen2, 
					0, tsb.Height - 3,
					tsb.Right - 1, tsb.Height - 3);

				pe.Graphics.FillRectangle(brush2, sel);
				pe.Graphics.DrawLine(pen2, 
					sel.Left, sel.Top, sel.Right, sel.Top);
				pe.Graphics.DrawLine(pen3, 
					sel.Left, sel.Top, sel.Left, sel.Bottom - 3);
				pe.Graphics.DrawLine(pen4, 
					sel.Right, sel.Top, sel.Right, sel.Bottom - 3);
				
				pe.Graphics.ResetTransform();
				// After the reset, bottom tabs are drawn in normal orientation, shifted down one
				// pixel to line up with the flipped strip.
				if (_tab_align == ContentTabAlignment.Bottom)
					pe.Graphics.TranslateTransform(0, 1);
				
				for (i = 0; i < _panels.Count; i++) {
					Rectangle rc =
						_panels[i].TabBounds;
					
					// Caption text starts after the edge pad, one pixel, and the image with its
					// pad when present.
					px = rc.Left + TAB_PAD_EDGE + 1;
					if (_panels[i].TabImage != null) {
						pe.Graphics.DrawImageUnscaled(_panels[i].TabImage,
							px, rc.Y + (rc.Height - _panels[i].TabImage.Height) / 2);
						px += _panels[i].TabImage.Width + TAB_PAD_EDGE;
					}
					
					pw = 
						System.Math.Max(rc.Right - px, 0);
					RectangleF rcc =
						new RectangleF(px, rc.Y + TAB_PAD_EDGE,
							pw, rc.Height - (TAB_PAD_EDGE * 2));

					if (i != _select_index) {
						RALDAREN.Drawing.Text.
							DrawCaption(pe.Graphics,
								_panels[i].Text, rcc,
								_tab_font, _tab_fore_color,
								ContentAlignment.MiddleLeft, false);
					} else {
						RALDAREN.Drawing.Text.
							DrawCaption(pe.Graphics,
								_panels[i].Text, rcc,
								_tab_sel_font, _tab_sel_fore_color,
								ContentAlignment.MiddleLeft, false);
					}
				}

				// Pens and brushes are created on every paint with more than one panel and must be
				// released here.
				pen1.Dispose();
				pen2.Dispose();
				pen3.Dispose();
				pen4.Dispose();
				npen1.Dispose();
				npen2.Dispose();
				brush1.Dispose();
				brush2.Dispose();
			}

		}

		#endregion


		#region Implementation

		/// <summary>
		/// Processes changes to panel collection.
		/// </summary>
		/// <param name="action">ListChanged action.</param>
		/// <param name="item">Panel item changed.</param>
		/// <param name="index">Index of action.</param>
		private void _Panel_Collection_Change(Action action, ContentPanel item, int index) {
			// The collection calls this after its list has already changed, so _panels.Count is
			// the new count.
			switch (action) {
			case Action.Add:
			case Action.Insert:
				// The first panel added becomes selected automatically; later additions keep the
				// current selection.
				if (_select_item == null)
					_SetSelectItem(item);

				// Bounds change only when crossing from no tabs to tabs: the first panel fills the
				// client area, and the second shrinks it to make room for the strip.
				switch (_panels.Count) {
				case 1:
					_AdjustContentBounds();
					_pnl_content.BackColor = _tab_sel_back_color;
					_pnl_content.Show();
					break;
				case 2:
					_AdjustContentBounds();
					break;
				default:
					break;
				}
				break;
			case Action.Clear:
			case Action.Remove:
				switch (_panels.Count) {
				// When the last panel goes, the content host is hidden and the selection cleared,
				// so painting and SelectedIndex see no panel.
				case 0:
					if (_select_item != null) {
						_pnl_content.Hide();
						_pnl_content.Controls.Remove(_select_item);
						_select_item = null;
					}
					break;
				// Dropping to one panel removes the tab strip, so the content regains the full
				// client area.
				case 1:
					_AdjustContentBounds();
					break;
				default:
					break;
				}
				// Removing the selected panel moves the selection to the first remaining one.
				if (_panels.Count > 0 && _select_item == item)
					_SetSelectItem(_panels[0]);
				break;
			default:
				break;
			}

			// The index is recomputed after every change because inserts and removals shift
			// positions; it is -1 with no selection.
			_select_index = _panels.IndexOf(_select_item);
			this.Refresh();
		}
		/// <summary>
		/// Adjusts the bounds of the visible panel.
		/// </summary>
		private void _AdjustContentBounds() {
			int count = _panels.Count;
			// With zero or one panel there is no tab strip, so the content takes the whole client
			// area.
			if (count == 0 || count == 1) {
				_pnl_content.Bounds = 
					new Rectangle(new Point(0, 0), this.ClientSize);
			} else {
				// With tabs at the bottom content starts at the top; at the top it starts below
				// the 24 pixel strip. Height never goes below zero.
				_pnl_content.Bounds =
					new Rectangle(
						0, _tab_align == ContentTabAlignment.Bottom ? 0 : TAB_HEIGHT,
					this.ClientSize.Width, System.Math.Max(
						this.ClientSize.Height - TAB_HEIGHT, 0));
			}
		}
		/// <summary>
		/// Sets the selected panel item.
		/// </summary>
		/// <param name="item">Item to select.</param>
		/// <returns>True if given item is selected, false if item is not
		/// contained in the collection.</returns>
		private bool _SetSelectItem(ContentPanel item) {
			// Items not in Panels are ignored, so SelectedPanel cannot point outside the
			// collection.
			if (_panels.Contains(item)) {
				if (item != _select_item) {
					if (_select_item != null) {
						// Only the selected panel is hosted in the content panel, and only it
						// forwards ContentMouseDown, so the previous one is detached first.
						_pnl_content.Controls.Remove(_select_item);
						_select_item.ContentMouseDown -= 
							new MouseEventHandler(this._select_item_ContentMouseDown);
					}
					_select_item = item;
					_select_index = _panels.IndexOf(item);
					_pnl_content.Controls.Add(_select_item);
					_select_item.ContentMouseDown += 
						new MouseEventHandler(this._select_item_ContentMouseDown);
					// The event fires only on a real change; selecting the current item again
					// returns true silently.
					OnSelectedPanelChanged(new System.EventArgs());
					return true;
				} else {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Handles the MouseDown event of the selected item.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void _select_item_ContentMouseDown(
				object sender,System.Windows.Forms.MouseEventArgs e) {

			OnContentMouseDown(e);
		}

		#endregion
	}
}
