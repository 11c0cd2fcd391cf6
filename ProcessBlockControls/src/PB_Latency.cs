using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RALDAREN;
using WireDataTypes;
using BaseBlockControls;
using Collections;
using CustomForms;

namespace ProcessBlockControls
{
	/// <summary>
	/// Process Block that calculates the latency between two waveforms.
	/// </summary>
	[DisplayInfoAttribute("Latency","Calculates the latency between two waveforms and appends the result to a given data analysis results collection.","Processes")]
	public class PB_Latency : ProcessBlock
	{
		private WD_DataAnalysis mO_DataAnalysis;

		private System.ComponentModel.Container components = null;

		#region Construction/Destruction
		public PB_Latency() : base()
		{
			InitializeComponent();

			// Initialize Data
			mO_DataAnalysis = new WD_DataAnalysis();
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlOutput
			// 
			this.pnlOutput.Location = new System.Drawing.Point(78, 15);
			this.pnlOutput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.NodeCount = 3;
			this.pnlInput.NodeMaxCount = 3;
			this.pnlInput.NodeMinCount = 3;
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Latency";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Size = new System.Drawing.Size(96, 17);
			// 
			// pnlClient
			// 
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Size = new System.Drawing.Size(64, 48);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(15, 54);
			this.pnlResizer.Size = new System.Drawing.Size(64, 9);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Size = new System.Drawing.Size(96, 64);
			// 
			// PB_Latency
			// 
			this.Name = "PB_Latency";
			this.Size = new System.Drawing.Size(96, 64);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion 
		
		#region Block Engine
		public override bool CheckInputData()
		{
			// Only the results input (node 0) must be connected. Nodes 1 and 2 are read in
			// ProcessData without being checked here.
			return (this.pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
		}

		public override bool CheckInputDataType(int Index, System.Type DataType)
		{
			// Node 0 carries the analysis results. Every other node must carry a real waveform.
			if (Index == 0)
				return (DataType == typeof(WD_DataAnalysis));

			return (DataType == typeof(WD_WaveformReal));
		}

		public override WireData GetOutputData(int Index)
		{
			return this.mO_DataAnalysis;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return this.mO_DataAnalysis.WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return this.mO_DataAnalysis.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return this.mO_DataAnalysis.GetType();
		}

		/// <summary>
		/// Calculates latency between two WD_WaveformReal objects. The latency is 
		/// the distance between the peak of the first Sample set to the first rising 
		/// step greater than 1 in the second Sample set after that peak. Positive latency 
		/// is when the second Sample set lags the first. 
		/// </summary>
		public int CalculateLatency(WD_WaveformReal sysRefData, WD_WaveformReal pulseData)
		{
			int iLatencyRef = 0;
			int iLatencyPulse;

			for (int k=1;k<sysRefData.Data.Length;k++)
			{
				// Tracks the first index of the largest value. Samples equal to sample 0 are
				// skipped, so a flat reference leaves the peak at 0. For example, {0,2,5,5,1}
				// gives 2.
				if ((sysRefData.Data[0] != sysRefData.Data[k]) && (sysRefData.Data[iLatencyRef] < sysRefData.Data[k]))
				{
					iLatencyRef = k;
				}
			}

			// If no rising step is found, the pulse index stays at the peak and the latency comes
			// out as 0.
			iLatencyPulse = iLatencyRef;

			// The search starts just after the reference peak, so a latency found this way is
			// never negative.
			for (int k=iLatencyRef + 1;k<pulseData.Data.Length;k++)
			{
				// Only a rise greater than 1 between neighbouring samples counts as the step. For
				// example, 0.2 to 1.5 counts, while 0.2 to 1.1 does not.
				if ((pulseData.Data[k] - pulseData.Data[k-1]) >1)
				{
					iLatencyPulse = k;
					break;
				}
			}

			return iLatencyPulse - iLatencyRef;

		}

		/// <summary>
		/// Any exception, such as a wrong input type or a missing input, is caught, and the method
		/// then reports failure.
		/// </summary>
		public override bool ProcessData()
		{
			try 
			{
				// Get Input Data
				WD_DataAnalysis Results = (WD_DataAnalysis)pnlInput.Node(0).Data;
				WD_WaveformReal sysData = (WD_WaveformReal)pnlInput.Node(1).Data;
				WD_WaveformReal pulseData = (WD_WaveformReal)pnlInput.Node(2).Data;

				double dLatency = CalculateLatency(sysData, pulseData);
			
				// Updata Status message
				StatusMessage sMessage = base.StatusNotify.SetMessage(new StatusMessage("Calculating Latency...", StatusConstants.Busy));

				// The output is the same results object that arrived on node 0. The latency entry
				// is added to it in place rather than to a copy.
				this.mO_DataAnalysis = Results;
				KeyValuePair kvp = new KeyValuePair("Total Latency", dLatency.ToString());
				this.mO_DataAnalysis.AddCustomKeyValuePair(kvp);

				// Update status message back to original message
				base.StatusNotify.SetMessage(sMessage);
			}
			catch (Exception) 
			{
				return false;
			
			}
			return true;

		}
		#endregion
	}
}
