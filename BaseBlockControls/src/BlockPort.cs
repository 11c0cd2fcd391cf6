/*
 * Hosts a column of PortNode objects inside a panel and keeps their count within NodeMinCount and
 * NodeMaxCount, where -1 as the maximum means no upper limit. Nodes are built by GetNewNode or
 * adopted through InitNodes, and each one is wired to the port's Connect, DataChange, Disconnect
 * and SettingsChange handlers in OnNodeAdd, which re-raise them as the port's own Node* events.
 * Resizing the panel adds a node when every node is connected and there is room, or removes
 * trailing unconnected nodes when the height shrinks. Mouse events that hit a node become node
 * events, and the node layout round-trips through XML as a Count element plus Node_0, Node_1 and
 * so on.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace BaseBlockControls
{
	[Serializable()] public class BlockPort : BlockPanel, IConfigLoad, IConfigSave
	{
	#region Event Objects
		public delegate void NodeAddEventHandler(object Sender, NodeEventArgs e);
		private NodeAddEventHandler NodeAddEvent;
		
		public delegate void NodeConnectEventHandler(object Sender, NodeEventArgs e);
		private NodeConnectEventHandler NodeConnectEvent;

		public delegate void NodeDataChangeEventHandler(object Sender, NodeEventArgs e);
		private NodeDataChangeEventHandler NodeDataChangeEvent;

		public delegate void NodeDisconnectEventHandler(object Sender, NodeEventArgs e);
		private NodeDisconnectEventHandler NodeDisconnectEvent;

		public delegate void NodeForceDisconnectEventHandler(object Sender, NodeEventArgs e);
		private NodeForceDisconnectEventHandler NodeForceDisconnectEvent;

		public delegate void NodeMouseDownEventHandler(object Sender, NodeEventArgs e);
		private NodeMouseDownEventHandler NodeMouseDownEvent;

		public delegate void NodeMouseMoveEventHandler(object Sender, NodeEventArgs e);
		private NodeMouseMoveEventHandler NodeMouseMoveEvent;

		public delegate void NodeMouseUpEventHandler(object Sender, NodeEventArgs e);
		private NodeMouseUpEventHandler NodeMouseUpEvent;

		public delegate void NodeRemoveEventHandler(object Sender, NodeEventArgs e);
		private NodeRemoveEventHandler NodeRemoveEvent;

		public delegate void NodeSettingsChangeEventHandler(object Sender, NodeEventArgs e);
		private NodeSettingsChangeEventHandler NodeSettingsChangeEvent;

		public event NodeAddEventHandler NodeAdd
		{
			add { NodeAddEvent += value; }
			remove { NodeAddEvent -= value; }
		}

		public event NodeConnectEventHandler NodeConnect
		{
			add	{ NodeConnectEvent += value; }
			remove { NodeConnectEvent -= value; }
		}

		public event NodeDataChangeEventHandler NodeDataChange
		{
			add	{ NodeDataChangeEvent += value;	}
			remove { NodeDataChangeEvent -= value; }
		}

		public event NodeDisconnectEventHandler NodeDisconnect
		{
			add	{ NodeDisconnectEvent += value;	}
			remove { NodeDisconnectEvent -= value; }
		}

		public event NodeForceDisconnectEventHandler NodeForceDisconnect
		{
			add	{ NodeForceDisconnectEvent += value; }
			remove { NodeForceDisconnectEvent -= value; }
		}

		public event NodeMouseDownEventHandler NodeMouseDown
		{
			add { NodeMouseDownEvent += value; }
			remove { NodeMouseDownEvent -= value; }
		}

		public event NodeMouseMoveEventHandler NodeMouseMove
		{
			add { NodeMouseMoveEvent += value; }
			remove { NodeMouseMoveEvent -= value; }
		}

		public event NodeMouseUpEventHandler NodeMouseUp
		{
			add { NodeMouseUpEvent += value; }
			remove { NodeMouseUpEvent -= value; }
		}

		public event NodeRemoveEventHandler NodeRemove
		{
			add { NodeRemoveEvent += value; }
			remove { NodeRemoveEvent -= value; }
		}

		public event NodeSettingsChangeEventHandler NodeSettingsChange
		{
			add { NodeSettingsChangeEvent += value; }
			remove { NodeSettingsChangeEvent -= value; }
		}
	#endregion

		/// <summary>
		/// Replaced wholesale by InitializeNodes and InitNodes, and resized by AddNode and
		/// RemoveNode; each of these updates miNodeCount with it, so loops over 0..miNodeCount-1
		/// stay in bounds.
		/// </summary>
		protected PortNode[] mNode;

		protected int miSpacing = 8;
		protected int miNodeHeight;
		protected int miNodeWidth;
		protected int miNodeCount = 1;
		protected int miNodeMinCount = 1;
		/// <summary>
		/// -1 means no upper limit; every count check treats it that way.
		/// </summary>
		protected int miNodeMaxCount = 1;
		protected int miMinHeight;

		/// <summary>
		/// Also registers the port with the container, so the port is disposed along with it.
		/// </summary>
		protected internal BlockPort(System.ComponentModel.IContainer Container) : this()
		{
			miNodeHeight = userSettingsContainer.nodeHeightm;
			miNodeWidth = userSettingsContainer.nodeWidthm;
			Container.Add(this);
		}

		/// <summary>
		/// Node size starts from the shared user settings rather than from a designer value.
		/// </summary>
		protected internal BlockPort()
		{
			miNodeHeight = userSettingsContainer.nodeHeightm;
			miNodeWidth = userSettingsContainer.nodeWidthm;
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated Code
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.ToolTip ttPort;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ttPort = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// ttPort
			// 
			this.ttPort.AutoPopDelay = 30000;
			this.ttPort.InitialDelay = 500;
			this.ttPort.ReshowDelay = 100;
			this.ResumeLayout(false);
		}
		#endregion

		[System.ComponentModel.Category("Layout")]
		public int NodeSpacing
		{
			get { return miSpacing; }        
			// A change rebuilds the array, so every existing node object is replaced with a new
			// one.
			[System.ComponentModel.DesignOnly(true)] set 
			{ 
				if(value > 0 && miSpacing != value)
				{
					miSpacing = value;

					InitializeNodes();
					AdjustNodes();
				}
			}
		}

		[System.ComponentModel.Category("Layout")]
		public Size NodeSize
		{
			get	{ 	return new Size(miNodeWidth, miNodeHeight);	}
			[System.ComponentModel.DesignOnly(true)]
			set
			{
				if(value.Width > 0 && value.Height > 0)
				{
					miNodeWidth = value.Width;
					miNodeHeight = value.Height;

					InitializeNodes();
					AdjustNodes();
				}
			}
		}

		[System.ComponentModel.Category("Layout")]
		public int NodeCount
		{
			get { return miNodeCount; }             
			[System.ComponentModel.DesignOnly(true)]
			set
			{
				// Values below the minimum, or above a positive maximum, are ignored silently, as
				// are values equal to the current count.
				if(value >= miNodeMinCount)
				{
					if((value <= miNodeMaxCount) || (miNodeMaxCount == -1))
					{
						if(value != miNodeCount)
						{
							miNodeCount = value;

							InitializeNodes();
							AdjustNodes();
						}
					}
				}
			}
		}

		[System.ComponentModel.Category("Layout")]
		public int NodeMinCount
		{
			get	{ return miNodeMinCount; }
			[System.ComponentModel.DesignOnly(true)]
			set
			{
				// Keeps min <= max <= count consistent: the maximum is raised to the new minimum
				// unless it is unlimited, and too few nodes are rebuilt up to the minimum.
				if(value > 0 && value != miNodeMinCount)
				{
					miNodeMinCount = value;
					if(miNodeMaxCount < miNodeMinCount && miNodeMaxCount != -1)
					{
						miNodeMaxCount = miNodeMinCount;
					}
					if(miNodeCount < miNodeMinCount)
					{
						miNodeCount = miNodeMinCount;
						InitializeNodes();
						AdjustNodes();
					}
				}
			}
		}

		[System.ComponentModel.Category("Layout")]
		public int NodeMaxCount
		{
			get { return miNodeMaxCount; }
			[System.ComponentModel.DesignOnly(true)]
			set
			{
				// Zero and negatives other than -1 are rejected. A positive maximum pulls the
				// minimum and the current count down to it; -1 leaves both alone.
				if(value > 0 || value == -1)
				{
					if(value != miNodeMaxCount)
					{						
						miNodeMaxCount = value;
						if(miNodeMaxCount > 0)
						{
							if(miNodeMinCount > miNodeMaxCount)
							{
								miNodeMinCount = miNodeMaxCount;
							}
							if(miNodeCount > miNodeMaxCount)
							{
								miNodeCount = miNodeMaxCount;
								InitializeNodes();
								AdjustNodes();
							}
						}
					}
				}
			}
		}

		public int NodeConnectCount
		{
			get
			{
				int iCount = 0;

				for(int I = 0; I <= miNodeCount-1; I++)
				{
					if(mNode[I].Connected == true) iCount++;
				}
				return iCount;
			}
		}

		/// <summary>
		/// Throws IndexOutOfRangeException for an index outside 0..NodeCount-1.
		/// </summary>
		public PortNode Node(int Index)
		{
			return mNode[Index];
		}

		[System.ComponentModel.ReadOnly(true)]
		internal PortNode[] Nodes
		{
			get	{ return mNode; }		
		}

		public int MinHeight
		{
			get	{ return miMinHeight; }
		}
		
		/// <summary>
		/// Keeps enough rows for the minimum count and for the last connected node. Example:
		/// minimum 1, nodes 0 and 2 connected gives iLastConnect 2, so 3 rows. With nothing
		/// connected, iLastConnect stays 0 and Max gives the minimum, at least 1.
		/// </summary>
		private void CalculateMinHeight()
		{
			int I = 0, iLastConnect = 0;

			if(miNodeCount > 0 && mNode != null)
			{
				for(I = miNodeCount-1; I >= 0; I--)
				{
					if(mNode[I].Connected == true)
					{
						iLastConnect = I;
						break;
					}
				}
			}
			
			I = Math.Max(miNodeMinCount, iLastConnect + 1);
			miMinHeight = NodeTotalHeight(I);
		}

		/// <summary>
		/// Count nodes with a gap above, below and between each one. With spacing 8 and node height
		/// 10, this is 18*Count + 8, so 3 nodes need 62. It reads the node height from the shared
		/// setting, not from miNodeHeight.
		/// </summary>
		private int NodeTotalHeight(int Count)
		{
			return (miSpacing * (Count + 1)) + (userSettingsContainer.nodeHeightm * Count);
		}

		/// <summary>
		/// Does nothing when the count is 0. Otherwise it builds fresh nodes, and each one is
		/// subscribed through OnNodeAdd before NodeAdd listeners see it.
		/// </summary>
		protected void InitializeNodes()
		{
			if(miNodeCount > 0)
			{
				mNode = new PortNode[miNodeCount];
				NodeEventArgs e;

				for(int I = 0; I <= miNodeCount - 1; I++)
				{
					mNode[I] = GetNewNode(I);
					// Call nodeAdd method to connect for event handling
					e = new NodeEventArgs(I, mNode[I]);
					this.OnNodeAdd(e);
					if(NodeAddEvent != null)
					{
						NodeAddEvent(this, e);
					}
				}

				CalculateMinHeight();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Changes only each node's size; miNodeWidth and miNodeHeight keep their old values.
		/// Refresh repaints at once rather than waiting like Invalidate.
		/// </summary>
		internal virtual void resizeNodes(Size size)
		{
			foreach(PortNode node in this.mNode) node.Size = size;

			this.AdjustNodes();
			this.Refresh();
		}

		/// <summary>
		/// Adopts the caller's nodes, taking over their parent and index. Returns false, changing
		/// nothing, when any current node is connected, when the array is empty or outside the
		/// count limits, or when its length equals the current count. AdjustNodes is not called
		/// here.
		/// </summary>
		public bool InitNodes(PortNode[] Node)
		{
			bool bSuccess = false;

			if(!this.IsNodeConnected() && Node.Length != 0 && Node.Length >= miNodeMinCount)
			{
				if(Node.Length <= miNodeMaxCount || miNodeMaxCount == -1)
				{
					if(Node.Length != miNodeCount)
					{
						miNodeCount = Node.Length;
						mNode = new PortNode[miNodeCount];
					
						for(int I = 0; I <= miNodeCount-1; I++)
						{
							mNode[I] = Node[I];
							mNode[I].SetParent(this);
							mNode[I].SetIndex(I);
							// Call nodeAdd method to connect for event handling
							NodeEventArgs e = new NodeEventArgs(I, mNode[I]);
							this.OnNodeAdd(e);
							if(NodeAddEvent != null)
							{
								NodeAddEvent(this, e);
							}
						}
						CalculateMinHeight();
						this.Invalidate();
						bSuccess = true;
					}
				}
			}

			return bSuccess;
		}

		public bool InitializeNodes(int NodeCount)
		{
			bool bSuccess = false;

			// Same guards as InitNodes. On success the whole node array is rebuilt and laid out.
			if(!this.IsNodeConnected() && NodeCount >= miNodeMinCount)
			{
				if(NodeCount <= miNodeMaxCount || miNodeMaxCount == -1)
				{
					if(NodeCount != miNodeCount)
					{
						miNodeCount = NodeCount;

						this.InitializeNodes();
						this.AdjustNodes();
						bSuccess = true;
					}
				}
			}

			return bSuccess;
		}

		internal bool AddNode()
		{
			if(miNodeCount < miNodeMaxCount || miNodeMaxCount == -1)
			{
				// The new node takes the index equal to the old count, so the event args are built
				// before the count is bumped. CalculateMinHeight and AdjustNodes are left to the
				// caller; OnResize runs AdjustNodes afterwards.
				Array.Resize(ref mNode, miNodeCount + 1);
				mNode[miNodeCount] = GetNewNode(miNodeCount);

				// Call nodeAdd method to connect for event handling
				NodeEventArgs e = new NodeEventArgs(miNodeCount, mNode[miNodeCount]);
				miNodeCount = miNodeCount + 1;
				this.OnNodeAdd(e);
				if(NodeAddEvent != null)
				{
					NodeAddEvent(this, e);
				}
				this.Invalidate();
				return true;
			}
			else
			{
				return false;
			}

		}

		internal bool RemoveNode()
		{
			// Only the last node can go, and only when it is unconnected and the count stays at or
			// above the minimum.
			if(miNodeCount > miNodeMinCount && mNode != null && !mNode[miNodeCount-1].Connected)
			{
				NodeEventArgs e = new NodeEventArgs(miNodeCount-1, mNode[miNodeCount-1]);
				if(miNodeCount - 1 > 0)
				{
					// Resizes to miNodeCount - 1, dropping the last element.
					Array.Resize(ref mNode, miNodeCount - 2 + 1);
				}
				else
				{
					mNode = null;
				}
				miNodeCount = miNodeCount - 1;
				this.OnNodeRemove(e);
				if(NodeRemoveEvent != null)
				{
					NodeRemoveEvent(this, e);
				}
				this.Invalidate();

				return true;
			}
			else
			{
				return false;
			}
		}

		internal bool IsNodeConnected()
		{
			if(miNodeCount > 0 && mNode != null)
			{
				for(int I = 0; I <= miNodeCount-1; I++)
				{
					if(mNode[I].Connected == true)
					{
						return true;
					}
				}
				return false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The base version treats this port as an InputPort. Derived ports can override it to
		/// create other node kinds.
		/// </summary>
		protected virtual PortNode GetNewNode(int Index)
		{
			return new InputPortNode((InputPort)(object)this, Index);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			int iIndex = this.NodeHitTest(e.X, e.Y);

			// A press on a node goes only to NodeMouseDown listeners; the base handler sees only
			// presses that miss every node.
			if(iIndex > -1)
			{
				if(NodeMouseDownEvent != null)
				{
					NodeMouseDownEvent(this, new NodeEventArgs(iIndex, mNode[iIndex]));
				}
			}
			else
			{
				base.OnMouseDown(e);
			}
		}

		/// <summary>
		/// With the extended mouseover setting on, the node data supplies its own text. Otherwise
		/// the DisplayInfo name of the data type is used, or "Undefined" when the type has none.
		/// </summary>
		private string getTooltip(int index)
		{
			RALDAREN.DisplayInfoAttribute tmpDisplayInfo = new RALDAREN.DisplayInfoAttribute("Undefined");
			if(Attribute.IsDefined(mNode[index].DataType, typeof(RALDAREN.DisplayInfoAttribute)))
					tmpDisplayInfo=(RALDAREN.DisplayInfoAttribute)Attribute.GetCustomAttribute(mNode[index].DataType, typeof(RALDAREN.DisplayInfoAttribute));
			if(userSettingsContainer.extendedMouseoverDatam)
				return mNode[index].Data.getToolTip();
			
			return tmpDisplayInfo.Name;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			int iIndex = this.NodeHitTest(e.X, e.Y);
			if(iIndex > -1)
			{
				//deal with tooltips
				if(Attribute.IsDefined(mNode[iIndex].DataType, typeof(RALDAREN.DisplayInfoAttribute)))
				{
					RALDAREN.DisplayInfoAttribute tmpDisplayInfo=(RALDAREN.DisplayInfoAttribute)Attribute.GetCustomAttribute(mNode[iIndex].DataType, typeof(RALDAREN.DisplayInfoAttribute));
					if(ttPort.GetToolTip(this) != getTooltip(iIndex))
					{
						ttPort.SetToolTip(this, getTooltip(iIndex));
					}
				}
				if(NodeMouseMoveEvent != null)
				{
					NodeMouseMoveEvent(this, new NodeEventArgs(iIndex, mNode[iIndex]));
				}
			}
			else
			{
				// Leaving every node clears the tooltip.
				ttPort.SetToolTip(this, "");
				base.OnMouseMove(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			int iIndex = this.NodeHitTest(e.X, e.Y);

			if(iIndex > -1)
			{
				if(NodeMouseUpEvent != null)
				{
					NodeMouseUpEvent(this, new NodeEventArgs(iIndex, mNode[iIndex]));
				}
			}
			else
			{
				base.OnMouseUp(e);
			}
		}

		protected virtual void OnNodeAdd(NodeEventArgs e)
		{
			// These subscriptions route each node's events to this port, with the node's index as
			// the argument.
			e.Node.Connect += new PortNode.ConnectEventHandler(Connect);
			e.Node.DataChange += new PortNode.DataChangeEventHandler(DataChange);
			e.Node.Disconnect += new PortNode.DisconnectEventHandler(Disconnect);
			e.Node.SettingsChange += new PortNode.SettingsChangeEventHandler(this.SettingsChange);
		}

		protected virtual void OnNodeRemove(NodeEventArgs e)
		{
		}

		protected override void OnMove(EventArgs e)
		{
			// AdjustNodes is the layout hook for every change in this class. It is empty here, so
			// any node placement comes from an override.
			AdjustNodes();
			base.OnMove(e);
		}

		protected override void OnResize(EventArgs e)
		{
			int I,J;
			int iRemove = 0;

			if(mNode != null)
			{
				// Grows by exactly one node, and only when every node is connected. With spacing 8
				// and height 10, 3 connected nodes grow once the panel is at least 80 tall.
				if(this.Height >= NodeTotalHeight(miNodeCount + 1))
				{
					bool AddNodes = true;
					for(I = 0; I <= miNodeCount-1; I++)
					{
						if (mNode[I].Connected == false)
						{
							AddNodes = false;
							break;
						}
					}
					if (AddNodes) { this.AddNode(); }
				}
				else if(this.Height <= NodeTotalHeight(miNodeCount))
				{
					// Counts how many rows must go until the height exceeds the total. Example: 3
					// nodes and Height 40: removing 1 gives 44, which still does not fit; removing
					// 2 gives 26, so iRemove is 2. RemoveNode may stop earlier at the minimum or
					// at a connected last node.
					do
					{
						iRemove = iRemove + 1;
						J = NodeTotalHeight(miNodeCount - iRemove);
					} while (this.Height <= J);
				
					for(I = 0; I <= iRemove - 1; I++)
					{
						if(this.RemoveNode() == false) break;
					}
				}
				this.AdjustNodes();
			}
			base.OnResize(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			if(miNodeCount > 0 && mNode != null)
			{
				for(int I = 0; I <= miNodeCount-1; I++)
				{
					mNode[I].Refresh(e.Graphics);
				}
			}
		}

		protected virtual void AdjustNodes()
		{
		}

		/// <summary>
		/// Runs OnResize after raising NodeConnect, so a port whose nodes are now all connected can
		/// gain a spare node.
		/// </summary>
		protected virtual void Connect(int Index)
		{
			CalculateMinHeight();
			if(NodeConnectEvent != null)
			{
				NodeConnectEvent(this, new NodeEventArgs(Index, mNode[Index]));
			}
			this.OnResize(new EventArgs());
			this.Refresh();
		}

		protected virtual void DataChange(int Index)
		{
			if(NodeDataChangeEvent != null)
			{
				NodeDataChangeEvent(this, new NodeEventArgs(Index, mNode[Index]));
			}
			this.Refresh();
		}
	
		protected virtual void SettingsChange(int Index)
		{
			if(NodeSettingsChangeEvent != null)
			{
				NodeSettingsChangeEvent(this, new NodeEventArgs(Index, mNode[Index]));
			}
		}

		/// <summary>
		/// Unlike Connect, this does not run OnResize, so no node is removed on disconnect.
		/// </summary>
		protected virtual void Disconnect(int Index)
		{
			CalculateMinHeight();
			if(NodeDisconnectEvent != null)
			{
				NodeDisconnectEvent(this, new NodeEventArgs(Index, mNode[Index]));
			}
			this.Refresh();
		}

		protected int NodeHitTest(int x, int y)	{ return this.NodeHitTest(new Point(x, y)); }

		/// <summary>
		/// Returns the first node containing the point, or -1 when there are no nodes or no hit.
		/// </summary>
		protected int NodeHitTest(System.Drawing.Point Pt)
		{
			if(miNodeCount > 0 && mNode != null)
			{
				for(int I = 0; I <= miNodeCount-1; I++)
				{
					if(mNode[I].Contains(Pt)) return I;
				}
			}
			return -1;
		}

		~BlockPort()
		{
			mNode = null;
		}

		#region IConfigLoad Members

		public bool LoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			try
			{
				// First, load node count.
				// We do this here to make sure all are loaded and initialized before attempting to load values.
				XmlElement xmlSubElem = xmlElem["Count"];
				// Val parses the leading number of the text and Int floors it, so "3" gives 3. If
				// the count equals the current one, InitializeNodes returns false and the existing
				// nodes are kept and then loaded.
				InitializeNodes(Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(Microsoft.VisualBasic.Conversion.Val(xmlSubElem.FirstChild.Value))));
				// Next, load each node
				for(int i = 0; i <= miNodeCount-1; i++)
				{
					xmlSubElem = xmlElem["Node_" + i.ToString()];
					mNode[i].LoadConfig(xmlConfig, xmlSubElem);
				}
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		#endregion

		#region IConfigSave Members

		public bool SaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// Writes the layout that LoadConfig reads: the count first, then one Node_i element
			// per node in index order.
			XmlElement xmlSubElem = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Count"));
			xmlSubElem.AppendChild(xmlConfig.CreateTextNode(miNodeCount.ToString()));
			for(int i = 0; i <= miNodeCount-1; i++)
			{
				xmlSubElem = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Node_" + i.ToString()));
				mNode[i].SaveConfig(xmlConfig, xmlSubElem);
			}
			return true;
		}

		#endregion


	}
}
