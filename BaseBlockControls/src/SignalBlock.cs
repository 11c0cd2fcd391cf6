/*
 * Base for blocks with a header and a client area. Its designer code creates both panels, places
 * them in the inherited outline panel, and hooks the client's Paint to a virtual method that
 * subclasses override to draw.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BaseBlockControls
{
	public class SignalBlock : BaseBlock
	{
		#region Element Variable Dispose
		private System.ComponentModel.Container components = null;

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
		#endregion
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlHeader = new BaseBlockControls.BlockHeader();
			this.pnlClient = new BaseBlockControls.BlockClient();
			this.pnlClient.Paint += new PaintEventHandler(this.pnlClient_Paint);
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlResizer
			// 
			this.pnlResizer.Name = "pnlResizer";
			// 
			// pnlOutline
			// 
			this.pnlOutline.Controls.Add(this.pnlHeader);
			this.pnlOutline.Controls.Add(this.pnlClient);
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Controls.SetChildIndex(this.pnlClient, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlHeader, 0);
			this.pnlOutline.Controls.SetChildIndex(this.pnlResizer, 0);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pnlHeader.BackColor = System.Drawing.Color.LightBlue;
			this.pnlHeader.Caption = "Base Block";
			this.pnlHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.pnlHeader.ForeColor = System.Drawing.Color.Blue;
			this.pnlHeader.Location = new System.Drawing.Point(0, 0);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(96, 16);
			this.pnlHeader.TabIndex = 15;
			// 
			// pnlClient
			// 
			this.pnlClient.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pnlClient.AutoScrollMargin = new System.Drawing.Size(8, 8);
			this.pnlClient.BackColor = System.Drawing.Color.WhiteSmoke;
			this.pnlClient.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.pnlClient.Location = new System.Drawing.Point(0, 16);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(96, 72);
			this.pnlClient.TabIndex = 14;
			// 
			// SignalBlock
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "BaseBlock";
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion //Component Designer generated code
		
		#region Control Declarations
		/// <summary>
		/// Set up in InitializeComponent; derived blocks reposition them in their own OnResize.
		/// </summary>
		protected BaseBlockControls.BlockClient pnlClient;
		protected BaseBlockControls.BlockHeader pnlHeader;

		protected BaseBlockControls.BlockClient get_pnlClient()
		{
			return pnlClient;
		}
		protected BaseBlockControls.BlockHeader get_pnlHeader()
		{
			return pnlHeader;
		}
		#endregion //Control Declarations

		#region Delegate Delcarations
		/// <summary>
		/// Single-argument delegate types available to derived blocks.
		/// </summary>
		protected delegate void SendBoolean(bool value);
		protected delegate void SendDouble(double value);
		protected delegate void SendInt16(short value);
		protected delegate void SendInt32(int value);
		protected delegate void SendObject(object value);
		protected delegate void SendString(string value);
		#endregion //Delegate Delcarations


		#region Constructor
		/// <summary>
		/// Calls InitializeComponent, so the header and client exist before derived constructors
		/// run.
		/// </summary>
		protected internal SignalBlock() : base()
		{
			InitializeComponent();
		}
		#endregion //Constructor

		#region Draw Client Area
		/// <summary>
		/// Empty by default. It is wired to pnlClient.Paint, so an override draws the client area
		/// on each repaint.
		/// </summary>
		protected virtual void pnlClient_Paint(object sender, PaintEventArgs e)
		{
		}
		#endregion//Draw Client Area
	}
}
