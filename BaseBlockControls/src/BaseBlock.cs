using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Reflection;
using CustomForms;
using CustomDrawing;
using DataTypes;
using RALDAREN;
using RALDAREN.Scripting;

namespace BaseBlockControls
{
	/// <summary>
	/// Base class for canvas blocks. It holds an outline panel with a resizer strip along its
	/// bottom edge, keeps min/max size limits, tracks selection, and keeps an XML snapshot of its
	/// settings so that a setting change can be reported as an undoable user action.
	/// </summary>
	public class BaseBlock : UserControl, IConfigLoad, IConfigSave, ISelectableObject, IMoveableObject, IResizeableObject, IStatusNotifier, IUserActionProvider, IScriptable
	{
		#region delegates
		public delegate void DataChangedEventHandler(object Sender, EventArgs e);
		public event DataChangedEventHandler DataChanged;
		public delegate void DataRefreshedEventHandler(object Sender, EventArgs e);
		public event DataRefreshedEventHandler DataRefreshed;
		public event System.EventHandler ScriptChangeRequest;

		public delegate void ResizerMouseDownEventHandler(object Sender, ResizeMouseEventArgs e);
		public event ResizerMouseDownEventHandler ResizerMouseDown;
		public delegate void ResizingEventHandler(object Sender, BlockResizeCancelEventArgs e);
		public event ResizingEventHandler Resizing;

		public event SelectChangedEventHandler SelectChanged
		{
			add
			{
				SelectChangedEvent += value;
			}
			remove
			{
				SelectChangedEvent -= value;
			}
		}

		public event SelectChangingEventHandler SelectChanging
		{
			add
			{
				SelectChangingEvent += value;
			}
			remove
			{
				SelectChangingEvent -= value;
			}
		}

		public event StopRequestEventHandler StopRequest
		{
			add
			{
				StopRequestEvent += value;
			}
			remove
			{
				StopRequestEvent -= value;
			}
		}

		public event UserActionOccurredEventHandler UserActionOccurred
		{
			add
			{
				UserActionOccurredEvent += value;
			}
			remove
			{
				UserActionOccurredEvent -= value;
			}
		}
		#endregion

		#region class data

		private SelectChangedEventHandler SelectChangedEvent;
		private SelectChangingEventHandler SelectChangingEvent;

		private StopRequestEventHandler StopRequestEvent;
		private UserActionOccurredEventHandler UserActionOccurredEvent;

		private Size mMaxSize;
		private Size mMinSize;

		private bool mRefreshed;
		private bool mSelected;
		private bool mMouseOver;
		private bool mShowAboutDialog = true;
		private bool mAutoRefresh;

		private IStatusNotify mStatusNotify;

		private Color mSelectColor;

		private ResizeMode mResizeMode;

		//	Configuration control.
		private XmlDocument mMyConfig;
		private XmlElement mMyElem;

		private string _base_scr_name;
		private string _scr_name;
		private string _scr_desc;
		private System.Windows.Forms.MethodInvoker mRefreshBinder;

		protected enum MouseState
		{
			Normal,
			Moving,
			Resizing
		}

		protected BlockResizer pnlResizer;
		protected BlockPanel pnlOutline;

		private System.ComponentModel.Container components = null;

		#endregion

