using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using RALDAREN.Signal;
using BaseBlockControls;
using CustomForms;
using ProcessBlockControls;
using WireDataTypes;

namespace ProcessBlockControls
{
	[Serializable]
	[RALDAREN.DisplayInfo("Output Formatter", "Converts signed data (+/- 1) to common output formats.", "Processes")]
	public class PB_OutputFormatter : PB_NumberFormatter
	{
		#region Constructors and Destructors
		public PB_OutputFormatter()
			: base("Output Formatter")
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer Generated Code
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInput
			// 
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlOutput
			// 
			this.pnlOutput.Location = new System.Drawing.Point(110, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Output Formatter";
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(128, 17);
			// 
			// pnlClient
			// 
			this.pnlClient.DockPadding.All = 8;
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(96, 48);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(16, 72);
			this.pnlResizer.Name = "pnlResizer";
			// 
			// pnlOutline
			// 
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(128, 64);
			// 
			// PB_OutputFormatter
			// 
			this.Name = "PB_OutputFormatter";
			this.Size = new System.Drawing.Size(128, 64);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Process Data
		public override bool ProcessData()
		{
			// Copy current data and the conversion parameters
			WD_Array data = (WD_Array) ((PortNode) pnlInput.Node(0)).Data;
			// Settings are copied once so a whole run uses one consistent set even if the dialog
			// changes them meanwhile.
			int new_align = Alignment;
			int new_res = Resolution;
			ushort doConvert = this.doConvert;
			ushort doWeight = this.doWeight;
			
			// Update status
			StatusMessage msg = this.StatusNotify.SetMessage( new StatusMessage(
				String.Format(new RALDAREN.Signal.Analysis.adianalysis.NumberFormatProvider(),
				"Applying {0} output format to signed data...", NumberFormat), StatusConstants.Busy ) );

			// Init output array and copy data
			mO_Array = (WD_Array) data.Clone(true);

			NumberFormat newFormat = (NumberFormat) this.NumberFormat;

			// Pause data change notification from output as we update data manually
			mO_Array.ThrowDataChangedEvent = false;

			// check if there is zero length data
			if(data.Length > 0)
			{
				// Convert to requested data format
				// ALWAYS use sign+magnitude format for input data
				double[] x = data.Data;
				double[] ox = new double[ x.Length ];
				// ref x[0] and ref ox[0] pass the first elements, so this call needs a non-empty
				// array; with zero length x[0] would throw, which is why the length check comes
				// first.
				RALDAREN.Signal.Analysis.adianalysis.ConvertFromSigned( ref ox[0], ref x[0], x.Length, new_res, new_align, (int) newFormat, doConvert, doWeight );
				mO_Array.InitData( ox );
				mO_Array.SetDataReady(true);
			}
			else
				mO_Array.SetDataReady(false);

			// Resume data change notification
			mO_Array.ThrowDataChangedEvent = true;

			// Clear message & return
			this.StatusNotify.SetMessage(msg);
			// Returns true even for empty input; readiness is reported through the output array.
			return true;
		}
		#endregion
	}
}
