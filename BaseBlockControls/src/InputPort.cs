using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BaseBlockControls
{
    //
    //  Name:               InputPort
    //  Type:               B Class
    //  Subclass Of:        BlockPort
    //  Purpose:            This class defines an Input Port Object used by all Blocks that have one.
    //  Functionality:      Currently inherits all functionality from BlockPort.
    //

    public class InputPort : BlockPort
    {
                #region "Class Variables"

        // Local variables
        private System.ComponentModel.Container components;

        #endregion

                #region "Constructors and Destructors"

        /// <summary>
        /// Class Constructor - used by designer code only.
        /// </summary>
        /// <param name="Container">The component container.</param>
        protected internal InputPort(System.ComponentModel.IContainer Container) : this()
        {
            // Runs after the parameterless constructor, so the port is fully built before the
            // container owns it and disposes it with the rest.
            Container.Add(this);
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        protected internal InputPort() : base()
        {
            //This call is required by the Component Designer.
            InitializeComponent();

            //Initialize necessary data structures
            InitializeNodes();
            // Nodes are placed only after InitializeNodes has created them; reversing the order
            // would leave nothing to lay out.
            AdjustNodes();
        }

        // Class Destructor

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, never from the finalizer,
            // where they may already be collected.
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

                #region "Windows Form Designer generated code"

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

                #region "Properties and Methods"

        // Returns an Individual Node Object
        // Called by all ports when they want to access a single Node e.g. when connecting
        // This function maps the Nth object within the correct Nodelist for this object
        // Example:
        //   Assume that an object has two In nodes and one OutObject
        //   The NodeList is: [In Node 0, In Node 1, Out Node 0]
        //   If the In Object calls Node(0) it should return Node 0 in the list
        //   and if the Out Object calls Node(0) it should return Node 2 in the list
        //   It accomplishes this by tracking the number of Items in the Mapping Collection



        /// <summary>
        /// Gets the <see cref="InputPortNode"/> specified.
        /// </summary>
        /// <param name="Index">Index of node to get.</param>
        /// <remarks>This function maps the Nth object within the correct node list for this object - e.g.,
        /// Assume that an object has two In nodes and one OutObject; the nodelist is: [In Node 0, In Node 1, Out Node 0].
        /// If the In Object is assumed to call Node (0) it should return Node 0 in the list,
        /// and if the Out object calls Node (0) it should return Node 2 in the list.
        /// It accomplishes this by tracking the number of items in the mapping collection.</remarks>
        public InputPortNode Node(int Index)
        {
            if (!(mNode == null))
            {
                // The cast assumes every entry in mNode was made by GetNewNode of this class; an
                // index outside the list throws rather than returning null.
                return (InputPortNode)mNode[Index];
            }
            else
            {
                // Null means the node list does not exist yet, which differs from an index that is
                // out of range.
                return null;
            }
        }

        /// <summary>
        /// Gets the <see cref="OutputPortNode"/> specified.
        /// </summary>
        /// <param name="Index">Index of node to get.</param>
        /// <remarks>This function maps the Nth object within the correct node list for this object - e.g.,
        /// Assume that an object has two In nodes and one OutObject; the nodelist is: [In Node 0, In Node 1, Out Node 0].
        /// If the In Object is assumed to call Node (0) it should return Node 0 in the list,
        /// and if the Out object calls Node (0) it should return Node 2 in the list.
        /// It accomplishes this by tracking the number of items in the mapping collection.</remarks>
        /// <seealso cref="Node"/>
        public InputPortNode get_Node(int Index)
        {
            return Node(Index);
        }

        // Returns a True if all data is available to read
        /// <summary>
        /// Determines whether all data is available to read.
        /// </summary>
        /// <returns><c>true</c> if all data is available; otherwise, <c>false</c>.</returns>
        public bool DataReady()
        {
            // A port with no nodes counts as not ready, so a block without inputs never reports
            // data available through this check.
            if (miNodeCount > 0 && !(mNode == null))
            {
                for (int i = 0; i <= miNodeCount - 1; i++)
                {
                    // One node without ready data makes the whole port not ready; the scan stops
                    // at the first such node.
                    if (!mNode[i].DataReady)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Adjusts the nodes.
        /// </summary>
        protected override void AdjustNodes()
        {
            if (miNodeCount > 0 && !(mNode == null))
            {
                for (var i = 0; i <= miNodeCount - 1; i++)
                {
                    // Nodes stack down the left edge with miSpacing between them. For example,
                    // with height 10 and spacing 4, node 0 sits at y 4 and node 1 at y 18.
                    mNode[i].Location = new System.Drawing.Point(0,
                        (i + 1)*(userSettingsContainer.nodeHeightm + miSpacing) - userSettingsContainer.nodeHeightm);
                    mNode[i].Size = new System.Drawing.Size(userSettingsContainer.nodeWidthm,
                        userSettingsContainer.nodeHeightm);
                    // The connect point is in the parent's coordinates: the port's own location
                    // plus the node's offset, at the left edge and half the node height down.
                    mNode[i].SetConnectPoint(new System.Drawing.Point(Location.X + mNode[i].Location.X,
                        Convert.ToInt32(Location.Y + mNode[i].Location.Y + userSettingsContainer.nodeHeightm/2)));
                }
            }
        }

        /// <summary>
        /// Gets a new node.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <returns>PortNode.</returns>
        protected override PortNode GetNewNode(int Index)
        {
            return new InputPortNode(this, Index);
        }

        /// <summary>
        /// Called when [node added].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnNodeAdd(NodeEventArgs e)
        {
            base.OnNodeAdd(e);

            // Same layout rule as AdjustNodes, but it uses the miNode fields rather than the user
            // settings, so the two agree only while those values match.
            e.Node.Location = new System.Drawing.Point(0, (e.Index + 1)*(miNodeHeight + miSpacing) - miNodeHeight);
            e.Node.Size = new System.Drawing.Size(miNodeWidth, miNodeHeight);
            e.Node.SetConnectPoint(new System.Drawing.Point(Location.X + e.Node.Location.X,
                Convert.ToInt32(Location.Y + e.Node.Location.Y + miNodeHeight/2)));
        }

        /// <summary>
        /// Called when [node remove].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnNodeRemove(NodeEventArgs e)
        {
            // Removing a node shifts the indices of the nodes after it, so every remaining node is
            // placed again to close the gap.
            AdjustNodes();
        }

        #endregion
    }

    public sealed class InputPortNode : PortNode
    {
        #region Private Variables

                #region "Local Variables"

        /// <summary>
        /// Declared but never assigned by any code shown here; mCheckAndProcess stays null.
        /// </summary>
        internal delegate void CheckAndProcess();

        // Used as a delegate to verify the data type accepted by an Input Node
        internal delegate bool CheckInputDataType(int Index, System.Type DataType);

        /// <summary>
        /// Contains a reference to the Delegated Function that will determine the type of
        /// data accepted by this input node.
        /// </summary>
        private CheckInputDataType mCheckDataType = null;

        #endregion

        private CheckAndProcess mCheckAndProcess = null;

        #endregion

        #region Constructors and Destructors

        // THE CONSTRUCTOR AND DESTRUCTOR OF THIS CLASS DO NOTHING UNIQUE - BASE CLASS HANDLES EVERYTHING

        // Class Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="Parent">The parent.</param>
        /// <param name="Index">The index.</param>
        internal InputPortNode(InputPort Parent, int Index) : base(Parent, Index)
        {
        }

        // Inputnode Constructor

        /// <summary>
        /// Inputnode Constructor
        /// </summary>
        /// <param name="Parent">The parent.</param>
        /// <param name="Location">The location.</param>
        /// <param name="Sz">The size.</param>
        /// <param name="Index">The index.</param>
        internal InputPortNode(InputPort Parent, System.Drawing.Point Location, System.Drawing.Size Sz, int Index)
            : base(Parent, Location, Sz, Index)
        {
        }

        // Class Destructor THIS DESTRUCTOR ONLY RELEASES POINTER REFERENCES

        #endregion

        #region Properties and Methods

        // Sets callback pointers to objects that will perform the necessary operations     
        // of the node when required.

        /// <summary>
        /// Sets the check delegate.
        /// </summary>
        /// <param name="CheckDataType">Type of the check data.</param>
        internal void SetCheckDelegate(CheckInputDataType CheckDataType)
        {
            mCheckDataType = CheckDataType;

            return;
        }

        // Returns the Block that contains this node

        /// <summary>
        /// Gets the Parent block.
        /// </summary>
        /// <value>
        /// The parent block.
        /// </value>
        public IBlockInput Parent
        {
            // The cast fails if the parent block does not implement IBlockInput.
            get { return (IBlockInput) ParentBlock; }
        }

        // Returns the Target OutputNode that this Input node is connected to

        /// <summary>
        /// Gets the target node.
        /// </summary>
        /// <value>
        /// The target node.
        /// </value>
        public new OutputPortNode TargetNode
        {
            get { return (OutputPortNode) mTgtNode; }
        }

        // Returns the Data Object

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override WireData Data
        {
            get
            {
                if (mConnected != NodeConnectState.NoConnect)
                {
                    // Input nodes hold no data of their own; every value is read through the
                    // connected output node.
                    return mTgtNode.Data;
                }
                else
                {
                    return null;
                }
            }
        }

        // Returns the Color of this node

        /// <summary>
        /// Gets the color of the data.
        /// </summary>
        /// <value>
        /// The color of the data.
        /// </value>
        public override System.Drawing.Color DataColor
        {
            get
            {
                // When unconnected, the colour is a new WireData's default wire colour, so an
                // unconnected input looks like a plain wire.
                return mConnected != NodeConnectState.NoConnect ? mTgtNode.DataColor : new WireData().WireColor;
            }
        }

        // Returns true if the Connected Object has data

        /// <summary>
        /// Gets a value indicating whether the data is ready.
        /// </summary>
        /// <value>
        /// <c>true</c> if the data is ready; otherwise, <c>false</c>.
        /// </value>
        public override bool DataReady
        {
            // The connection check comes first and short-circuits, so mTgtNode is never read while
            // it is null.
            get { return (mConnected != NodeConnectState.NoConnect) && mTgtNode.DataReady; }
        }

        // Returns the type of the data that this node contains
        // (DataType of this Node will be the TargetNodes DataType)

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public override System.Type DataType
        {
            // With no connection, the data type reports as the WireData base type.
            get { return mConnected != NodeConnectState.NoConnect ? mTgtNode.DataType : typeof (WireData); }
        }

        /// <summary>
        /// Gets the data settings.
        /// </summary>
        /// <param name="settings_type">Type of the settings.</param>
        public override object GetDataSettings(System.Type settings_type)
        {
            if (mConnected != NodeConnectState.NoConnect)
            {
                // Settings come from the connected output node, so the type requested must be one
                // that node supplies.
                return mTgtNode.GetDataSettings(settings_type);
            }
            return null;
        }

        // Calls the Stored Check function to determine if the DataType is accepted

        /// <summary>
        /// Checks the data type.
        /// </summary>
        /// <param name="DataType">Type of the data.</param>
        public bool CheckDataType(System.Type DataType)
        {
            // SetCheckDelegate must have been called first; otherwise this call throws on a null
            // delegate.
            return mCheckDataType(miIndex, DataType);
        }

        // Called when this input node is about to be connected to an output node

        /// <summary>
        /// Connects the node.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="w">The w.</param>
        public override bool ConnectNode(PortNode Node, Wire w)
        {
            bool ConnectNode = false;

            if (Node is OutputPortNode)
            {
                OutputPortNode OtherNode = (OutputPortNode) Node;

                // Give this Wire the Color of the new node
                w.Color = OtherNode.DataColor;

                // The wire takes the output's colour before the link attempt, so it is recoloured
                // even when the connection is refused.
                ConnectNode = base.ConnectNode(OtherNode, w);

                if (ConnectNode)
                {
                    // The wire learns its ends only after both nodes have accepted the link.
                    w.Connect(this, OtherNode);
                }

                // The state is marked unknown instead of validated here, only when the link
                // succeeded, since SetConnectState needs mWire and mTgtNode to be set.
                if (ConnectNode)
                {
                    NotifyDataChange(false);
                    NotifySettingsChange();
                }

                OtherNode = null;
            }

            return ConnectNode;
        }

        // Handlers for the Notify methods of a node. The Node can "raise" these events
        // and the proper handlers are called.

        /// <summary>
        /// Notifies the data change.
        /// </summary>
        /// <param name="SetConnectState">if set to <c>true</c> [set connect state].</param>
        internal void NotifyDataChange(bool SetConnectState)
        {
            if (SetConnectState)
            {
                // Full check: first the type, then readiness.
                UpdateConnectState();
            }
            else
            {
                // Skips validation and marks the link unknown until a later notification checks it
                // again.
                this.SetConnectState(NodeConnectState.ConnectUnknown);
            }

            base.NotifyDataChange();
        }

        /// <summary>
        /// Notifies the data change.
        /// </summary>
        internal override void NotifyDataChange()
        {
            // Notifications from the block itself always re-check the type and readiness of the
            // link.
            NotifyDataChange(true); // Default for onboard notifications
        }

        /// <summary>
        /// Refreshes the data.
        /// </summary>
        public override void RefreshData()
        {
            // Raises the DataChange event only and leaves the connect state as it is, so this
            // works on a disconnected node.
            base.NotifyDataChange();
        }

        /// <summary>
        /// Updates the state of the connect.
        /// </summary>
        public void UpdateConnectState()
        {
            // The order of checks matters: a type mismatch is reported as invalid even when data
            // is also not ready. Requires a connection and a check delegate.
            if (!mCheckDataType(miIndex, mTgtNode.DataType))
            {
                SetConnectState(NodeConnectState.ConnectInvalid);
                return;
            }

            if (!mTgtNode.DataReady)
            {
                SetConnectState(NodeConnectState.ConnectDataNotReady);
                return;
            }

            SetConnectState(NodeConnectState.ConnectValid);
        }

        /// <summary>
        /// Sets the state of the connect.
        /// </summary>
        /// <param name="State">The state.</param>
        public void SetConnectState(NodeConnectState State)
        {
            mConnected = State;
            // The state is copied to the output node and to the wire so both ends and the drawing
            // agree; all three must be non-null.
            mTgtNode.mConnected = State;
            mWire.ConnectState = State;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="InputPortNode"/> is reclaimed by garbage collection.
        /// </summary>
        ~InputPortNode()
        {
            // Release pointer references only
            mCheckDataType = null;
        }

        #endregion
    }
}