		#region construction/destruction/init
		public BaseBlock()
			: base()
		{
			mSelectColor = Color.LightBlue;

			// Bound once here so NotifyRefreshData can queue the same delegate through BeginInvoke
			// without allocating a new one on each call.
			mRefreshBinder = new System.Windows.Forms.MethodInvoker(this._NotifyRefreshData);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// This might be a GUI bug back in the EllaZo base construction, but
			// it seems the cursor setting does not stick without carrying this implementation over
			// to the derived classes (EllaZo at least) where we are loading our palette blocks into the
			// ToolPalette active panel.
			pnlResizer.Cursor = pnlResizer.AllowResize ? System.Windows.Forms.Cursors.SizeNS : Cursor;

			//	Re-initialize the block size variables if the children
			//	have overriden any of the block dimensions.
			mMaxSize = new Size(pnlResizer.MaxBlockWidth, pnlResizer.MaxBlockHeight);
			// Taken after InitializeComponent so these are the resizer's values. A max of -1 means
			// no limit, and the min-size handler treats any max of 0 or less as unbounded.
			mMinSize = new Size(pnlResizer.MinBlockWidth, pnlResizer.MinBlockHeight);

			// Uses a virtual call from the constructor, so an override runs before the derived
			// class's own constructor body has set its fields.
			_SetBaseScriptName(this.GetBaseScriptName());
			_scr_name = this.BaseScriptName;
			_scr_desc = "(Description not provided)";
			// Subscribes to a static event and is never unsubscribed here, so the container keeps
			// a reference to every block created.
			userSettingsContainer.userSettingsChangedEvent += new userSettingsContainer.userSettingsChangedEventHandler(implementUserProp);
		}
		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.pnlResizer = new BlockResizer();
			this.pnlResizer.ResizerMouseDown += new BlockResizer.ResizerMouseDownEventHandler(this.pnlResizer_ResizerMouseDown);
			this.pnlResizer.MaxHeightChanged += new BlockResizer.MaxHeightChangedEventHandler(this.pnlResizer_MaxSizeChanged);
			this.pnlResizer.MaxWidthChanged += new BlockResizer.MaxWidthChangedEventHandler(this.pnlResizer_MaxSizeChanged);
			this.pnlResizer.MinHeightChanged += new BlockResizer.MinHeightChangedEventHandler(this.pnlResizer_MinSizeChanged);
			this.pnlResizer.MinWidthChanged += new BlockResizer.MinWidthChangedEventHandler(this.pnlResizer_MinSizeChanged);
			this.pnlOutline = new BlockPanel();
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlResizer
			//
			this.pnlResizer.AllowResize = false;
			this.pnlResizer.Anchor = AnchorStyles.None;
			this.pnlResizer.BackColor = Color.WhiteSmoke;
			this.pnlResizer.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this.pnlResizer.ForeColor = Color.WhiteSmoke;
			this.pnlResizer.Location = new System.Drawing.Point(0, 88);
			this.pnlResizer.MaxBlockHeight = -1;
			this.pnlResizer.MaxBlockWidth = -1;
			this.pnlResizer.MinBlockHeight = 96;
			this.pnlResizer.MinBlockWidth = 96;
			this.pnlResizer.Name = "pnlResizer";
			this.pnlResizer.ResizeMode = BaseBlockControls.ResizeMode.Vertical;
			this.pnlResizer.ResizeStepSize = 16;
			this.pnlResizer.Size = new System.Drawing.Size(96, 8);
			this.pnlResizer.TabIndex = 15;
			//
			// pnlOutline
			//
			this.pnlOutline.Anchor = AnchorStyles.None;
			this.pnlOutline.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlOutline.Controls.Add(this.pnlResizer);
			this.pnlOutline.Location = new System.Drawing.Point(0, 0);
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(96, 96);
			this.pnlOutline.TabIndex = 16;
			//
			// CanvasItemBase
			//
			this.Controls.Add(this.pnlOutline);
			this.Name = "CanvasItemBase";
			this.Size = new System.Drawing.Size(96 + userSettingsContainer.blockWidthOffsetm, 96 + userSettingsContainer.blockHeightOffsetm);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
		#endregion

		#region properties

		protected internal bool ShowAboutDialog
		{
			get
			{
				return mShowAboutDialog;
			}
			set
			{
				mShowAboutDialog = value;
			}
		}
		#region AutoRefresh
		internal bool AutoRefresh
		{
			get
			{
				return mAutoRefresh;
			}
			set
			{
				mAutoRefresh = value;
			}
		}
		#endregion
		#region Refreshed
		internal bool Refreshed
		{
			get
			{
				return mRefreshed;
			}
			set
			{
				mRefreshed = value;
			}
		}
		#endregion
		internal bool AllowResize
		{
			get
			{
				return pnlResizer.AllowResize;
			}
		}
		/// <summary>
		/// Queues the refresh on the control's message loop. This needs a created window handle,
		/// because BeginInvoke throws without one.
		/// </summary>
		public void NotifyRefreshData()
		{
			this.BeginInvoke(mRefreshBinder);
		}

