/*
 * Routes the first input node's data unchanged to every output node and draws the routing lines on
 * the client panel. The output panel starts with two nodes and can be resized, while the input
 * side reads only node 0. GetOutputData ignores the requested index, so every output returns the
 * same object. When nothing is connected, each output returns a new empty WireData. Painting reads
 * the current output node count each time, so the lines follow the nodes as outputs are added or
 * removed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RALDAREN;
using RALDAREN.Forms;

using CustomForms;
using BaseBlockControls;
using WireDataTypes;

namespace ProcessBlockControls
{
	/// <summary>
	/// Display name, description and category shown for this block.
	/// </summary>
	[DisplayInfoAttribute("Data Router", "Routes input data straight to the outputs.", "Processes")]
	public class PB_Router : ProcessBlock
	{
	
		private System.ComponentModel.Container components = null;

		public PB_Router() : base()
		{
			InitializeComponent();
		}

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

		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlOutput
			//
			this.pnlOutput.Location = new System.Drawing.Point(78, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.NodeCount = 2;
			this.pnlOutput.NodeMaxCount = -1;
			this.pnlOutput.NodeMinCount = 2;
			this.pnlOutput.Size = new System.Drawing.Size(17, 40);
			//
			//pnlInput
			//
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 40);
			//
			//pnlHeader
			//
			this.pnlHeader.Caption = "Data Router";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(96, 17);
			//
			//pnlOutline
			//
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(96, 56);
			//
			//pnlClient
			//
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(64, 40);
			//
			//pnlResizer
			//
			this.pnlResizer.AllowResize = true;
			this.pnlResizer.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this.pnlResizer.Location = new System.Drawing.Point(15, 46);
			this.pnlResizer.MinBlockHeight = 56;
			this.pnlResizer.Name = "pnlResizer";
			this.pnlResizer.ResizeStepSize = 12;
			this.pnlResizer.Size = new System.Drawing.Size(64, 9);
			//
			//PB_Router
			//
			this.Name = "PB_Router";
			this.Size = new System.Drawing.Size(96, 56);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// No input checks are made, so every input state passes.
		/// </summary>
		public override bool CheckInputData()
		{
			return true;
		}

		/// <summary>
		/// Accepts WireData and any type derived from it, on any input index.
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			return ((DataType == typeof(WireData)) || DataType.IsSubclassOf(typeof(WireData)));
		}

		/// <summary>
		/// Index is ignored: each output returns input node 0's data.
		/// </summary>
		public override WireData GetOutputData(int Index)
		{
			// output the source data...
			if (pnlInput.Node(0).Connected)
			{
				return pnlInput.Node(0).Data;
			}
			else
			{
				// With no connection, a new empty WireData is returned rather than null.
				return new WireData();
			}
		}

		protected override void pnlClient_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Pen _p = new Pen(Color.Black, 2);
			// Holds three trunk points plus two points per output; two outputs give 7 points.
			Point[] _pnts = new Point[(pnlOutput.NodeCount * 2) + 3];

			_pnts[0] = new Point(0, pnlInput.Node(0).ConnectPoint.Y - pnlInput.Location.Y);
			_pnts[1] = new Point((pnlClient.Width/2), _pnts[0].Y);
			// Trunk runs from the input's height at mid-width down to the last output's height.
			_pnts[2] = new Point(_pnts[1].X, pnlOutput.Node(pnlOutput.NodeCount - 1).ConnectPoint.Y - pnlOutput.Location.Y);
	
			int _pnt = 3;
			for (int i = 0; i <= (pnlOutput.NodeCount - 1); i++)
			{
				_pnts[_pnt] = new Point(_pnts[1].X, pnlOutput.Node(i).ConnectPoint.Y - pnlOutput.Location.Y);
				_pnts[_pnt + 1] = new Point(pnlClient.Width, _pnts[_pnt].Y);
				_pnt += 2;
			}

			// Draws the three trunk segments, ending at the first output's height at mid-width.
			for (int i = 0; i <= 2; i++)
			{
				e.Graphics.DrawLine(_p, _pnts[i], _pnts[i + 1]);
			}
			
			// Draws one segment for each output, from mid-width to the right edge; with 7 points
			// these are 3-4 and 5-6.
			for (int i = 3; i <= (_pnts.Length - 2); i += 2)
			{
				e.Graphics.DrawLine(_p, _pnts[i], _pnts[i + 1]);
			}
							
			_p.Dispose();
		}
	}
}
