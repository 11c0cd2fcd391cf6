using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CustomForms;
using WireDataTypes;
using BaseBlockControls;
using RALDAREN.Signal;
using RALDAREN;
using Microsoft.VisualBasic;

namespace ProcessBlockControls
{
	// <summary>
	// Process control used to split a complex waveform into two real waveforms
	// </summary>
	[DisplayInfo("Complex Waveform Splitter","Splits a complex waveform input into two real outputs.", 
		"Processes")]
	public class PB_ComplexSplitter : ProcessBlock
	{

		#region Member Variables

		// Wire data used throughout the block
		WD_Samples[] mO_Samples;

		// Required designer variable.
		private Container components = null;
		#endregion

		#region Constructor, destructors
		public PB_ComplexSplitter() : base()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

			// Exactly two outputs, matching the output panel's fixed node count of two.
			mO_Samples = new WD_Samples[2];
			for (int i=0; i<= mO_Samples.Length-1; i++)
				mO_Samples[i] = new WD_WaveformReal();
		}
		#endregion

		#region Process Block Properties
		#endregion

		#region Dispose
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

		#region InitializeComponent

		[System.Diagnostics.DebuggerStepThrough()] private void InitializeComponent()
		{
			pnlOutline.SuspendLayout();
			SuspendLayout();
			// 
			// pnlOutput
			// 
			pnlOutput.Location = new System.Drawing.Point(174, 15);
			pnlOutput.Name = "pnlOutput";
			pnlOutput.NodeCount = 2;
			pnlOutput.NodeMaxCount = 2;
			pnlOutput.NodeMinCount = 2;
			pnlOutput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlInput
			// 
			pnlInput.Location = new System.Drawing.Point(-1, 15);
			pnlInput.Name = "pnlInput";
			pnlInput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlOutline
			// 
			pnlOutline.Name = "pnlOutline";
			pnlOutline.Size = new System.Drawing.Size(192, 64);
			// 
			// pnlResizer
			// 
			pnlResizer.Location = new System.Drawing.Point(48, 72);
			pnlResizer.Name = "pnlResizer";
			// 
			// pnlClient
			// 
			pnlClient.Location = new System.Drawing.Point(15, 15);
			pnlClient.Name = "pnlClient";
			pnlClient.Size = new System.Drawing.Size(160, 48);
			// 
			// pnlHeader
			// 
			pnlHeader.Caption = "Complex Waveform Splitter";
			pnlHeader.Location = new System.Drawing.Point(-1, -1);
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Size = new System.Drawing.Size(192, 17);
			// 
			// PB_ComplexSplitter
			// 
			Name = "PB_ComplexSplitter";
			Size = new System.Drawing.Size(192, 64);
			pnlOutline.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		#region Process block interface

		public override bool CheckInputData()
		{
			// Check if the input data is ready
			return pnlInput.DataReady();
		}

		/// <summary>
		/// Real input is accepted as well as complex; it is de-interleaved the same way instead of
		/// being rejected.
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Check if the input data is of the proper type
			return (DataType == typeof(WD_WaveformReal) || DataType == typeof(WD_WaveformComplex));
		}

		public override WireData GetOutputData(int Index)
		{
			// Index selects the output node; any value other than 0 or 1 throws when the array is
			// indexed.
			return mO_Samples[Index];
		}

		public override Color GetOutputDataColor(int Index)
		{
			return mO_Samples[Index].WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return mO_Samples[Index].DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return mO_Samples[Index].GetType();
		}
		

		public override bool ProcessData()
		{
			WD_Samples i_Samples = (WD_Samples)pnlInput.Node(0).Data;
			try
			{
				// Generate a status message to display what is happening
				StatusMessage i_StatusMessage;
				// Only the message depends on the input type; the de-interleaving that follows is
				// the same for both.
				if (i_Samples is WD_WaveformComplex)
					i_StatusMessage = StatusNotify.SetMessage(new StatusMessage("De-interleaving complex input waveform into I and Q output...", StatusConstants.Normal));
				else
					i_StatusMessage = StatusNotify.SetMessage(new StatusMessage("De-interleaving input waveform into two output waveforms...", StatusConstants.Normal));

				// Get the input data
				i_Samples = (WD_Samples)pnlInput.Node(0).Data;

				// Initialize each output wave
				for (int i= 0; i<= 1; i++)
				{
					WD_Samples wd_Samples = mO_Samples[i];
					wd_Samples.ThrowDataChangedEvent = false;
					// Readiness is cleared and change events are held off while each buffer is
					// refilled; output 0 is marked ready before output 1 is filled.
					wd_Samples.SetDataReady(false);
					wd_Samples.SampleFreq = i_Samples.SampleFreq;
					wd_Samples.InitData(DotNETRoutines.Math.DeInterleaveArray(i_Samples.Data, Convert.ToInt32(i_Samples.Length), i, 2));
					wd_Samples.ThrowDataChangedEvent = true;
					wd_Samples.SetDataReady(true);
				}

				// Reset to original message
				StatusNotify.SetMessage(i_StatusMessage);
				return true;
			}			
			catch (Exception i_Exp)
			{
				// A failure inside the loop leaves the output that was being refilled marked not
				// ready, shows an error and returns false without restoring the earlier message.
				StatusNotify.SetMessage(new StatusMessage("Error de-interleaving data...", StatusConstants.Error));
				return false;
			}
		}

		protected override void pnlClient_Paint(object sender, PaintEventArgs e)
		{
			// Both branches are drawn in the first output's color.
			Pen i_Pen = new Pen(mO_Samples[0].WireColor, 2.0f); 

			// Three trunk points plus two per output node, so two outputs give seven points.
			Point[] i_PtArray = new Point[pnlOutput.NodeCount*2+3];
			// This mirrors the merger's drawing: the trunk starts at the left edge at the input's
			// height, with the connect point moved into client coordinates.
			i_PtArray[0] = new Point(0, pnlInput.Node(0).ConnectPoint.Y - pnlInput.Location.Y);
			i_PtArray[1] = new Point(Convert.ToInt32(pnlClient.Width / 2), i_PtArray[0].Y);
			i_PtArray[2] = new Point(i_PtArray[1].X, pnlOutput.Node(pnlOutput.NodeCount-1).ConnectPoint.Y - pnlOutput.Location.Y);
			int i_Count = 3;
			for (int i = 0; i <= pnlOutput.NodeCount-1; i++)
			{
				i_PtArray[i_Count] = new Point(i_PtArray[1].X, pnlOutput.Node(i).ConnectPoint.Y - pnlOutput.Location.Y);
				i_PtArray[i_Count + 1] = new Point(pnlClient.Width, i_PtArray[i_Count].Y);
				i_Count += 2;
			}

			// Trunk: from the left edge to the middle, down to the last output's height, then up
			// to the first output's height.
			for (int i = 0; i <= 2; i++)
			{
				e.Graphics.DrawLine(i_Pen, i_PtArray[i], i_PtArray[i + 1]);
			}

			// One branch per output, from the middle to the right edge.
			for (int i = 3; i <= i_PtArray.Length - 2; i += 2)
			{
				e.Graphics.DrawLine(i_Pen, i_PtArray[i], i_PtArray[i + 1]);
			}
			i_Pen.Dispose();
		}
		#endregion

	}
}