		/// <summary>
		/// Validating the active child makes it commit a pending edit before the data is read.
		/// </summary>
		private void _NotifyRefreshData()
		{
			if (this.ActiveControl != null)
			{
				this.Validate();
			}
		}

		#endregion

		#region Overrides
		public void RefreshData()
		{
			// for children who want this data refresh, they will have to define
			// this event also. This method is used by the code generator and GUI.
			OnDataRefresh(new EventArgs());
		}

		/// <summary>
		/// Snapshots the settings, compares them with the previous snapshot, and raises an undoable
		/// action only when the XML text differs. The first call after construction has no earlier
		/// snapshot to compare, so it reports no action. OnLoad and LoadConfig normally set that
		/// snapshot first.
		/// </summary>
		protected void NotifyDataChange()
		{
			XmlDocument oldConfig = mMyConfig;

			// Must run before the comparison. It replaces mMyConfig with a new document while
			// oldConfig keeps the previous one.
			StoreConfig();

			//	Notify the host that this block has new data available to store.
			if (oldConfig != null && !oldConfig.InnerXml.Equals(mMyConfig.InnerXml) && UserActionOccurredEvent != null)
			{
				// The old and new documents go into the action, so undo can restore the exact
				// earlier XML.
				UserActionOccurredEvent(this, new UserActionEventArgs(new BlockSettingChange(this, oldConfig, mMyConfig, mMyElem.Name)));
			}

			OnDataChanged(new EventArgs());
		}

		protected virtual void OnDataChanged(EventArgs e)
		{
			if (DataChanged != null)
			{
				DataChanged(this, e);
			}
		}

		protected virtual void OnDataRefresh(EventArgs e)
		{
			if (DataRefreshed != null)
			{
				DataRefreshed(this, e);
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			// Keeps the resizer as a strip along the bottom of the outline. It starts one pixel to
			// the left and is 9 high, so it overlaps the border. With a 96x96 client area its
			// bounds are (-1, 88, 96, 9).
			pnlResizer.SetBounds(-1, pnlOutline.ClientSize.Height - 8, pnlOutline.ClientSize.Width, 9);

			base.OnResize(e);
		}

		protected virtual void OnResizing(BlockResizeCancelEventArgs e)
		{
			// A caller can pass arguments that are already cancelled, in which case no handler is
			// asked.
			if (!e.Cancel && Resizing != null)
			{
				Resizing(this, e);
			}
		}
				
		protected virtual void OnStopRequest(EventArgs e)
		{
			if (StopRequestEvent != null)
			{
				StopRequestEvent(this, e);
			}
		}
		#endregion

		#region IWorkSpaceBlock implementation
		//  some of this ISelectableObject is now a bit irrelevant, but leaving it in for completeness.
		//	General note: DO NOT use Anchor without understanding what it does.  Is will re-anchor the child controls after
		//	the designer has finished (screwing up layout if their LayoutStyles do not match).

		#region ntf_methods

		private void OnResizerMouseDown(ResizeMouseEventArgs e)
		{	
			if (ResizerMouseDown != null)	{ ResizerMouseDown(this, e); }
		}
		#endregion

		#endregion

		#region event handlers
		#region pnlResizer event handlers

		private void pnlResizer_ResizerMouseDown(object sender, ResizeMouseEventArgs e)
		{
			//	This event cannot fire unless it originates from a resizer.
			Point containerPoint = PointToClient(Control.MousePosition);
			// The resizer reports coordinates relative to itself, so the cursor position is
			// re-read in this block's client coordinates before the event is forwarded.
			ResizeMouseEventArgs newArgs = new ResizeMouseEventArgs(e.ResizeMode, e.Button, e.Clicks, containerPoint.X, containerPoint.Y, e.Delta);

			// Remembers which edge started the drag, so the ResizeMode property reports it while
			// the resize is in progress.
			mResizeMode = e.ResizeMode;

			((Panel)sender).Select();

			OnResizerMouseDown(newArgs);
		}

		#endregion

		#region pnlOutline event handlers
		protected void PanelMouseDown(object Sender, System.Windows.Forms.MouseEventArgs e)
		{
			//	This event cannot fire unless it originates from a block panel.

			Point containerPoint = PointToClient(Control.MousePosition);
			// Converts the coordinates to this block's client space, so mouse-down handlers on the
			// block see the same coordinates whichever child panel was clicked.
			MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks, containerPoint.X, containerPoint.Y, e.Delta);

			((Panel)Sender).Select();

			this.OnMouseDown(newArgs);
		}

