/*
 * Defines three WinForms pieces: a fixed-size About dialog, a flat button that paints its own
 * border, image and text, and a base class for MDI child documents. AboutForm paints a divider
 * line above its OK button, and the button closes the dialog. FlatButton draws in OnPaint from its
 * base State and its hover settings. It either centres an image, greyed out when inactive, or
 * draws its Text. MDIChildForm builds its title from a captured base text plus a file or display
 * name and a dirty marker, and marks itself dirty when actions are pushed onto its undo or redo
 * stack.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using CustomDrawing;
using RALDAREN;

namespace CustomForms
{
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		public AboutForm()
		{
			InitializeComponent();
			// User painting with double buffering keeps the divider from flickering, and
			// ResizeRedraw repaints it whenever the client size changes.
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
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

		protected internal System.Windows.Forms.Button btnOK;

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnOK.Click += new EventHandler(btnOK_Click);
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOK.Location = new System.Drawing.Point(188, 184);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 24);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(450, 215);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.Text = "About";
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Draws the divider after the normal background so the line sits on top of it. With the
		/// designer sizes, the button top is 184, so the line runs at y = 176 from x = 8 to x = 441
		/// (450 - 9).
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
			Routines.DrawDividerLine(pevent.Graphics,new Point(8,btnOK.Top - 8),new Point(ClientSize.Width - 9,btnOK.Top - 8),Color.Black,LineStyle.Fixed3DThin);
		}
		#region Events

		private void btnOK_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion
	}

	#region FlatButton
	/// <summary>
	/// Extends FlatButtonBase, whose State property decides the border, the image treatment and the
	/// hover colouring.
	/// </summary>
	public class FlatButton : FlatButtonBase
	{
		#region Component Initialization

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Registers the button with a designer container so the container can dispose it.
		/// </summary>
		public FlatButton(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}

		public FlatButton() 
		{
			InitializeComponent();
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

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Refreshes only when the value changes. While no image is set, any assignment, including
		/// null, still refreshes.
		/// </summary>
		public Image Image
		{
			get
			{
				return mImage;
			}
			set
			{
				if ( mImage == null || !mImage.Equals( value ) )
				{
					mImage = value;
					Refresh();
				}
			}
		}

		#endregion

		#region Drawing Code

		/// <summary>
		/// Paints up to three layers in order: a bevel border, the image and, only when there is no
		/// image, the text.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// When pushed, the top and left edges are black and the bottom and right edges white,
			// giving a sunken look. Normal reverses the colours for a raised look, and other
			// states get no border.
			if ( State == ButtonState.Pushed || State == ButtonState.Normal )
			{
				Pen Top = new Pen(State == ButtonState.Pushed ? Color.Black : Color.White);
				Pen Bottom = new Pen( State == ButtonState.Pushed ? Color.White : Color.Black );
				e.Graphics.DrawLine( Bottom, Width - 1, Height - 1, Width - 1, 0 );
				e.Graphics.DrawLine( Bottom, Width - 1, Height - 1, 0, Height - 1 );
				e.Graphics.DrawLine( Top, 0, 0, Width - 1, 0 );
				e.Graphics.DrawLine( Top, 0, 0, 0, Height - 1 );
				Top.Dispose();
				Bottom.Dispose();
			}
			if ( mImage != null )
			{
				// The starting X and Y are overwritten further down. Only the width and height
				// matter, as upper bounds for the image size.
				Rectangle Rect = new Rectangle( 2,2,Width-1,Height-1 );
				Bitmap Image = new Bitmap(mImage);
				// The top-left pixel is taken as the transparent colour key for the whole image.
				Color Transparent = Image.GetPixel( 0,0 );
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				if ( State == ButtonState.Pushed )
				{
					// Shifting everything by one pixel makes the image look pressed along with the
					// sunken border.
					e.Graphics.TranslateTransform(1.0F,1.0F);
				}
				else if ( State == ButtonState.Inactive )
				{
					// Greys out the image: each non-key pixel gets the weighted luminance (.30 R +
					// .59 G + .11 B), clamped between 128 and the back colour's luminance GH. For
					// example, with a back colour of (212,208,200), GH = 208, so black becomes 128
					// and white becomes 208. If GH is below 128, every pixel becomes GH.
					int Luminance,GH;
					GH = Convert.ToInt32(.30 * BackColor.R + .59 * BackColor.G + .11 * BackColor.B);
					for ( int i = 0; i <= Image.Width - 1; i++ )
					{
						for ( int j= 0; j <= Image.Height - 1; j++ )
						{
							Color P = Image.GetPixel(i,j);
							if ( !P.Equals( Transparent ) )
							{
								Luminance = Convert.ToInt32(.30 * P.R + .59 * P.G + .11 * P.B);
								Luminance = Math.Min( Math.Max( Luminance, 128 ), GH );
								Image.SetPixel( i, j, Color.FromArgb( Luminance, Luminance, Luminance ) );
							}
						}
					}
				}
				// Made transparent only after the grey pass, which skips key pixels, so the key
				// still matches them here.
				Image.MakeTransparent(Transparent);
				Rect.Width = Math.Min( Rect.Width, Image.Width );
				Rect.Height = Math.Min( Rect.Height, Image.Height );
				// Centres the clamped image, e.g. a 16-pixel image on a 24-pixel button gets X =
				// 4.
				Rect.X = Convert.ToInt32((Width - Rect.Width) / 2);
				Rect.Y = Convert.ToInt32((Height - Rect.Height) / 2);
				// Hovered is true for the Normal and Pushed states, so the colourised image shows
				// in exactly the states that draw a border.
				if ( ImageHoverStyle == FlatButtonImageHoverStyle.ColorizedImage && Hovered )
				{
					// A hovered image takes the hover colour, keeping each pixel's alpha.
					for ( int i = 0; i < Image.Width; i++ )
						for ( int j = 0; j < Image.Height; j++ )
							if ( Image.GetPixel(i,j).A != 0 )
								Image.SetPixel( i, j, Color.FromArgb( Image.GetPixel(i,j).A, ImageHoverColor ) );
				}
				e.Graphics.DrawImage( Image, Rect );
				// The working Bitmap is a per-paint copy of mImage, so it is disposed here while
				// mImage is left untouched.
				Image.Dispose();
			}
			if ( mImage == null && Text.Length > 0 )
			{
				Color TextColor = ( TextHoverStyle == FlatButtonTextHoverStyle.ColorizedText && Hovered ) ? TextHoverColor : ForeColor;
				StringFormat Format = new StringFormat();
				int Align = (int)TextAlign;
				// Maps ContentAlignment bits, where the low, middle and high hex digits are the
				// top, middle and bottom rows. The masks 0x111 and 0x222 pick the left and centre
				// columns. For MiddleCenter (0x020), the first mask gives 0 and the second is
				// nonzero, so the result is Center. Since 0x020 is below 0x100, the line alignment
				// is also Center.
				Format.Alignment = ( Align & 0x111 ) != 0 ? StringAlignment.Near : ( Align & 0x222 ) != 0 ? StringAlignment.Center : StringAlignment.Far;
				Format.LineAlignment = Align < 0x010 ? StringAlignment.Near : Align < 0x100 ? StringAlignment.Center : StringAlignment.Far;
				using ( Brush TextBrush = new SolidBrush( TextColor ) )
					e.Graphics.DrawString( Text, TextFont ?? Font, TextBrush, ClientRectangle, Format );
			}
		}
		private Image mImage;

		/// <summary>
		/// Derived only from State, not from the mouse position.
		/// </summary>
		private bool Hovered
		{
			get { return State == ButtonState.Normal || State == ButtonState.Pushed; }
		}

		public enum FlatButtonImageHoverStyle { None, ColorizedImage }
		public enum FlatButtonTextHoverStyle { None, ColorizedText }

		public Color ImageHoverColor { get; set; }
		public FlatButtonImageHoverStyle ImageHoverStyle { get; set; }
		public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleCenter;
		public Font TextFont { get; set; }
		public Color TextHoverColor { get; set; }
		public FlatButtonTextHoverStyle TextHoverStyle { get; set; }

		#endregion
	}

	#endregion


	#region MDIChildForm
	public class MDIChildForm : System.Windows.Forms.Form, IStatusNotifier, DataTypes.IUserActionContainer, RALDAREN.IDescriptive
	{
		#region Construction

		private System.ComponentModel.Container components = null;
		public MDIChildForm()
		{
			mFileName = "";
			_display_name = "";
			_description = "";
			InitializeComponent();
			// Both stacks are built with the argument 5 and forward their push and pop events to
			// the virtual On…Added and On…Removed methods below.
			mUndoStack = new global::DataTypes.UserActionStack(5);
			mUndoStack.ItemPopped +=new global::DataTypes.UserActionStack.ItemPoppedEventHandler(mUndoStack_ItemPopped);
			mUndoStack.ItemPushed +=new global::DataTypes.UserActionStack.ItemPushedEventHandler(mUndoStack_ItemPushed);
			mRedoStack = new global::DataTypes.UserActionStack(5);
			mRedoStack.ItemPopped +=new global::DataTypes.UserActionStack.ItemPoppedEventHandler(mRedoStack_ItemPopped);
			mRedoStack.ItemPushed +=new global::DataTypes.UserActionStack.ItemPushedEventHandler(mRedoStack_ItemPushed);	
			
			_allow_script = false;
			_state_changed = false;

		}

		/// <summary>
		/// Same as the default constructor but also stores the status notifier used by
		/// SetStatusMessage.
		/// </summary>
		public MDIChildForm(IStatusNotify StatusNotify) : this()
		{
			mStatusNotify = StatusNotify;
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

		/// <summary>
		/// Inside this method, this.Name resolves to the hiding Name property, so the assignment
		/// sets DisplayName (and refreshes the title) rather than Form.Name.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			// 
			// MDIChildForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 261);
			this.Name = "Untitled";
			this.Text = "(Blank Child Form)";

		}
		#endregion

		#region Public Properties and Methods


		public event SettingsChangedEventHandler SettingsChanged
		{
			add { SettingsChangedEvent +=value; }
			remove { SettingsChangedEvent -=value; }
		}
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}
		/// <summary>
		/// Hides Form.Name and proxies DisplayName, so reading Name on an empty display name yields
		/// "Untitled".
		/// </summary>
		public new string Name
		{
			get ///@return The name of the object, as according to the DisplayName property.
			{
				return this.DisplayName;
			}
			set
			{
				this.DisplayName = value;
			}
		}
		public string DisplayName
		{
			get
			{
				return (string.Empty.Equals(_display_name) ? "Untitled" : _display_name).ToString();
			}
			set
			{
				// The value is trimmed before it is stored. Whitespace-only input therefore
				// becomes empty, and the getter then reports "Untitled".
				_display_name = value.Trim();
				this.UpdateText();
			}
		}
		public bool AllowAutomation
		{
			get
			{
				return _allow_script;
			}
			set
			{
				_allow_script = value;
			}
		}
		/// <summary>
		/// The defaults here report no settings and do nothing, so subclasses with settings
		/// override all three members.
		/// </summary>
		public virtual bool HasSettings
		{
			get
			{
				return false;	
			}
		}
		public virtual void ShowSettings()
		{
			return;
		}
		public virtual void HideSettings()
		{
			return;
		}
		/// <summary>
		/// Marks the document dirty before raising SettingsChanged, so handlers already see the
		/// updated title.
		/// </summary>
		protected void NotifySettingsChanged()
		{
			this.SetStateChanged(true);
			if (SettingsChangedEvent != null)
				SettingsChangedEvent(this, new EventArgs());
		}
		/// <summary>
		/// The file operations return false unless a subclass overrides them.
		/// </summary>
		public virtual bool Open(string FileName)
		{
			return false;
		}
		public virtual bool Save()
		{
			return false;
		}
		public virtual bool SaveAs(string FileName)
		{
			return false;
		}
		/// <summary>
		/// Resets only the file name, so the title falls back to the display name; subclasses clear
		/// their own content.
		/// </summary>
		public virtual void Clear()
		{
			mFileName = "";
			UpdateText();
		}
		public bool StateChanged
		{
			get
			{
				return _state_changed;
			}
		}

		protected virtual void SetFileName(string Value)
		{
			mFileName = Value;
			UpdateText();
		}
		#endregion

		#region Properties

		public string FileName
		{
			get
			{
				return mFileName;
			}
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Builds the title suffix: the file's name without its folder, else the display name in
		/// parentheses, else "(Untitled)", plus "*" when dirty. For example, C:\docs\a.txt while
		/// dirty gives "a.txt*". The result here is never empty, but overrides may return "".
		/// </summary>
		protected virtual string GetTextExtension()
		{
			string s;
			if (mFileName != "")
				s = new System.IO.FileInfo(mFileName).Name;
			else if (_display_name != "")
				s = "(" + _display_name +")";
			else
				s = "(Untitled)";
			return (s + (_state_changed ? "*" : ""));
		}
		public void SetStateChanged(bool value)
		{
			_state_changed = value;
			this.UpdateText();
		}
		/// <summary>
		/// Unsubscribes from TextChanged while setting Text. Otherwise the assignment would
		/// re-enter MDIChildForm_TextChanged and append the suffix again and again.
		/// </summary>
		private void UpdateText()
		{
			if (mTextBase != "")
			{
				this.TextChanged-=new System.EventHandler(this.MDIChildForm_TextChanged);
				string extension = this.GetTextExtension();
				if (extension != "")
					this.Text = mTextBase + " - " + extension;
				else
					this.Text = mTextBase;
				this.TextChanged+=new System.EventHandler(this.MDIChildForm_TextChanged);
			}
		}
		/// <summary>
		/// Any outside change to Text becomes the new base, and the suffix is then reapplied to it.
		/// </summary>
		private void MDIChildForm_TextChanged(object sender, EventArgs e)
		{
			mTextBase = this.Text;
			UpdateText();
		}
		/// <summary>
		/// The first activation with an empty base captures the current Text as the base and starts
		/// tracking later Text changes.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			if (mTextBase == "")
			{
				mTextBase = this.Text;
				this.TextChanged+=new System.EventHandler(this.MDIChildForm_TextChanged);
				this.UpdateText();
			}
			base.OnActivated(e);
		}

		#endregion
		#region StatusNotifier

		public void SetNotify(IStatusNotify obj)
		{
			// Compares object references so that an overloaded equality operator on the notifier
			// type cannot interfere; OnSetNotify fires only on an actual change.
			if ( (Object)obj != (Object)mStatusNotify )
			{
				mStatusNotify = obj;
				OnSetNotify(new EventArgs());
			}
		}
		public IStatusNotify StatusNotify
		{
			get
			{
				return mStatusNotify;
			}
		}

		#endregion
		#region IStatusNotify Derived Methods

		protected virtual void OnSetNotify(EventArgs e)
		{
		}

		/// <summary>
		/// Without a notifier, returns a blank Normal message instead of failing.
		/// </summary>
		protected StatusMessage SetStatusMessage(StatusMessage sm)
		{
			if (mStatusNotify != null)
			{
				return mStatusNotify.SetMessage(sm);
			}
			else
			{
				return new StatusMessage("",StatusConstants.Normal);
			}
		}

		#endregion
		#region Private Members
		/// <summary>
		/// Returns no toolbar buttons unless a subclass supplies some.
		/// </summary>
		public virtual FlatBarButton[] GetToolButtons()
		{
			return new FlatBarButton[0];
		}
		private IStatusNotify mStatusNotify;

		private string mFileName;
		private string mTextBase;

		private DataTypes.UserActionStack mUndoStack;
		private DataTypes.UserActionStack mRedoStack;

		private string _display_name = "";
		private string _description = "";
		private bool _allow_script = false;
		private bool _state_changed = false;

		public delegate void SettingsChangedEventHandler(object sender, System.EventArgs e);
		public SettingsChangedEventHandler SettingsChangedEvent;

		#endregion
		#region UndoRedoStack
		public DataTypes.UserActionStack RedoStack
		{
			get
			{
				return mRedoStack;
			}
		}
		public DataTypes.UserActionStack UndoStack
		{
			get
			{
				return mUndoStack;
			}
		}
		private void mRedoStack_ItemPopped(object sender, System.EventArgs e)
		{
			OnRedoActionRemoved(e);
		}
		private void mRedoStack_ItemPushed(object sender, System.EventArgs e)
		{
			OnRedoActionAdded(e);
		}
		private void mUndoStack_ItemPopped(object sender, System.EventArgs e)
		{
			OnUndoActionRemoved(e);
		}
		private void mUndoStack_ItemPushed(object sender, System.EventArgs e)
		{
			OnUndoActionAdded(e);
		}
		/// <summary>
		/// Pushes onto either stack mark the document dirty, while pops only raise their events.
		/// </summary>
		protected virtual void OnRedoActionAdded(System.EventArgs e)
		{
			this.SetStateChanged(true);
			if (RedoActionAddedEvent != null)
				RedoActionAddedEvent(this,e);
		}
		protected virtual void OnRedoActionRemoved(System.EventArgs e)
		{
			if (RedoActionRemovedEvent != null)
				RedoActionRemovedEvent(this,e);
		}
		protected virtual void OnUndoActionAdded(System.EventArgs e)
		{
			this.SetStateChanged(true);
			if (UndoActionAddedEvent != null)
				UndoActionAddedEvent(this,e);
		}
		protected virtual void OnUndoActionRemoved(System.EventArgs e)
		{
			if (UndoActionRemovedEvent != null)
				UndoActionRemovedEvent(this,e);
		}
		/// <summary>
		/// Unlike the other three handler fields, this one is private, so outside code can reach it
		/// only through the explicit interface event.
		/// </summary>
		private DataTypes.RedoActionAddedEventHandler RedoActionAddedEvent;
		public DataTypes.RedoActionRemovedEventHandler RedoActionRemovedEvent;
		public DataTypes.UndoActionAddedEventHandler UndoActionAddedEvent;
		public DataTypes.UndoActionRemovedEventHandler UndoActionRemovedEvent;
	
		/// <summary>
		/// The explicit interface events only add handlers to or remove them from the fields above,
		/// which the On… methods invoke.
		/// </summary>
		event global::DataTypes.RedoActionAddedEventHandler DataTypes.IUserActionContainer.RedoActionAdded
		{
			add{RedoActionAddedEvent +=value;}
			remove{RedoActionAddedEvent -=value;}
		}	
		event global::DataTypes.RedoActionRemovedEventHandler DataTypes.IUserActionContainer.RedoActionRemoved
		{
			add{RedoActionRemovedEvent +=value;}
			remove{RedoActionRemovedEvent -=value;}
		}		
		event global::DataTypes.UndoActionAddedEventHandler DataTypes.IUserActionContainer.UndoActionAdded
		{
			add{UndoActionAddedEvent +=value;}
			remove{UndoActionAddedEvent -=value;}
		}
		event global::DataTypes.UndoActionRemovedEventHandler DataTypes.IUserActionContainer.UndoActionRemoved
		{
			add{UndoActionRemovedEvent +=value;}
			remove{UndoActionRemovedEvent -=value;}
		}


		#endregion
	}
	#endregion
}
