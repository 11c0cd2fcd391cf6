/*
 * Combines two real waveforms arriving on two input nodes into one complex waveform by
 * interleaving their samples, and draws a wiring symbol that joins both inputs into one output.
 * The constructor creates a single complex output object that ProcessData refills in place on each
 * run. Every output getter returns that same object, or its color, readiness or type, whatever
 * index is asked for. CheckInputDataType admits only real waveforms, and ProcessData casts the
 * data of both input nodes to sample buffers before merging them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CustomForms;
using DataTypes;
using WireDataTypes;
using BaseBlockControls;
using RALDAREN.Signal;
using RALDAREN;
using Microsoft.VisualBasic;

namespace ProcessBlockControls
{
	// <summary>
	// Process control used to merge two real waveforms into one complex waveform
	// </summary>
	[DisplayInfo("Complex Waveform Merger", "Creates a complex waveform output from two real inputs.", 
		"Processes")]
	public class PB_ComplexMerger : ProcessBlock
	{

		#region Member Variables

		// Wire data used throughout the block
		WD_Samples mO_Samples;

		// Required designer variable.
		private Container components = null;
		#endregion

		#region Constructor, destructors
		public PB_ComplexMerger() : base()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

			// Created once and reused: ProcessData reinitialises its data instead of replacing the
			// object, so anything holding this reference sees each new result.
			mO_Samples = new WD_WaveformComplex();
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
			pnlOutput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlInput
			// 
			pnlInput.Location = new System.Drawing.Point(-1, 15);
			pnlInput.Name = "pnlInput";
			pnlInput.NodeCount = 2;
			pnlInput.NodeMaxCount = 2;
			pnlInput.NodeMinCount = 2;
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
			pnlHeader.Caption = "Complex Waveform Merger";
			pnlHeader.Location = new System.Drawing.Point(-1, -1);
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Size = new System.Drawing.Size(192, 17);
			// 
			// PB_ComplexMerger
			// 
			Name = "PB_ComplexMerger";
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
		/// Index is ignored, so both input nodes accept only the real waveform type, and a complex
		/// waveform is rejected on either node.
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Check if the input data is of the proper type
			return (DataType == typeof(WD_WaveformReal));			
		}

		/// <summary>
		/// There is one output, so Index is ignored and the same object is returned for any value.
		/// </summary>
		public override WireData GetOutputData(int Index)
		{
			return mO_Samples;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return mO_Samples.WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return mO_Samples.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return mO_Samples.GetType();
		}
		

		public override bool ProcessData()
		{
			try
			{
				// Generate a status message to display what is happening
				StatusMessage i_StatusMessage = StatusNotify.SetMessage(new StatusMessage("Merging I and Q input into a complex output waveform...", StatusConstants.Normal));

				// Get the input data
				WD_Samples[] mI_Samples = new WD_Samples[2];
				for (int i=0; i<=1; i++)
					mI_Samples[i] = (WD_Samples)pnlInput.Node(i).Data;	

				//	Initialize the output
				mO_Samples.ThrowDataChangedEvent = false;
				// Change events are held off and readiness is cleared while the buffer is rebuilt;
				// they are restored only after the new data is in place, so a failure part way
				// leaves the output not ready.
				mO_Samples.SetDataReady(false);
				// The output sample rate comes from the first input only; the second input's rate
				// is not compared.
				mO_Samples.SampleFreq = mI_Samples[0].SampleFreq;
				mO_Samples.InitData(DotNETRoutines.Math.InterleaveArray(mI_Samples[0].Data, mI_Samples[1].Data, Convert.ToInt32(System.Math.Min(mI_Samples[0].Length, mI_Samples[1].Length))));
				mO_Samples.ThrowDataChangedEvent = true;
				mO_Samples.SetDataReady(true);

				// Reset to original message
				StatusNotify.SetMessage(i_StatusMessage);
				return true;
			}			
			catch (Exception i_Exp)
			{
				// Any failure, such as input data that cannot be cast to sample buffers, shows an
				// error and returns false; the earlier status message is not put back.
				StatusNotify.SetMessage(new StatusMessage("Error merging data...", StatusConstants.Error));
				return false;
			}
		}

		protected override void pnlClient_Paint(object sender, PaintEventArgs e)
		{
			Pen i_Pen = new Pen(mO_Samples.WireColor, 2.0f); 

			// Three trunk points plus two per input node, so two inputs give seven points.
			Point[] i_PtArray = new Point[pnlInput.NodeCount*2+3];
			// Connect points are moved into the client panel's coordinates by subtracting the side
			// panel's top.
			i_PtArray[0] = new Point(pnlClient.Width, pnlOutput.Node(0).ConnectPoint.Y - pnlOutput.Location.Y);
			i_PtArray[1] = new Point(Convert.ToInt32(pnlClient.Width / 2), i_PtArray[0].Y);
			i_PtArray[2] = new Point(i_PtArray[1].X, pnlInput.Node(pnlInput.NodeCount-1).ConnectPoint.Y - pnlInput.Location.Y);
			int i_Count = 3;
			for (int i = 0; i <= pnlInput.NodeCount-1; i++)
			{
				i_PtArray[i_Count] = new Point(i_PtArray[1].X, pnlInput.Node(i).ConnectPoint.Y - pnlInput.Location.Y);
				i_PtArray[i_Count + 1] = new Point(0, i_PtArray[i_Count].Y);
				i_Count += 2;
			}

			// Draws the trunk: from the right edge to the middle at the output's height, down to
			// the last input's height, then up to the first input's height.
			for (int i = 0; i <= 2; i++)
			{
				e.Graphics.DrawLine(i_Pen, i_PtArray[i], i_PtArray[i + 1]);
			}

			// Draws one horizontal branch per input, from the middle to the left edge, using the
			// point pairs 3-4 and 5-6.
			for (int i = 3; i <= i_PtArray.Length - 2; i += 2)
			{
				e.Graphics.DrawLine(i_Pen, i_PtArray[i], i_PtArray[i + 1]);
			}
			// The pen holds a GDI resource, so it is released at the end of each paint.
			i_Pen.Dispose();
		}
		#endregion

	}
}