		protected void PanelMouseEnter(object Sender, System.EventArgs e)
		{
			//	This event cannot fire unless it originates from a block panel.
			BlockPanel thisPanel = (BlockPanel)Sender;

			// The flag keeps OnMouseEnter from firing again when the cursor moves from one child
			// panel to another.
			if (!mMouseOver)
			{
				mMouseOver = true;
				this.OnMouseEnter(e);
			}
		}

		protected void PanelMouseLeave(object Sender, System.EventArgs e)
		{
			//	This event cannot fire unless it originates from a block panel.
			if (!this.DisplayRectangle.Contains(PointToClient(Control.MousePosition)) || !mMouseOver)
			{
				mMouseOver = false;
				this.OnMouseLeave(e);
			}
		}

		protected void PanelMouseMove(object Sender, System.Windows.Forms.MouseEventArgs e)
		{
			//	This event cannot fire unless it originates from a block panel.
			Point containerPoint = PointToClient(Control.MousePosition);
			MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks, containerPoint.X, containerPoint.Y, e.Delta);

			this.OnMouseMove(newArgs);
		}

		protected void PanelMouseUp(object Sender, System.Windows.Forms.MouseEventArgs e)
		{
			//	This event cannot fire unless it originates from a block panel.
			BlockPanel thisPanel = (BlockPanel)Sender;
			Point containerPoint = PointToClient(Control.MousePosition);
			MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks, containerPoint.X, containerPoint.Y, e.Delta);

