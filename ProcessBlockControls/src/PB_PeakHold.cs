using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using RALDAREN.Signal;
using WireDataTypes;

namespace ProcessBlockControls
{
	/// <summary>
	/// Keeps the running maximum of incoming data; the memory buffer and counts are managed by
	/// PB_RunningMemoryBase.
	/// </summary>
	[RALDAREN.DisplayInfo("Peak Hold", "Computes a running maximum peak hold of the input data.", "Processes")]
	public class PB_PeakHold : PB_RunningMemoryBase
	{
		#region Constructors and Destructors
		public PB_PeakHold(): base("Peak Hold")
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Update settings
			pnlHeader.Caption = "Peak Hold";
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
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Protected Methods
		protected override int RunMethod(double[] mem_data, double[] input_data, 
			int num_samples, int current_count, int max_count, int complex, int mode)
		{
			// Setup call to PeakHold
			return RALDAREN.Signal.Analysis.adianalysis.PeakHold(ref mem_data[0], ref input_data[0],
				num_samples, current_count, max_count, complex, mode);
		}
		#endregion
	}
}
