/*
 * Source block with one output port on the right edge that supplies WireData to connected blocks.
 * Each output node gets five delegates bound to this block's virtual GetOutput methods, so the
 * port asks the block for data, color, readiness, settings and type on demand. A data refresh runs
 * CheckSetup then ProcessData, then on the control's thread through Invoke calls the port's
 * NotifyDataChange if a node is connected. Node events are re-raised through this block's own
 * events, and port settings are saved and loaded under PortSettings/OutputPort.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using RALDAREN.Signal;
using DataTypes;

namespace BaseBlockControls
{
	///<summary>
	///
	/// 2005-06-21	removed NotifyDataChange method from event handler for method invoker;
	///				now method invoker calls _NotifyDataChange to avoid feedback loop
	///</summary>
	public class SourceBlock : BaseBlockControls.SignalBlock, IBlockOutput
	{
		#region Data Members
		//Declare bResize to determine whether the panels' "OnResize" events will
		//be called in series or in parallel.
		private bool mbResize;
		/// <summary>
		/// Built once in the constructor around _NotifyDataChange, so OnDataRefresh can pass it to
		/// Invoke and run that method on the thread that owns this control's handle.
		/// </summary>
		private MethodInvoker _CallNotifyDataChange;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion //Data Members


		#region Constructor
		/// <summary>
		/// Wires panel handlers and output delegates for the nodes InitializeComponent created;
		/// nodes added later are wired in OnNodeAdd.
		/// </summary>
		protected internal SourceBlock() : base()
		{
			_CallNotifyDataChange = new MethodInvoker(_NotifyDataChange);

			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			mbResize = true;

			//Add Event Handler
			for (int i = 0; i <= pnlOutline.Controls.Count - 1; i++)
			{
				if (pnlOutline.Controls[i] is BlockPanel)
				{
					AddPanelHandlers((BlockPanel)pnlOutline.Controls[i]);
				}
			}
			for (int i = 0; i <= pnlOutput.NodeCount - 1; i++)
			{
				// Binds the node's five queries to the virtual methods below, so subclass
				// overrides answer them.
				pnlOutput.Node(i).SetOutputDelegates(new OutputPortNode.GetOutputData(this.GetOutputData),
					new OutputPortNode.GetOutputDataColor(this.GetOutputDataColor),
					new OutputPortNode.GetOutputDataReady(this.GetOutputDataReady),
					new OutputPortNode.GetOutputDataSettings(this.GetOutputDataSettings),
					new OutputPortNode.GetOutputDataType(this.GetOutputDataType));
			}
			this.Refresh();
		}
		#endregion //Constructor

		#region Element Variable Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion //Element Variable Dispose

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.pnlOutput = new OutputPort();
			this.pnlOutput.NodeAdd += new BlockPort.NodeAddEventHandler(this.pnlOutput_NodeAdd);
			this.pnlOutput.NodeConnect += new BlockPort.NodeConnectEventHandler(this.pnlOutput_NodeConnect);
			this.pnlOutput.NodeDataChange += new BlockPort.NodeDataChangeEventHandler(this.pnlOutput_NodeDataChange);
			this.pnlOutput.NodeDisconnect += new BlockPort.NodeDisconnectEventHandler(this.pnlOutput_NodeDisconnect);
			this.pnlOutput.NodeMouseDown += new BlockPort.NodeMouseDownEventHandler(this.pnlOutput_NodeMouseDown);
			this.pnlOutput.NodeMouseMove += new BlockPort.NodeMouseMoveEventHandler(this.pnlOutput_NodeMouseMove);
			this.pnlOutput.NodeMouseUp += new BlockPort.NodeMouseUpEventHandler(this.pnlOutput_NodeMouseUp);
			this.pnlOutline.SuspendLayout();
			// 
			// pnlResizer
			// 
			this.pnlResizer.Name = "pnlResizer";
			// 
			// pnlClient
			// 
			this.pnlClient.Location = new System.Drawing.Point(0, 16);
			this.pnlClient.Name = "pnlClient";
			// 
			// pnlOutline
			// 
			this.pnlOutline.Controls.Add(this.pnlOutput);
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Controls.SetChildIndex(this.pnlClient, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlResizer, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlOutput, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlHeader, 0);
			// 
			// pnlHeader
			// 
			this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(210, 255, 210);
			this.pnlHeader.Caption = "Source";
			this.pnlHeader.ForeColor = System.Drawing.Color.DarkGreen;
			this.pnlHeader.Name = "pnlHeader";
			// 
			// pnlOutput
			// 
			this.pnlOutput.Anchor = System.Windows.Forms.AnchorStyles.None;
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
			this.pnlOutput.TabIndex = 16;
			// 
			// SourceBlock
			// 
			this.Name = "SourceBlock";
			this.pnlOutline.ResumeLayout(false);
		}
		#endregion //Component Designer generated code

		#region Element Variables
		/// <summary>
		/// InitializeComponent creates this port with node count, minimum and maximum all set to 1.
		/// </summary>
		protected OutputPort pnlOutput;
		#endregion //Element Variables

		#region Actions
		/// <summary>
		/// Resizes existing output nodes to the node size in userSettingsContainer.
		/// </summary>
		protected override void implementUserProp()
		{
			pnlOutput.resizeNodes(new System.Drawing.Size(userSettingsContainer.nodeWidthm, userSettingsContainer.nodeHeightm));
		}
		/// <summary>
		/// Mirrors ResultsBlock's layout with the port on the right. For Width 100 and Height 90
		/// with the resizer shown: output 82,15,17x74 (Width minus 18); client -1,15,84x66; resizer
		/// -1,80,84x9. The client's width leaves 16 pixels for the port column.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (mbResize)
			{
				//Handle Resize Button Setup
				pnlResizer.Visible = pnlResizer.AllowResize;
				//Handle Control Container Bounds
				pnlOutline.SetBounds(0, 0, Width, Height);
				//Handle Header Container Bounds
				pnlHeader.SetBounds(-1, -1,	pnlOutline.Width, 17);
				//Handle Input/Output Port Containter Bounds
				pnlOutput.SetBounds(Width - 18, 15, 17, System.Math.Max(this.pnlOutline.Height - 16, 0));
				//Handle Client Container Bounds
				pnlClient.SetBounds(-1, pnlHeader.Top + pnlHeader.Height - 1,
					pnlOutline.Width - 16, System.Math.Max(pnlOutline.Height - Convert.ToInt32(pnlResizer.Visible ? 24 : 16), 0));
				//Handle Resizer Container On Bottom
				if (pnlResizer.Visible)
					pnlResizer.SetBounds(pnlClient.Left, pnlClient.Top + pnlClient.Height - 1, pnlClient.Width, 9);
			}
			this.Invalidate();
			return;
		}
		/// <summary>
		/// Vetoes a resize below the output port's minimum height plus its top offset; the base
		/// handler still runs with Cancel set.
		/// </summary>
		protected override void OnResizing(BlockResizeCancelEventArgs e)
		{
			//Make sure the new size dosen't violate the minimum available size
			if (e.Size.Height < pnlOutput.MinHeight + pnlOutput.Top)
				e.Cancel = true;
			base.OnResizing (e);
			return;
		}

		/// <summary>
		/// Returns Output Port Data. Overridable.
		/// </summary>
		public virtual WireData GetOutputData(int Index)
		{
			// By default each call returns a new default-constructed WireData, whatever the index.
			return new WireData();
		}

		/// <summary>
		/// Returns Output Port color. Overridable.
		/// </summary>
		public virtual System.Drawing.Color GetOutputDataColor(int Index)
		{
			return (new WireData()).WireColor;
		}

		/// <summary>
		/// Returns Output Settings Status. Overridable.
		/// </summary>
		public virtual bool GetOutputDataReady(int Index)
		{
			// By default the output is reported as not ready for every index.
			return false;
		}

		/// <summary>
		/// Returns custom settings per node. Typically this is an InputSettings object.
		/// This method automatically calls GetOutputSettingsProvider(int Index)'s
		/// GetSettings() method for the appropriate type.
		/// </summary>
		public object GetOutputDataSettings(int Index, Type settings_type)
		{
			// Not virtual: subclasses change settings by overriding GetOutputSettingsProvider. A
			// null provider, the default, makes this return null.
			RALDAREN.Signal.ISettingsProvider settings = GetOutputSettingsProvider(Index);
			if (settings != null)
				return settings.GetSettings(settings_type);
			else
				return null;
		}
		/// <summary>
		/// Returns an object that can generate setup instructions for the
		/// specified IBlockInput
		/// </summary>
		protected virtual ISettingsProvider GetOutputSettingsProvider(int Index)
		{
			return null;
		}

		/// <summary>
		/// Returns the type of the output data(Default is WireData). Overridable.
		/// </summary>
		public virtual Type GetOutputDataType(int Index)
		{
			// The default output type matches what ResultsBlock.CheckInputDataType accepts.
			return typeof(WireData);
		}

		/// <summary>
		/// Evaluate Block Setup Settings. Default returns true.
		/// </summary>
		public virtual bool CheckSetup()
		{
			return true;
		}
		/// <summary>
		/// Call This Function To Update Output Data. Default returns false.
		/// </summary>
		public virtual bool ProcessData()
		{
			//Set Output Properties Accordingly
			//Do Calculations for each index
			return false;
		}

		#region OnDataChanged
		protected override void OnDataChanged(EventArgs e)
		{
			// A data change on the block is passed to the output port as a settings change.
			pnlOutput.NotifySettingsChange();
		}
		#endregion

		#region Events
		#region NodeAdd
		protected virtual void OnNodeAdd(object Sender, NodeEventArgs e)
		{
			// Claims the node and repaints. Only nodes raised by pnlOutput get the five output
			// delegates, matching what the constructor did for the initial nodes.
			e.Node.SetParentBlock(this);
			this.pnlClient.Invalidate();
			if (Sender == this.pnlOutput)
			{
				pnlOutput.Node(e.Index).SetOutputDelegates(new OutputPortNode.GetOutputData(this.GetOutputData),
					new OutputPortNode.GetOutputDataColor(this.GetOutputDataColor),
					new OutputPortNode.GetOutputDataReady(this.GetOutputDataReady),
					new OutputPortNode.GetOutputDataSettings(this.GetOutputDataSettings),
					new OutputPortNode.GetOutputDataType(this.GetOutputDataType));
			}
		}
		#endregion
		#region pnlOutput_NodeAdd
		private void pnlOutput_NodeAdd(object Sender, NodeEventArgs e)
		{
			OnNodeAdd(Sender, e);
		}
		#endregion
		#region pnlOutput_NodeConnect
		private void pnlOutput_NodeConnect(object Sender, NodeEventArgs e)
		{
			pnlClient.Invalidate();
			if (Output_NodeConnectEvent != null)
				Output_NodeConnectEvent(this, e);

			// With AutoRefresh on, output is computed only when the port's NodeConnectCount is
			// exactly 1 after this connection and CheckSetup passes; at 2 or more, ProcessData is
			// not called here. Its return value is not read.
			if (AutoRefresh && pnlOutput.NodeConnectCount == 1 && CheckSetup())
				ProcessData();
		}
		#endregion
		#region pnlOutput_NodeDataChange
		private void pnlOutput_NodeDataChange(object Sender, NodeEventArgs e)
		{
			// This is only re-raised; unlike in ResultsBlock, a data change here starts no
			// processing.
			if (Output_NodeDataChangeEvent != null)
				Output_NodeDataChangeEvent(this, e);
		}
		#endregion
		#region pnlOutput_NodeDisconnect
		private void pnlOutput_NodeDisconnect(object Sender, NodeEventArgs e)
		{
			pnlClient.Invalidate();
			if (Output_NodeDisconnectEvent != null)
				Output_NodeDisconnectEvent(this, e);
		}
		#endregion
		#region pnlOutput_NodeMouseDown
		private void pnlOutput_NodeMouseDown(object Sender, NodeEventArgs e)
		{
			if (Output_NodeMouseDownEvent != null)
				Output_NodeMouseDownEvent(this, e);
		}
		#endregion
		#region pnlOutput_NodeMouseMove
		private void pnlOutput_NodeMouseMove(object Sender, NodeEventArgs e)
		{
			if (Output_NodeMouseMoveEvent != null)
				Output_NodeMouseMoveEvent(this, e);
		}
		#endregion
		#region pnlOutput_NodeMouseUp
		private void pnlOutput_NodeMouseUp(object Sender, NodeEventArgs e)
		{
			if (Output_NodeMouseUpEvent != null)
				Output_NodeMouseUpEvent(this, e);
		}
		#endregion
		#endregion
		#endregion //Actions

		#region Declarations for Output Node Objects
		public event Output_NodeConnectEventHandler NodeConnect
		{
			add
			{
				// These custom accessors keep handlers in the private field below; the pnlOutput_
				// handlers check it for null before invoking.
				Output_NodeConnectEvent += value;
			}
			remove
			{
				Output_NodeConnectEvent -= value;
			}
		}
		private Output_NodeConnectEventHandler Output_NodeConnectEvent;
		public event Output_NodeDataChangeEventHandler NodeDataChange
		{
			add
			{
				Output_NodeDataChangeEvent += value;
			}
			remove
			{
				Output_NodeDataChangeEvent -= value;
			}
		}
		private Output_NodeDataChangeEventHandler Output_NodeDataChangeEvent;
		public event Output_NodeDisconnectEventHandler NodeDisconnect
		{
			add
			{
				Output_NodeDisconnectEvent += value;
			}
			remove
			{
				Output_NodeDisconnectEvent -= value;
			}
		}
		private Output_NodeDisconnectEventHandler Output_NodeDisconnectEvent;
		public event Output_NodeMouseDownEventHandler NodeMouseDown
		{
			add
			{
				Output_NodeMouseDownEvent += value;
			}
			remove
			{
				Output_NodeMouseDownEvent -= value;
			}
		}
		private Output_NodeMouseDownEventHandler Output_NodeMouseDownEvent;
		public event Output_NodeMouseMoveEventHandler NodeMouseMove
		{
			add
			{
				Output_NodeMouseMoveEvent += value;
			}
			remove
			{
				Output_NodeMouseMoveEvent -= value;
			}
		}
		private Output_NodeMouseMoveEventHandler Output_NodeMouseMoveEvent;
		public event Output_NodeMouseUpEventHandler NodeMouseUp
		{
			add
			{
				Output_NodeMouseUpEvent += value;
			}
			remove
			{
				Output_NodeMouseUpEvent -= value;
			}
		}
		private Output_NodeMouseUpEventHandler Output_NodeMouseUpEvent;
		#endregion//Declarations for Output Node Objects


		#region AutoRefresh Blocks
		#region Properties
		public int CheckDataType(InputPortNode Node)
		{
			return Output_CheckDataType(Node);
		}
		public int Output_CheckDataType(InputPortNode Node)
		{
			return Output_CheckDataType(Node, 0);
		}
		public int CheckDataType(InputPortNode Node, int StartIndex)
		{
			return Output_CheckDataType(Node, StartIndex);
		}
		public int Output_CheckDataType(InputPortNode Node, int StartIndex)
		{
			// Returns the first unconnected output index at or after StartIndex, or -1 if none;
			// Node is not read. With one node already connected, StartIndex 0 gives -1.
			for (int i = StartIndex; i <= pnlOutput.NodeCount - 1; i++)
			{
				if (!pnlOutput.Node(i).Connected)
					return i;
			}
			return -1;
		}

		OutputPortNode IBlockOutput.Node(int Index)
		{
			return pnlOutput.Node(Index);
		}

		public int NodeCount
		{
			get
			{
				return this.Output_NodeCount;
			}
		}
		public int Output_NodeCount
		{
			get
			{
				return pnlOutput.NodeCount;
			}
		}
		#endregion //Properties

		#region File Functions
		protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			// Base settings load first; a false from the base skips the port and returns false.
			if (base.OnLoadConfig(xmlConfig,xmlElem))
			{
				// A missing PortSettings element yields null, which throws on the next index;
				// that, or any port load exception, becomes false.
				try
				{
					System.Xml.XmlElement xmlPortSettings = (System.Xml.XmlElement)xmlElem["PortSettings"];
					pnlOutput.LoadConfig(xmlConfig, (System.Xml.XmlElement)xmlPortSettings["OutputPort"]);
				}
				catch (Exception)
				{
					return false;
				}
				return true;
			}
			else
			{
				return false;
			}

		}

		protected override bool OnSaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			// Returns true regardless of the base result; the PortSettings/OutputPort layout
			// written here is what OnLoadConfig reads.
			base.OnSaveConfig(xmlConfig, xmlElem);

			System.Xml.XmlElement xmlPortSettings = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("PortSettings"));
			pnlOutput.SaveConfig(xmlConfig, (System.Xml.XmlElement)xmlPortSettings.AppendChild(xmlConfig.CreateElement("OutputPort")));
			return true;
		}
		#endregion //File Functions

		#region Data Refresh
		/// <summary>
		/// Events fired off by this block. AutoRefresh must be true
		/// for any of the events to be triggered.
		/// </summary>
		protected override void OnDataRefresh(EventArgs e)
		{
			// Unlike in ResultsBlock, a failed CheckSetup only skips ProcessData; the notification
			// below still runs.
			if (this.CheckSetup())
				this.ProcessData();

			// Invoke runs _NotifyDataChange synchronously on the thread that owns this control's
			// handle, so port updates happen there even when the refresh comes from another
			// thread.
			this.Invoke(this._CallNotifyDataChange);
			return;
		}
		/// <summary>
		/// NotifyDataChange triggers the output ports to notify connected
		/// blocks of a graphic and settings hange
		/// </summary>
		private void _NotifyDataChange()
		{
			// Sends nothing unless the port reports a connected node.
			if (pnlOutput.IsNodeConnected())
				pnlOutput.NotifyDataChange();

		}
		#endregion //Data Refresh

		#endregion //AutoRefresh Blocks

	}
}