			this.OnMouseUp(newArgs);
		}

		#endregion

		#region log data from the blocks to pass to the event log form
		#region event_handlers
		protected void UpdateLogData(object sender, LogEventArgs e)
		{
			// treat this control as the sender of the event.
			StatusNotify.SetMessage(new StatusMessage(e.Description, e.EventType));
		}

		/// <summary>
		/// Call this for each BlockPanel a derived block adds, so that mouse input on that panel
		/// acts on the block as a whole.
		/// </summary>
		protected void AddPanelHandlers(BlockPanel Pn)
		{
			Pn.BlockMouseDown += new BlockPanel.BlockMouseDownEventHandler(this.PanelMouseDown);
			Pn.MouseEnter += new System.EventHandler(this.PanelMouseEnter);
			Pn.MouseLeave += new System.EventHandler(this.PanelMouseLeave);

			Pn.BlockMouseMove += new BlockPanel.BlockMouseMoveEventHandler(this.PanelMouseMove);
			Pn.BlockMouseUp += new BlockPanel.BlockMouseUpEventHandler(this.PanelMouseUp);
		}


		#endregion
		#endregion

		protected virtual System.Windows.Forms.Form GetAboutForm()
		{
			return (Form)new BlockAboutForm(this);
		}

		#region config support
		/// <summary>
		/// Rebuilds the snapshot from scratch through the same SaveConfig path the host uses, so
		/// the snapshot always reflects the current settings.
		/// </summary>
		private void StoreConfig()
		{
			mMyConfig = new XmlDocument();
			mMyConfig.AppendChild(mMyConfig.CreateXmlDeclaration("1.0", "", ""));
			//	This is the element name passed to the constructor that will go into the config file as the type name when scripting.
			mMyElem = (XmlElement)mMyConfig.AppendChild(mMyConfig.CreateElement("Block"));
			SaveConfig(mMyConfig, mMyElem);
		}

		/// <summary>
		/// Stores a fresh snapshot after loading, so the next NotifyDataChange compares against the
		/// loaded state and the load itself is not recorded as a user action.
		/// </summary>
		public bool LoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			bool bSuccess = OnLoadConfig(xmlConfig, xmlElem);

			StoreConfig();
			return bSuccess;
		}

		protected virtual bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			return true;
		}

		public bool SaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			return OnSaveConfig(xmlConfig, xmlElem);
		}

		protected virtual bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			return true;
		}
		#endregion
		#endregion

		#region event methods and delegates
		public delegate void StopRequestEventHandler(object Sender, EventArgs e);
		#endregion

		#region ISelectableObject
		public bool Selected
		{
			get
			{
				return mSelected;
			}
		}

		/// <summary>
		/// Does nothing if the state is unchanged. Otherwise the Changing handlers may cancel, and
		/// the state changes and Changed fires only when none did.
		/// </summary>
		public void SetSelectState(bool Value)
		{
			if (mSelected != Value)
			{
				SelectCancelEventArgs e = new SelectCancelEventArgs(Value, false);

				this.OnSelectChanging(e);

				if (!e.Cancel)
				{
					mSelected = Value;
					this.OnSelectChanged(e);
				}
				e = null;
			}
		}

		protected virtual void OnScriptChangeRequest(EventArgs e)
		{
			if (ScriptChangeRequest != null)
				ScriptChangeRequest(this, e);
		}

		protected virtual void OnSelectChanged(SelectEventArgs e)
		{
			if (SelectChangedEvent != null)
			{
				SelectChangedEvent(this, e);
			}
		}

		protected virtual void OnSelectChanging(SelectCancelEventArgs e)
		{
			if (SelectChangingEvent != null)
			{
				SelectChangingEvent(this, e);
			}
		}
		#endregion

		#region IOutlineObject

		public Color SelectColor
		{
			get
			{
				return mSelectColor;
			}
			set
			{
				mSelectColor = value;
			}
		}

		//	Outline the object when it is in resize or move mode.
		public bool DrawsOutline
		{
			get
			{
				return true;
			}
		}

		public bool DrawOutline(Graphics Gr)
		{
			// Draws in parent coordinates (Bounds), so Gr must belong to the container, not to
			// this control.
			Pen pn = new Pen(mSelectColor, 4f);

			Gr.DrawRectangle(pn, Bounds);

			pn.Dispose();

			return true;
		}

		public bool IntersectsWith(Rectangle Rect)
		{
			return Bounds.IntersectsWith(Rect);
		}

		//	Test against predicted values.
		public bool IntersectsWith(Rectangle Rect, Point Offset)
		{
			// Tests where the block would be after moving by Offset, without moving it. For
			// example, Left=10 with Offset.X=5 is tested at x=15.
			Rectangle mvRect = new Rectangle(new Point(Left + Offset.X, Top + Offset.Y), Size);

			return mvRect.IntersectsWith(Rect);
		}

		public bool IntersectsWith(Rectangle Rect, Size NewSize)
		{
			Rectangle mvRect = new Rectangle(Location, NewSize);

			return mvRect.IntersectsWith(Rect);
		}

		//	Allow this object to set its bounds based on its outline.
		public bool ApplyOutline(OutlineBase Value)
		{
			if (Value is OutlineRectangle)
			{
				OutlineRectangle Outline = (OutlineRectangle)Value;

				if (!Outline.Size.Equals(Size))
				{
					BlockResizeCancelEventArgs resizeEvArgs = new BlockResizeCancelEventArgs(Outline.Size);

					OnResizing(resizeEvArgs);
					if (resizeEvArgs.Cancel)
					{
						return false;
					}
				}
				SetBounds(Outline.Left + Outline.Offset.X, Outline.Top + Outline.Offset.Y, Outline.Width, Outline.Height);

				return true;
			}
			return false;
		}

		//	Return the current outline as an object (doesn't do any resize checking).
		public OutlineBase GetOutline()
		{
			OutlineRectangle Outline = new OutlineRectangle(Bounds);

			Outline.BorderWidth = 2;	//	This is actually 2d beyond the bounds of the rectangle

			return Outline;
		}
		#endregion

		#region IResizeableObject

		public Size MaxSize
		{
			get
			{
				return mMaxSize;
			}
		}

		public Size MinSize
		{
			get
			{
				return mMinSize;
			}
		}

		/// <summary>
		/// Clamps a positive maximum so it is never below the current minimum; a -1 (unbounded)
		/// max is kept, as the constructor and the min handler take it.
		/// </summary>
		private void pnlResizer_MaxSizeChanged(object Sender, EventArgs e)
		{
			mMaxSize = new Size(pnlResizer.MaxBlockWidth > 0 ? Math.Max(pnlResizer.MaxBlockWidth, mMinSize.Width) : pnlResizer.MaxBlockWidth,
				pnlResizer.MaxBlockHeight > 0 ? Math.Max(pnlResizer.MaxBlockHeight, mMinSize.Height) : pnlResizer.MaxBlockHeight);
		}

		/// <summary>
		/// Caps the minimum at the maximum only when a positive maximum is set; otherwise the
		/// resizer's value is taken unchanged.
		/// </summary>
		private void pnlResizer_MinSizeChanged(object Sender, EventArgs e)
		{
			int nHeight;
			int nWidth;

			if (mMaxSize.Height > 0)
			{
				nHeight = Math.Min(pnlResizer.MinBlockHeight, mMaxSize.Height);
			}
			else
			{
				nHeight = pnlResizer.MinBlockHeight;
			}
			if (mMaxSize.Width > 0)
			{
				nWidth = Math.Min(pnlResizer.MinBlockWidth, mMaxSize.Width);
			}
			else
			{
				nWidth = pnlResizer.MinBlockWidth;
			}
			mMinSize = new Size(nWidth, nHeight);
		}
		#endregion

		#region IStatusNotifier Members

		public void SetNotify(IStatusNotify obj)
		{
			mStatusNotify = obj;
		}

		public IStatusNotify StatusNotify
		{
			get { return mStatusNotify; }
		}

		#endregion
		#region ResizeMode
		public ResizeMode ResizeMode
		{
			get
			{
				return mResizeMode;
			}
		}
		#endregion

		/// <summary>
		/// Takes the baseline snapshot that the first NotifyDataChange compares against.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			StoreConfig();	//	initialize the configuration on load.
			base.OnLoad(e);
		}

		#region public and protected non-inherited virtual methods
		protected internal virtual void NotifyRemove()	//	cleanup when configuration script is not being used.
		{
			return;
		}
		protected virtual void implementUserProp()
		{
			return;
		} // keep this

		#endregion

		#region IScriptable Members
		public string Description
		{
			get
			{
				return this.ScriptDescription;
			}

			set
			{
				this.ScriptDescription = value;
			}
		}

		public string ScriptDescription
		{
			get
			{
				return _scr_desc;
			}

			set
			{
				_scr_desc = value;
			}
		}

		/// <summary>
		/// Hides Control.Name through new-slot semantics. Code holding a Control reference still
		/// gets the designer name, not the script name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.ScriptName;
			}

			set
			{
				this.ScriptName = value;
			}
		}

		public string ScriptName
		{
			get
			{
				return _scr_name;
			}

			set
			{
				_scr_name = value;
			}
		}
		public string BaseScriptName
		{
			get
			{
				return _base_scr_name;
			}
		}
		/// <summary>
		/// Use this method when changing the base script name in a derived class.
		/// </summary>
		/// <param name="value"></param>
		protected void _SetBaseScriptName(string value)
		{
			this._base_scr_name = value;
		}
		/// <summary>
		/// This method provides the default base script name, and is overrideable per this declaration.
		/// Default behavior returns the part of the type name after the first underscore, if any.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetBaseScriptName()
		{
			string typeName = this.GetType().Name;
			int i = typeName.IndexOf("_");
			if (i > -1)
			{
				return typeName.Remove(0, i + 1);
			}
			else
			{
				return typeName;
			}
		}

		#endregion

		#region Scriptable Members

		/// <summary>
		/// Allow descendants to have some access to these fields.
		/// </summary>
		/// <returns></returns>
		protected BlockPanel get_pnlOutline()
		{
			return this.pnlOutline;
		}

		/// <summary>
		/// Allow descendants to have some access to these fields.
		/// </summary>
		/// <returns></returns>
		protected BlockResizer get_pnlResizer()
		{
			return this.pnlResizer;
		}
		#endregion

	}
}
