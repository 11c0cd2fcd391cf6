using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BaseBlockControls
{
    //
    //  Name:               OutputPort
    //  Type:               B Class
    //  Subclass Of:        BlockPort
    //  Purpose:            This class is used to create OutputPorts for blocks and also contains functions
    //                      to connect the OutputNodes within the collection to Input nodes on other blocks.
    //

    public class OutputPort : BlockPort
    {
                #region "Constructors and Destructors"

        #region "Windows Form Designer generated code"

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

                #region "Class Variables"

        // Local variables
        private System.ComponentModel.Container components;

        #endregion

        /// <summary>
        /// Class Constructor - used by designer code only.
        /// </summary>
        /// <param name="Container">The container.</param>
        protected internal OutputPort(System.ComponentModel.IContainer Container) : this()
        {
            // Runs after the parameterless constructor, so the port is complete before the
            // designer's container takes ownership.
            Container.Add(this);
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        protected internal OutputPort() : base()
        {
            //This call is required by the Component Designer.
            InitializeComponent();

            //Initialize necessary data structures
            InitializeNodes();
            // Layout needs the nodes that InitializeNodes created just before.
            AdjustNodes();
        }

        // Class Destructor


        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not from the finalizer.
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

                #region "Properties and Methods"

        // Functions to manipulate objects in the class

        // Returns the key object in this class, the OutputNode in the mNode() property.

        /// <summary>
        /// Nodes the specified index.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <returns>OutputPortNode.</returns>
        public OutputPortNode Node(int Index)
        {
            if (!(mNode == null))
            {
                // The cast assumes the nodes came from this class's GetNewNode; a bad index
                // throws.
                return (OutputPortNode) mNode[Index];
            }
            else
            {
                return null;
            }
        }

        // Functions to notify the Outputnodes when data and/or settings data change
        // Calls the appropriate Notify routines in the Output Nodes

        /// <summary>
        /// Notifies the data change.
        /// </summary>
        internal void NotifyDataChange()
        {
            if (miNodeCount > 0 && !(mNode == null))
            {
                for (int i = 0; i <= miNodeCount - 1; i++)
                {
                    // Each node passes the change on to its own connected input, so one call here
                    // updates every downstream link.
                    mNode[i].NotifyDataChange();
                }
            }
        }

        /// <summary>
        /// Notifies the settings change.
        /// </summary>
        internal void NotifySettingsChange()
        {
            if (miNodeCount > 0 && !(mNode == null))
            {
                for (int i = 0; i <= miNodeCount - 1; i++)
                {
                    mNode[i].NotifySettingsChange();
                }
            }
        }

        /// <summary>
        /// Notifies the settings change.
        /// </summary>
        /// <param name="index">The index.</param>
        internal void NotifySettingsChange(int index)
        {
            // A negative index passes this check and then throws when mNode is indexed.
            if (miNodeCount > index && !(mNode == null))
            {
                mNode[index].NotifySettingsChange();
            }
        }

        /// <summary>
        /// Adjusts the nodes.
        /// </summary>
        protected override void AdjustNodes()
        {
            if (miNodeCount > 0 && !(mNode == null))
            {
                for (int i = 0; i <= miNodeCount - 1; i++)
                {
                    // Output nodes sit flush with the right edge of the port, so they depend on
                    // Width being set before layout.
                    mNode[i].Location = new System.Drawing.Point(Width - userSettingsContainer.nodeWidthm,
                        (i + 1)*(userSettingsContainer.nodeHeightm + miSpacing) - userSettingsContainer.nodeHeightm);
                    mNode[i].Size = new System.Drawing.Size(userSettingsContainer.nodeWidthm,
                        userSettingsContainer.nodeHeightm);
                    // Adding nodeWidthm places the connect point on the node's outer right edge,
                    // half the node height down, in the parent's coordinates.
                    mNode[i].SetConnectPoint(new System.Drawing.Point(Location.X + mNode[i].Location.X + userSettingsContainer.nodeWidthm,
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
            return new OutputPortNode(this, Index);
        }

        /// <summary>
        /// Called when [node add].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnNodeAdd(NodeEventArgs e)
        {
            base.OnNodeAdd(e);
            // Mirrors AdjustNodes but uses the miNode fields; the two agree only while these match
            // the user settings.
            e.Node.Location = new System.Drawing.Point(Width - miNodeWidth, (e.Index + 1)*(miNodeHeight + miSpacing) - miNodeHeight);
            e.Node.Size = new System.Drawing.Size(miNodeWidth, miNodeHeight);
            // Same right-edge connect point as AdjustNodes, built from miNodeWidth and
            // miNodeHeight.
            e.Node.SetConnectPoint(new System.Drawing.Point(Location.X + e.Node.Location.X + miNodeWidth, Convert.ToInt32(Location.Y + e.Node.Location.Y + miNodeHeight/2)));
        }

        /// <summary>
        /// Called when [node remove].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnNodeRemove(NodeEventArgs e)
        {
            // Re-lays all nodes so the remaining indices close the gap.
            AdjustNodes();
        }

        #endregion
    }

    //
    //  Name:               NodeObject
    //  Type:               B Class
    //  Subclass Of:        None
    //  Purpose:            This class defines Connection nodes. These are points that accept User Connect
    //                      requests and either store or display state info to the user.
    //  Functionality:      This class has an interface to allow two nodes to link and share
    //                      Data. Sharing is accomplished by Pointer Delegation. The class
    //                      User must connect the Read/Write functions with thier own function pointers
    //

    public sealed class OutputPortNode : PortNode
    {
        #region Private Variables

        // Delegation variables

                #region "Local Variables"

        internal delegate WireData GetOutputData(int Index);
        /// <summary>
        /// Each delegate receives the node index, so one block method can serve every output node
        /// of the block.
        /// </summary>
        internal delegate System.Drawing.Color GetOutputDataColor(int Index);
        internal delegate bool GetOutputDataReady(int Index);
        internal delegate object GetOutputDataSettings(int Index, System.Type settings_type);
        internal delegate System.Type GetOutputDataType(int Index);

        /// <summary>
        /// Contains a reference to the Delegated Function that will retrieve data from this node.
        /// </summary>
        private GetOutputData mGetData = null;

        /// <summary>
        /// Contains a reference to the Delegated Function that will retrieve data color from this node.
        /// </summary>
        private GetOutputDataColor mGetDataColor = null;

        /// <summary>
        /// Contains a reference to the Delegated Function that will tell whether data of this node is ready.
        /// </summary>
        private GetOutputDataReady mGetDataReady = null;

        /// <summary>
        /// Contains a reference to the Delegated Function that will retrieve settings data from this node.
        /// </summary>
        private GetOutputDataSettings mGetDataSettings = null;

        /// <summary>
        /// Contains a reference to the Delegated Function that will retrieve the data type from this node.
        /// </summary>
        private GetOutputDataType mGetDataType = null;

        #endregion

        #endregion

        #region Constructors and Destructors

        // Class Constructor
        //
        // Parent            - OutputPort that owns this NodeObject
        // Index             - Index Location of node within Node Array

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="Parent">The parent.</param>
        /// <param name="Index">The index.</param>
        internal OutputPortNode(OutputPort Parent, int Index) : base(Parent, Index)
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
        internal OutputPortNode(OutputPort Parent, System.Drawing.Point Location, System.Drawing.Size Sz, int Index)
            : base(Parent, Location, Sz, Index)
        {
        }

        // NodeObject Destructor

        #endregion

        #region Properties and Methods

        // Sets callback pointers to objects that will perform the necessary operations
        // of the node when required

        /// <summary>
        /// Sets the output delegates.
        /// </summary>
        /// <param name="GetData">The get data.</param>
        /// <param name="GetDataColor">Color of the get data.</param>
        /// <param name="GetDataReady">The get data ready.</param>
        /// <param name="GetDataSettings">The get data settings.</param>
        /// <param name="GetDataType">Type of the get data.</param>
        internal void SetOutputDelegates(GetOutputData GetData, GetOutputDataColor GetDataColor, GetOutputDataReady GetDataReady, GetOutputDataSettings GetDataSettings, GetOutputDataType GetDataType)
        {
            // All five delegates are required before any data property is read; none of the
            // getters checks for null.
            mGetData = GetData;
            mGetDataColor = GetDataColor;
            mGetDataReady = GetDataReady;
            mGetDataSettings = GetDataSettings;
            mGetDataType = GetDataType;
        }

        /// <summary>
        /// Notifies the data change.
        /// </summary>
        internal override void NotifyDataChange()
        {
            // Compares against 0, which is NoConnect. Connected nodes recolour both the wire and
            // the node from the current data, then pass the change on to the input node, which
            // validates the link again.
            if (mConnected != 0)
            {
                mWire.Color = mGetDataColor(miIndex);
                FillColor = mGetDataColor(miIndex);
                base.NotifyDataChange();
                mTgtNode.NotifyDataChange();
            }
            else
            {
                // Unconnected outputs go back to the default light grey fill, the same value the
                // constructor sets.
                FillColor = System.Drawing.Color.LightGray;
                base.NotifyDataChange();
            }
        }

        /// <summary>
        /// Notifies the settings change.
        /// </summary>
        internal override void NotifySettingsChange()
        {
            base.NotifySettingsChange();

            if (mConnected != 0)
            {
                // Settings changes reach the input only while a link exists.
                mTgtNode.NotifySettingsChange();
            }
        }

        // Returns the Block that contains this node

        /// <summary>
        /// Gets the Parent block.
        /// </summary>
        /// <value>
        /// The Parent block.
        /// </value>
        public IBlockOutput Parent
        {
            // The cast fails if the parent block does not implement IBlockOutput.
            get { return (IBlockOutput) ParentBlock; }
        }

        // Returns the InputNode that this OutputNode is connected to

        /// <summary>
        /// Gets the target node.
        /// </summary>
        /// <value>
        /// The target node.
        /// </value>
        public new InputPortNode TargetNode
        {
            get { return (InputPortNode) mTgtNode; }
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
            get { return mGetData(miIndex); }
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
            get { return mGetDataColor(miIndex); }
        }

        // Returns true if the Connected Object has data

        /// <summary>
        /// Gets a value indicating whether the data is ready.
        /// </summary>
        /// <value>
        /// <c>true</c> if data ready; otherwise, <c>false</c>.
        /// </value>
        public override bool DataReady
        {
            // Throws if the readiness delegate was never set.
            get { return mGetDataReady.Invoke(this.miIndex); }
        }

        // Returns the type of the data that this node contains

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public override System.Type DataType
        {
            get { return mGetDataType(miIndex); }
        }

        /// <summary>
        /// Gets the data settings.
        /// </summary>
        /// <param name="settings_type">Type of the settings.</param>
        public override object GetDataSettings(System.Type settings_type)
        {
            return mGetDataSettings(miIndex, settings_type);
        }

        /// <summary>
        /// Connects the node.
        /// </summary>
        /// <param name="Node">The node.</param>
        /// <param name="w">The w.</param>
        public override bool ConnectNode(PortNode Node, Wire w)
        {
            bool ConnectNode = false;

            if (Node is InputPortNode)
            {
                InputPortNode OtherNode = (InputPortNode) Node;

                // Give this Wire the Color of the new node
                w.Color = mGetDataColor(Index);

                // The base class sets mTgtNode only on success; otherwise it stays null.
                ConnectNode = base.ConnectNode(OtherNode, w);
                if (ConnectNode)
                {
                    // The input node is always passed first to Wire.Connect, whichever side
                    // started the connection, so the wire's argument order stays fixed.
                    w.Connect((InputPortNode) mTgtNode, this);
                }

                // The input node is notified only when the link succeeded, since that path needs
                // the input to hold a target and a wire.
                if (ConnectNode)
                {
                    OtherNode.NotifyDataChange(false);
                    OtherNode.NotifySettingsChange();
                }

                OtherNode = null;
            }

            return ConnectNode;
        }

        /// <summary>
        /// Refreshes the data.
        /// </summary>
        public override void RefreshData()
        {
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="OutputPortNode"/> is reclaimed by garbage collection.
        /// </summary>
        ~OutputPortNode()
        {
            // Release pointer references only
            mGetData = null;
            // mGetDataReady and mGetDataSettings are not cleared here.
            mGetDataColor = null;
            mGetDataType = null;
        }

        #endregion
    }
}
