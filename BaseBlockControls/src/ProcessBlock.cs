/*
 * ProcessBlock is a signal block with one input port and one output port, each set to exactly one
 * node. By default its output answers from input node 0, passing on that node's data, color,
 * readiness and type. Subclasses are expected to override CheckSetup, CheckInputData and
 * ProcessData. Events from both ports go through private Port_* handlers to virtual On* methods,
 * which re-raise them to subscribers of the explicit IBlockInput and IBlockOutput events. When
 * AutoRefresh is on, new input data and the first output connection run the setup check, the data
 * check and then processing, and push the result to the output. Port configuration is saved and
 * loaded under a PortSettings XML element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using CustomForms;
using RALDAREN.Signal;
using DataTypes;
using System.Xml;
using System.Reflection;

namespace BaseBlockControls
{
    /// <summary>
    /// Summary description for ProcessBlock.
    /// </summary>
    public class ProcessBlock : SignalBlock, IBlockInput, IBlockOutput
    {
        /// <summary>
        /// Gates the manual layout in OnResize. It stays false until the constructor has run
        /// InitializeComponent, so resize events raised during construction skip the layout and
        /// only invalidate.
        /// </summary>
        private bool mbResize;
        /// <summary>
        /// Cached delegate for _NotifyDataChange, so OnDataRefresh can pass it to Control.Invoke
        /// and run the output push on the control's UI thread.
        /// </summary>
        private MethodInvoker _CallNotifyDataChange;
        /// <summary>
        /// Only disposed when non-null. Nothing in this class assigns it, so Dispose normally skips
        /// it.
        /// </summary>
        private System.ComponentModel.Container components;
        protected OutputPort pnlOutput;
        protected InputPort pnlInput;
        /// <summary>
        /// Backing delegates for the explicit IBlockInput events. The On* methods raise these only
        /// when the sender is pnlInput.
        /// </summary>
        private Input_NodeConnectEventHandler Input_NodeConnectEvent;
        private Input_NodeDataChangeEventHandler Input_NodeDataChangeEvent;
        private Input_NodeDisconnectEventHandler Input_NodeDisconnectEvent;
        private Input_NodeMouseDownEventHandler Input_NodeMouseDownEvent;
        private Input_NodeMouseMoveEventHandler Input_NodeMouseMoveEvent;
        private Input_NodeMouseUpEventHandler Input_NodeMouseUpEvent;
        /// <summary>
        /// Backing delegates for the explicit IBlockOutput events. The On* methods raise these only
        /// when the sender is pnlOutput.
        /// </summary>
        private Output_NodeConnectEventHandler Output_NodeConnectEvent;
        private Output_NodeDataChangeEventHandler Output_NodeDataChangeEvent;
        private Output_NodeDisconnectEventHandler Output_NodeDisconnectEvent;
        private Output_NodeMouseDownEventHandler Output_NodeMouseDownEvent;
        private Output_NodeMouseMoveEventHandler Output_NodeMouseMoveEvent;
        private Output_NodeMouseUpEventHandler Output_NodeMouseUpEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessBlock"/> class.
        /// </summary>
        protected internal ProcessBlock() : base()
        {
            // Created before InitializeComponent so the delegate already exists by the time any
            // data refresh can reach OnDataRefresh.
            this._CallNotifyDataChange = new MethodInvoker(this._NotifyDataChange);
            this.InitializeComponent();
            // From here on OnResize lays out the panels; the ports now exist, so the bounds it
            // sets refer to real controls.
            this.mbResize = true;
            int i = 0;
            // Walks every child of the outline panel and attaches the base class's panel handlers
            // to those that are BlockPanel instances. Ports and other panel types that do not
            // derive from it are skipped.
            while (i <= this.pnlOutline.Controls.Count - 1)
            {
                if (this.pnlOutline.Controls[i] is BlockPanel)
                    this.AddPanelHandlers((BlockPanel)this.pnlOutline.Controls[i]);

                i++;
            }
            // Nodes present after InitializeComponent get the input type check here. Nodes added
            // later get the same wiring in OnNodeAdd, so every input node consults
            // CheckInputDataType.
            for (i = 0; i <= this.pnlInput.NodeCount - 1; i++)
                this.pnlInput.Node(i).SetCheckDelegate(new InputPortNode.CheckInputDataType(this.CheckInputDataType));

            // Each output node gets five callbacks. When something queries an output node, the
            // answer comes from this block's GetOutput* methods and not from state stored on the
            // node.
            for (i = 0; i <= this.pnlOutput.NodeCount - 1; i++)
                this.pnlOutput.Node(i).SetOutputDelegates(new OutputPortNode.GetOutputData(this.GetOutputData), new OutputPortNode.GetOutputDataColor(this.GetOutputDataColor), new OutputPortNode.GetOutputDataReady(this.GetOutputDataReady), new OutputPortNode.GetOutputDataSettings(this.GetOutputDataSettings), new OutputPortNode.GetOutputDataType(this.GetOutputDataType));

            // Repaints once after the handlers and delegates are attached.
            this.Refresh();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ProcessBlock"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only for an explicit dispose, then always lets the
            // base class release its own resources.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Component Designer
        // It can be modified using the Component Designer.
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            pnlOutput = new OutputPort();
            pnlOutput.NodeAdd += new BlockPort.NodeAddEventHandler(this.Port_NodeAdd);
            pnlOutput.NodeConnect += new BlockPort.NodeConnectEventHandler(this.Port_NodeConnect);
            pnlOutput.NodeDataChange += new BlockPort.NodeDataChangeEventHandler(this.Port_NodeDataChange);
            pnlOutput.NodeDisconnect += new BlockPort.NodeDisconnectEventHandler(this.Port_NodeDisconnect);
            pnlOutput.NodeMouseDown += new BlockPort.NodeMouseDownEventHandler(this.Port_NodeMouseDown);
            pnlOutput.NodeMouseMove += new BlockPort.NodeMouseMoveEventHandler(this.Port_NodeMouseMove);
            pnlOutput.NodeMouseUp += new BlockPort.NodeMouseUpEventHandler(this.Port_NodeMouseUp);
            pnlInput = new InputPort();
            pnlInput.NodeAdd += new BlockPort.NodeAddEventHandler(this.Port_NodeAdd);
            pnlInput.NodeConnect += new BlockPort.NodeConnectEventHandler(this.Port_NodeConnect);
            pnlInput.NodeDataChange += new BlockPort.NodeDataChangeEventHandler(this.Port_NodeDataChange);
            pnlInput.NodeDisconnect += new BlockPort.NodeDisconnectEventHandler(this.Port_NodeDisconnect);
            pnlInput.NodeMouseDown += new BlockPort.NodeMouseDownEventHandler(this.Port_NodeMouseDown);
            pnlInput.NodeMouseMove += new BlockPort.NodeMouseMoveEventHandler(this.Port_NodeMouseMove);
            pnlInput.NodeMouseUp += new BlockPort.NodeMouseUpEventHandler(this.Port_NodeMouseUp);
            pnlInput.NodeSettingsChange += new BlockPort.NodeSettingsChangeEventHandler(this.pnlInput_NodeSettingsChange);
            this.pnlOutline.SuspendLayout();
            // 
            // pnlClient
            // 
            pnlClient.Name = "pnlClient";
            // 
            // pnlHeader
            // 
            pnlHeader.Caption = "Process";
            pnlHeader.Name = "pnlHeader";
            // 
            // pnlResizer
            // 
            this.pnlResizer.ForeColor = System.Drawing.Color.DarkGray;
            pnlResizer.Name = "pnlResizer";
            // 
            // pnlOutline
            // 
            this.pnlOutline.Controls.Add(this.pnlInput);
            this.pnlOutline.Controls.Add(this.pnlOutput);
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Controls.SetChildIndex(pnlClient, 0);
            this.pnlOutline.Controls.SetChildIndex(pnlResizer, 0);
            this.pnlOutline.Controls.SetChildIndex(pnlOutput, 0);
            this.pnlOutline.Controls.SetChildIndex(pnlInput, 0);
            this.pnlOutline.Controls.SetChildIndex(pnlHeader, 0);
            // 
            // pnlOutput
            // 
            pnlOutput.Anchor = AnchorStyles.None;
            this.pnlOutput.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlOutput.ForeColor = System.Drawing.Color.Gray;
            this.pnlOutput.Location = new System.Drawing.Point(80, 16);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.NodeCount = 1;
            this.pnlOutput.NodeMaxCount = 1;
            this.pnlOutput.NodeMinCount = 1;
            this.pnlOutput.NodeSize = new System.Drawing.Size(userSettingsContainer.nodeWidthm, userSettingsContainer.nodeHeightm);
            this.pnlOutput.NodeSpacing = 6;
            this.pnlOutput.Size = new System.Drawing.Size(20, 80);
            this.pnlOutput.TabIndex = 15;
            // 
            // pnlInput
            // 
            pnlInput.Anchor = AnchorStyles.None;
            this.pnlInput.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlInput.ForeColor = System.Drawing.Color.Gray;
            this.pnlInput.Location = new System.Drawing.Point(0, 16);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.NodeCount = 1;
            this.pnlInput.NodeMaxCount = 1;
            this.pnlInput.NodeMinCount = 1;
            this.pnlInput.NodeSize = new System.Drawing.Size(userSettingsContainer.nodeWidthm, userSettingsContainer.nodeHeightm);
            this.pnlInput.NodeSpacing = 6;
            this.pnlInput.Size = new System.Drawing.Size(20, 80);
            this.pnlInput.TabIndex = 16;
            // 
            // ProcessBlock
            // 
            this.Name = "ProcessBlock";
            this.pnlOutline.ResumeLayout(false);
        }

        /// <summary>
        /// Resizes the nodes of both ports to the node size from the user settings, the same size
        /// InitializeComponent used initially. Input and output nodes therefore stay equal in size.
        /// </summary>
        protected override void implementUserProp()
        {
            pnlInput.resizeNodes(new Size(userSettingsContainer.nodeWidthm, userSettingsContainer.nodeHeightm));
            pnlOutput.resizeNodes(new Size(userSettingsContainer.nodeWidthm, userSettingsContainer.nodeHeightm));
        }

        /// <summary>
        /// Fires when block is resized.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Example with Width 100 and Height 96 and the resizer visible. The header goes to
            // (-1,-1) at 100x17. The input port goes to (-1,15) at 17x80, the output port to
            // (82,15). The client area goes to (15,15) at 68x72. The resizer goes to (15,86) at
            // 68x9. The -1 offsets make neighbouring borders overlap by one pixel.
            if (this.mbResize)
            {
                this.pnlResizer.Visible = this.pnlResizer.AllowResize;
                this.pnlOutline.SetBounds(0, 0, this.Width, this.Height);
                this.pnlHeader.SetBounds(-1, -1, this.pnlOutline.Width, 17);
                // Math.Max keeps the port height at zero or above when the block is shorter than
                // the 16-pixel header band.
                this.pnlInput.SetBounds(-1, 15, 17, Math.Max(this.pnlOutline.Height - 16, 0));
                this.pnlOutput.SetBounds((this.Width - 18), 15, 17, Math.Max(this.pnlOutline.Height - 16, 0));
                // The client area loses 24 pixels of height when the resizer is shown and 16 when
                // it is hidden. The resizer strip takes the difference below the client.
                this.pnlClient.SetBounds((this.pnlInput.Left + this.pnlInput.Width) - 1, (this.pnlHeader.Top + this.pnlHeader.Height) - 1, this.pnlOutline.Width - 32, Math.Max(this.pnlOutline.Height - Convert.ToInt32(this.pnlResizer.Visible ? 24 : 16), 0));
                if (this.pnlResizer.Visible)
                    this.pnlResizer.SetBounds(this.pnlClient.Left, this.pnlClient.Top + this.pnlClient.Height - 1, this.pnlClient.Width, 9);
            }
            // Invalidates even when layout is gated off, so the block still repaints during
            // construction.
            this.Invalidate();
        }

        /// <summary>
        /// Raises the <see cref="BlockBase.BlockResizeing"/> event.
        /// </summary>
        protected override void OnResizing(BlockResizeCancelEventArgs e)
        {
            // Cancels a proposed height below either port's minimum height plus its top offset.
            // The check uses the ports' current positions, so all nodes stay reachable. The base
            // call still runs so its event sees the Cancel flag.
            if ((e.Size.Height < (this.pnlInput.MinHeight + this.pnlInput.Top)) || (e.Size.Height < (this.pnlOutput.MinHeight + this.pnlOutput.Top)))
                e.Cancel = true;

            base.OnResizing(e);
        }

        /// <summary>
        /// Fires to determine data conditions are ready for data processing.
        /// </summary>
        public virtual bool CheckInputData()
        {
            // The data-ready rule lives in the input port. This block adds no condition of its
            // own.
            return this.pnlInput.DataReady();
        }

        /// <summary>
        /// Fires to determine if <see cref="DataType"/> is compatible for a connection on a specified node.
        /// </summary>
        /// <param name="Index"><see cref="OutputPort"/> node index connection is being attempted</param>
        /// <param name="DataType"><see cref="DataType"/> of current <see cref="IOutputPortNode"/> node with connection attempt</param>
        public virtual bool CheckInputDataType(int Index, Type DataType)
        {
            // Uses exact Type equality, so a type derived from WireData is rejected just like an
            // unrelated type.
            return (DataType == typeof(WireData));
        }

        /// <summary>
        /// Fires when output data from node has been requested.
        /// </summary>
        public virtual WireData GetOutputData(int Index)
        {
            // Answers from input node 0 whatever Index is asked. When that node is unconnected it
            // returns a fresh WireData, so callers never receive null from this default.
            if (this.pnlInput.Node(0).Connected)
                return this.pnlInput.Node(0).Data;

            return new WireData();
        }

        /// <summary>
        /// Fires when output data color from node has been requested.
        /// </summary>
        public virtual System.Drawing.Color GetOutputDataColor(int Index)
        {
            // The default color without a connection is the color of a freshly constructed
            // WireData.
            if (this.pnlInput.Node(0).Connected)
                return this.pnlInput.Node(0).DataColor;

            return new WireData().WireColor;
        }

        /// <summary>
        /// Fires when output data state from node has been requested.
        /// </summary>
        public virtual bool GetOutputDataReady(int Index)
        {
            // False whenever input node 0 is unconnected, even if the port would report readiness
            // for other nodes.
            return (this.pnlInput.Node(0).Connected && this.pnlInput.Node(0).DataReady);
        }

        /// <summary>
        /// Fires when data type of node is requested.
        /// </summary>
        public virtual Type GetOutputDataType(int Index)
        {
            // Passes the upstream node's type through while connected and reports WireData
            // otherwise. This matches what CheckInputDataType accepts.
            if (this.pnlInput.Node(0).Connected)
                return this.pnlInput.Node(0).DataType;

            return typeof(WireData);
        }

        /// <summary>
        /// Fires when output data settings from node have been requested.
        /// </summary>
        public object GetOutputDataSettings(int Index, Type settings_type)
        {
            // Order of lookup: the output node's own settings provider first, then the input
            // nodes. With no provider, or a provider returning null for settings_type, the first
            // non-null input settings are used.
            ISettingsProvider output_settings = this.GetOutputSettingsProvider(Index);

            if (output_settings != null)
            {
                object result = output_settings.GetSettings(settings_type);

                if (result != null)
                    return result;

                // Example: with two input nodes, where node 0 returns null and node 1 returns an
                // object, node 1's object is returned.
                return GetInputDataSettings(settings_type);
            }
            else
                return GetInputDataSettings(settings_type);
        }

        /// <summary>
        /// Hook for subclasses. The default null means this block always falls through to the input
        /// nodes' settings.
        /// </summary>
        protected virtual ISettingsProvider GetOutputSettingsProvider(int Index)
        {
            return null;
        }

        /// <summary>
        /// An index at or past NodeCount yields null instead of failing. Only the upper bound is
        /// tested before Node(Index) is called.
        /// </summary>
        protected object GetInputDataSettings(int Index, Type settings_type)
        {
            if (Index < pnlInput.NodeCount)
                return pnlInput.Node(Index).GetDataSettings(settings_type);
            else
                return null;
        }

        protected object GetInputDataSettings(Type settings_type)
        {
            // Scans input nodes from index 0 upward and returns the first non-null settings
            // object. It returns null when no node has one or the port has no nodes.
            for (int i = 0; i <= pnlInput.NodeCount - 1; i++)
            {
                object result = pnlInput.Node(i).GetDataSettings(settings_type);

                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Fires to determine setup conditions are ready for data processing.
        /// </summary>
        public virtual bool CheckSetup()
        {
            // Default: no setup is required, so only CheckInputData gates processing.
            return true;
        }

        /// <summary>
        /// Fires to calculate new data.
        /// </summary>
        public virtual bool ProcessData()
        {
            // Default does nothing. The output getters pass input node 0 through on demand, so no
            // stored result is needed.
            return true;
        }

        /// <summary>
        /// Fires when data has changed on node.
        /// </summary>
        protected override void OnDataChanged(EventArgs e)
        {
            // Notifies the output port of a settings change, not a data change, so downstream
            // settings are re-read when this block's data changes.
            pnlOutput.NotifySettingsChange();
        }

        /// <summary>
        /// Fires when a new node is added.
        /// </summary>
        /// <param name="Sender"><see cref="BlockPort"/> that triggers the event</param>
        /// <param name="e">The <see cref="NodeEventArgs"/> for the current event</param>
        protected virtual void OnNodeAdd(object Sender, NodeEventArgs e)
        {
            // Runs for nodes added to either port after construction. The node is attached to this
            // block before it receives the same delegates the constructor installs.
            e.Node.SetParentBlock(this);
            this.pnlClient.Invalidate();
            if (Sender == this.pnlInput)
            {
                this.pnlInput.Node(e.Index).SetCheckDelegate(new InputPortNode.CheckInputDataType(this.CheckInputDataType));
            }
            else if (Sender == this.pnlOutput)
            {
                this.pnlOutput.Node(e.Index).SetOutputDelegates(new OutputPortNode.GetOutputData(this.GetOutputData), new OutputPortNode.GetOutputDataColor(this.GetOutputDataColor), new OutputPortNode.GetOutputDataReady(this.GetOutputDataReady), new OutputPortNode.GetOutputDataSettings(this.GetOutputDataSettings), new OutputPortNode.GetOutputDataType(this.GetOutputDataType));
            }
        }

        /// <summary>
        /// Fires when a <see cref="BlockBase"/> node is connected.
        /// </summary>
        /// <param name="Sender"><see cref="BlockPort"/> that triggers the event</param>
        /// <param name="e">The <see cref="NodeEventArgs"/> for the current event</param>
        protected virtual void OnNodeConnect(object Sender, NodeEventArgs e)
        {
            // Repaints the client area first so connection state is redrawn whichever port raised
            // the event.
            this.pnlClient.Invalidate();
            if (Sender == this.pnlInput)
            {
                if (this.Input_NodeConnectEvent != null)
                    this.Input_NodeConnectEvent(this, e);
            }
            else if (Sender == this.pnlOutput)
            {
                if (this.Output_NodeConnectEvent != null)
                    this.Output_NodeConnectEvent(this, e);

                // Implement automatic updating
                if (this.AutoRefresh)
                {
                    // Only when this connection makes the output's connected count exactly 1.
                    // Later connections neither recompute nor push here.
                    if ((this.pnlOutput.NodeConnectCount == 1))
                    {
                        //Generate new data
                        if (this.CheckSetup() && this.CheckInputData())
                            this.ProcessData();

                        // Push to instance input
                        this.pnlOutput.NotifyDataChange();
                    }
                }
            }
        }

        /// <summary>
        /// Fires when data changes on a <see cref="BlockBase"/> node.
        /// </summary>
        /// <param name="Sender"><see cref="BlockPort"/> that triggers the event</param>
        /// <param name="e">The <see cref="NodeEventArgs"/> for the current event</param>
        protected virtual void OnNodeDataChange(object Sender, NodeEventArgs e)
        {
            // Subscribers to the input event are told before any processing, so they see the
            // change before the output is recomputed.
            if (Sender == this.pnlInput)
            {
                if (this.Input_NodeDataChangeEvent != null)
                    this.Input_NodeDataChangeEvent(this, e);

                if (this.AutoRefresh)
                {
                    // Determine if we should send this data on
                    if (pnlOutput.IsNodeConnected())
                    {
                        // Do our thing
                        if (CheckSetup() && CheckInputData())
                            ProcessData();

                        // Push to instance input
                        pnlOutput.NotifyDataChange();
                    }
                    else
                    {
                        // Without an output connection both checks still run, but their results
                        // are ignored and ProcessData is skipped.
                        this.CheckSetup();
                        this.CheckInputData();
                    }
                }
            }
            else if (Sender == this.pnlOutput)
            {
                // Output-side data changes are only re-raised. They never trigger processing in
                // this block.
                if (this.Output_NodeDataChangeEvent != null)
                    this.Output_NodeDataChangeEvent(this, e);
            }
        }

        /// <summary>
        /// Fires when a <see cref="BlockBase"/> node is disconnected.
        /// </summary>
        /// <param name="Sender"><see cref="BlockPort"/> that triggers the event</param>
        /// <param name="e">The <see cref="NodeEventArgs"/> for the current event</param>
        protected virtual void OnNodeDisconnect(object Sender, NodeEventArgs e)
        {
            // Disconnects from either port redraw the client area before the matching subscribers
            // are called.
            this.pnlClient.Invalidate();
            if (Sender == this.pnlInput)
            {
                if (this.Input_NodeDisconnectEvent != null)
                    this.Input_NodeDisconnectEvent(this, e);
            }
            else if (Sender == this.pnlOutput)
            {
                if (this.Output_NodeDisconnectEvent != null)
                    this.Output_NodeDisconnectEvent(this, e);
            }
        }

        /// <summary>
        /// Fires when the mouse button is pressed while over a <see cref="BlockBase"/> node.
        /// </summary>
        /// <param name="Sender"><see cref="BlockPort"/> that triggers the event</param>
        /// <param name="e">The <see cref="NodeEventArgs"/> for the current event</param>
        protected virtual void OnNodeMouseDown(object Sender, NodeEventArgs e)
        {
            // Mouse events are purely re-raised to the side-specific subscribers. This block takes
            // no action of its own on them.
            if (Sender == this.pnlInput)
            {
                if (this.Input_NodeMouseDownEvent != null)
                    this.Input_NodeMouseDownEvent(this, e);
            }
            else if (Sender == this.pnlOutput)
            {
                if (this.Output_NodeMouseDownEvent != null)
                    this.Output_NodeMouseDownEvent(this, e);
            }
        }

        /// <summary>
        /// Fires when mouse is moved over a <see cref="BlockBase"/> node.
        /// </summary>
        /// <param name="Sender"><see cref="BlockPort"/> that triggers the event</param>
        /// <param name="e">The <see cref="NodeEventArgs"/> for the current event</param>
        protected virtual void OnNodeMouseMove(object Sender, NodeEventArgs e)
        {
            if (Sender == this.pnlInput)
            {
                if (this.Input_NodeMouseMoveEvent != null)
                    this.Input_NodeMouseMoveEvent(this, e);
            }
            else if (Sender == this.pnlOutput)
            {
                if (this.Output_NodeMouseMoveEvent != null)
                    this.Output_NodeMouseMoveEvent(this, e);
            }
        }

        /// <summary>
        /// Fires when the mouse button is released over a <see cref="BlockBase"/> node.
        /// </summary>
        /// <param name="Sender"><see cref="BlockPort"/> that triggers the event</param>
        /// <param name="e">The <see cref="NodeEventArgs"/> for the current event</param>
        protected virtual void OnNodeMouseUp(object Sender, NodeEventArgs e)
        {
            if (Sender == this.pnlInput)
            {
                if (this.Input_NodeMouseUpEvent != null)
                    this.Input_NodeMouseUpEvent(this, e);
            }
            else if (Sender == this.pnlOutput)
            {
                if (this.Output_NodeMouseUpEvent != null)
                    this.Output_NodeMouseUpEvent(this, e);
            }
        }

        /// <summary>
        /// Empty hook. pnlInput_NodeSettingsChange calls it before forwarding the change to the
        /// output port.
        /// </summary>
        protected virtual void OnNodeSettingsChanged(object Sender, NodeEventArgs e)
        {
        }

        /// <summary>
        /// Private handlers wired in InitializeComponent. Each forwards to a virtual On* method, so
        /// subclasses override the protected method and never rewire the ports.
        /// </summary>
        private void Port_NodeAdd(object Sender, NodeEventArgs e)
        {
            this.OnNodeAdd(Sender, e);
        }

        private void Port_NodeConnect(object Sender, NodeEventArgs e)
        {
            this.OnNodeConnect(Sender, e);
        }

        private void Port_NodeDataChange(object Sender, NodeEventArgs e)
        {
            this.OnNodeDataChange(Sender, e);
        }

        private void Port_NodeDisconnect(object Sender, NodeEventArgs e)
        {
            this.OnNodeDisconnect(Sender, e);
        }

        private void Port_NodeMouseDown(object Sender, NodeEventArgs e)
        {
            this.OnNodeMouseDown(Sender, e);
        }

        private void Port_NodeMouseMove(object Sender, NodeEventArgs e)
        {
            this.OnNodeMouseMove(Sender, e);
        }

        private void Port_NodeMouseUp(object Sender, NodeEventArgs e)
        {
            this.OnNodeMouseUp(Sender, e);
        }

        /// <summary>
        /// Input settings changes go to the subclass hook first and are then passed on as an output
        /// settings change. Settings thus flow from input to output.
        /// </summary>
        private void pnlInput_NodeSettingsChange(object Sender, NodeEventArgs e)
        {
            OnNodeSettingsChanged(Sender, e);

            pnlOutput.NotifySettingsChange();
        }

        /// <summary>
        /// Explicit interface events keep separate input and output subscriber lists, even though
        /// both interfaces use the same event names.
        /// </summary>
        event Input_NodeConnectEventHandler IBlockInput.NodeConnect
        {
            add { Input_NodeConnectEvent = (Input_NodeConnectEventHandler)System.Delegate.Combine(Input_NodeConnectEvent, value); }
            remove { Input_NodeConnectEvent = (Input_NodeConnectEventHandler)System.Delegate.Remove(Input_NodeConnectEvent, value); }
        }

        event Input_NodeDataChangeEventHandler IBlockInput.NodeDataChange
        {
            add { Input_NodeDataChangeEvent = (Input_NodeDataChangeEventHandler)System.Delegate.Combine(Input_NodeDataChangeEvent, value); }
            remove { Input_NodeDataChangeEvent = (Input_NodeDataChangeEventHandler)System.Delegate.Remove(Input_NodeDataChangeEvent, value); }
        }

        event Input_NodeDisconnectEventHandler IBlockInput.NodeDisconnect
        {
            add { Input_NodeDisconnectEvent = (Input_NodeDisconnectEventHandler)System.Delegate.Combine(Input_NodeDisconnectEvent, value); }
            remove { Input_NodeDisconnectEvent = (Input_NodeDisconnectEventHandler)System.Delegate.Remove(Input_NodeDisconnectEvent, value); }
        }

        event Input_NodeMouseDownEventHandler IBlockInput.NodeMouseDown
        {
            add { Input_NodeMouseDownEvent = (Input_NodeMouseDownEventHandler)System.Delegate.Combine(Input_NodeMouseDownEvent, value); }
            remove { Input_NodeMouseDownEvent = (Input_NodeMouseDownEventHandler)System.Delegate.Remove(Input_NodeMouseDownEvent, value); }
        }

        event Input_NodeMouseMoveEventHandler IBlockInput.NodeMouseMove
        {
            add { Input_NodeMouseMoveEvent = (Input_NodeMouseMoveEventHandler)System.Delegate.Combine(Input_NodeMouseMoveEvent, value); }
            remove { Input_NodeMouseMoveEvent = (Input_NodeMouseMoveEventHandler)System.Delegate.Remove(Input_NodeMouseMoveEvent, value); }
        }

        event Input_NodeMouseUpEventHandler IBlockInput.NodeMouseUp
        {
            add { Input_NodeMouseUpEvent = (Input_NodeMouseUpEventHandler)System.Delegate.Combine(Input_NodeMouseUpEvent, value); }
            remove { Input_NodeMouseUpEvent = (Input_NodeMouseUpEventHandler)System.Delegate.Remove(Input_NodeMouseUpEvent, value); }
        }

        /// <summary>
        /// Despite the name, no type is compared and the Node argument is not used. The result is
        /// the first unconnected input node at or after StartIndex.
        /// </summary>
        public int CheckDataType(OutputPortNode Node)
        {
            return Input_CheckDataType(Node);
        }

        public int Input_CheckDataType(OutputPortNode Node)
        {
            return Input_CheckDataType(Node, 0);
        }

        public int CheckDataType(OutputPortNode Node, int StartIndex)
        {
            return Input_CheckDataType(Node, StartIndex);
        }

        /// <summary>
        /// Example: three input nodes with 0 and 1 connected give 2 from StartIndex 0. If all are
        /// connected, or StartIndex is at or past NodeCount, the result is -1.
        /// </summary>
        public int Input_CheckDataType(OutputPortNode Node, int StartIndex)
        {
            for (int i = StartIndex; i <= this.pnlInput.NodeCount - 1; i++)
            {
                if (!this.pnlInput.Node(i).Connected)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Exposes the input port's nodes to IBlockInput callers by index. Bounds handling is left
        /// to the port.
        /// </summary>
        InputPortNode IBlockInput.Node(int Index)
        {
            return pnlInput.Node(Index);
        }

        int IBlockInput.NodeCount
        {
            get { return pnlInput.NodeCount; }
        }

        /// <summary>
        /// Output-side counterparts of the input events, raised by the On* methods when the sender
        /// is pnlOutput.
        /// </summary>
        event Output_NodeConnectEventHandler IBlockOutput.NodeConnect
        {
            add { Output_NodeConnectEvent = (Output_NodeConnectEventHandler)System.Delegate.Combine(Output_NodeConnectEvent, value); }
            remove { Output_NodeConnectEvent = (Output_NodeConnectEventHandler)System.Delegate.Remove(Output_NodeConnectEvent, value); }
        }

        event Output_NodeDataChangeEventHandler IBlockOutput.NodeDataChange
        {
            add { Output_NodeDataChangeEvent = (Output_NodeDataChangeEventHandler)System.Delegate.Combine(Output_NodeDataChangeEvent, value); }
            remove { Output_NodeDataChangeEvent = (Output_NodeDataChangeEventHandler)System.Delegate.Remove(Output_NodeDataChangeEvent, value); }
        }

        event Output_NodeDisconnectEventHandler IBlockOutput.NodeDisconnect
        {
            add { Output_NodeDisconnectEvent = (Output_NodeDisconnectEventHandler)System.Delegate.Combine(Output_NodeDisconnectEvent, value); }
            remove { Output_NodeDisconnectEvent = (Output_NodeDisconnectEventHandler)System.Delegate.Remove(Output_NodeDisconnectEvent, value); }
        }

        event Output_NodeMouseDownEventHandler IBlockOutput.NodeMouseDown
        {
            add { Output_NodeMouseDownEvent = (Output_NodeMouseDownEventHandler)System.Delegate.Combine(Output_NodeMouseDownEvent, value); }
            remove { Output_NodeMouseDownEvent = (Output_NodeMouseDownEventHandler)System.Delegate.Remove(Output_NodeMouseDownEvent, value); }
        }

        event Output_NodeMouseMoveEventHandler IBlockOutput.NodeMouseMove
        {
            add { Output_NodeMouseMoveEvent = (Output_NodeMouseMoveEventHandler)System.Delegate.Combine(Output_NodeMouseMoveEvent, value); }
            remove { Output_NodeMouseMoveEvent = (Output_NodeMouseMoveEventHandler)System.Delegate.Remove(Output_NodeMouseMoveEvent, value); }
        }

        event Output_NodeMouseUpEventHandler IBlockOutput.NodeMouseUp
        {
            add { Output_NodeMouseUpEvent = (Output_NodeMouseUpEventHandler)System.Delegate.Combine(Output_NodeMouseUpEvent, value); }
            remove { Output_NodeMouseUpEvent = (Output_NodeMouseUpEventHandler)System.Delegate.Remove(Output_NodeMouseUpEvent, value); }
        }

        /// <summary>
        /// Mirrors the input overloads for the output port: the first unconnected output node at or
        /// after StartIndex, else -1. The Node argument is not used.
        /// </summary>
        public int CheckDataType(InputPortNode Node)
        {
            return Output_CheckDataType(Node);
        }

        public int Output_CheckDataType(InputPortNode Node)
        {
            return this.Output_CheckDataType(Node, 0);
        }

        public int CheckDataType(InputPortNode Node, int StartIndex)
        {
            return Output_CheckDataType(Node, StartIndex);
        }

        /// <summary>
        /// With this block's single output node, the result is 0 when it is unconnected and -1 once
        /// it is connected.
        /// </summary>
        public int Output_CheckDataType(InputPortNode Node, int StartIndex)
        {
            for (int i = StartIndex; i <= this.pnlOutput.NodeCount - 1; i++)
            {
                if (!this.pnlOutput.Node(i).Connected)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Exposes the output port's nodes to IBlockOutput callers by index.
        /// </summary>
        OutputPortNode IBlockOutput.Node(int Index)
        {
            return pnlOutput.Node(Index);
        }

        int IBlockOutput.NodeCount
        {
            get { return pnlOutput.NodeCount; }
        }

        /// <summary>
        /// Port settings are read only after the base configuration loads successfully. A failed
        /// base load returns false without touching the ports.
        /// </summary>
        protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
        {
            if (base.OnLoadConfig(xmlConfig, xmlElem))
            {
                try
                {
                    // A missing PortSettings element leaves this null. The indexer below then
                    // throws, and the catch turns that into false.
                    XmlElement xmlPortSettings = xmlElem["PortSettings"];

                    // The input port loads first. If the output load then throws, the input
                    // settings stay applied while the method returns false.
                    pnlInput.LoadConfig(xmlConfig, xmlPortSettings["InputPort"]);
                    pnlOutput.LoadConfig(xmlConfig, xmlPortSettings["OutputPort"]);
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true whatever the base save reports. Port data is appended after the base class
        /// has written its content.
        /// </summary>
        protected override bool OnSaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
        {
            base.OnSaveConfig(xmlConfig, xmlElem);

            // The element names written here are the ones OnLoadConfig reads back, so the two must
            // be changed together.
            XmlElement xmlPortSettings = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("PortSettings"));

            pnlInput.SaveConfig(xmlConfig, (XmlElement)xmlPortSettings.AppendChild(xmlConfig.CreateElement("InputPort")));
            pnlOutput.SaveConfig(xmlConfig, (XmlElement)xmlPortSettings.AppendChild(xmlConfig.CreateElement("OutputPort")));

            return true;
        }

        /// <summary>
        /// Recomputes only when both checks pass. The output push is attempted either way.
        /// </summary>
        protected override void OnDataRefresh(EventArgs e)
        {
            //Generate new data
            if (this.CheckSetup() && this.CheckInputData())
                this.ProcessData();

            // Control.Invoke runs the push on the thread that owns the control and waits for it to
            // finish before returning.
            this.Invoke(this._CallNotifyDataChange);
        }

        /// <summary>
        /// Pushes only when at least one output node is connected, which avoids notifying an
        /// unwired port.
        /// </summary>
        private void _NotifyDataChange()
        {
            if (pnlOutput.IsNodeConnected())
                pnlOutput.NotifyDataChange();
        }
    }
}
