using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace BaseBlockControls
{
    //
    //  Name:               NodeObject
    //  Type:               B Class
    //  Subclass Of:        None
    //  Purpose:            This class defines Connection nodes. These are points that accept User Connect
    //                      requests and either store or display state info to the user.
    //  Functionality:      This class has an interface to allow two nodes to link and share
    //                      Data. Sharing is accomplished by Pointer Delegation. The class
    //                      User must connect the Read/Write functions with their own function pointers.
    //

    public abstract class PortNode : System.IComparable, IBlockDrawing, IConfigLoad, IConfigSave
    {
        #region Public Properties/Types/Events

        /// <summary>
        /// The numeric values matter: output nodes test the state against 0 to mean unconnected.
        /// </summary>
        public enum NodeConnectState
        {
            NoConnect = 0,
            ConnectValid = 1,
            ConnectInvalid = 2,
            ConnectDataNotReady = 3,
            ConnectUnknown = 4
        }

        /// <summary>
        /// Occurs when [connect].
        /// </summary>
        public event ConnectEventHandler Connect;

        /// <summary>
        /// Occurs when [data change].
        /// </summary>
        public event DataChangeEventHandler DataChange;

        /// <summary>
        /// Occurs when [disconnect].
        /// </summary>
        public event DisconnectEventHandler Disconnect;

        /// <summary>
        /// Occurs when [settings change].
        /// </summary>
        public event SettingsChangeEventHandler SettingsChange;

        #endregion

        #region Constructors and Destructors

        // Class Constructor
        //
        // Parent            - BlockPort that owns this NodeObject
        // Index             - Index of this node within Node Array
        //                     (Not necessarily index within enclosing control's array.. Always starts at 0)
        // Location          - Default to (0,0)
        // Sz                - Default to a PortNode of size UserSettings.nodeWidthm, UserSettings.nodeHeightm

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="Parent">The parent.</param>
        /// <param name="Index">The index.</param>
        protected internal PortNode(BlockPort Parent, int Index)
            : this(Parent, new Point(0, 0), new Size(userSettingsContainer.nodeWidthm, userSettingsContainer.nodeHeightm), Index)
        {
        }

        // NodeObject Constructor

        /// <summary>
        /// NodeObject Constructor
        /// </summary>
        /// <param name="Parent">The parent.</param>
        /// <param name="Location">The location.</param>
        /// <param name="Sz">The size.</param>
        /// <param name="Index">The index.</param>
        protected internal PortNode(BlockPort Parent, Point Location, Size Sz, int Index)
        {
            // mParentBlock is not set here; ParentBlock returns null until SetParentBlock is
            // called.
            mParent = Parent;
            mRect = new Rectangle(Location, Sz);
            mBorderColor = Color.Black;
            mFillColor = Color.LightGray;
            miIndex = Index;
            _enabled = true;
        }

        // NodeObject Destructor

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="PortNode"/> is reclaimed by garbage collection.
        /// </summary>
        ~PortNode()
        {
            // If this object is connected to another object, then disconnect that object
            // ... but only if destructor is called while this node is connected to something...
            // Done only to keep any other objects currently connected to this node behaving sanely

            if (mConnected != NodeConnectState.NoConnect)
            {
                // Finalizers may run after the other node or the wire has already been collected;
                // the links are cleared directly, without raising events.
                mWire.Disconnect(); // Rather than call DisconnectNode() call these methods directly since they are all that are needed.
                // This avoids an exception when Destructor is called
                mTgtNode.SetTargetNothing();
                SetTargetNothing();
            }
            mRect = Rectangle.Empty;
        }

        #endregion

        #region Properties and Methods

        private bool _enabled;
        protected BlockPort mParent;
        protected BaseBlock mParentBlock;
        protected Rectangle mRect;
        protected PortNode mTgtNode;
        protected Wire mWire;
        protected internal NodeConnectState mConnected;
        protected Point mConnectPoint;

        protected Color mBorderColor;
        protected Color mFillColor;

        public abstract WireData Data { get; }
        public abstract Color DataColor { get; }
        public abstract bool DataReady { get; }
        public abstract Type DataType { get; }

        public abstract object GetDataSettings(Type settings_type);
        public abstract void RefreshData();

        protected int miIndex;


        // Returns the Block that contains this node

        /// <summary>
        /// Gets the Parent block.
        /// </summary>
        /// <value>
        /// The <see cref="BaseBlock"/> the parent block.
        /// </value>
        public BaseBlock ParentBlock
        {
            get { return mParentBlock; }
        }

        // Returns the node that this node is connected to

        /// <summary>
        /// Gets the target node.
        /// </summary>
        /// <value>
        /// The target node.
        /// </value>
        public PortNode TargetNode
        {
            get { return mTgtNode; }
        }

        // Returns the Wire that connects the two nodes

        /// <summary>
        /// Gets the wire.
        /// </summary>
        /// <value>
        /// The wire.
        /// </value>
        public Wire Wire
        {
            get { return mWire; }
        }

        // Used to identify an object as a member of a group

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index
        {
            get { return miIndex; }
        }

        // Allows the calling object to reset the Index of an object
        // passed as a parameter

        /// <summary>
        /// Sets the index.
        /// </summary>
        /// <param name="Value">The value.</param>
        internal void SetIndex(int Value)
        {
            miIndex = Value;
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void SetParent(BlockPort value)
        {
            mParent = value;
        }

        /// <summary>
        /// Sets the parent block.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void SetParentBlock(BaseBlock value)
        {
            mParentBlock = value;
        }
        // Tells the calling object the point in relation to the control
        // that the connections to this node should take place

        /// <summary>
        /// Gets the connect point.
        /// </summary>
        /// <value>
        /// The connect point.
        /// </value>
        public Point ConnectPoint
        {
            get { return mConnectPoint; }
        }

        /// <summary>
        /// Sets the connect point.
        /// </summary>
        /// <param name="Pt">The pt.</param>
        internal void SetConnectPoint(Point Pt)
        {
            mConnectPoint = Pt;
        }

        // Tells the calling object if this node is connected to another node or not

        /// <summary>
        /// Gets a value indicating whether this node is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        public bool Connected
        {
            get { return mConnected != NodeConnectState.NoConnect; }
        }

        /// <summary>
        /// Gets the state of the connect.
        /// </summary>
        /// <value>
        /// The state of the connect.
        /// </value>
        public NodeConnectState ConnectState
        {
            // NoConnect, ConnectValid, ConnectInvalid, ConnectDataNotReady
            get { return mConnected; }
        }

        /// <summary>
        /// Connects the node.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="w">The w.</param>
        /// <remarks>Define connection state and connected node</remarks>
        public virtual bool ConnectNode(PortNode Node, Wire w)
        {
            // Both ends must be free; connecting to an already linked node is refused without
            // changing any state.
            if ((Node != null && mConnected == NodeConnectState.NoConnect) && !Node.Connected)
            {
                // The state is set before the handshake so that the target's SetTargetNode sees a
                // consistent partner; a refused handshake rolls it back.
                mConnected = NodeConnectState.ConnectValid;
                mTgtNode = Node;
                mWire = w;
                // Tell the Target node that it has been connected
                if (mTgtNode.SetTargetNode(this, w))
                {
                    // Call Event Handlers
                    OnConnect();
                    // Connect events fire on this side first, then on the target.
                    mTgtNode.OnConnect();
                    return true;
                }
                else
                {
                    mConnected = NodeConnectState.NoConnect;
                    mTgtNode = null;
                    mWire = null;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the target node.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="w">The w.</param>
        /// <remarks>Define connection state and connected node</remarks>
        protected internal bool SetTargetNode(PortNode Node, Wire w)
        {
            if ((Node != null && mConnected == NodeConnectState.NoConnect))
            {
                mConnected = NodeConnectState.ConnectValid;
                mTgtNode = Node;
                mWire = w;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Disconnects the node; optionally refreshing parent and target.
        /// </summary>
        /// <param name="RefreshData">if set to <c>true</c> [refresh data].</param>
        /// <remarks>Disconnect this node</remarks>
        public virtual void DisconnectNode(bool RefreshData)
        {
            if (mConnected != NodeConnectState.NoConnect)
            {
                // The target is kept in a local because the fields are cleared before the target
                // is notified.
                PortNode TargetNode = mTgtNode;

                // Disconnect the Wire object
                Wire.Disconnect();

                mConnected = NodeConnectState.NoConnect;
                mTgtNode = null;
                mWire = null;

                // Unlinks the other side without any events, so disconnect events fire exactly
                // once per node, just below.
                TargetNode.SetTargetNothing();

                // Diconnect event for nodes
                OnDisconnect();
                TargetNode.OnDisconnect();

                if (RefreshData)
                {
                    // Refreshes run after both sides are fully unlinked, so they see a
                    // disconnected state.
                    this.RefreshData();
                    TargetNode.RefreshData();
                }

                TargetNode = null;
            }

            return;
        }

        /// <summary>
        /// Disconnects the node.
        /// </summary>
        /// <remarks>Proc is only to be called from primary node</remarks>
        public virtual void DisconnectNode()
        {
            DisconnectNode(true);
        }

        /// <summary>
        /// Sets the target node nothing.
        /// </summary>
        /// <remarks>disconnect with no notification - this is only to be called by the node to disconnect</remarks>
        protected internal void SetTargetNothing()
        {
            // Calling this on a node that is already unlinked does nothing.
            if (mConnected != NodeConnectState.NoConnect)
            {
                mConnected = NodeConnectState.NoConnect;
                mTgtNode = null;
                mWire = null;
            }
        }

        // Functions called when node requires various notifications

        /// <summary>
        /// Notifies the data change.
        /// </summary>
        internal virtual void NotifyDataChange()
        {
            if (DataChange != null)
            {
                DataChange(miIndex);
            }
        }

        /// <summary>
        /// Notifies the settings change.
        /// </summary>
        internal virtual void NotifySettingsChange()
        {
            if (SettingsChange != null)
            {
                SettingsChange(miIndex);
            }
        }

        // Sort Function
        //
        //  Helper Function for the Sort method of the IEnumerable Object

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates
        /// whether the current instance precedes, follows, or occurs in the same position in the sort order as the object
        /// being compared.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>Value. Description.
        /// Less than zero. The current instance precedes <paramref>obj</paramref> in the sort order.
        /// Zero. This current instance occurs in the same position in the sort order as
        /// <paramref>obj</paramref>.
        /// Greater than zero. The current instance follows</returns>
        /// <remarks>in the sort order.</remarks>
        public int CompareTo(object obj)
        {
            var sv = (PortNode) obj;
            // Sorts nodes top to bottom by Y. The subtraction can overflow only for extreme
            // coordinates; a non-PortNode argument throws on the cast.
            return Location.Y - sv.Location.Y;
        }

        // Location of this Node Relative to its parent

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public Point Location
        {
            get { return mRect.Location; }
            // Setting Location changes only the drawing rectangle; the connect point stays until
            // SetConnectPoint is called.
            set { mRect.Location = value; }
        }

        // Refreshes the control on the Form
        /// <summary>
        /// Refreshes the specified gr obj.
        /// </summary>
        /// <param name="GrObj">The gr obj.</param>
        /// <remarks>Refreshes object on form.</remarks>
        public virtual void Refresh(Graphics GrObj)
        {
	        Color Light;

            if (mWire == null)
            {
                Light = mFillColor;
            }
            else
            {
                // While wired, the node is drawn in a lighter shade of the wire colour; otherwise
                // it uses the fill colour.
                Light = ControlPaint.Light(mWire.Color);
            }

            // The gradient rectangle is one pixel larger on every side, so the gradient's end
            // colours fall just outside the drawn area.
            var FillBrush =
                new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(mRect.X - 1, mRect.Y - 1, mRect.Width + 2,
                    mRect.Height + 2), ControlPaint.Dark(Light), ControlPaint.LightLight(Light),
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            var BorderBrush =
                new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(mRect.X - 1, mRect.Y - 1, mRect.Width + 2,
                    mRect.Height + 2), mBorderColor, ControlPaint.LightLight(mBorderColor),
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            var BorderPen = new Pen(BorderBrush);
            Graphics mGraphics = GrObj;

            if (_enabled)
            {
                mGraphics.FillRectangle(FillBrush, mRect);
                mGraphics.DrawRectangle(BorderPen, mRect);
            }
            else
            {
                // A disabled node gets only its border, with no fill.
                mGraphics.DrawRectangle(BorderPen, mRect);
            }

            // The brushes and pen are made again on every paint, so they are released here each
            // time.
            BorderPen.Dispose();
            BorderBrush.Dispose();
            FillBrush.Dispose();
        }
        // Size of this Node

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public Size Size
        {
            get { return mRect.Size; }
            set { mRect.Size = value; }
        }

        // Color of the NodeObject

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>
        /// The color of the border.
        /// </value>
        public Color BorderColor
        {
            get { return mBorderColor; }
            set { mBorderColor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PortNode"/> is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Gets or sets the color of the fill.
        /// </summary>
        /// <value>
        /// The color of the fill.
        /// </value>
        public Color FillColor
        {
            get { return mFillColor; }
            set { mFillColor = value; }
        }

        // Determines if the Point is contained in this control
        /// <summary>
        /// Determines whether the specified pt contains the point.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <returns><c>true</c> if the specified pt contains the point; otherwise, <c>false</c>.</returns>
        /// <remarks>Determines if the point is contained in object.</remarks>
        public bool Contains(Point pt)
        {
            return mRect.Contains(pt);
        }

        // Overrideable functions for Block Class specific operations
        // Event Handlers for the Connect and Disconnect operations
        /// <summary>
        /// Called when [connect].
        /// </summary>
        protected virtual void OnConnect()
        {
            if (Connect != null)
            {
                Connect(miIndex);
            }
        }

        /// <summary>
        /// Called when [disconnect].
        /// </summary>
        protected virtual void OnDisconnect()
        {
            if (Disconnect != null)
            {
                Disconnect(miIndex);
            }
        }

        #endregion

        #region Public Event Delegates

        // User Delegation indicator for connectors

        public delegate void ConnectEventHandler(int Index);

        // User Delegation indicator for data changes

        public delegate void DataChangeEventHandler(int Index);

        // User Delegation indicator for connectors

        public delegate void DisconnectEventHandler(int Index);

        // User Delegation indicator for settings changes

        public delegate void SettingsChangeEventHandler(int Index);

        #endregion

        #region IConfigLoad Members

        /// <summary>
        /// Loads the config.
        /// </summary>
        /// <param name="xmlConfig">The XML config.</param>
        /// <param name="xmlElem">The XML elem.</param>
        /// <returns>Boolean.</returns>
        public bool LoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            // Nothing is read; this always reports success.
            return true;
        }

        #endregion

        #region IConfigSave Members

        /// <summary>
        /// Saves the config.
        /// </summary>
        /// <param name="xmlConfig">The XML config.</param>
        /// <param name="xmlElem">The XML elem.</param>
        /// <returns>Boolean.</returns>
        public bool SaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            return true;
        }
        #endregion

        
        public PortNode Clone()
        {
            // A shallow copy shares the parent, target, wire and event handlers with the original,
            // so the copy appears connected without the target knowing about it.
            return (PortNode)this.MemberwiseClone();
        }
    }
}
