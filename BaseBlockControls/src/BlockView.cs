using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using CustomDrawing;
using CustomForms;
using Routines = DotNETRoutines.WindowsAPI.Routines;
using DataTypes;
using RALDAREN;
using RALDAREN.Scripting;

namespace BaseBlockControls
{
    /// <summary>Represents a custom canvas that holds block objects.</summary>
    public class BlockView :
        System.Windows.Forms.UserControl, IConfigLoad, IConfigSave,
        IStatusNotifier, IUserActionProvider, ISecurityLevelProvider
    {
        // local constants
        // user window messages
        private const int WM_INITSTATE = 0x8001;
        // windows messages
        private const int WM_CANCELMODE = 0x001F;
        private const int WM_TIMER = 0x0113;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_MBUTTONUP = 0x0208;

        private BlockAddedEventHandler BlockAddedEvent;
        private BlockRemovedEventHandler BlockRemovedEvent;
        private BlockView.ConfigLoadedEventHandler ConfigLoadedEvent;
        private BlockView.ConfigSavedEventHandler ConfigSavedEvent;
        private BlockView.ClearedEventHandler ClearedEvent;
        private BlockView.DataChangedEventHandler DataChangedEvent;
        private BlockView.RefreshStartingEventHandler RefreshStartingEvent;
        private BlockView.RefreshStartedEventHandler RefreshStartedEvent;
        private BlockView.RefreshStoppedEventHandler RefreshStoppedEvent;
        private UserActionOccurredEventHandler UserActionOccurredEvent;

        /// <summary>
        /// Occurs when a block has been added to the collection.
        /// </summary>
        public event BlockAddedEventHandler BlockAdded
        {
            add { BlockAddedEvent += value; }
            remove { BlockAddedEvent -= value; }
        }

        /// <summary>
        /// Occurs when a block has been removed from the collection.
        /// </summary>
        public event BlockRemovedEventHandler BlockRemoved
        {
            add { BlockRemovedEvent += value; }
            remove { BlockRemovedEvent -= value; }
        }

        /// <summary>
        /// Occurs when a configuration object needs to change.
        /// </summary>
        public event System.EventHandler ScriptChangeRequest;
        /// <summary>
        /// Occurs when configuration has been loaded from an Xml element.
        /// </summary>
        public event BlockView.ConfigLoadedEventHandler ConfigLoaded
        {
            add { ConfigLoadedEvent += value; }
            remove { ConfigLoadedEvent -= value; }
        }
        /// <summary>
        /// Occurs when configuration has been saved to an Xml element.
        /// </summary>
        public event BlockView.ConfigSavedEventHandler ConfigSaved
        {
            add { ConfigSavedEvent += value; }
            remove { ConfigSavedEvent -= value; }
        }
        /// <summary>
        /// Occurs when the canvas has been cleared.
        /// </summary>
        public event BlockView.ClearedEventHandler Cleared
        {
            add { ClearedEvent += value; }
            remove { ClearedEvent -= value; }
        }

        /// <summary>
        /// Occurs when block data is changed.
        /// </summary>
        public event BlockView.DataChangedEventHandler DataChanged
        {
            add { DataChangedEvent += value; }
            remove { DataChangedEvent -= value; }
        }
        /// <summary>
        /// Occurs when data refresh is starting.
        /// </summary>
        public event BlockView.RefreshStartingEventHandler RefreshStarting
        {
            add { RefreshStartingEvent += value; }
            remove { RefreshStartingEvent -= value; }
        }
        /// <summary>
        /// Occurs when data refresh has started.
        /// </summary>
        public event BlockView.RefreshStartedEventHandler RefreshStarted
        {
            add { RefreshStartedEvent += value; }
            remove { RefreshStartedEvent -= value; }
        }
        /// <summary>
        /// Occurs when data refresh has stopped.
        /// </summary>
        public event BlockView.RefreshStoppedEventHandler RefreshStopped
        {
            add { RefreshStoppedEvent += value; }
            remove { RefreshStoppedEvent -= value; }
        }
        /// <summary>
        /// Occurs when a user action has occured whose configuration needs to
        /// be saved.
        /// </summary>
        public event UserActionOccurredEventHandler UserActionOccurred
        {
            add { UserActionOccurredEvent += value; }
            remove { UserActionOccurredEvent -= value; }
        }
        /// <summary>
        /// Occurs when the BlockView's security level is changed.
        /// </summary>
        public event EventHandler SecurityLevelChanged;

        /// <summary>The current selection mode of all views.</summary>
        public static SelectTypes SelectState;
        /// <summary>The current run mode of all views.</summary>
        public static RefreshConstants RunMode;

        /// <summary>Represents the last drawn select area.</summary>
        private Rectangle lastRect = new Rectangle(0, 0, 0, 0);

        // block management
        private BlockList mBlocks;
        private WireList mWires;
        private BlockList _refresh_list;
        private ScriptObjectDictionary _scr_dict;

        // select objects management
        private SelectList mSelectList;
        private ISelectableObject mLastClicked; // last object under mouse
        private Keys mLastKeys = Keys.A; // key modifers in use at last mousedown
        private Point mStartPoint; // start point of mouse movements

        // node management
        private PortNode mLastNode; // last node under mouse

        // layout grid
        private WeightGrid mGrid;

        // control settings
        private Size mPanelMargin = new Size(32, 32);
        private Size mBlockMargin = new Size(8, 8);
        private Size mGridSize = new Size(8, 8);
        private StateConstants mBlockState;
        private bool mbBusy;

        private bool mAutoRefresh;
        private bool _locked;
        public static bool FirstCapture = false;

        private IStatusNotify mStatusNotify;

        // refresh management
        private System.Threading.Thread mRefreshThread;
        private bool mRefreshing;
        private RefreshConstants mRefreshMode = RefreshConstants.Unstarted;
        private bool mContExec;
        private int mRefreshCount;
        private static object _objLock = new object();

        // security management
        private DataSecurityLevel _securityLevel = DataSecurityLevel.None;
        private bool _isSecurityLocked;

        // designer components
        private System.ComponentModel.Container components;
        internal BlockCanvas pnlView;
        internal BlockCanvas pnlBorder;

        // mouse state management
        private static Point WndProc_BlockMove_PtCanvas;
        private static Point WndProc_BlockMove_PtOffset;
        private static MoveList WndProc_BlockMove_MoveItems;
        private static OutlineBase[] WndProc_BlockMove_OldOutlines;
        private static OutlineBase[] WndProc_BlockMove_NewOutlines;
        private static Point WndProc_BlockResize_PtOffset;
        private static Point WndProc_BlockResize_ScrLocation;
        private static BaseBlock WndProc_BlockResize_Block;
        private static OutlineRectangle WndProc_BlockResize_OldOutline;
        private static OutlineRectangle WndProc_BlockResize_NewOutline;
        private static ResizeMode WndProc_BlockResize_ResizeMode;
        private static Point WndProc_CanvasBox_PtOffset;
        private static OutlineRectangle WndProc_CanvasBox_Outline;
        private static SelectList WndProc_CanvasBox_BoxList;
        private static SelectList WndProc_CanvasBox_BigList;
        private static int WndProc_NodeDown_tmrID;
        private static Wire WndProc_NodeSearch_w;
        private static BaseBlock WndProc_NodeSearch_srcBlock;
        private static PortNode WndProc_NodeSearch_srcNode;
        private static PortNode WndProc_NodeSearch_curTgtNode;
        private static PortNode WndProc_NodeSearch_nextTgtNode;
        private static PortNode WndProc_NodeSearch_origTgtNode;
        private static BlockList WndProc_NodeSearch_tgtList;
        private static PortNode WndProc_NodeSearch_OldInNode;
        private static PortNode WndProc_NodeSearch_OldOutNode;
        private static int WndProc_FlowDown_tmrID;
        private static BlockList WndProc_FlowSearch_target_list;
        private static ILoopControlObject WndProc_FlowSearch_loop_object;
        private static bool WndProc_FlowSearch_Called = false;

        /// <summary>Contains possible BlockView modes of operation.</summary>
        public enum SelectTypes
        {
            /// <summary>Normal operation. Blocks and wires will show
            /// selection increments.</summary>
            Normal,
            /// <summary>PrintSelect mode. Blocks and wires will not show
            /// selection increments. All blocks and wires will show selection.
            /// </summary>
            PrintSelect
        }
        /// <summary>
        /// Contains possible block view current functions.
        /// </summary>
        private enum StateConstants
        {
            /// <summary>Block view is still idle.</summary>
            bsNormal,
            /// <summary>Block view has a block clicked that will select.</summary>
            bsSelectDown,
            /// <summary>Block view has a block clicked that will start a
            /// move.</summary>
            bsMove,
            /// <summary>Block view has a resizer down that will either start a
            /// resize or select.</summary>
            bsResizeDown,
            /// <summary>Block view has a resize mouse down that is ready to
            /// resize.</summary>
            bsResize,
            /// <summary>Block view has the canvas down that will start a box
            /// select.</summary>
            bsCanvasDown,
            /// <summary>Block view has started a canvas box select.</summary>
            bsCanvasBox,
            /// <summary>Block view has a request on the node that will either
            /// disconnect a wire and move the point, or do nothing.</summary>
            bsNodeDown,
            /// <summary>Block view is in the middle of changing the connection
            /// of a wire.</summary>
            bsNodeDrag,
            /// <summary>Block view is finishing up the changing of a
            /// connection, or disconnecting a wire.</summary>
            bsNodeUp,
            bsFlowDown,
            bsFlowDrag,
            bsFlowUp
        }

        /// <summary>
        /// Represents the available refresh modes for a BlockView.
        /// </summary>
        public enum RefreshConstants
        {
            /// <summary>Refresh one time.</summary>
            Once,
            /// <summary>Refresh for a specific count.</summary>
            Count,
            /// <summary>Refresh continuously.</summary>
            Continuous,
            /// <summary>Refresh was stopped early.</summary>
            Stopped,
            /// <summary>Refresh finished naturally.</summary>
            Finished,
            /// <summary>Refresh has not been started</summary>
            Unstarted
        }

        // delegates
        public delegate void BlockAddedEventHandler(
            object sender, BlockEventArgs e);
        public delegate void BlockRemovedEventHandler(
            object sender, BlockEventArgs e);
        public delegate void ConfigLoadedEventHandler(
            object sender, System.EventArgs e);
        public delegate void ConfigSavedEventHandler(
            object sender, System.EventArgs e);
        public delegate void ClearedEventHandler(
            object sender, System.EventArgs e);
        public delegate void DataChangedEventHandler(
            object sender, System.EventArgs e);
        public delegate void RefreshStartingEventHandler(
            object sender, CancelEventArgs e);
        public delegate void RefreshStartedEventHandler(
            object sender, System.EventArgs e);
        public delegate void RefreshStoppedEventHandler(
            object sender, System.EventArgs e);

        /// <summary>Standard constructor for a BlockView control.</summary>
        public BlockView()
        {
            InitializeComponent();
            mBlocks = new BlockList();
            mBlocks.BlockAdded +=
            new BlockList.BlockAddedEventHandler(mBlocks_BlockAdded);
            mBlocks.BlockRemoved +=
            new BlockList.BlockRemovedEventHandler(mBlocks_BlockRemoved);
            mWires = new WireList();
            mSelectList = new SelectList();
            _refresh_list = new BlockList();
            _scr_dict = new ScriptObjectDictionary();
            // The grid starts at the canvas's initial size and is resized along with the panel.
            mGrid = new WeightGrid(
                pnlView.Size, mGridSize,
                mBlockMargin);
            SetStyle(ControlStyles.Selectable, true);
            _securityLevel = DataSecurityLevel.None;
            // The view subscribes to the user settings event so CleanUp runs and the canvas
            // repaints whenever the settings change.
            userSettingsContainer.refreshViewsEvent +=
            new userSettingsContainer.refreshViewsEventHandler(
                implementUserProp
            );
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region " Component Designer generated code "

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pnlView = new BlockCanvas(components);
            pnlView.MouseDown +=
            new MouseEventHandler(this.Canvas_MouseDown);
            pnlView.Paint +=
            new PaintEventHandler(this.pnlView_Paint);
            pnlBorder = new BlockCanvas(components);
            pnlBorder.MouseDown +=
            new MouseEventHandler(this.Canvas_MouseDown);
            pnlBorder.SuspendLayout();
            SuspendLayout();
            // 
            // pnlView
            // 
            pnlView.BackColor = Color.Transparent;
            pnlView.Location = new Point(0, 0);
            pnlView.Name = "pnlView";
            pnlView.Size = new Size(32, 32);
            pnlView.TabIndex = 2;
            // 
            // pnlBorder
            // 
            pnlBorder.AutoScroll = true;
            pnlBorder.BackColor = SystemColors.Window;
            pnlBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            pnlBorder.Controls.Add(pnlView);
            pnlBorder.Dock = DockStyle.Fill;
            pnlBorder.Location = new Point(0, 0);
            pnlBorder.Name = "pnlBorder";
            pnlBorder.Size = new Size(128, 128);
            pnlBorder.TabIndex = 3;
            // 
            // BlockView
            // 
            AutoScroll = true;
            Controls.Add(pnlBorder);
            Name = "BlockView";
            Size = new Size(128, 128);
            pnlBorder.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        #region " Public Properties "
        /// <summary>Returns the current select square.</summary>
        public Rectangle lastRectangle
        {
            get
            {
                return lastRect;
            }
        }
        /// <summary>Returns the block canvas inner-most.</summary>
        public BlockCanvas panelView
        {
            get
            {
                return pnlView;
            }
        }
        /// <summary>Returns the current refresh state.</summary>
        public bool Refreshing
        {
            get
            {
                return mRefreshing;
            }
        }
        /// <summary>Returns the current refresh mode.</summary>
        public RefreshConstants RefreshMode
        {
            get
            {
                return mRefreshMode;
            }
        }
        /// <summary>Returns the current refresh count.</summary>
        public RefreshConstants RefreshCount
        {
            get
            {
                // The refresh count is returned cast to RefreshConstants. A count of 3 comes back
                // as the enum value 3, not as one of the named modes.
                return ((RefreshConstants)mRefreshCount);
            }
        }

        /// <summary>
        /// Gets/sets the collection of blocks contained in the BlockView.
        /// </summary>
        public BlockList Blocks
        {
            get { return mBlocks; }
        }

        /// <summary>
        /// Gets/sets whether the BlockView will automatically refresh.
        /// </summary>
        public bool AutoRefresh
        {
            get { return this.mAutoRefresh; }
            set
            {
                if (mAutoRefresh != value)
                {
                    mAutoRefresh = value;
                    // A changed value is passed on to every block, and BlockAddLayout copies it to
                    // blocks added later.
                    for (int i = 0; i <= mBlocks.Count - 1; i++)
                    {
                        mBlocks[i].AutoRefresh = mAutoRefresh;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the margin around each block.
        /// <value>Size</value>
        /// </summary>
        public System.Drawing.Size BlockMargin
        {
            get { return mBlockMargin; }
            set { mBlockMargin = value; }
        }
        /// <summary>
        /// Gets/sets the border style for the entire BlockView.
        /// </summary>
        public System.Windows.Forms.BorderStyle BorderStyle
        {
            get { return this.pnlBorder.BorderStyle; }
            set { this.pnlBorder.BorderStyle = value; }
        }
        /// <summary>
        /// Gets/sets the virtual grid size for the layout grid.
        /// </summary>
        public System.Drawing.Size GridSize
        {
            get { return mGridSize; }
            set { mGridSize = value; }
        }
        /// <summary>
        /// Gets/sets whether the blockview is locked for configuration.
        /// </summary>
        public bool Locked
        {
            set { this._locked = value; }
            get { return this._locked; }
        }
        /// <summary>
        /// Gets/sets whether the view is locked for security reasons.
        /// </summary>
        public bool IsSecurityLocked
        {
            get { return _isSecurityLocked; }
            set { _isSecurityLocked = value; }
        }
        /// <summary>
        /// Gets/sets the panel margin size.
        /// </summary>
        public System.Drawing.Size PanelMargin
        {
            get { return mPanelMargin; }
            set { mPanelMargin = value; }
        }
        /// <summary>Returns the current continuous state.</summary>
        public bool AllowContinuous
        {
            get
            {
                return mContExec;
            }
        }
        #endregion

        /// <summary>
        /// Occurs when the user settings require the views to be refreshed.
        /// </summary>
        private void implementUserProp()
        {
            CleanUp(true);
        }

        #region " Public Methods "

        #region " Clear And Update Methods "
        /// <summary>
        /// Used to clear the view.
        /// </summary>
        public void Clear()
        {
            this.pnlView.SuspendLayout();
            // The BlockRemoved handler is detached so that clearing does not run per-block layout,
            // wire removal and undo recording for each block. It is re-attached afterwards so
            // later removals behave normally.
            mBlocks.BlockRemoved -=
            new BlockList.BlockRemovedEventHandler(this.mBlocks_BlockRemoved);
            this.BlockRemoveLayout(mBlocks, true);
            // Blocks are notified and disposed from last to first, before the list itself is
            // cleared.
            for (int i = this.mBlocks.Count - 1; i >= 0; i--)
            {
                this.mBlocks[i].NotifyRemove();
                this.mBlocks[i].Dispose();
            }
            mBlocks.Clear();
            this.mBlocks.BlockRemoved +=
            new BlockList.BlockRemovedEventHandler(this.mBlocks_BlockRemoved);
            this.pnlView.ResumeLayout(false);
            ResizePanel(true);
            CleanUp(true);
            OnCleared(new System.EventArgs());
        }

        /// <summary>
        /// Used to clean up the BlockView (after an operation has occured that
        /// rearranged the canvas).
        /// </summary>
        internal void CleanUp(
           bool Refresh)
        {
            // The order matters. Overlapping blocks are pushed apart first. Wires with no
            // connections are dropped. Wires with one end cut off are fixed. Wires now crossing
            // blocks are rerouted. Finally the refresh order is rebuilt from the final
            // connections.
            CleanBlocks();
            RemoveDeadWires();
            ConnectStrandedWires();
            MoveCoveredWires();
            _SetRefreshList();
            if (Refresh)
            {
                pnlView.Invalidate();
            }
        }

        /// <summary>
        /// Used to clean up any visible blocks.
        /// </summary>
        private void CleanBlocks()
        {
            // Blocks are taken in left-to-right order. Each is compared with every block to its
            // left, including margins, and on overlap it is moved to the right of that block.
            // Because r1 is recomputed, a block that lands on another earlier block moves again.
            if (mBlocks.Count > 1)
            {
                BlockList ordered_blocks = new BlockList();
                ordered_blocks.AddRange(mBlocks);
                ordered_blocks.Sort(
                   new BlockList.BlockXComparer());
                for (int a = 1; a <= ordered_blocks.Count - 1; a++)
                {
                    Rectangle r1 = BlockList.BoundingRectangle(
                       ordered_blocks[a],
                       mBlockMargin);
                    for (int b = 0; b <= a - 1; b++)
                    {
                        Rectangle r2 = BlockList.BoundingRectangle(
                           ordered_blocks[b],
                           mBlockMargin);
                        if (r1.IntersectsWith(r2))
                        {
                            // The block is taken off the grid before it moves and put back
                            // afterwards. The panel is resized in between so the grid covers the
                            // new position.
                            mGrid.RemoveBlock(ordered_blocks[a]);
                            // The new left edge leaves twice the block margin. For example, if the
                            // other block's right edge is 200 and the margin is 8, the block moves
                            // to x 216 and keeps its Y.
                            ordered_blocks[a].Location =
                                new Point(ordered_blocks[b].Right + (mBlockMargin.Width * 2),
                                            ordered_blocks[a].Top);
                            ResizePanel(true);
                            mGrid.AddBlock(ordered_blocks[a]);
                            r1 = BlockList.BoundingRectangle(
                               ordered_blocks[a],
                               mBlockMargin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Connects any wires that have one dead node.
        /// </summary>
        private void ConnectStrandedWires()
        {
            for (int i = 0; i <= mWires.Count - 1; i++)
            {
                Wire w = mWires[i];
                // Only wires that still have at least one connected end are fixed here. Wires with
                // neither end connected have already been removed by RemoveDeadWires.
                if (w.ConnectState != PortNode.NodeConnectState.NoConnect &&
                    w.IsStranded())
                {
                    FixStrandedWire(mWires[i]);
                }
            }
        }

        /// <summary>
        /// Moves wires that are overlaping blocks.
        /// </summary>
        private void MoveCoveredWires()
        {
            // A zero margin is used, so wires are rerouted only when they actually cross a block,
            // not merely when they pass close to one.
            Size tmpMargin = new Size(0, 0);
            for (int i = 0; i <= mWires.Count - 1; i++)
            {
                if (!mBlocks.LocationOK(mWires[i], tmpMargin))
                {
                    mGrid.RemoveWire(mWires[i]);
                    RefreshWirePoints(mWires[i]);
                    mGrid.AddWire(mWires[i]);
                }
            }
        }
        /// <summary>
        /// Resolves wires that have one dead end whose other end doesn't
        /// overlap a Block.
        /// </summary>
        /// <param name="w"></param>
        private void FixStrandedWire(Wire w)
        {
            mGrid.RemoveWire(w);
            // If shifting the end points to the nodes moved the wire, it is kept unless it now
            // runs into a block, using the block margin. If shifting did nothing, the wire is
            // fully rerouted. The wire is off the grid during this work and re-added afterwards.
            if (w.ShiftToNodes())
            { // if points moved
                // check that points don't hit any blocks
                if (!mBlocks.LocationOK(w, mBlockMargin))
                {
                    RefreshWirePoints(w);
                }
            }
            else
            {
                RefreshWirePoints(w);
            }
            mGrid.AddWire(w);
        }
        #endregion

        #region " Copy, Cut, Paste, And Delete "
        /// <summary>
        /// Copies the selected objects to the clipboard.
        /// </summary>
        public void Copy()
        {
            // Copy, Cut, Paste and Delete call mStatusNotify directly, so SetNotify must have
            // supplied a notifier first. SetMessage returns the previous message, which is
            // restored afterwards.
            StatusMessage sm = mStatusNotify.SetMessage(
               new StatusMessage(
               "Copying selected items to clipboard...",
               StatusConstants.Busy)); CopySelected();
            mStatusNotify.SetMessage(sm);
        }
        /// <summary>
        /// Cuts the selected objects to the clipboard.
        /// </summary>
        public void Cut()
        {
            StatusMessage sm = mStatusNotify.SetMessage(
               new StatusMessage(
               "Cutting selected items and adding to clipboard...",
               StatusConstants.Busy)); CutSelected();
            mStatusNotify.SetMessage(sm);
        }
        /// <summary>
        /// Pastes the clipboard into the view.
        /// </summary>
        public void Paste()
        {
            StatusMessage sm = mStatusNotify.SetMessage(
               new StatusMessage("Pasting items from clipboard...",
               StatusConstants.Busy)); PasteItems();
            mStatusNotify.SetMessage(sm);
        }
        /// <summary>
        /// Deletes the selected objects.
        /// </summary>
        public void Delete()
        {
            StatusMessage sm = mStatusNotify.SetMessage(
               new StatusMessage("Removing selected items...",
               StatusConstants.Busy)); RemoveSelected();
            mStatusNotify.SetMessage(sm);
        }
        #endregion

        #region " Select Objects Methods "
        /// <summary>
        /// Selects all of the objects in the canvas.
        /// </summary>
        public void SelectAll()
        {
            for (int i = 0; i <= mBlocks.Count - 1; i++)
            {
                SetSelectState(mBlocks[i], true);
            }
            for (int i = 0; i <= mWires.Count - 1; i++)
            {
                SetSelectState(mWires[i], true);
            }
            pnlView.Invalidate();
        }
        #endregion

        #region " Key Processing Methods "
        /// <summary>
        /// Processes a key-down event as if it occurred on the view.
        /// </summary>
        /// <param name="e"></param>
        public void ProcessOnKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }
        /// <summary>
        /// Processes a key-up event as if it occurred on the view.
        /// </summary>
        /// <param name="e"></param>
        public void ProcessOnKeyUp(KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }
        #endregion

        #region " Node Mouse Methods "
        /// <summary>
        /// Makes a connection between two existing blocks.
        /// </summary>
        /// <param name="out_block">the source block of the connection</param>
        /// <param name="out_node_index">the index of the output node on the
        /// block</param>
        /// <param name="in_block">the destination block of the connection</param>
        /// <param name="in_node_index">the index of the input node on the
        /// block</param>
        public bool Connect(
           BaseBlock out_block,
           int out_node_index,
           BaseBlock in_block,
           int in_node_index)
        {
            // Both blocks must already be on this view, and the source must have outputs and the
            // target inputs. Otherwise false is returned without connecting.
            if (Blocks.Contains(out_block) && Blocks.Contains(in_block) &&
               (out_block is IBlockOutput) && (in_block is IBlockInput))
            {
                PortNode OutNode = (((IBlockOutput)out_block).Node(
                   out_node_index));
                PortNode InNode = (((IBlockInput)in_block).Node(
                   in_node_index));
                // The nodes are passed as (InNode, OutNode), and GetNewWire routes from the output
                // side whichever order it gets them in. No CleanUp runs here.
                return AddNewWire(InNode, OutNode, false);
            }
            return false;
        }
        #endregion

        #region " Refresh Methods "
        /// <summary>
        /// Used to process the data down the chain.
        /// </summary>
        /// <param name="Mode">A member representing the mode types.</param>
        public void RefreshData(RefreshConstants Mode, int Count)
        {
            StatusMessage sm;
            bool auto_refresh = AutoRefresh;
            CancelEventArgs ce = new CancelEventArgs(false);
            // Any refresh still running is aborted first, so at most one refresh thread exists per
            // view.
            StopRefresh();
            // Nothing happens with an empty canvas or while a refresh is already marked running.
            // RefreshStarting handlers can veto the refresh by setting Cancel.
            if (mBlocks.Count > 0 && !mRefreshing)
            {
                OnRefreshStarting(ce);
                if (!ce.Cancel)
                {
                    mRefreshing = true;
                    mRefreshMode = Mode;
                    mRefreshCount = Count;
                    sm = mStatusNotify.SetMessage(
                       new StatusMessage(
                       "Refreshing data...",
                       StatusConstants.Busy));
                    // AutoRefresh is switched off during a manual refresh so blocks do not also
                    // refresh themselves, then restored afterwards. Its setter pushes the value to
                    // every block.
                    if (auto_refresh)
                    {
                        AutoRefresh = false;
                    }
                    OnRefreshStarted(ce);
                    // mContExec is the shared stop flag. Block_StopRequest, a refresh exception or
                    // the loop end clears it, and the Count and Continuous loops check it to stop.
                    mContExec = true;
                    // Once mode runs on the UI thread. Count and Continuous modes run on a second
                    // thread, while this method keeps pumping messages until that thread ends. The
                    // UI stays responsive and StopRefresh can abort the thread.
                    if (Mode == RefreshConstants.Once)
                    {
                        // refresh the blocks
                        RefreshBlocks();
                        Application.DoEvents();
                    }
                    else
                    {
                        // refresh through a second thread

                        switch (Mode)
                        {
                            case RefreshConstants.Count:
                                mRefreshThread = new System.Threading.Thread(
                                   new
                                   System.Threading.ThreadStart(
                                   this.RefreshToCount));
                                break;
                            case RefreshConstants.Continuous:
                                mRefreshThread = new System.Threading.Thread(
                                   new
                                   System.Threading.ThreadStart(
                                   this.RefreshContinuous));
                                break;
                        }
                        mRefreshThread.Name =
                           "canvas refresh @ " + System.DateTime.Now.ToString("T");
                        mRefreshThread.Priority = ThreadPriority.Highest;
                        mRefreshThread.Start();
                        // Join(10) waits at most 10 ms between message pumps. The loop ends when
                        // the thread finishes or is aborted.
                        while (mRefreshThread.IsAlive)
                        {
                            Application.DoEvents();
                            mRefreshThread.Join(10);
                        }
                        // The thread's end state sets the reported mode. Aborted (from
                        // StopRefresh) becomes Stopped, and a normal finish becomes Finished.
                        switch (mRefreshThread.ThreadState)
                        {
                            case System.Threading.ThreadState.Aborted:
                                mRefreshMode = RefreshConstants.Stopped;
                                break;
                            case System.Threading.ThreadState.Stopped:
                                mRefreshMode = RefreshConstants.Finished;
                                break;
                        } StopRefresh(); mRefreshThread = null;
                    }
                    if (auto_refresh)
                    {
                        AutoRefresh = true;
                    }
                    // We'll only reset the status if there's been no change
                    if (mStatusNotify.Message.Code != CustomForms.StatusConstants.Error)
                    {
                        if (mStatusNotify.Message.Code != StatusConstants.Warning)
                        {
                            mStatusNotify.SetMessage(sm);
                        }
                    }
                    mRefreshing = false; OnRefreshStopped(ce);
                }
            }
        }

        /// <summary>
        /// Stops an active refresh thread.
        /// </summary>
        public void StopRefresh()
        {
            if (mRefreshThread != null)
            {
                if (mRefreshThread.IsAlive)
                {
                    mRefreshThread.Abort();
                }
            }
        }

        /// <summary>
        /// Used for the continuous refresh thread.
        /// </summary>
        private void RefreshContinuous()
        {
            // The loop runs until mContExec is cleared by a block's stop request or by an
            // exception in RefreshBlocks. Sleep(0) gives up the rest of the time slice each pass.
            mContExec = true;
            do
            {
                RefreshBlocks();
                System.Threading.Thread.Sleep(0);
            } while (mContExec);
            mContExec = false;
        }

        /// <summary>
        /// Used for the refresh count thread.
        /// </summary>
        private void RefreshToCount()
        {
            mContExec = true;
            // Count runs RefreshBlocks exactly mRefreshCount times, from 1 to the count. A count
            // of zero or less runs none. A stop request ends the loop after the current pass.
            for (int i = 1; i <= mRefreshCount; i++)
            {
                RefreshBlocks();
                System.Threading.Thread.Sleep(0);
                if (!mContExec)
                {
                    break;
                }
            }
            mContExec = false;
        }

        /// <summary> Tells the top blocks to update the chain</summary>
        private void RefreshBlocks()
        {
            try
            {
                // _objLock is static, so refresh passes are serialised across all BlockView
                // instances, not only within this one.
                System.Threading.Monitor.Enter(_objLock);
                // _refresh_list is ordered so each block comes after every block feeding its
                // inputs. Each block therefore refreshes after its sources have fresh data.
                foreach (BaseBlock block in this._refresh_list)
                {
                    GC.Collect();
                    block.Refreshed = false;
                    block.RefreshData();
                    // A block with both inputs and outputs passes on the highest security level
                    // among its connected inputs. For example, inputs at None and a higher level
                    // give that higher level on every output that has data.
                    if ((block is IBlockInput) && (block is IBlockOutput))
                    {
                        DataSecurityLevel securityLevel = GetInputSecurityLevel(
                           (IBlockInput)block);
                        SetOutputSecurityLevel(
                           (IBlockOutput)block,
                           securityLevel);
                    }
                    block.Refreshed = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.ParentForm, ex.Message, this.ParentForm.Text,
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.mContExec = false;
            }
            finally
            {
                pnlView.Invalidate();
                System.Threading.Monitor.Exit(_objLock);
            }
        }

        /// <summary>
        /// Gets the security level of a block's inputs.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private DataSecurityLevel GetInputSecurityLevel(IBlockInput block)
        {
            // Unconnected inputs and inputs without data are ignored. A block with no usable
            // inputs yields None.
            DataSecurityLevel securityLevel = DataSecurityLevel.None;
            for (int i = 0; i <= block.NodeCount - 1; i++)
            {
                InputPortNode inputNode = block.Node(i);
                if (inputNode.Connected && inputNode.Data != null)
                {
                    if (inputNode.Data.SecurityLevel > securityLevel)
                    {
                        securityLevel = inputNode.Data.SecurityLevel;
                    }
                }
            }
            return securityLevel;
        }

        /// <summary>
        /// Sets the security level of a block's outputs.
        /// </summary>
        /// <param name="block"></param>
        /// <param name="securityLevel"></param>
        private void SetOutputSecurityLevel(
           IBlockOutput block,
           DataSecurityLevel securityLevel)
        {
            // Only outputs that already hold data get the level. Outputs with null data are
            // skipped.
            for (int i = 0; i <= block.NodeCount - 1; i++)
            {
                OutputPortNode outputNode = block.Node(i);
                if (outputNode.Data != null)
                {
                    outputNode.Data.SecurityLevel = securityLevel;
                }
            }
        }

        private void _SetRefreshList()
        {
            // The list is rebuilt from scratch on every CleanUp, so it always reflects the current
            // wiring.
            this._refresh_list.Clear();
            for (int i = 0; i < mBlocks.Count; i++)
            {
                this._AddToRefreshList(mBlocks[i]);
            }
        }

        /// <summary>
        /// This is a depth-first walk upstream: each connected input's source block is added before
        /// the block itself. The Contains check keeps a block reached through several paths to one
        /// entry.
        /// </summary>
        private void _AddToRefreshList(BaseBlock block)
        {
            if (!this._refresh_list.Contains(block))
            {
                if (block is IBlockInput)
                {
                    IBlockInput input_block = (IBlockInput)block;
                    for (int i = 0; i < input_block.NodeCount; i++)
                    {
                        if (input_block.Node(i).Connected)
                        {
                            this._AddToRefreshList(
                               input_block.Node(i).TargetNode.ParentBlock);
                        }
                    }
                }
                this._refresh_list.Add(block);
            }
        }
        #endregion
        public void WriteGridToConsole()
        {
            mGrid.WriteToConsole();
        }
        #endregion


        #region " Raise Event Methods "
        /// <summary>
        /// Raises the BlockAdded event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBlockAdded(BlockEventArgs e)
        {
            // The script dictionary is updated before listeners run, so BlockAdded handlers
            // already see the block's script entry.
            this._scr_dict.Add(e.Block, e.Block.BaseScriptName);
            if (BlockAddedEvent != null)
            {
                BlockAddedEvent(this, e);
            }
            this.OnScriptChangeRequest(e);
        }
        /// <summary>
        /// Raises the BlockRemoved event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBlockRemoved(BlockEventArgs e)
        {
            // The script entry is removed before BlockRemoved listeners run, and listeners then
            // get a ScriptChangeRequest.
            this._scr_dict.Remove(e.Block);
            if (BlockRemovedEvent != null)
            {
                BlockRemovedEvent(this, e);
            }
            this.OnScriptChangeRequest(e);
        }
        /// <summary>
        /// Raises the ScriptChangeRequest event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnScriptChangeRequest(EventArgs e)
        {
            if (ScriptChangeRequest != null)
            {
                this.ScriptChangeRequest(this, e);
            }
        }
        /// <summary>
        /// Raises the Cleared event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCleared(EventArgs e)
        {
            if (ClearedEvent != null)
            {
                ClearedEvent(this, e);
            }
        }
        /// <summary>
        /// Raises the DataChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDataChanged(EventArgs e)
        {
            if (DataChangedEvent != null)
            {
                DataChangedEvent(this, e);
            }
        }
        /// <summary>
        /// Raises the RefreshStarting event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnRefreshStarting(CancelEventArgs e)
        {
            if (RefreshStartingEvent != null)
            {
                RefreshStartingEvent(this, e);
            }
        }
        /// <summary>
        /// Raises the RefreshStarted event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnRefreshStarted(EventArgs e)
        {
            if (RefreshStartedEvent != null)
            {
                RefreshStartedEvent(this, e);
            }
        }
        /// <summary>
        /// Raises the RefreshStopped event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnRefreshStopped(EventArgs e)
        {
            if (RefreshStoppedEvent != null)
            {
                RefreshStoppedEvent(this, e);
            }
        }
        /// <summary>
        /// Raises the UserActionOccurred event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnUserActionOccurred(UserActionEventArgs e)
        {
            if (UserActionOccurredEvent != null)
            {
                UserActionOccurredEvent(this, e);
            }
        }
        #endregion

        #region " Event Handler Methods "

        /// <summary>
        /// Occurs when a Block is added to the collection.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void mBlocks_BlockAdded(object Sender, BlockEventArgs e)
        {
            BlockEventArgs eva = e;
            BlockList blkAdd = new BlockList();
            // snap block to screen coordinate
            eva.Block.Location = this.pnlView.PointToClient(
               this.PointToScreen(eva.Block.Location));
            blkAdd.Add(eva.Block);
            this.pnlView.SuspendLayout();
            // A single added block is moved into free space and put on the grid. CleanUp runs, an
            // undo BlockAdd action is raised, and only then are BlockAdded listeners told.
            OffsetToFreeSpace(blkAdd, false);
            BlockAddLayout(blkAdd, true);
            this.pnlView.ResumeLayout(false);
            CleanUp(true);
            this.OnUserActionOccurred(
               new DataTypes.UserActionEventArgs(
               new BlockAdd(this, blkAdd)));
            this.OnBlockAdded(e);
        }
        /// <summary>
        /// Occurs when a Block is removed from the collection.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void mBlocks_BlockRemoved(object Sender, BlockEventArgs e)
        {
            BlockEventArgs eva = e;
            BlockList blkDel = new BlockList();
            blkDel.Add(eva.Block);
            this.pnlView.SuspendLayout();
            BlockRemoveLayout(blkDel, true);
            // Removing a block through the collection also removes and disconnects every wire
            // attached to it.
            RemoveBlockWires(eva.Block);
            this.pnlView.ResumeLayout(false);
            CleanUp(true);
            this.OnUserActionOccurred(
               new DataTypes.UserActionEventArgs(
               new BlockDelete(this, blkDel)));
            this.OnBlockRemoved(e);
        }
        /// <summary>
        /// Makes the visual changes when a block is added.
        /// </summary>
        /// <param name="BlockItems">A selection of blocks that has recently
        /// been added to the block canvas.</param>
        /// <remarks>Set UpdateGrid to false if multiple blocks are being
        /// added.</remarks>
        private void BlockAddLayout(
           BlockList BlockItems,
           bool UpdateGrid)
        {
            BlockList Items = BlockItems;
            for (int i = 0; i <= Items.Count - 1; i++)
            {
                // set automatic refresh variables
                Items[i].AutoRefresh = mAutoRefresh;
            }
            // The panel is resized before blocks are added to the grid, so the grid is large
            // enough for them.
            if (UpdateGrid)
            {
                ResizePanel(true);
                for (int i = 0; i <= Items.Count - 1; i++)
                {
                    mGrid.AddBlock(Items[i]);
                }
            }
            for (int i = 0; i <= Items.Count - 1; i++)
            {
                AddHandlers(Items[i]);
                Items[i].SetNotify(mStatusNotify);
                // Adding a block whose control is already on the canvas shows the exception text
                // in a message box. The remaining blocks are still added.
                try
                {
                    pnlView.Controls.Add(Items[i]);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message); // caused because of already added control
                }
            }
        }

        /// <summary>
        /// Makes the visual changes when a block is removed.
        /// </summary>
        /// <param name="BlockItems">A selection of blocks that is being
        /// removed from the block canvas.</param>
        /// <remarks>Set UpdateGrid to false if multiple blocks are being
        /// removed.</remarks>
        private void BlockRemoveLayout(
           BlockList BlockItems,
           bool UpdateGrid)
        {
            BlockList Items = BlockItems;
            for (int i = 0; i <= Items.Count - 1; i++)
            {
                // move the focus away from the block being removed
                if (Items[i].ContainsFocus &&
                    !this.SelectNextControl(this, true, false, true, true))
                {
                    pnlBorder.Select();
                }
                pnlView.Controls.Remove(Items[i]);
                Items[i].SetNotify(null);
                RemoveHandlers(Items[i]);
                SetSelectState(Items[i], false);
            }
            if (UpdateGrid)
            {
                for (int i = 0; i <= Items.Count - 1; i++)
                {
                    mGrid.RemoveBlock(Items[i]);
                }
                ResizePanel(true);
            }
        }

        /// <summary>
        /// Moves an items to free space on the panel.
        /// </summary>
        /// <param name="BlockItems"></param>
        /// <remarks>The effect of this method is visual if the block or wire
        /// is to be added later.</remarks>
        private void OffsetToFreeSpace(
           BlockList BlockItems,
           bool ForceStartAtOrigin)
        {
            // Items are first forced inside the panel margin, then shifted by the closest
            // free-space offset, and finally snapped to the grid.
            ForceInBounds(BlockItems, ForceStartAtOrigin);
            Point Offset = GetFreeSpaceOffset(BlockItems);
            BlockList Items = BlockItems;
            for (int i = 0; i <= Items.Count - 1; i++)
            {
                Items[i].Location = mGrid.SnapToGrid(
                   new Point(
                   Math.Max(Items[i].Location.X, mPanelMargin.Width) + Offset.X,
                   Math.Max(Items[i].Location.Y, mPanelMargin.Height) + Offset.Y));
            }
        }

        /// <summary>
        /// Forces all items into the allowable margins.
        /// </summary>
        /// <param name="BlockItems"></param>
        /// <param name="ForceStartAtOrigin">Tells method to force start at
        /// origin, too.</param>
        private void ForceInBounds(
           BlockList BlockItems,
           bool ForceStartAtOrigin)
        {
            BaseBlock b;
            Point offset = new Point(0, 0);
            BlockList Items = BlockItems;
            if (Items.Count > 0)
            {
                b = BlockItems.ReturnLeast(new BlockList.BlockXComparer());
                // The items move as a group so their leftmost or topmost edge sits on the panel
                // margin. This happens only when the edge is inside the margin, or always when
                // ForceStartAtOrigin is set. For example, with a margin of 32 and the leftmost
                // block at x 10, every item moves right by 22.
                if (ForceStartAtOrigin || b.Left < mPanelMargin.Width)
                {
                    offset.X = mPanelMargin.Width - b.Left;
                }
                b = BlockItems.ReturnLeast(new BlockList.BlockYComparer());
                if (ForceStartAtOrigin || b.Top < mPanelMargin.Height)
                {
                    offset.Y = mPanelMargin.Height - b.Top;
                }
                for (int i = 0; i <= Items.Count - 1; i++)
                {
                    Items[i].Location = mGrid.SnapToGrid(new Point(
                       Items[i].Location.X + offset.X,
                       Items[i].Location.Y + offset.Y));
                }
            }
        }

        /// <summary>
        /// Gets the location of the closest free space.
        /// </summary>
        /// <param name="BlockItems"></param>
        private Point GetFreeSpaceOffset(BlockList BlockItems)
        {
            MoveList movList = new MoveList();
            BaseBlock b;
            bool BestFound = false;
            Point Candidate, Origin, Start, BestPoint;
            Size Bounds, Curr;
            Origin = new Point(0, 0);
            Start = new Point(mPanelMargin.Width, mPanelMargin.Height);
            // get the bounds of the items in the list
            Bounds = new Size(0, 0);
            Candidate = new Point(0, 0);
            BestPoint = Point.Empty;
            BlockList Items = BlockItems;
            // An empty list returns the snapped Point.Empty offset, so nothing moves.
            if (Items.Count > 0)
            {
                b = Items.ReturnLeast(new BlockList.BlockXComparer());
                Origin.X = b.Left;
                b = Items.ReturnLeast(new BlockList.BlockYComparer());
                Origin.Y = b.Top;
                b = Items.ReturnMost(new BlockList.BlockXBoundsComparer());
                Bounds.Width = b.Right - Origin.X;
                b = Items.ReturnMost(new BlockList.BlockYBoundsComparer());
                Bounds.Height = b.Bottom - Origin.Y;
                // convert blocks to moveobjects
                for (int i = 0; i <= Items.Count - 1; i++)
                {
                    movList.Add(Items[i]);
                }
                // get the limits of the canvas
                Curr = new Size(Math.Max(pnlView.Width, pnlBorder.Width),
                   Math.Max(pnlView.Height, pnlBorder.Height));
                // try the top-left point
                if (mBlocks.LocationOK(movList, Candidate, mBlockMargin))
                {
                    BestPoint = Candidate;
                    BestFound = true;
                }
                else
                {
                    // Candidate positions are tried in steps of twice the block margin. The full
                    // area is always scanned, even after one fit has been found. The loop keeps
                    // the fit closest to the items' current position, so the result is the
                    // smallest move. For example, offsets (16,0) and (0,24) both fit, and (16,0)
                    // wins with distance 16 against 24.
                    while ((Start.X < Curr.Width) || (Start.Y < Curr.Height) ||
                       !BestFound)
                    {
                        // we've previously checked the zero point above
                        Candidate = new Point(Start.X - Origin.X,
                           Start.Y - Origin.Y);
                        // test the new point and find the lengthiest
                        if (mBlocks.LocationOK(movList, Candidate, mBlockMargin))
                        {
                            if (BestFound)
                            {
                                if (Math.Sqrt(Math.Pow(Candidate.X, 2) +
                                   Math.Pow(Candidate.Y, 2)) <
                                   Math.Sqrt(Math.Pow(BestPoint.X, 2) +
                                   Math.Pow(BestPoint.Y, 2)))
                                {
                                    BestPoint = Candidate;
                                }
                            }
                            else
                            {
                                BestPoint = Candidate;
                                BestFound = true;
                            }
                        }
                        // increment the starting point
                        if (Start.X < Curr.Width)
                        {
                            // Scan positions step across each row. At the end of a row the scan
                            // returns to the left margin and moves down one step. After the last
                            // row it restarts from the top with the limits enlarged.
                            Start.X += mBlockMargin.Width * 2;
                        }
                        else if (Start.Y < Curr.Height)
                        {
                            Start.X = mPanelMargin.Width;
                            Start.Y += mBlockMargin.Height * 2;
                        }
                        else
                        {
                            Start.X = mPanelMargin.Width;
                            Start.Y = mPanelMargin.Height;
                            Curr.Width += Bounds.Width;
                            Curr.Height += Bounds.Height;
                        }
                    }
                }
            }
            return mGrid.SnapToGrid(BestPoint);
        }

        /// <summary>
        /// Occurs when a Wire is added to the collection.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void mWires_WireAdded(object Sender, WireEventArgs e)
        {
            WireEventArgs eva = e;
            WireList blkAdd = new WireList();
            blkAdd.Add(eva.Wire);
            WireAddLayout(blkAdd, true);
            CleanUp(true);
        }
        /// <summary>
        /// Makes the visual changes when a w is added.
        /// </summary>
        /// <param name="WireItems">A selection of blocks that has recently
        /// been added to the block canvas.</param>
        /// <remarks>Set UpdateGrid to false if multiple blocks are being
        /// added.</remarks>
        private void WireAddLayout(WireList WireItems,
           bool UpdateGrid)
        {
            WireList Items = WireItems;
            if (UpdateGrid)
            {
                ResizePanel(true);
                for (int i = 0; i <= Items.Count - 1; i++)
                {
                    mGrid.AddWire(Items[i]);
                }
            }
        }
        private void WireAddLayout(Wire Wire,
           bool UpdateGrid)
        {
            WireList items = new WireList();
            items.Add(Wire);
            WireAddLayout(items, UpdateGrid);
        }
        /// <summary>
        /// Occurs when a Wire is removed from the collection.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void mWires_WireRemoved(object Sender, WireEventArgs e)
        {
            WireEventArgs eva = e;
            WireList items = new WireList();
            items.Add(eva.Wire);
            WireRemoveLayout(items, true);
            CleanUp(true);
        }
        /// <summary>
        /// Makes the visual changes when a w is removed.
        /// </summary>
        /// <param name="WireItems">A selection of blocks that has recently
        /// been added to the w canvas.</param>
        /// <remarks>Set UpdateGrid to false if multiple blocks are being
        /// removed.</remarks>
        private void WireRemoveLayout(WireList WireItems,
           bool UpdateGrid)
        {
            WireList Items = WireItems;
            for (int i = 0; i <= Items.Count - 1; i++)
            { SetSelectState(Items[i], false); }
            if (UpdateGrid)
            {
                for (int i = 0; i <= Items.Count - 1; i++)
                {
                    mGrid.RemoveWire(Items[i]);
                }
                ResizePanel(true);
            }
        }
        private void WireRemoveLayout(Wire Wire,
           bool UpdateGrid)
        {
            WireList items = new WireList();
            items.Add(Wire);
            WireRemoveLayout(items, UpdateGrid);
        }
        #endregion

        #region " Wiring Up Methods "
        /// <summary>
        /// Adds event handlers to a block.
        /// </summary>
        /// <param name="Value">A custom object type to be added to the block
        /// view.</param>
        protected void AddHandlers(BaseBlock Value)
        {
            Value.DataChanged += new BaseBlock.DataChangedEventHandler(
               Block_DataChanged);
            Value.MouseDown +=
            new MouseEventHandler(Block_MouseDown);
            Value.ResizerMouseDown +=
            new BaseBlock.ResizerMouseDownEventHandler(Block_ResizerMouseDown);
            Value.StopRequest += new BaseBlock.StopRequestEventHandler(
               Block_StopRequest);
            Value.ScriptChangeRequest += new System.EventHandler(
               Block_ScriptChangeRequest);
            // general
            AddHandlers(((ISelectableObject)Value));
            AddHandlers((IUserActionProvider)Value);
            // specfic input or output
            if (Value is IBlockInput)
            {
                AddHandlers((((IBlockInput)Value)));
            }
            if (Value is IBlockOutput)
            {
                AddHandlers((((IBlockOutput)Value)));
            }
            if (Value is ILoopControlObject)
            {
                AddHandlers((((ILoopControlObject)Value)));
            }
            if (Value is ISecurityLevelProvider)
            {
                AddHandlers((((ISecurityLevelProvider)Value)));
            }
            // Security-user blocks take the view's current level as soon as they are wired up.
            if (Value is ISecurityLevelUser)
            {
                _SetUserSecurityLevel((ISecurityLevelUser)Value, _securityLevel);
            }
        }

        /// <summary>
        /// Remove event handlers from a block.
        /// </summary>
        /// <param name="Value"></param>
        protected void RemoveHandlers(BaseBlock Value)
        {
            Value.DataChanged -= Block_DataChanged;
            Value.MouseDown -= Block_MouseDown;
            Value.ResizerMouseDown -= Block_ResizerMouseDown;
            Value.StopRequest -= Block_StopRequest;
            Value.ScriptChangeRequest -= Block_ScriptChangeRequest;
            // general
            this.RemoveHandlers(((ISelectableObject)Value));
            this.RemoveHandlers(((IUserActionProvider)Value));
            // specfic input or output
            if (Value is IBlockInput)
            { this.RemoveHandlers((((IBlockInput)Value))); }
            if (Value is IBlockOutput)
            { this.RemoveHandlers((((IBlockOutput)Value))); }
            // loop
            if (Value is ILoopControlObject)
            { this.RemoveHandlers((((ILoopControlObject)Value))); }
            if (Value is ISecurityLevelProvider)
            { this.RemoveHandlers((((ISecurityLevelProvider)Value))); }
        }

        /// <summary>
        /// Adds handlers to an ISelectableObject type.
        /// </summary>
        /// <param name="Value"></param>
        private void AddHandlers(ISelectableObject Value)
        { }

        /// <summary>
        /// Removes handlers from an ISelectableObject type.
        /// </summary>
        /// <param name="Value"></param>
        private void RemoveHandlers(ISelectableObject Value)
        { }


        /// <summary>
        /// Adds handlers to an IBlockInput type.
        /// </summary>
        /// <param name="Value"></param>
        private void AddHandlers(IBlockInput Value)
        {
            Value.NodeMouseDown +=
            new Input_NodeMouseDownEventHandler(Block_NodeMouseDown);
            Value.NodeMouseMove +=
            new Input_NodeMouseMoveEventHandler(Block_NodeMouseMove);
        }

        /// <summary>
        /// Removes handler from an IBlockInput type.
        /// </summary>
        /// <param name="Value"></param>
        private void RemoveHandlers(IBlockInput Value)
        {
            Value.NodeMouseDown -=
            new Input_NodeMouseDownEventHandler(Block_NodeMouseDown);
            Value.NodeMouseMove -=
            new Input_NodeMouseMoveEventHandler(Block_NodeMouseMove);
        }


        /// <summary>
        /// Adds handlers to an IBlockOutput type.
        /// </summary>
        /// <param name="Value"></param>
        private void AddHandlers(IBlockOutput Value)
        {
            Value.NodeMouseDown +=
            new Output_NodeMouseDownEventHandler(Block_NodeMouseDown);
            Value.NodeMouseMove +=
            new Output_NodeMouseMoveEventHandler(Block_NodeMouseMove);
        }


        /// <summary>
        /// Removes handlers from an IBlockOutput type.
        /// </summary>
        /// <param name="Value"></param>
        private void RemoveHandlers(IBlockOutput Value)
        {
            Value.NodeMouseDown -=
            new Output_NodeMouseDownEventHandler(Block_NodeMouseDown);
            Value.NodeMouseMove -=
            new Output_NodeMouseMoveEventHandler(Block_NodeMouseMove);
        }

        /// <summary>
        /// Adds handlers to an IUserActionProvider type.
        /// </summary>
        /// <param name="Value"></param>
        private void AddHandlers(IUserActionProvider Value)
        {
            Value.UserActionOccurred +=
            new UserActionOccurredEventHandler(Provider_UserActionOccurred);
        }

        /// <summary>
        /// Removes handlers from an IUserActionProvider type.
        /// </summary>
        /// <param name="Value"></param>
        private void RemoveHandlers(IUserActionProvider Value)
        {
            Value.UserActionOccurred -=
            new UserActionOccurredEventHandler(Provider_UserActionOccurred);
        }


        /// <summary>
        /// Adds handlers to an ILoopControlObject type.
        /// </summary>
        /// <param name="Value"></param>
        private void AddHandlers(ILoopControlObject Value)
        {
            Value.RequestLoopModify +=
            new System.ComponentModel.CancelEventHandler(
               Block_RequestLoopModify);
        }

        /// <summary>
        /// Removes handler from an ILoopControlObject type.
        /// </summary>
        /// <param name="Value"></param>
        private void RemoveHandlers(ILoopControlObject Value)
        {
            Value.RequestLoopModify -=
            new System.ComponentModel.CancelEventHandler(
               Block_RequestLoopModify);
        }

        private void AddHandlers(ISecurityLevelProvider Value)
        {
            // A provider block's level is applied when it is added. A level at or above the view's
            // level raises the view's level.
            _SetSecurityLevel(Value);
            Value.SecurityLevelChanged +=
               new EventHandler(this.Block_SecurityLevelChanged);
        }

        private void RemoveHandlers(ISecurityLevelProvider Value)
        {
            Value.SecurityLevelChanged -=
               new EventHandler(this.Block_SecurityLevelChanged);
        }
        #endregion

        #region " Window Messaging Methods "
        /// <summary>
        /// Sets the current state and also sets the mouse capture.
        /// </summary>
        /// <param name="NextState">The desired mouse state.</param>
        private void SetState(StateConstants NextState)
        {
            // SetState ties the mouse capture to the state. Capture is on for every state except
            // bsNormal, so moving into any active state grabs the mouse and returning to bsNormal
            // releases it.
            Message Msg = new Message();
            bool SetCapture = Convert.ToBoolean((NextState) != StateConstants.bsNormal);
            if (this.Capture != SetCapture)
            {
                this.Capture = SetCapture;
            }
            mBlockState = NextState;
            // WM_INITSTATE is dispatched synchronously through WndProc right after the state
            // changes. It reaches the handler for the new state, which uses it to set up that
            // state's static working fields before any real mouse message arrives. This only works
            // because Capture was set just above; otherwise WndProc would pass the message to the
            // base control and the state would start uninitialised.
            if (mBlockState != StateConstants.bsNormal)
            {
                Msg.Msg = WM_INITSTATE;
                WndProc(ref Msg);
            }
        }
        /// <summary>
        /// Occurs when a block is left-clicked on and a single node.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void Block_MouseDown(object Sender, MouseEventArgs e)
        {
            // Block presses are ignored while the view is locked, so a locked layout cannot be
            // selected or changed with the mouse.
            if (e.Button == MouseButtons.Left && !this._locked)
            {
                MouseDownObject(((ISelectableObject)Sender));
                SetState(StateConstants.bsSelectDown);
            }
        }
        private void Block_NodeMouseDown(object Sender, NodeEventArgs e)
        {
            if (!this._locked)
            {
                mLastNode = e.Node;
                // The pressed node is stored in mLastNode before the state changes, because the
                // node search reads it on WM_INITSTATE.
                MouseDownObject(((ISelectableObject)Sender));
                SetState(StateConstants.bsNodeDown);
            }
        }
        private void Block_NodeMouseMove(object Sender, NodeEventArgs e)
        {
        }

        /// <summary>
        /// Occurs when a resizer is clicked on to resize the Block.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void Block_ResizerMouseDown(object Sender,
        ResizeMouseEventArgs e)
        {
            if (!this._locked && e.Button == MouseButtons.Left)
            {
                MouseDownObject(((ISelectableObject)Sender));
                SetState(StateConstants.bsResizeDown);
            }
        }
        private void Block_RequestLoopModify(object Sender,
        System.ComponentModel.CancelEventArgs e)
        {
            if (!this._locked)
            {
                MouseDownObject(((ISelectableObject)Sender));
                SetState(StateConstants.bsFlowDown);
            }
        }
        /// <summary>
        /// Occurs when the canvas gets a mouse-down event.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseDown(object Sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.pnlBorder.Select();
                if (!this._locked)
                {
                    // Wires are drawn on the canvas, not as child controls, so they are hit-tested
                    // here before the press is treated as an empty-canvas click.
                    if (mWires.Count > 0)
                    {
                        Point pt = pnlView.PointToClient(System.Windows.Forms.Control.MousePosition);
                        for (int i = 0; i <= mWires.Count - 1; i++)
                        {
                            if (mWires[i].Contains(pt))
                            {
                                MouseDownObject(mWires[i]);
                                SetState(StateConstants.bsSelectDown);
                                return;
                            }
                        }
                    }
                    mLastKeys = ModifierKeys;
                    mStartPoint = System.Windows.Forms.Control.MousePosition;
                    SetState(StateConstants.bsCanvasDown);
                }
            }
        }

        /// <summary>
        /// Called by both block and wire mousedown's.
        /// </summary>
        /// <param name="Value"></param>
        private void MouseDownObject(ISelectableObject Value)
        {
            mLastClicked = Value;
            mLastKeys = System.Windows.Forms.Control.ModifierKeys;
            mStartPoint = System.Windows.Forms.Control.MousePosition;
            ISelectableObject obj = Value;
            // Without Control, pressing an unselected object makes it the only selection. Pressing
            // an object that is already selected keeps the group so the whole group can be
            // dragged.
            if ((mLastKeys & Keys.Control) == 0 && !obj.Selected)
            {
                SetSelectState(mSelectList, false);
                SetSelectState(Value, true);
            }
            pnlView.Invalidate();
        }

        #region " Custom Key Events "
        /// <summary>
        /// Occurs when a key is held down over the block canvas.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // ctrl c - copy
            if (e.Control)
            {
                // Clipboard and delete keys are ignored while a mouse sequence holds capture, so
                // they cannot change the canvas in the middle of a drag. Copy still works when
                // locked; Cut, Paste and Delete do not.
                if (e.KeyCode == Keys.C)
                {
                    if (!this.Capture)
                    {
                        Copy();
                    }
                }
                else if (e.KeyCode == Keys.X)
                {
                    if (!this.Capture && !this._locked)
                    {
                        Cut();
                    }
                }
                else if (e.KeyCode == Keys.V)
                {
                    if (!this.Capture && !this._locked)
                    {
                        Paste();
                    }
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                if (!this._locked)
                {
                    // Escape is turned into WM_CANCELMODE so the active drag handler can abandon
                    // its work.
                    Message Msg = new Message();
                    Msg.Msg = WM_CANCELMODE;
                    WndProc(ref Msg);
                }
            }
            else if (e.KeyCode == Keys.Delete)
            {
                if (!this.Capture)
                {
                    bool canDelete = true;
                    // Delete does not remove blocks when keyboard focus is in a TextBox, or when
                    // the focused window is not a .NET control. Text being edited inside a block
                    // is then not taken as a request to delete blocks.
                    IntPtr focusHandle = Routines.GetFocus();
                    if (!focusHandle.Equals(IntPtr.Zero))
                    {
                        Control focusObject =
                        Control.FromHandle(
                        focusHandle);
                        if (focusObject == null)
                        {
                            canDelete = false;
                        }
                        else if (focusObject.GetType().Equals(
                              typeof(TextBox)))
                        {
                            canDelete = false;
                        }
                    }
                    if (canDelete)
                    {
                        if (!this._locked)
                        {
                            Delete();
                        }
                    }
                }
            }
            base.OnKeyDown(e);
        }
        #endregion
        /// <summary>
        /// Routes window messages according to the current mouse state.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Mouse messages are routed by drag state only while this control holds the mouse
            // capture and the view is not locked. SetState turns capture on for every state except
            // bsNormal, so the state handlers below only see input during a press, drag or click
            // sequence. Without capture, every message goes to the base control.
            if (this.Capture && !this._locked)
            {
                switch (mBlockState)
                {
                    case (StateConstants.bsSelectDown):
                        WndProc_BlockSelect(ref m);
                        break;
                    case (StateConstants.bsMove):
                        WndProc_BlockMove(ref m);
                        break;
                    case (StateConstants.bsResizeDown):
                        WndProc_BlockResizeDown(ref m);
                        break;
                    case (StateConstants.bsResize):
                        WndProc_BlockResize(ref m);
                        break;
                    case (StateConstants.bsCanvasDown):
                        WndProc_CanvasDown(ref m);
                        break;
                    case (StateConstants.bsCanvasBox):
                        WndProc_CanvasBox(ref m);
                        break;
                    case (StateConstants.bsNodeDown):
                        WndProc_NodeDown(ref m);
                        break;
                    case (StateConstants.bsNodeDrag):
                    case (StateConstants.bsNodeUp):
                        WndProc_NodeSearch(ref m);
                        break;
                    case (StateConstants.bsFlowDown):
                        WndProc_FlowDown(ref m);
                        break;
                    case (StateConstants.bsFlowDrag):
                    case (StateConstants.bsFlowUp):
                        WndProc_FlowSearch(ref m);
                        break;
                    default:
                        SetState(StateConstants.bsNormal);
                        base.WndProc(ref m);
                        break;
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsSelectDown.
        /// </summary>
        /// <param name="m">The current window message.</param>
        /// <remarks>The function uses the system message queue to decide if
        /// the event requested was a select.</remarks>
        protected void WndProc_BlockSelect(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    // The mouse must move more than 2 pixels on either axis before a press becomes
                    // a move. For example, a press at (100,100) that drifts to (102,101) is still
                    // treated as a click. Dragging to (103,100) switches to bsMove.
                    if (Math.Abs(
                       mStartPoint.X - System.Windows.Forms.Control.MousePosition.X) > 2 ||
                       Math.Abs(
                       mStartPoint.Y - System.Windows.Forms.Control.MousePosition.Y) > 2)
                    {
                        // Bit 0x8 of a WM_MOUSEMOVE wParam is MK_CONTROL, meaning the Control key
                        // is held during the drag. In that case the clicked object is added to the
                        // existing selection before the move starts, so it travels with the group.
                        if ((m.WParam.ToInt32() &
                           0x8) != 0)
                        {
                            if (mLastClicked != null)
                            {
                                SetSelectState(mLastClicked, true);
                                pnlView.Invalidate();
                            }
                        } SetState(StateConstants.bsMove);
                    }
                    m.Result = new IntPtr(0);
                    break;
                // The press ended without a drag, or another button interrupted it, so it is
                // resolved as a click. With Control held at press time the clicked object's
                // selection toggles. Without Control, the selection is cleared and only the
                // clicked object is selected.
                case WM_LBUTTONUP:
                case WM_RBUTTONDOWN:
                case WM_MBUTTONDOWN:
                    if ((mLastKeys & Keys.Control) != 0)
                    {
                        if (mLastClicked != null)
                        {
                            SetSelectState(mLastClicked,
                               !mLastClicked.Selected);
                        }
                    }
                    else
                    {
                        SetSelectState(mSelectList, false);
                        if (mLastClicked != null)
                        {
                            SetSelectState(mLastClicked, true);
                        }
                    }
                    pnlView.Invalidate(); SetState(StateConstants.bsNormal);
                    m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsMove.
        /// </summary>
        /// <param name="m">The current window message.</param>
        protected void WndProc_BlockMove(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    Rectangle rTest;
                    // get desired offset
                    Point pt = new Point(
                       WndProc_BlockMove_PtCanvas.X + System.Windows.Forms.Control.MousePosition.X -
                       mStartPoint.X,
                       WndProc_BlockMove_PtCanvas.Y + System.Windows.Forms.Control.MousePosition.Y -
                       mStartPoint.Y);
                    // ensure in bounds
                    for (int i = 0; i <= WndProc_BlockMove_NewOutlines.Length - 1; i++)
                    {
                        rTest = WndProc_BlockMove_NewOutlines[i].GetBounds();
                        rTest.Offset(
                           pt.X - WndProc_BlockMove_NewOutlines[i].Offset.X -
                           WndProc_BlockMove_PtCanvas.X,
                           pt.Y - WndProc_BlockMove_NewOutlines[i].Offset.Y -
                           WndProc_BlockMove_PtCanvas.Y);
                        if (rTest.Location.X < mPanelMargin.Width)
                        { pt = new Point(pt.X + mPanelMargin.Width - rTest.Location.X, pt.Y); }
                        if (rTest.Location.Y < mPanelMargin.Height)
                        { pt = new Point(pt.X, pt.Y + mPanelMargin.Height - rTest.Location.Y); }
                    }
                    // try the margin check
                    bool ok;
                    // The proposed offset, snapped to the grid and relative to the canvas, is
                    // checked against the other blocks using the block margin.
                    // WndProc_BlockMove_PtOffset only advances when the position is valid, so the
                    // drop uses the last position that fitted.
                    if (mBlocks.LocationOK(
                       WndProc_BlockMove_MoveItems,
                       mGrid.SnapToGrid(new Point(
                       pt.X - WndProc_BlockMove_PtCanvas.X,
                       pt.Y - WndProc_BlockMove_PtCanvas.Y)),
                       mBlockMargin))
                    {
                        WndProc_BlockMove_PtOffset = pt;
                        ok = true;
                    }
                    else
                    {
                        ok = false;
                    }
                    // move outlines
                    for (int i = 0; i <= WndProc_BlockMove_NewOutlines.Length - 1; i++)
                    {
                        OutlineBase o;
                        o = WndProc_BlockMove_NewOutlines[i];
                        if (!o.Offset.Equals(pt))
                        {
                            o.Hide(); o.Offset = pt;
                            // A 2-pixel outline shows that the current spot is valid and a 1-pixel
                            // outline shows that it is not. Outlines are only redrawn when their
                            // offset actually changes.
                            o.BorderWidth = Convert.ToInt32(
                               ok ? 2 : 1); o.Show();
                        }
                    } m.Result = new IntPtr(0); break;
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    m.Result = new IntPtr(0); break;
                case WM_CANCELMODE:
                case WM_LBUTTONUP:
                    // PtOffset is turned from a screen point into a grid-snapped canvas offset
                    // before it is applied. Cancel also runs this so the outlines are hidden and
                    // reset.
                    WndProc_BlockMove_PtOffset = mGrid.SnapToGrid(
                       new Point(
                       WndProc_BlockMove_PtOffset.X - WndProc_BlockMove_PtCanvas.X,
                       WndProc_BlockMove_PtOffset.Y - WndProc_BlockMove_PtCanvas.Y));
                    for (int i = 0; i <= WndProc_BlockMove_NewOutlines.Length - 1; i++)
                    {
                        OutlineBase o;
                        o = WndProc_BlockMove_NewOutlines[i]; o.Hide();
                        o.Offset = WndProc_BlockMove_PtOffset;
                    }
                    // Escape (WM_CANCELMODE) only hides the outlines. A left-button release
                    // applies the move only if the snapped offset still passes LocationOK. An undo
                    // entry is recorded with the old and new outlines.
                    if (m.Msg != WM_CANCELMODE)
                    {
                        if (mBlocks.LocationOK(
                          WndProc_BlockMove_MoveItems,
                          WndProc_BlockMove_PtOffset,
                          mBlockMargin))
                        {
                            MoveObjects(WndProc_BlockMove_MoveItems, WndProc_BlockMove_NewOutlines);
                            this.OnUserActionOccurred(
                               new DataTypes.UserActionEventArgs(
                               new ObjectMove(
                               this,
                               WndProc_BlockMove_MoveItems,
                               WndProc_BlockMove_OldOutlines,
                               WndProc_BlockMove_NewOutlines)));
                        }
                    }
                    WndProc_BlockMove_OldOutlines = null;
                    WndProc_BlockMove_NewOutlines = null;
                    WndProc_BlockMove_MoveItems = null;
                    SetState(StateConstants.bsNormal);
                    m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    // Every selected object is moved, not only the clicked one. The old outlines
                    // are kept for undo, and the new outlines are the ones dragged around.
                    WndProc_BlockMove_MoveItems = new MoveList(mSelectList);
                    WndProc_BlockMove_OldOutlines = new
                       OutlineBase[WndProc_BlockMove_MoveItems.Count];
                    WndProc_BlockMove_NewOutlines = new
                       OutlineBase[WndProc_BlockMove_MoveItems.Count];
                    for (int i = 0; i <= WndProc_BlockMove_MoveItems.Count - 1; i++)
                    {
                        WndProc_BlockMove_OldOutlines[i] =
                           WndProc_BlockMove_MoveItems[i].GetOutline();
                        WndProc_BlockMove_NewOutlines[i] =
                           WndProc_BlockMove_MoveItems[i].GetOutline();
                    }
                    // PtOffset starts at the canvas origin, which is a zero offset. A release with
                    // no valid move in between therefore applies no movement.
                    WndProc_BlockMove_PtCanvas = pnlView.PointToScreen(new
                       Point(0, 0)); WndProc_BlockMove_PtOffset =
                       WndProc_BlockMove_PtCanvas;
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsResizeDown.
        /// </summary>
        /// <param name="m">The current window message.</param>
        /// <remarks>The function uses the system message queue to decide if
        /// the event requested was a select.</remarks>
        protected void WndProc_BlockResizeDown(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    // The same 2-pixel threshold as a select separates a click on the resizer from
                    // the start of a resize.
                    if (Math.Abs(
                       mStartPoint.X - System.Windows.Forms.Control.MousePosition.X) > 2 ||
                       Math.Abs(
                       mStartPoint.Y - System.Windows.Forms.Control.MousePosition.Y) > 2)
                    {
                        if ((m.WParam.ToInt32() &
                           0x8) != 0)
                        {
                            if (mLastClicked != null)
                            {
                                SetSelectState(mLastClicked, true);
                                pnlView.Invalidate();
                            }
                        } SetState(StateConstants.bsResize);
                    } m.Result = new IntPtr(0);
                    break;
                case WM_LBUTTONUP:
                case WM_RBUTTONDOWN:
                case WM_MBUTTONDOWN:
                    // A click on the resizer without dragging only adds the block to the selection
                    // when Control was held. Otherwise the selection is left as it is.
                    if (((mLastKeys & Keys.Control) != 0) && (mLastClicked != null))
                    {
                        SetSelectState(mLastClicked, true);
                        pnlView.Invalidate();
                    }
                    SetState(StateConstants.bsNormal); m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsResize.
        /// </summary>
        /// <param name="m">The current window message.</param>
        protected void WndProc_BlockResize(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    Size Offset;
                    // get offset
                    if (WndProc_BlockResize_ResizeMode == ResizeMode.Vertical)
                        Offset = new Size(
                           WndProc_BlockResize_Block.Width,
                           Math.Max(
                            WndProc_BlockResize_Block.MinSize.Height,
                            WndProc_BlockResize_PtOffset.Y +
                            System.Windows.Forms.Control.MousePosition.Y -
                            WndProc_BlockResize_ScrLocation.Y));
                    else
                        Offset = new Size(
                           Math.Max(
                            WndProc_BlockResize_Block.MinSize.Width,
                            WndProc_BlockResize_PtOffset.X +
                            System.Windows.Forms.Control.MousePosition.X -
                            WndProc_BlockResize_ScrLocation.X),
                           Math.Max(
                            WndProc_BlockResize_Block.MinSize.Height,
                            WndProc_BlockResize_PtOffset.Y +
                            System.Windows.Forms.Control.MousePosition.Y -
                            WndProc_BlockResize_ScrLocation.Y));
                    // The outline only changes when SizeOK accepts the new size with the block
                    // margin. A rejected size leaves the last accepted outline showing.
                    if (mBlocks.SizeOK(
                        WndProc_BlockResize_Block,
                        Offset, mBlockMargin))
                    {
                        WndProc_BlockResize_NewOutline.Hide();
                        WndProc_BlockResize_NewOutline.Size = Offset;
                        WndProc_BlockResize_NewOutline.Show();
                    }
                    m.Result = new IntPtr(0);
                    break;
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    m.Result = new IntPtr(0);
                    break;
                case WM_CANCELMODE:
                case WM_LBUTTONUP:
                    WndProc_BlockResize_NewOutline.Hide();
                    // The new outline's offset is reset to zero and its size is snapped to the
                    // grid before it is applied. The resize is then passed through MoveObjects as
                    // a one-item move, so the same undo type (ObjectMove) covers both moves and
                    // resizes.
                    WndProc_BlockResize_NewOutline.Offset =
                       new Point(0, 0);
                    WndProc_BlockResize_NewOutline.Size =
                       mGrid.SnapToGrid(
                        WndProc_BlockResize_NewOutline.Size);
                    if (m.Msg != WM_CANCELMODE)
                    {
                        MoveList tmpMove = new MoveList();
                        OutlineBase[] tmpOutlines =
                        {
                            WndProc_BlockResize_OldOutline
                        };
                        OutlineBase[] tmpNewOutlines =
                        {
                            WndProc_BlockResize_NewOutline
                        };
                        tmpMove.Add(WndProc_BlockResize_Block);
                        MoveObjects(tmpMove, tmpNewOutlines);
                        OnUserActionOccurred(
                           new DataTypes.UserActionEventArgs(
                           new ObjectMove(
                           this,
                           tmpMove,
                           tmpOutlines,
                           tmpNewOutlines)));
                    }
                    WndProc_BlockResize_OldOutline = null;
                    WndProc_BlockResize_NewOutline = null;
                    WndProc_BlockResize_Block = null;
                    SetState(StateConstants.bsNormal);
                    m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    // A resize always starts from a resizer mouse-down, which records the block in
                    // mLastClicked through MouseDownObject, so this cast is expected to find a
                    // BaseBlock.
                    WndProc_BlockResize_Block =
                       (BaseBlock) mLastClicked;
                    WndProc_BlockResize_OldOutline = (OutlineRectangle)
                       WndProc_BlockResize_Block.GetOutline();
                    WndProc_BlockResize_NewOutline = (OutlineRectangle)
                       WndProc_BlockResize_Block.GetOutline();
                    WndProc_BlockResize_NewOutline.Offset =
                       pnlView.PointToScreen(new Point(0, 0));
                    WndProc_BlockResize_ScrLocation =
                       pnlView.PointToScreen(
                        WndProc_BlockResize_Block.Location);
                    // PtOffset is the distance from the mouse to the block's bottom-right corner
                    // on screen. Keeping this distance stops the corner from jumping to the
                    // cursor. For example, with the block at screen x 100, width 80 and the mouse
                    // at 175, the X offset is 5. Moving the mouse to 215 then gives width 215 + 5
                    // - 100 = 120.
                    WndProc_BlockResize_PtOffset = new Point(
                       WndProc_BlockResize_ScrLocation.X +
                       WndProc_BlockResize_Block.Width -
                       System.Windows.Forms.Control.MousePosition.X,
                       WndProc_BlockResize_ScrLocation.Y +
                       WndProc_BlockResize_Block.Height -
                       System.Windows.Forms.Control.MousePosition.Y);
                    WndProc_BlockResize_ResizeMode =
                       WndProc_BlockResize_Block.ResizeMode;
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsCanvasDown.
        /// </summary>
        /// <param name="m">The current window message.</param>
        /// <remarks>The function uses the system message queue to decide if
        /// the event requested was a select.</remarks>
        protected void WndProc_CanvasDown(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    if (Math.Abs(
                       mStartPoint.X - System.Windows.Forms.Control.MousePosition.X) > 2 ||
                       Math.Abs(
                       mStartPoint.Y - System.Windows.Forms.Control.MousePosition.Y) > 2)
                    {
                        // Starting a box select without Control clears the current selection. With
                        // Control, the box toggles items on top of the existing selection.
                        if ((mLastKeys & Keys.Control) == 0)
                        {
                            SetSelectState(mSelectList, false);
                            pnlView.Invalidate();
                        } SetState(StateConstants.bsCanvasBox);
                    } m.Result = new IntPtr(0);
                    break;
                case WM_LBUTTONUP:
                case WM_RBUTTONDOWN:
                case WM_MBUTTONDOWN:
                    // A plain click on empty canvas without Control deselects everything.
                    if ((mLastKeys & Keys.Control) == 0)
                    {
                        SetSelectState(mSelectList, false);
                        pnlView.Invalidate();
                    } SetState(StateConstants.bsNormal); m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsCanvasBox.
        /// </summary>
        /// <param name="m">The current window message.</param>
        protected void WndProc_CanvasBox(ref Message m)
        {
            Cursor prevCursor = null;
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    Rectangle oldRect;
                    // use temporary list
                    oldRect = new Rectangle(
                       Math.Min(System.Windows.Forms.Control.MousePosition.X, mStartPoint.X) -
                       WndProc_CanvasBox_PtOffset.X,
                       Math.Min(System.Windows.Forms.Control.MousePosition.Y, mStartPoint.Y) -
                       WndProc_CanvasBox_PtOffset.Y,
                       Math.Abs(System.Windows.Forms.Control.MousePosition.X - mStartPoint.X),
                       Math.Abs(System.Windows.Forms.Control.MousePosition.Y - mStartPoint.Y));
                    // Items toggle their selection as the box first covers them and toggle back
                    // when it leaves them. BoxList records which items are currently inside the
                    // box. This lets a Control+box invert the selection under the box, and
                    // shrinking the box undoes the change. In PrintSelect mode no selection
                    // changes; only the rectangle is drawn.
                    if (SelectState != SelectTypes.PrintSelect)
                    {
                        for (int i = 0; i <= WndProc_CanvasBox_BigList.Count - 1; i++)
                        {
                            if (WndProc_CanvasBox_BigList[i].IntersectsWith(oldRect))
                            {
                                if (!WndProc_CanvasBox_BoxList.Contains(WndProc_CanvasBox_BigList[i]))
                                {
                                    WndProc_CanvasBox_BoxList.Add(WndProc_CanvasBox_BigList[i]);
                                    SetSelectState(WndProc_CanvasBox_BigList[i], !WndProc_CanvasBox_BigList[i].Selected);
                                }
                            }
                            else
                            {
                                if (WndProc_CanvasBox_BoxList.Contains(WndProc_CanvasBox_BigList[i]))
                                {
                                    WndProc_CanvasBox_BoxList.Remove(WndProc_CanvasBox_BigList[i]);
                                    SetSelectState(WndProc_CanvasBox_BigList[i], !WndProc_CanvasBox_BigList[i].Selected);
                                }
                            }
                        }
                    }
                    // The outline is drawn in screen coordinates, so the canvas offset is added
                    // back before it is shown.
                    oldRect.Offset(WndProc_CanvasBox_PtOffset);
                    WndProc_CanvasBox_Outline.Hide();
                    WndProc_CanvasBox_Outline.Rectangle = oldRect;
                    WndProc_CanvasBox_Outline.Show(); m.Result = new IntPtr(0);
                    break;
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    m.Result = new IntPtr(0);
                    break;
                case WM_CANCELMODE:
                case WM_LBUTTONUP:
                    // prevCursor is a local variable, so it is always null when this case runs and
                    // the cursor is set to the default.
                    if (prevCursor == null)
                    {
                        this.Cursor = Cursors.Default;
                    }
                    else
                    {
                        this.Cursor = prevCursor;
                    }
                    // Cancelling a box select clears the whole selection. Releasing the button
                    // stores the box, in canvas coordinates, in lastRect, where the lastRectangle
                    // property exposes it.
                    if (m.Msg == WM_CANCELMODE)
                    {
                        SetSelectState(mSelectList, false);
                    }
                    else
                    {
                        lastRect = WndProc_CanvasBox_Outline.Rectangle;
                        lastRect.Location = pnlView.PointToClient(lastRect.Location);
                    } WndProc_CanvasBox_Outline.Hide();
                    WndProc_CanvasBox_Outline = null; WndProc_CanvasBox_BigList = null;
                    WndProc_CanvasBox_BoxList = null; pnlView.Invalidate();
                    SetState(StateConstants.bsNormal); m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    WndProc_CanvasBox_Outline = new OutlineRectangle(0, 0, 0, 0);
                    // In PrintSelect mode the box gets a 4-pixel border and a cross cursor, so the
                    // area chosen for printing is clear.
                    if (SelectState == SelectTypes.PrintSelect)
                    {
                        WndProc_CanvasBox_Outline.BorderWidth = 4;
                        prevCursor = this.Cursor;
                        this.Cursor = Cursors.Cross;
                    }
                    else
                    {
                        WndProc_CanvasBox_Outline.BorderWidth = 1;
                    }
                    WndProc_CanvasBox_BoxList = new SelectList();
                    WndProc_CanvasBox_BigList = new SelectList();
                    // The candidate list is a snapshot of every block and wire taken when the box
                    // starts. Objects added during the drag are not included.
                    for (int i = 0; i <= mBlocks.Count - 1; i++)
                    {
                        WndProc_CanvasBox_BigList.Add(mBlocks[i]);
                    }
                    for (int i = 0; i <= mWires.Count - 1; i++)
                    {
                        WndProc_CanvasBox_BigList.Add(mWires[i]);
                    }
                    WndProc_CanvasBox_PtOffset =
                       pnlView.PointToScreen(new Point(0, 0));
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            } }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsNodeDown.
        /// </summary>
        /// <param name="m">The current window message.</param>
        /// <remarks>The function uses the system message queue to decide if
        /// the event requested was a drag or a click.</remarks>
        protected void WndProc_NodeDown(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_TIMER:
                case WM_MOUSEMOVE:
                    // A node press becomes a drag on either of two events: the mouse moves more
                    // than 2 pixels, or the 500 ms timer set on WM_INITSTATE fires. Holding the
                    // button still on a node for half a second therefore starts a rewire.
                    if ((m.Msg == WM_TIMER) || (Math.Abs(mStartPoint.X -
                       System.Windows.Forms.Control.MousePosition.X) > 2 || Math.Abs(
                       mStartPoint.Y - System.Windows.Forms.Control.MousePosition.Y) >
                       2))
                    {
                        // The timer is killed as soon as a drag starts. A later WM_TIMER would
                        // otherwise arrive in bsNodeDrag, where WndProc_NodeSearch passes it to
                        // the base control.
                        Routines.KillTimer(this.Handle, WndProc_NodeDown_tmrID);
                        if ((m.WParam.ToInt32() &
                           0x8) != 0)
                        {
                            if (mLastClicked != null)
                            {
                                SetSelectState(mLastClicked, true);
                                pnlView.Invalidate();
                            }
                        } SetState(StateConstants.bsNodeDrag);
                    } m.Result = new IntPtr(0);
                    break;
                case WM_RBUTTONUP:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    m.Result = new IntPtr(0);
                    break;
                // Releasing (or right-clicking) before the drag threshold goes to bsNodeUp rather
                // than bsNormal. The search then runs in click-move-click style: the wire follows
                // the mouse until the next left press and release.
                case WM_LBUTTONUP:
                case WM_RBUTTONDOWN:
                    Routines.KillTimer(this.Handle, WndProc_NodeDown_tmrID);
                    if ((mLastKeys & Keys.Control) != 0 && (mLastClicked != null))
                    {
                        SetSelectState(mLastClicked, true);
                        pnlView.Invalidate();
                    } SetState(StateConstants.bsNodeUp); m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    // The timer id is always 1, and the flow timer uses the same id. Only one of
                    // the two states is active at a time, so they do not collide.
                    WndProc_NodeDown_tmrID = 1;
                    Routines.SetTimer(
                       this.Handle,
                       WndProc_NodeDown_tmrID,
                       500,
                       (IntPtr) 0);
                    m.Result = new
                       IntPtr(0); break; default:
                        base.WndProc(ref m);
                        break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsNodeDrag or bsNodeUp.
        /// </summary>
        /// <param name="m">The current window message.</param>
        /// <remarks>The function uses the system message queue to decide if
        /// the event requested was a drag or a click.</remarks>
        protected void WndProc_NodeSearch(ref Message m)
        {
            Point pt;
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    pt = pnlView.PointToClient(
                        System.Windows.Forms.Control.MousePosition);
                    // The nearest block by perimeter distance to the mouse is chosen first, then
                    // the closest valid node on it. A null result keeps the current wire
                    // unchanged.
                    WndProc_NodeSearch_nextTgtNode = BlockList.ClosestValidNode(
                       WndProc_NodeSearch_tgtList.ReturnLeast(
                       new BlockList.BlockPerimeterComparer(pt)),
                       WndProc_NodeSearch_srcNode,
                       pt);
                    if (WndProc_NodeSearch_nextTgtNode != null)
                    {
                        // The working wire is rebuilt only when the target node changes. The old
                        // temporary wire is taken out of mWires and a new one is routed between
                        // the source and the new target.
                        if (WndProc_NodeSearch_nextTgtNode !=
                           WndProc_NodeSearch_curTgtNode)
                        {
                            if (WndProc_NodeSearch_w != null)
                            {
                                mWires.Remove(WndProc_NodeSearch_w);
                            }
                            WndProc_NodeSearch_w = GetNewWire(
                               WndProc_NodeSearch_srcNode,
                               WndProc_NodeSearch_nextTgtNode);
                            mWires.Add(WndProc_NodeSearch_w);
                            WndProc_NodeSearch_curTgtNode =
                               WndProc_NodeSearch_nextTgtNode;
                            ResizePanel(false);
                        }
                    }
                    pnlView.Invalidate();
                    m.Result = new IntPtr(0);
                    break;
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    m.Result = new IntPtr(0); break;
                // In click-move-click mode the next left press switches to bsNodeDrag. The release
                // that follows then completes the connection through the LBUTTONUP case instead of
                // starting again.
                case WM_LBUTTONDOWN:
                    if (mBlockState == StateConstants.bsNodeUp)
                    {
                        mBlockState = StateConstants.bsNodeDrag;
                    } m.Result = new IntPtr(0);
                    break;
                case WM_CANCELMODE:
                case WM_LBUTTONUP:
                    // Escape restores the original connection by re-routing to the original target
                    // if it is not already current. If there was no original connection, the
                    // temporary wire is dropped, so nothing is connected.
                    if (m.Msg == WM_CANCELMODE)
                    {
                        if (WndProc_NodeSearch_origTgtNode != null)
                        {
                            if (WndProc_NodeSearch_origTgtNode !=
                               WndProc_NodeSearch_curTgtNode)
                            {
                                if (WndProc_NodeSearch_w != null)
                                {
                                    mWires.Remove(WndProc_NodeSearch_w);
                                }
                                WndProc_NodeSearch_w = GetNewWire(
                                   WndProc_NodeSearch_srcNode,
                                   WndProc_NodeSearch_origTgtNode);
                                mWires.Add(WndProc_NodeSearch_w);
                                WndProc_NodeSearch_curTgtNode =
                                   WndProc_NodeSearch_origTgtNode;
                                ResizePanel(false);
                            }
                        }
                        else
                        {
                            WndProc_NodeSearch_curTgtNode = null;
                            if (WndProc_NodeSearch_w != null)
                            {
                                mWires.Remove(WndProc_NodeSearch_w);
                            }
                        }
                    }
                    // The connection is committed only when a target exists. If the wire moved
                    // away from its original target, that target's data is refreshed because it
                    // has just lost its input. The grid is resized before the wire is added so
                    // that the wire's points fall inside it.
                    if (WndProc_NodeSearch_curTgtNode != null)
                    {
                        WndProc_NodeSearch_srcNode.ConnectNode(
                           WndProc_NodeSearch_curTgtNode, WndProc_NodeSearch_w);
                        if (WndProc_NodeSearch_origTgtNode != null &&
                           WndProc_NodeSearch_origTgtNode !=
                           WndProc_NodeSearch_curTgtNode)
                        {
                            WndProc_NodeSearch_origTgtNode.RefreshData();
                        } ResizeGrid();
                        mGrid.AddWire(WndProc_NodeSearch_w);
                        this.OnUserActionOccurred(
                           new DataTypes.UserActionEventArgs(
                           new WireConnect(
                           this,
                           WndProc_NodeSearch_OldInNode,
                           WndProc_NodeSearch_OldOutNode,
                           (PortNode)WndProc_NodeSearch_w.InNode,
                           (PortNode)WndProc_NodeSearch_w.OutNode)));
                    } WndProc_NodeSearch_w = null;
                    WndProc_NodeSearch_srcBlock = null;
                    WndProc_NodeSearch_srcNode = null;
                    WndProc_NodeSearch_origTgtNode = null;
                    WndProc_NodeSearch_curTgtNode = null;
                    WndProc_NodeSearch_nextTgtNode = null;
                    WndProc_NodeSearch_tgtList = null;
                    WndProc_NodeSearch_OldInNode = null;
                    WndProc_NodeSearch_OldOutNode = null;
                    SetState(StateConstants.bsNormal);
                    CleanUp(true);
                    m.Result = new IntPtr(0); break;
                case WM_INITSTATE:
                    // get start node and verify, create wire
                    if (mBlockState == StateConstants.bsNodeDrag &&
                       mLastNode.Connected)
                    {
                        WndProc_NodeSearch_srcNode = mLastNode.TargetNode;
                    }
                    else
                    {
                        WndProc_NodeSearch_srcNode = mLastNode;
                    }
                    WndProc_NodeSearch_srcBlock =
                       WndProc_NodeSearch_srcNode.ParentBlock;
                    // disconnect wire, delete old wire
                    if (WndProc_NodeSearch_srcNode.Connected)
                    {
                        WndProc_NodeSearch_origTgtNode =
                           WndProc_NodeSearch_srcNode.TargetNode;
                        WndProc_NodeSearch_w =
                           WndProc_NodeSearch_srcNode.Wire;
                        WndProc_NodeSearch_w.Color = Color.Red;
                        mGrid.RemoveWire(WndProc_NodeSearch_w);
                        WndProc_NodeSearch_OldInNode =
                           WndProc_NodeSearch_w.InNode;
                        WndProc_NodeSearch_OldOutNode =
                           WndProc_NodeSearch_w.OutNode;
                        // The false argument is passed on to DisconnectNode; what it controls is
                        // decided inside PortNode.
                        WndProc_NodeSearch_srcNode.DisconnectNode(
                           false);
                    }
                    else
                    {
                        WndProc_NodeSearch_origTgtNode = null;
                        WndProc_NodeSearch_OldInNode = null;
                        WndProc_NodeSearch_OldOutNode = null;
                    }
                    // If no block can accept a connection from the source node, the search is
                    // cancelled at once. Otherwise a synthetic mouse move shows the first
                    // candidate wire right away. The message is re-dispatched through WndProc, so
                    // it reaches this same handler under the current state.
                    WndProc_NodeSearch_tgtList =
                       mBlocks.GetValidBlocks(WndProc_NodeSearch_srcBlock,
                       WndProc_NodeSearch_srcNode);
                    m.Msg = Convert.ToInt32(
                       (WndProc_NodeSearch_tgtList.Count == 0) ? WM_CANCELMODE :
                       WM_MOUSEMOVE);
                    WndProc(
                       ref m);
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsFlowDown.
        /// </summary>
        /// <param name="m">The current window message.</param>
        /// <remarks>The function uses the system message queue to decide if
        /// the event requested was a drag or a click.</remarks>
        protected void WndProc_FlowDown(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_TIMER:
                case WM_MOUSEMOVE:
                    // This uses the same press-or-timer rule as node presses: more than 2 pixels
                    // of movement or 500 ms of holding starts a flow drag.
                    if ((m.Msg == WM_TIMER) || (Math.Abs(mStartPoint.X -
                       System.Windows.Forms.Control.MousePosition.X) > 2 || Math.Abs(
                       mStartPoint.Y - System.Windows.Forms.Control.MousePosition.Y) >
                       2))
                    {
                        Routines.KillTimer(this.Handle, WndProc_FlowDown_tmrID);
                        if ((m.WParam.ToInt32() &
                           0x8) != 0)
                        {
                            if (mLastClicked != null)
                            {
                                SetSelectState(mLastClicked, true);
                                pnlView.Invalidate();
                            }
                        } SetState(StateConstants.bsFlowDrag);
                    } m.Result = new IntPtr(0);
                    break;
                case WM_RBUTTONUP:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    m.Result = new IntPtr(0);
                    break;
                case WM_LBUTTONUP:
                case WM_RBUTTONDOWN:
                    Routines.KillTimer(this.Handle, WndProc_FlowDown_tmrID);
                    if ((mLastKeys & Keys.Control) != 0 && mLastClicked != null)
                    {
                        SetSelectState(mLastClicked, true);
                        pnlView.Invalidate();
                    } SetState(StateConstants.bsFlowUp); m.Result = new IntPtr(0);
                    break;
                case WM_INITSTATE:
                    WndProc_FlowDown_tmrID = 1;
                    Routines.SetTimer(
                       this.Handle,
                       WndProc_FlowDown_tmrID,
                       500,
                       (IntPtr) 0);
                    m.Result = new
                       IntPtr(0); break; default:
                        base.WndProc(ref m);
                        break;
            }
        }

        /// <summary>
        /// This function will arbitrate the window messages when the state is
        /// bsFlowDrag or bsFlowUp.
        /// </summary>
        /// <param name="m">The current window message.</param>
        /// <remarks>The function uses the system message queue to decide if
        /// the event requested was a drag or a click.</remarks>
        protected void WndProc_FlowSearch(ref Message m)
        {
            // The loop object is taken from mLastClicked the first time this handler runs in a
            // search. WndProc_FlowSearch_Called is reset when the search ends, so each search
            // takes its own object.
            if (!WndProc_FlowSearch_Called)
            {
                WndProc_FlowSearch_loop_object = (ILoopControlObject)mLastClicked;
                WndProc_FlowSearch_Called = true;
            }
            Point pt;
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    pt = pnlView.PointToClient(System.Windows.Forms.Control.MousePosition);
                    // The loop's start object follows the block nearest the mouse by X/Y distance.
                    // The target list holds only SignalBlocks other than the loop block itself.
                    WndProc_FlowSearch_loop_object.StartObject =
                       (SignalBlock)WndProc_FlowSearch_target_list.ReturnLeast(
                       new BlockList.BlockXYComparer(pt));
                    pnlView.Invalidate(); m.Result = new IntPtr(0);
                    break;
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                    m.Result = new IntPtr(0); break;
                case WM_LBUTTONDOWN:
                    if (mBlockState == StateConstants.bsFlowUp)
                    {
                        mBlockState = StateConstants.bsFlowDrag;
                    } m.Result = new IntPtr(0);
                    break;
                // Escape clears the start object. A release keeps the last one chosen. In both
                // cases Searching is switched off so the indicator draws normally again.
                case WM_CANCELMODE:
                case WM_LBUTTONUP:
                    if (m.Msg == WM_CANCELMODE)
                    {
                        WndProc_FlowSearch_loop_object.StartObject = null;
                    }
                    WndProc_FlowSearch_loop_object.Searching = false;
                    WndProc_FlowSearch_Called = false;
                    SetState(StateConstants.bsNormal); pnlView.Invalidate();
                    m.Result = new IntPtr(0);
                    break;
                // Searching makes the paint handler draw this loop's indicator after the wires, on
                // top, while the user picks a start. If there are no candidate signal blocks, the
                // search is cancelled at once.
                case WM_INITSTATE:
                    WndProc_FlowSearch_loop_object.Searching = true;
                    // get start node and verify, create wire
                    WndProc_FlowSearch_target_list = new BlockList();
                    for (int i = 0; i <= mBlocks.Count - 1; i++)
                    {
                        if ((mBlocks[i] is SignalBlock) && mBlocks[i] !=
                           WndProc_FlowSearch_loop_object)
                        {
                            WndProc_FlowSearch_target_list.Add(mBlocks[i]);
                        }
                    } m.Msg =
                       Convert.ToInt32(
                       (WndProc_FlowSearch_target_list.Count == 0) ?
                       WM_CANCELMODE : WM_MOUSEMOVE); WndProc(ref m);
                    m.Result = new IntPtr(0);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        #endregion

        #region " Block Handler Methods "
        /// <summary>
        /// Occurs when a block has had its security level changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Block_SecurityLevelChanged(object sender, EventArgs e)
        {
            ISecurityLevelProvider block = sender as ISecurityLevelProvider;
            if (block != null)
            {
                this._SetSecurityLevel(block);
            }
        }
        private bool _SetSecurityLevel(ISecurityLevelProvider provider)
        {
            // The view's level only goes up, or stays the same, from provider blocks. A provider
            // whose level is lower than the current one is ignored. Any level other than None also
            // sets the security lock.
            if (provider.SecurityLevel >= _securityLevel)
            {
                _SetSecurityLevel(provider.SecurityLevel);
                _isSecurityLocked = _securityLevel != DataSecurityLevel.None;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets the security level of the BlockView and all of its
        /// ISecurityLevelUsers.
        /// </summary>
        /// <param name="value"></param>
        private void _SetSecurityLevel(DataSecurityLevel value)
        {
            _securityLevel = value;
            // The new level is pushed to every ISecurityLevelUser block before
            // SecurityLevelChanged is raised.
            foreach (BaseBlock block in mBlocks)
            {
                if (block is ISecurityLevelUser)
                {
                    _SetUserSecurityLevel(
                       (ISecurityLevelUser)block,
                         _securityLevel);
                }
            }
            OnSecurityLevelChanged(new EventArgs());
        }
        private void _SetUserSecurityLevel(
           ISecurityLevelUser user,
             DataSecurityLevel value)
        {
            user.SecurityLevel = value;
        }
        protected void OnSecurityLevelChanged(EventArgs e)
        {
            if (SecurityLevelChanged != null)
            {
                SecurityLevelChanged(this, e);
            }
        }
        private void Provider_UserActionOccurred(
           object sender,
           UserActionEventArgs e)
        {
            this.OnUserActionOccurred(e);
        }
        /// <summary>
        /// Occurs when a configuration object needs to be refreshed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Block_ScriptChangeRequest(object sender, EventArgs e)
        {
            this.OnScriptChangeRequest(e);
        }
        /// <summary>
        /// Occurs when a block has some data change.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        private void Block_DataChanged(object Sender, System.EventArgs e)
        {
            OnDataChanged(e);
        }
        /// <summary>
        /// Occurs when data refreshing has been stopped for some reason.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Block_StopRequest(object sender,
          System.EventArgs e)
        {
            this.mContExec = false;
        }
        #endregion

        #region " PaintEvents "
        /// <summary>
        /// This function will draw the outlines and the wires between objects
        /// for the Block.
        /// </summary>
        /// <param name="sender">The object that sent this event.</param>
        /// <param name="e">An object containing the event arguments.</param>
        private void pnlView_Paint(object sender, PaintEventArgs e)
        {
            int Index = 0;
            // The paint order is layered. Selection outlines go first. Next come the loop
            // indicators of loops that are not searching, then the wires. A loop that is choosing
            // its start is drawn last, so its indicator stays on top.
            for (; Index <= mSelectList.Count - 1; Index++)
            {
                if (mSelectList[Index].DrawsOutline)
                {
                    mSelectList[Index].DrawOutline(e.Graphics);
                }
            }
            Index = 0;
            for (; Index <= mBlocks.Count - 1; Index++)
            {
                if (mBlocks[Index] is ILoopControlObject)
                {
                    ILoopControlObject obj =
                        (ILoopControlObject)mBlocks[Index];
                    if (!obj.Searching)
                    {
                        obj.DrawLoopIndicator(e.Graphics);
                    }
                }
            }
            Index = 0;
            for (; Index <= mWires.Count - 1; Index++)
            {
                mWires[Index].Draw(e.Graphics);
            }
            Index = 0;
            for (; Index <= mBlocks.Count - 1; Index++)
            {
                if (mBlocks[Index] is ILoopControlObject)
                {
                    ILoopControlObject obj = (ILoopControlObject)mBlocks[Index];
                    if (obj.Searching)
                    {
                        obj.DrawLoopIndicator(e.Graphics);
                    }
                }
            }
        }
        #endregion

        #region " Support Methods "
        /// <summary>
        /// This function will resize the grid if the outlines occupy space
        /// outside of the grid size.
        /// </summary>
        private void ResizeGrid()
        {
            // The grid is kept the same size as the inner canvas. It is resized only when the two
            // differ.
            if (!pnlView.Size.Equals(mGrid.Size))
            {
                mGrid.Size = pnlView.Size;
            }
        }
        /// <summary>
        /// This function will calculate the insides of a BlockView.
        /// </summary>
        /// <param name="ApplyToGrid">Indicates whether the grid should be resized.</param>
        /// <remarks>The spot calculated is the minimum size that encloses all
        /// the blocks and wires and is at least the original window size.
        /// This fires a resize event on the grid if it has changed sizes.
        /// </remarks>
        private void ResizePanel(bool ApplyToGrid)
        {
            // The panel never shrinks below 32 by 32 plus the margin. For example, blocks reaching
            // right edge 200 with a 32 pixel margin give a width of 232.
            Size Spot = new Size(32, 32); // any less and the grid is invisible

            if (mBlocks.Count > 0)
            {
                BaseBlock block =
                   mBlocks.ReturnMost(new BlockList.BlockXBoundsComparer());
                Spot.Width = Math.Max(block.Right, Spot.Width) +
                   mPanelMargin.Width;
                block =
                   mBlocks.ReturnMost(new BlockList.BlockYBoundsComparer());
                Spot.Height = Math.Max(block.Bottom, Spot.Height) +
                   mPanelMargin.Height;
            }
            // The wire extents are measured against the size already grown by the blocks, and the
            // margin is added once more. For example, block width 232 and a wire ending at 100
            // gives max(100,232) + 32 = 264.
            if (mWires.Count > 0)
            {
                Wire w = mWires.ReturnMost(
                   new WireList.WireXBoundsComparer());
                Spot.Width = Math.Max(w.Bounds.Right, Spot.Width) +
                   mPanelMargin.Width; w =
                      mWires.ReturnMost(new WireList.WireYBoundsComparer());
                Spot.Height = Math.Max(w.Bounds.Bottom, Spot.Height) +
                   mPanelMargin.Height;
            }
            if (!pnlView.Size.Equals(Spot))
            {
                pnlView.Size = Spot;
            }
            if (ApplyToGrid)
            {
                ResizeGrid();
            }
        }

        /// <summary>
        /// This function will create a new wire with the source point as the
        /// output and the destination as the input.
        /// </summary>
        /// <param name="SrcNode">The node that starts the wire.</param>
        /// <param name="TgtNode">The node that ends the wire.</param>
        /// <returns>A wire that will connect the two points.</returns>
        /// <remarks>The method is pretty much just a stepping stone to many
        /// other methods in creating a new wire. The reason this method is to
        /// create a new wire with the logical source node as the source
        /// parameter is to establish the proper arrangement of source and
        /// target nodes for the wire. A proper connection requires that the
        /// Wire's outnode point is the output and the innode point is the
        /// input. The reason this method exists is that it standardizes the
        /// order of wire creation, regardless of the two nodes passed as
        /// parameters.</remarks>
        private Wire GetNewWire(
           PortNode SrcNode,
           PortNode TgtNode)
        {
            // The wire's start point is always the output node and its end point the input node,
            // whichever order the nodes are passed in.
            if (SrcNode is OutputPortNode)
            {
                return (mGrid.GetNewWire(
                   (new Point(SrcNode.ParentBlock.Location.X +
                   SrcNode.ConnectPoint.X,
                   SrcNode.ParentBlock.Location.Y + SrcNode.ConnectPoint.Y)),
                   new Point(TgtNode.ParentBlock.Location.X +
                   TgtNode.ConnectPoint.X,
                   TgtNode.ParentBlock.Location.Y + TgtNode.ConnectPoint.Y)));
            }
            else
            {
                return (mGrid.GetNewWire(
                   (new Point(TgtNode.ParentBlock.Location.X +
                   TgtNode.ConnectPoint.X,
                   TgtNode.ParentBlock.Location.Y + TgtNode.ConnectPoint.Y)),
                   new Point(SrcNode.ParentBlock.Location.X +
                   SrcNode.ConnectPoint.X,
                   SrcNode.ParentBlock.Location.Y + SrcNode.ConnectPoint.Y)));
            }
        }
        /// <summary>
        /// The object's own select flag and mSelectList are kept in step. The Contains checks make
        /// repeated selects or deselects harmless.
        /// </summary>
        private void SetSelectState(
           ISelectableObject obj,
           bool Selected)
        {
            if (Selected)
            {
                obj.SetSelectState(true);
                if (!mSelectList.Contains(obj))
                {
                    mSelectList.Add(obj);
                }
            }
            else
            {
                obj.SetSelectState(false);
                if (mSelectList.Contains(obj))
                {
                    mSelectList.Remove(obj);
                }
            }
        }
        private void SetSelectState(
           SelectList list,
           bool Selected)
        {
            // The list is walked from the end because deselecting removes items from mSelectList.
            // When list is mSelectList itself, walking forward would skip entries.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                SetSelectState(list[i], Selected);
            }
        }

        /// <summary>
        /// Sets transforms the block to a new location or size.
        /// </summary>
        /// <param name="MoveItems">The MoveList collection of blocks and wires.
        /// </param>
        /// <param name="Outlines">The collection of outlines representing the
        /// block's new location and size.</param>
        /// <returns>Returns true if all of the blocks moved without
        /// error.</returns>
        public bool MoveObjects(
           MoveList MoveItems,
           OutlineBase[] Outlines)
        {
            bool ok = false;
            // Outlines must match MoveItems one for one. On a count mismatch nothing moves and
            // false is returned.
            if (Outlines.Length == MoveItems.Count)
            {
                for (int i = 0; i <= MoveItems.Count - 1; i++)
                {
                    // Items are taken off the grid before any outline is applied and re-added
                    // after the panel resize. The grid then never holds stale positions, and it is
                    // large enough for the new ones.
                    if (MoveItems[i] is ISelectableObject)
                    {
                        mGrid.RemoveSelectable(
                           (ISelectableObject)MoveItems[i]);
                    }
                }
                pnlView.SuspendLayout();
                for (int i = 0; i <= MoveItems.Count - 1; i++)
                {
                    MoveItems[i].ApplyOutline(Outlines[i]);
                }
                pnlView.ResumeLayout(false);
                ResizePanel(true);
                for (int i = 0; i <= MoveItems.Count - 1; i++)
                {
                    if (MoveItems[i] is ISelectableObject)
                    {
                        mGrid.AddSelectable(
                           (ISelectableObject)MoveItems[i]);
                    }
                }
                CleanUp(true);
                ok = true;
            }
            return (ok);
        }
        /// <summary>
        /// This function adds a collection of blocks to the Block view.
        /// </summary>
        /// <param name="BlockItems">The collection of blocks to add.</param>
        /// <returns>Returns true if the collection was successfully added.
        /// </returns>
        internal bool AddBlocks(BlockList BlockItems, bool Refresh)
        {
            this.pnlView.SuspendLayout();
            // The collection's BlockAdded handler is detached so a batch is laid out once as a
            // group instead of block by block. BlockAdded listeners are still notified for each
            // block, without the per-block undo action that the handler would raise.
            mBlocks.BlockAdded -= new BlockList.BlockAddedEventHandler(
               this.mBlocks_BlockAdded);
            OffsetToFreeSpace(BlockItems, false);
            mBlocks.AddRange(BlockItems);
            BlockAddLayout(BlockItems, true);
            for (int i = 0; i <= BlockItems.Count - 1; i++)
            {
                this.OnBlockAdded(new BlockEventArgs(BlockItems[i]));
            }
            mBlocks.BlockAdded += new BlockList.BlockAddedEventHandler(
               this.mBlocks_BlockAdded);
            this.pnlView.ResumeLayout(false);
            if (Refresh)
            {
                this.CleanUp(true);
            }
            return (true);
        }

        /// <summary>
        /// This function removes a collection of blocks from the Block view.
        /// </summary>
        /// <param name="BlockItems">The collection of blocks to remove.</param>
        /// <returns>Returns true if the collection was successfully removed.
        /// </returns>
        internal bool RemoveBlocks(BlockList BlockItems, bool Refresh)
        {
            this.pnlView.SuspendLayout();
            // Detaching the handler means per-block wire removal does not run here. Callers remove
            // the related wires themselves, as RemoveSelected does.
            mBlocks.BlockRemoved -= new BlockList.BlockRemovedEventHandler(
               this.mBlocks_BlockRemoved);
            for (int i = 0; i <= BlockItems.Count - 1; i++)
            {
                // Each block is told of its removal before it leaves the collection.
                BlockItems[i].NotifyRemove();
                mBlocks.Remove(BlockItems[i]);
            }
            BlockRemoveLayout(BlockItems, true);
            for (int i = 0; i <= BlockItems.Count - 1; i++)
            {
                this.OnBlockRemoved(new BlockEventArgs(BlockItems[i]));
            }
            mBlocks.BlockRemoved += new BlockList.BlockRemovedEventHandler(
               this.mBlocks_BlockRemoved);
            this.pnlView.ResumeLayout(false);
            if (Refresh)
            {
                this.CleanUp(true);
            }
            return (true);
        }
        /// <summary>
        /// Used to connect two ports.
        /// </summary>
        /// <param name="InNode"></param>
        /// <param name="OutNode"></param>
        /// <param name="Refresh"></param>
        /// <returns></returns>
        internal bool AddNewWire(PortNode InNode,
           PortNode OutNode, bool Refresh)
        {
            return (AddWire(GetNewWire(InNode, OutNode), InNode, OutNode, Refresh));
        }
        /// <summary>
        /// Used to connect two ports and add a wire.
        /// </summary>
        /// <param name="w"></param>
        /// <param name="InNode"></param>
        /// <param name="OutNode"></param>
        /// <param name="Refresh"></param>
        /// <returns></returns>
        internal bool AddWire(Wire w, PortNode InNode,
           PortNode OutNode, bool Refresh)
        {
            bool ok = false;
            // A wire is added only when both nodes are free. If either node already has a
            // connection, nothing changes and false is returned.
            if ((InNode.ConnectState == PortNode.NodeConnectState.NoConnect) &&
                (OutNode.ConnectState == PortNode.NodeConnectState.NoConnect))
            {
                // The nodes are connected before the wire joins mWires and the grid, so a CleanUp
                // never sees the wire without connections.
                InNode.ConnectNode(OutNode, w);
                mWires.Add(w);
                WireAddLayout(w, true);
                if (Refresh)
                {
                    CleanUp(true);
                }
                ok = true;
            }
            return ok;
        }
        internal bool RemoveWire(PortNode InNode,
           PortNode OutNode, bool Refresh)
        {
            // The wire is taken from the input node, so InNode must currently be connected.
            // OutNode is not used here.
            Wire w = InNode.Wire;
            InNode.DisconnectNode(false);
            WireRemoveLayout(w, true);
            mWires.Remove(w);
            if (Refresh)
            {
                CleanUp(true);
            }
            return true;
        }
        internal bool MoveWire(PortNode OldInNode, PortNode OldOutNode,
           PortNode NewInNode, PortNode NewOutNode, bool Refresh)
        {
            // A wire move is done as a remove followed by a fresh add with a new routed wire.
            // Refresh is deferred to a single CleanUp at the end.
            RemoveWire(OldInNode, OldOutNode, false);
            AddNewWire(NewInNode, NewOutNode, false);
            if (Refresh)
            {
                CleanUp(true);
            }
            return true;
        }
        /// <summary>
        /// Refreshes the point array for a wire.
        /// </summary>
        /// <param name="w"></param>
        /// <remarks>This method is used after a wire is "dirty." I.E. a block
        /// is in the way of a wire or a block has been moved near some wires.
        /// </remarks>
        private void RefreshWirePoints(Wire w)
        {
            Wire wifw = w;
            // The wire is rerouted on the grid from the output node's canvas point to the input
            // node's canvas point. Each point is the block location plus the node's connect point.
            wifw.SetPoints(mGrid.GetNewPoints(
               new Point(wifw.OutNode.ConnectPoint.X +
               wifw.OutNode.ParentBlock.Location.X,
               wifw.OutNode.ConnectPoint.Y + wifw.OutNode.ParentBlock.Location.Y),
               new Point(wifw.InNode.ConnectPoint.X +
               wifw.InNode.ParentBlock.Location.X,
               wifw.InNode.ConnectPoint.Y + wifw.InNode.ParentBlock.Location.Y)));
        }
        #region " Wire Methods "
        /// <summary>
        /// Returns the wires connected to the block.
        /// </summary>
        /// <param name="Value">The block whose wires will be searched.
        /// </param>
        /// <returns>A collection of wires connected to the block.</returns>
        private static WireList GetBlockWires(
           BaseBlock Value)
        {
            WireList output = new WireList();
            if (Value is IBlockInput)
            {
                IBlockInput block = (IBlockInput)Value;
                for (int i = 0; i <= block.NodeCount - 1; i++)
                {
                    InputPortNode node = block.Node(i);
                    if (node.Connected)
                    {
                        output.Add(node.Wire);
                    }
                }
            }
            if (Value is IBlockOutput)
            {
                IBlockOutput block = (IBlockOutput)Value;
                for (int i = 0; i <= block.NodeCount - 1; i++)
                {
                    OutputPortNode node = block.Node(i);
                    if (node.Connected)
                    {
                        output.Add(node.Wire);
                    }
                }
            }
            return (output);
        }
        /// <summary>
        /// Returns the wires for a collection of blocks.
        /// </summary>
        /// <param name="BlockItems"></param>
        /// <returns></returns>
        private WireList GetBlockWires(BlockList BlockItems)
        {
            WireList Items;
            WireList output = new WireList();
            for (int i = 0; i <= BlockItems.Count - 1; i++)
            {
                Items = GetBlockWires(BlockItems[i]);
                for (int j = 0; j <= Items.Count - 1; j++)
                {
                    // A wire between two blocks in the list would be found from both ends. The
                    // Contains check keeps it once.
                    if (!output.Contains(Items[j]))
                    {
                        output.Add(Items[j]);
                    }
                }
            }
            return (output);
        }
        /// <summary>
        /// Removes the wires connected to a single block.
        /// </summary>
        /// <param name="Value"></param>
        private void RemoveBlockWires(
           BaseBlock Value)
        {
            WireList Items = GetBlockWires(Value);
            // The wires are taken off the layout and selection before they are removed and their
            // input nodes disconnected.
            WireRemoveLayout(Items, true);
            for (int i = 0; i <= Items.Count - 1; i++)
            {
                mWires.Remove(Items[i]);
                Items[i].InNode.DisconnectNode();
            }
        }
        /// <summary>
        /// Returns all of the IWire objects that are disconnected.
        /// </summary>
        /// <returns></returns>
        private WireList GetDeadWires()
        {
            WireList output = new WireList();
            for (int i = 0; i <= mWires.Count - 1; i++)
            {
                if (mWires[i].ConnectState == PortNode.NodeConnectState.NoConnect)
                {
                    output.Add(mWires[i]);
                }
            }
            return (output);
        }
        /// <summary>
        /// Removes any dead wires in the collection.
        /// </summary>
        private void RemoveDeadWires()
        {
            WireList Items = GetDeadWires();
            WireRemoveLayout(Items, true);
            for (int i = 0; i <= Items.Count - 1; i++)
            {
                mWires.Remove(Items[i]);
            }
        }
        #endregion
        #region " Select Methods "
        /// <summary>
        /// Computes the collection of items that are currently selected.
        /// </summary>
        /// <returns>
        /// A collection of blocks that are selected.
        /// </returns>
        private BlockList GetSelectedBlocks()
        {
            BlockList obj = new BlockList();
            for (int i = 0; i <= mBlocks.Count - 1; i++)
            {
                if (mBlocks[i].Selected)
                {
                    obj.Add(mBlocks[i]);
                }
            }
            return (obj);
        }

        /// <summary>
        /// Computes the collection of items that are currently selected.
        /// </summary>
        /// <returns>
        /// A collection of wires that are selected.
        /// </returns>
        private WireList GetSelectedWires()
        {
            WireList obj = new WireList();
            for (int i = 0; i <= mWires.Count - 1; i++)
            {
                if (mWires[i].Selected)
                {
                    obj.Add(mWires[i]);
                }
            }
            return (obj);
        }
        /// <summary>
        /// Calculates the wires associtated with the collection of blocks
        /// and the other wires selected.
        /// </summary>
        /// <param name="BlockItems">The collection of blocks being acted
        /// upon.</param>
        /// <returns>A collection of wires associated with the item
        /// collection.</returns>
        private WireList GetSelectedWires(BlockList BlockItems)
        {
            WireList output = new WireList();
            WireList other = this.GetBlockWires(BlockItems);
            // The result is every wire attached to the given blocks plus any wire selected on its
            // own, with duplicates removed.
            other.AddRange(GetSelectedWires());
            for (int i = 0; i <= other.Count - 1; i++)
            {
                if (!output.Contains(other[i]))
                {
                    output.Add(other[i]);
                }
            }
            return (output);
        }
        #endregion

        private void PasteItems()
        {
            try
            {
                // Only clipboard text containing "BlockView" is parsed. Any failure while reading
                // or loading, such as malformed XML, is silently ignored.
                if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
                {
                    // get the data
                    string strIden = Clipboard.GetDataObject().GetData(
                       DataFormats.Text).ToString();
                    if (strIden.IndexOf("BlockView") >= 0)
                    {
                        XmlDocument Config_Doc = new XmlDocument();
                        // With no XmlResolver, external entities and DTDs referenced by pasted
                        // text are not fetched.
                        Config_Doc.XmlResolver = null;
                        Config_Doc.LoadXml(strIden);
                        XmlElement Config_Element = Config_Doc["BlockView"];
                        // create the new device
                        if (Config_Element != null)
                        {
                            // Pasting goes through the user-action path, so it shows no status
                            // messages and records a single ObjectAdd undo entry. The pasted
                            // blocks are then moved into free space by AddBlocks.
                            LoadConfig(Config_Doc, Config_Element, true);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void CopySelected()
        {
            BlockList blkSel;
            WireList wirSel;
            XmlDocument xml_doc;
            XmlElement xml_elem;
            blkSel = GetSelectedBlocks();
            wirSel = GetSelectedWires(blkSel);
            // Copy needs at least one selected block. Wires selected on their own are copied only
            // alongside blocks, and only wires with both ends among the copied blocks are written
            // as connections.
            if (blkSel.Count > 0)
            {
                // obj already exists, thus it is a selection to move
                xml_doc = new XmlDocument();
                xml_doc.AppendChild(
                   xml_doc.CreateXmlDeclaration(
                   "1.0",
                   "",
                   ""));
                xml_elem = (XmlElement)xml_doc.AppendChild(
                   xml_doc.CreateElement("BlockView"));
                // save the blocks to the element
                SaveObjects(xml_doc, xml_elem, blkSel, wirSel);
                Clipboard.SetDataObject(xml_doc.OuterXml);
            }
        }

        private void CutSelected()
        {
            // Cut copies first, so the clipboard holds the items before they are removed.
            CopySelected();
            RemoveSelected();
        }

        private void RemoveSelected()
        {
            BlockList blkSel;
            WireList wirSel;
            UserActionCollection uac = new UserActionCollection();
            blkSel = GetSelectedBlocks();
            wirSel = GetSelectedWires(blkSel);
            // Undo actions are built before anything is removed, while every wire still knows its
            // nodes. Refresh is switched off on each action so undo and redo do not run CleanUp
            // once per item.
            if (blkSel.Count > 0 || wirSel.Count > 0)
            {
                uac.Add(new BlockDelete(this, blkSel));
                for (int i = 0; i <= wirSel.Count - 1; i++)
                {
                    uac.Add(new WireDelete(
                       this,
                       wirSel[i],
                       wirSel[i].InNode,
                       wirSel[i].OutNode));
                }
                for (int i = 0; i <= uac.Count - 1; i++)
                {
                    ((RefreshAction)uac[i]).Refresh = false;
                }
                // Blocks are removed without per-block wire cleanup. The collected wires, which
                // include those attached to the removed blocks, are then removed one by one, and a
                // single resize and CleanUp follow.
                RemoveBlocks(blkSel, false);
                for (int i = 0; i <= wirSel.Count - 1; i++)
                {
                    RemoveWire(wirSel[i].InNode, wirSel[i].OutNode, false);
                }
                ResizePanel(true);
                CleanUp(true);
                this.OnUserActionOccurred(
                   new DataTypes.UserActionEventArgs(
                   new ObjectDelete(this, uac)));
            }
        }

        /// <summary>
        /// Attempts to load the configuration from an Xml element.
        /// </summary>
        /// <param name="xmlConfig"></param>
        /// <param name="xmlElem"></param>
        /// <returns></returns>
        public bool LoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            return (LoadConfig(xmlConfig, xmlElem, false));
        }

        /// <summary>
        /// Attempts to load the configuration from an Xml element.
        /// </summary>
        /// <param name="xmlConfig"></param>
        /// <param name="xmlElem"></param>
        /// <returns></returns>
        /// <remarks>This is based off the structure of a copy/paste'd
        /// selection.</remarks>

        protected bool LoadConfig(XmlDocument xmlConfig, XmlElement xmlElem,
           bool UserActionEvent)
        {
            XmlElement xmlLoad, xmlConn;
            PortNode innode, outnode;
            Wire wire;
            bool ok = true;
            int Count;
            StatusMessage oldSM = new StatusMessage();
            BlockList blocks = new BlockList();
            WireList wires = new WireList();
            UserActionCollection collection = new UserActionCollection();
            // When UserActionEvent is false (a normal load), status messages are shown and oldSM
            // is restored at the end. When it is true (a paste), no status messages are shown and
            // undo actions are collected instead.
            if (!UserActionEvent)
            {
                oldSM = SetStatusMessage(
                   new StatusMessage("Loading block list...",
                   StatusConstants.Busy));
            }
            try
            {
                xmlLoad = xmlElem["BlockList"];
                if (xmlLoad != null)
                {
                    ok = blocks.LoadConfig(xmlConfig, xmlLoad);
                }
                else
                {
                    ok = true;
                }
                if (blocks.Count > 0)
                {
                    if (UserActionEvent)
                    {
                        collection.Add(new BlockAdd(this, blocks));
                    }
                    // Blocks are added before wires are loaded, with Refresh false, so connections
                    // can refer to them. A single CleanUp runs at the end.
                    AddBlocks(blocks, false);
                }
            }
            catch (Exception)
            {
                if (!UserActionEvent)
                {
                    // On error, oldSM is replaced by the error message, so the final
                    // SetStatusMessage leaves the error showing instead of the previous status.
                    oldSM = new StatusMessage(
                       "Error loading block list.", StatusConstants.Error);
                }
                ok = false;
            }
            // process wires
            if (ok)
            {
                if (!UserActionEvent)
                {
                    SetStatusMessage(
                       new StatusMessage("Loading wires...",
                       StatusConstants.Busy));
                }
                try
                {
                    xmlLoad = xmlElem["WireList"];
                    if (xmlLoad != null)
                    {
                        ok = wires.LoadConfig(xmlConfig, xmlLoad);
                    }
                    else
                    {
                        ok = true;
                    }
                }
                catch (Exception)
                {
                    if (!UserActionEvent)
                    {
                        oldSM = new StatusMessage(
                           "Error loading wires.", StatusConstants.Error);
                    }
                    ok = false;
                }
            }
            // process connections
            if (ok)
            {
                if (!UserActionEvent)
                {
                    SetStatusMessage(
                       new StatusMessage(
                       "Applying connections...",
                       StatusConstants.Busy));
                }
                try
                {
                    xmlLoad = xmlElem["Connections"];
                    // Count is read leniently: the text is parsed for a leading number and
                    // truncated to an integer. A missing Connections or Count element throws here
                    // and the load is marked as failed.
                    Count = Convert.ToInt32(
                       Microsoft.VisualBasic.Conversion.Int(
                       Microsoft.VisualBasic.Conversion.Val(
                       xmlLoad["Count"].FirstChild.Value)));
                    // Connection_i is looked up for every index up to Count. A missing or bad
                    // entry only marks the load as failed; the loop goes on with the next index.
                    for (int i = 0; i <= Count - 1; i++)
                    {
                        try
                        {
                            xmlConn = xmlLoad["Connection_" + i.ToString()];
                            // Block indexes refer to positions in the loaded block list, node
                            // indexes to ports on those blocks, and Wire to a position in the
                            // loaded wire list. All of them must match what SaveObjects wrote.
                            outnode = ((IBlockOutput) blocks[
                               Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(
                               Microsoft.VisualBasic.Conversion.Val(
                               xmlConn["Source"]["Block"].FirstChild.Value)))]).Node(
                               Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(
                               Microsoft.VisualBasic.Conversion.Val(
                               xmlConn["Source"]["Node"].FirstChild.Value))));
                            innode = ((IBlockInput) blocks[Convert.ToInt32(
                               Microsoft.VisualBasic.Conversion.Int(
                               Microsoft.VisualBasic.Conversion.Val(
                               xmlConn["Destination"]["Block"].FirstChild.Value)))]).Node(
                               Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(
                               Microsoft.VisualBasic.Conversion.Val(
                               xmlConn["Destination"]["Node"].FirstChild.Value))));
                            wire = wires[Convert.ToInt32(
                               Microsoft.VisualBasic.Conversion.Int(
                               Microsoft.VisualBasic.Conversion.Val(
                               xmlConn["Wire"].FirstChild.Value)))];
                            if (UserActionEvent)
                            {
                                collection.Add(new WireAdd(
                                   this, wire, innode, outnode));
                            }
                            // AddWire returns false without connecting when either node is already
                            // in use. That result is not checked here.
                            AddWire(wire, innode, outnode, false);
                        }
                        catch (Exception)
                        {
                            ok = false;
                        }
                    }
                }
                catch (Exception)
                {
                    ok = false;
                }
                if (!ok)
                {
                    if (!UserActionEvent)
                    {
                        oldSM = new StatusMessage(
                           "Error occured while applying connections.",
                           StatusConstants.Error);
                    }
                }
            }
            // close up shop
            if (!UserActionEvent)
            {
                SetStatusMessage(
                   new StatusMessage("Cleaning up...",
                   StatusConstants.Busy));
            }
            ResizePanel(true);
            CleanUp(true);
            if (UserActionEvent)
            {
                this.OnUserActionOccurred(
                   new DataTypes.UserActionEventArgs(
                   new ObjectAdd(this, collection)));
            }
            if (!UserActionEvent)
            {
                SetStatusMessage(oldSM);
            }
            return (ok);
        }

        /// <summary>
        /// Used to save the block to an Xml element.
        /// </summary>
        /// <param name="xmlConfig"></param>
        /// <param name="xmlElem"></param>
        /// <returns></returns>
        public bool SaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            return SaveObjects(xmlConfig, xmlElem, mBlocks, mWires);
        }
        private bool SaveObjects(XmlDocument xmlConfig,
           XmlElement xmlElem, BlockList BlockItems, WireList WireItems)
        {
            // SetStatusMessage returns the message that was showing before, which is restored once
            // saving ends.
            StatusMessage oldSM = SetStatusMessage(
               new StatusMessage(
               "Saving block list...",
               StatusConstants.Busy));
            XmlElement xmlSaved = (XmlElement)xmlElem.AppendChild(
               xmlConfig.CreateElement("BlockList"));
            BlockItems.SaveConfig(xmlConfig, xmlSaved);
            SetStatusMessage(
               new StatusMessage(
               "Saving wires...",
               StatusConstants.Busy));
            xmlSaved = (XmlElement)xmlElem.AppendChild(
               xmlConfig.CreateElement("WireList"));
            WireItems.SaveConfig(xmlConfig, xmlSaved);
            SetStatusMessage(
               new StatusMessage(
               "Saving connections...",
               StatusConstants.Busy));
            xmlSaved = (XmlElement)xmlElem.AppendChild(
               xmlConfig.CreateElement("Connections"));
            ((XmlElement)xmlSaved.AppendChild(xmlConfig.CreateElement("Count")))
            .AppendChild(
               xmlConfig.CreateTextNode(WireItems.Count.ToString()));
            // Count holds the total number of wires, while only wires with both ends in BlockItems
            // get a Connection_i element. Each element is named by the wire's position in
            // WireItems, so the numbers can have gaps when wires are skipped.
            for (int i = 0; i <= WireItems.Count - 1; i++)
            {
                Wire w = WireItems[i];
                if (BlockItems.Contains(w.InNode.ParentBlock) &&
                    BlockItems.Contains(w.OutNode.ParentBlock))
                {
                    XmlElement xmlConn = (XmlElement)xmlSaved.AppendChild(
                       xmlConfig.CreateElement("Connection_" + i.ToString()));
                    // The Wire index is the wire's position in WireItems, which is the order
                    // WireList writes to the WireList element. Source is the output end and
                    // Destination is the input end.
                    xmlConn.AppendChild(xmlConfig.CreateElement("Wire"))
                    .AppendChild(
                       xmlConfig.CreateTextNode(i.ToString()));
                    XmlElement xmlHold
                        = (XmlElement) xmlConn.AppendChild(xmlConfig.CreateElement("Source"));
                    (xmlHold.AppendChild(xmlConfig.CreateElement("Block"))
                        as XmlElement).AppendChild(xmlConfig.CreateTextNode(
                        BlockItems.IndexOf(
                        w.OutNode.ParentBlock).ToString()));
                    (xmlHold.AppendChild(xmlConfig.CreateElement("Node")) as
                        XmlElement).AppendChild(
                        xmlConfig.CreateTextNode(
                        w.OutNode.Index.ToString()));
                    xmlHold = (XmlElement)xmlConn.AppendChild(
                        xmlConfig.CreateElement("Destination"));
                    (xmlHold.AppendChild(
                        xmlConfig.CreateElement("Block")) as XmlElement).AppendChild(
                        xmlConfig.CreateTextNode(
                        BlockItems.IndexOf(
                        w.InNode.ParentBlock).ToString()));
                    (xmlHold.AppendChild(
                       xmlConfig.CreateElement("Node")) as XmlElement).AppendChild(
                        xmlConfig.CreateTextNode(
                        w.InNode.Index.ToString()));
                }
            }
            SetStatusMessage(oldSM);
            return (true);
        }
        #endregion
        #region IStatusNotifier Members
        /// <summary>
        /// Sets the IStatusNotify object for the view.
        /// </summary>
        /// <param name="obj"></param>
        public void SetNotify(IStatusNotify obj)
        {
            // A new notifier is handed to every current block. BlockAddLayout hands it to blocks
            // added later.
            if (obj != mStatusNotify)
            {
                this.mStatusNotify = obj;
                for (int i = 0; i <= this.mBlocks.Count - 1; i++)
                {
                    this.mBlocks[i].SetNotify(this.mStatusNotify);
                }
            }
        }
        /// <summary>
        /// Gets the IStatusNotify object for the view.
        /// </summary>
        public IStatusNotify StatusNotify
        {
            get
            {
                return this.mStatusNotify;
            }
        }
        protected StatusMessage SetStatusMessage(StatusMessage sm)
        {
            if (mStatusNotify != null)
            {
                return mStatusNotify.SetMessage(sm);
            }
            // Without a notifier, an empty message with code None is returned, so callers can
            // always restore the result.
            return new StatusMessage("", StatusConstants.Normal);
        }
        #endregion

        #region ISecurityLevelUser Members
        /// <summary>
        /// Gets/sets the security level of the BlockView.
        /// </summary>
        public DataSecurityLevel SecurityLevel
        {
            get
            {
                return this._securityLevel;
            }
            set
            {
                // While security locked, assigning SecurityLevel has no effect. Provider blocks
                // can still raise the level through _SetSecurityLevel.
                if (!this._isSecurityLocked)
                {
                    this._SetSecurityLevel(value);
                }
            }
        }
        #endregion
    }
}
