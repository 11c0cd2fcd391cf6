/*
 * Sink block with one input port that accepts only WireData and runs a check-then-process cycle
 * when its input changes. The constructor and OnNodeAdd give every input node a type-check
 * delegate. OnResize lays the port along the left edge beside the client area, and the port's node
 * events are re-raised through this block's own events. Input changes with AutoRefresh set, and
 * any data refresh, call CheckInputData, CheckSetup and ProcessData, or NotifyChecksFailed if a
 * check fails. Port settings are saved and loaded under PortSettings/InputPort.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DataTypes;

namespace BaseBlockControls
{
	public class ResultsBlock : BaseBlockControls.SignalBlock, IBlockInput
	{
		#region Data Members
		//Declare bResize to determine whether the panels' "OnResize" events will
		//be called in series or in parallel.
		private bool mbResize;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion //Data Members


		#region Constructor
		/// <summary>
		/// This runs after InitializeComponent has created the input port, so the loops below see
		/// the designer-made panels and node; nodes added later are wired in OnNodeAdd.
		/// </summary>
		protected internal ResultsBlock() : base()
		{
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
			for (int i = 0; i <= pnlInput.NodeCount - 1; i++)
			{
				pnlInput.Node(i).SetCheckDelegate(new InputPortNode.CheckInputDataType(CheckInputDataType));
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
			this.pnlInput = new InputPort();
			this.pnlInput.NodeAdd += new BlockPort.NodeAddEventHandler(this.pnlInput_NodeAdd);
			this.pnlInput.NodeConnect += new BlockPort.NodeConnectEventHandler(this.pnlInput_NodeConnect);
			this.pnlInput.NodeDataChange += new BlockPort.NodeDataChangeEventHandler(this.pnlInput_NodeDataChange);
			this.pnlInput.NodeDisconnect += new BlockPort.NodeDisconnectEventHandler(this.pnlInput_NodeDisconnect);
			this.pnlInput.NodeMouseDown += new BlockPort.NodeMouseDownEventHandler(this.pnlInput_NodeMouseDown);
			this.pnlInput.NodeMouseMove += new BlockPort.NodeMouseMoveEventHandler(this.pnlInput_NodeMouseMove);
			this.pnlInput.NodeMouseUp += new BlockPort.NodeMouseUpEventHandler(this.pnlInput_NodeMouseUp);
			this.pnlInput.NodeSettingsChange += new BlockPort.NodeSettingsChangeEventHandler(this.pnlInput_NodeSettingsChange);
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
			this.pnlOutline.Controls.Add(this.pnlInput);
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Controls.SetChildIndex(this.pnlClient, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlResizer, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlInput, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlHeader, 0);
			// 
			// pnlHeader
			// 
			this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
			this.pnlHeader.Caption = "Results";
			this.pnlHeader.ForeColor = System.Drawing.Color.DarkRed;
			this.pnlHeader.Name = "pnlHeader";
			// 
			// pnlInput
			// 
			this.pnlInput.Anchor = System.Windows.Forms.AnchorStyles.None;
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
			this.pnlInput.TabIndex = 17;
			// 
			// ResultsBlock
			// 
			this.Name = "ResultsBlock";
			this.pnlOutline.ResumeLayout(false);
		}
		#endregion //Component Designer generated code


		#region Element Variables
		/// <summary>
		/// InitializeComponent creates this port with node count, minimum and maximum all set to 1.
		/// </summary>
		protected InputPort pnlInput;

		protected InputPort get_pnlInput()
		{
			return pnlInput;
		}
		#endregion //Element Variables


		#region Actions
		/// <summary>
		/// Applies the node size from userSettingsContainer to the existing input nodes, the same
		/// size InitializeComponent gave them.
		/// </summary>
		protected override void implementUserProp()
		{
			pnlInput.resizeNodes(new System.Drawing.Size(userSettingsContainer.nodeWidthm, userSettingsContainer.nodeHeightm));
		}
		/// <summary>
		/// Lays out the panels by hand. For Width 100 and Height 90 with the resizer shown: header
		/// -1,-1,100x17; input -1,15,17x74; client at 15,15 (input right edge and header bottom,
		/// each minus 1 so borders overlap), 84x66; resizer 15,80,84x9. Max(...,0) keeps heights
		/// from going negative on very short blocks.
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
				pnlInput.SetBounds(-1, 15, 17, System.Math.Max(this.pnlOutline.Height - 16, 0));
				//Handle Client Container Bounds
				pnlClient.SetBounds(pnlInput.Left + pnlInput.Width - 1, pnlHeader.Top + pnlHeader.Height - 1,
					pnlOutline.Width - 16, System.Math.Max(pnlOutline.Height - Convert.ToInt32(pnlResizer.Visible ? 24 : 16), 0));
				//Handle Resizer Container On Bottom
				if (pnlResizer.Visible)
					pnlResizer.SetBounds(pnlClient.Left, pnlClient.Top + pnlClient.Height - 1, pnlClient.Width, 9);
			}
			// Repaints even when mbResize is false and layout was skipped.
			this.Invalidate();
			return;
		}
		/// <summary>
		/// Vetoes a resize that would make the block shorter than the input port's minimum height
		/// plus its top offset (15 after OnResize); the base handler still runs, with Cancel
		/// already set.
		/// </summary>
		protected override void OnResizing(BlockResizeCancelEventArgs e)
		{
			//Make sure the new size dosen't violate the minimum available size
			if (e.Size.Height < pnlInput.MinHeight + pnlInput.Top)
				e.Cancel = true;
			base.OnResizing (e);
			return;
		}
		public virtual bool CheckInputDataType(int Index, System.Type DataType)
		{
			// Compares exact Type objects, so a type derived from WireData is rejected; override
			// to accept other types.
			return DataType == typeof(WireData);
		}

		/// <summary>
		/// Returns False if Inputs are not valid
		/// </summary>
		public virtual bool CheckInputData()
		{
			// Relies wholly on the port's DataReady; subclasses can override this to add their own
			// checks.
			return pnlInput.DataReady();
		}
		/// <summary>
		/// Called by ProcessData, this method returns a custom data settings object
		/// based on the datatype of the corresponding input node
		/// </summary>
		/// <param name="settings_type">
		///	Returns a datatype which is an expected description of the wire data
		///	(IE if this block is taking an input from an Array block, the description
		///	is the same as the Array block's Array Setup window)
		///	</param>
		///	<returns>Returns a custom settings data type or null</returns>
		protected object GetInputDataSettings(int Index, Type settings_type)
		{
			// An index at or above NodeCount yields null rather than reaching the port.
			if (Index < pnlInput.NodeCount)
				return pnlInput.Node(Index).GetDataSettings(settings_type);
			else
				return null;
		}

		protected object GetInputDataSettings(Type settings_type)
		{
			// Scans nodes in order and returns the first non-null settings, so the lowest matching
			// index wins; returns null when none match.
			for (int i = 0; i <= pnlInput.NodeCount - 1; i++)
			{
				object curSet = pnlInput.Node(i).GetDataSettings(settings_type);
				if (curSet != null)
					return curSet;
			}
			return null;
		}
		public virtual bool CheckSetup()
		{
			// The default setup check always passes; with ProcessData and NotifyChecksFailed it
			// forms the hook set driven by pnlInput_NodeDataChange and OnDataRefresh.
			return true;
		}

		/// <summary>
		/// Call This Function To Update Output Data
		/// </summary>
		public virtual bool ProcessData()
		{
			return true;
		}
		public virtual void NotifyChecksFailed()
		{
			return;
		}

		#region Events
		#region NodeAdd
		protected virtual void OnNodeAdd(object Sender, NodeEventArgs e)
		{
			// Claims the new node for this block, repaints the client, then gives the node the
			// same type-check delegate the constructor set on the initial nodes.
			e.Node.SetParentBlock(this);
			this.pnlClient.Invalidate();
			pnlInput.Node(e.Index).SetCheckDelegate(new InputPortNode.CheckInputDataType(this.CheckInputDataType));
		}
		#endregion
		#region NodeSettingsChanged
		protected virtual void OnNodeSettingsChanged(object Sender, NodeEventArgs e)
		{

		}
		#endregion
		#region pnlInput_NodeAdd
		private void pnlInput_NodeAdd(object Sender, NodeEventArgs e)
		{
			OnNodeAdd(Sender, e);
		}
		#endregion
		#region pnlInput_NodeConnect
		private void pnlInput_NodeConnect(object Sender, NodeEventArgs e)
		{
			// Repaints so the client area reflects the new connection, then re-raises the event
			// with this block as sender instead of the port.
			pnlClient.Invalidate();
			if (Input_NodeConnectEvent != null)
				Input_NodeConnectEvent(this, e);
		}
		#endregion
		#region pnlInput_NodeDataChange
		private void pnlInput_NodeDataChange(object Sender, NodeEventArgs e)
		{
			// Subscribers hear the change before any processing. The else pairs with the inner if,
			// so with AutoRefresh off nothing more happens. CheckSetup runs only after
			// CheckInputData passes.
			if (Input_NodeDataChangeEvent != null)
				Input_NodeDataChangeEvent(this, e);

			if (AutoRefresh)
				if (CheckInputData() && CheckSetup())
					ProcessData();
				else
					NotifyChecksFailed();
		}
		#endregion
		#region pnlInput_NodeDisconnect
		private void pnlInput_NodeDisconnect(object Sender, NodeEventArgs e)
		{
			pnlClient.Invalidate();
			if (Input_NodeDisconnectEvent != null)
				Input_NodeDisconnectEvent(this, e);
		}
		#endregion
		#region pnlInput_NodeMouseDown
		private void pnlInput_NodeMouseDown(object Sender, NodeEventArgs e)
		{
			if (Input_NodeMouseDownEvent != null)
				Input_NodeMouseDownEvent(this, e);
		}
		#endregion
		#region pnlInput_NodeMouseMove
		private void pnlInput_NodeMouseMove(object Sender, NodeEventArgs e)
		{
			if (Input_NodeMouseMoveEvent != null)
				Input_NodeMouseMoveEvent(this, e);
		}
		#endregion
		#region pnlInput_NodeMouseUp
		private void pnlInput_NodeMouseUp(object Sender, NodeEventArgs e)
		{
			if (Input_NodeMouseUpEvent != null)
				Input_NodeMouseUpEvent(this, e);
		}
		#endregion
		#region pnlInput_NodeSettingsChange
		private void pnlInput_NodeSettingsChange(object Sender, NodeEventArgs e)
		{
			OnNodeSettingsChanged(Sender, e);
		}
		#endregion
		#endregion
		#endregion //Actions

		#region Declarations for Input Node Objects
		public event Input_NodeConnectEventHandler NodeConnect
		{
			add
			{
				// These custom accessors keep handlers in the private delegate field below, which
				// the pnlInput_ handlers invoke after a null check.
				Input_NodeConnectEvent += value;
			}
			remove
			{
				Input_NodeConnectEvent -= value;
			}
		}
		private Input_NodeConnectEventHandler Input_NodeConnectEvent;
		public event Input_NodeDataChangeEventHandler NodeDataChange
		{
			add
			{
				Input_NodeDataChangeEvent += value;
			}
			remove
			{
				Input_NodeDataChangeEvent -= value;
			}
		}
		private Input_NodeDataChangeEventHandler Input_NodeDataChangeEvent;
		public event Input_NodeDisconnectEventHandler NodeDisconnect
		{
			add
			{
				Input_NodeDisconnectEvent += value;
			}
			remove
			{
				Input_NodeDisconnectEvent -= value;
			}
		}
		private Input_NodeDisconnectEventHandler Input_NodeDisconnectEvent;
		public event Input_NodeMouseDownEventHandler NodeMouseDown
		{
			add
			{
				Input_NodeMouseDownEvent += value;
			}
			remove
			{
				Input_NodeMouseDownEvent -= value;
			}
		}
		private Input_NodeMouseDownEventHandler Input_NodeMouseDownEvent;
		public event Input_NodeMouseMoveEventHandler NodeMouseMove
		{
			add
			{
				Input_NodeMouseMoveEvent += value;
			}
			remove
			{
				Input_NodeMouseMoveEvent -= value;
			}
		}
		private Input_NodeMouseMoveEventHandler Input_NodeMouseMoveEvent;
		public event Input_NodeMouseUpEventHandler NodeMouseUp
		{
			add
			{
				Input_NodeMouseUpEvent += value;
			}
			remove
			{
				Input_NodeMouseUpEvent -= value;
			}
		}
		private Input_NodeMouseUpEventHandler Input_NodeMouseUpEvent;
		#endregion //Declarations for Input Node Objects


		#region Properties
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
		/// Returns the first unconnected input index at or after StartIndex, or -1 if all are
		/// connected or StartIndex is past the end; Node is not read. With the single default node
		/// connected, the result is -1.
		/// </summary>
		public int Input_CheckDataType(OutputPortNode Node, int StartIndex)
		{
			for (int i = StartIndex; i <= pnlInput.NodeCount - 1; i++)
			{
				if (!pnlInput.Node(i).Connected)
					return i;
			}
			return -1;
		}

		InputPortNode IBlockInput.Node(int Index)
		{
			return pnlInput.Node(Index);
		}

		public int NodeCount
		{
			get
			{
				return this.Input_NodeCount;
			}
		}
		public int Input_NodeCount
		{
			get
			{
                return pnlInput.NodeCount;
            }
		}
		#endregion //Properties

		#region File Functions
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// Base settings must load first; a false from the base skips the port.
			if (base.OnLoadConfig (xmlConfig, xmlElem))
			{
				// A missing PortSettings element yields null, which throws on the next index; the
				// catch turns that, or any port load exception, into false.
				try
				{
					XmlElement xmlPortSettings = (XmlElement)xmlElem["PortSettings"];
					pnlInput.LoadConfig(xmlConfig, (XmlElement)xmlPortSettings["InputPort"]);
				}
				catch(Exception)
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

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// Returns true whatever the base returns; the PortSettings then InputPort layout
			// written here is what OnLoadConfig reads back.
			base.OnSaveConfig (xmlConfig, xmlElem);

			XmlElement xmlPortSettings = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("PortSettings"));
			pnlInput.SaveConfig(xmlConfig, (XmlElement)xmlPortSettings.AppendChild(xmlConfig.CreateElement("InputPort")));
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
			// This is the same check chain as a data change, but without an AutoRefresh test here.
			if (this.CheckInputData() && this.CheckSetup())
				this.ProcessData();
			else
				this.NotifyChecksFailed();
			return;
		}
		#endregion//Data Refresh

	}
}
