/*
 * Compensates a waveform for a sinc-shaped frequency roll-off by scaling every frequency bin by
 * the reciprocal of sinc(k/N). ProcessData takes a real or complex waveform from the single input
 * and builds an interleaved real/imaginary buffer from it. It runs the buffer through an FFT,
 * scales each bin, runs an IFFT, and stores the result in a new output waveform of the same kind
 * as the input. All output accessors read mO_Samples, so they report whatever the latest
 * ProcessData call produced.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DotNETRoutines;
using RALDAREN;
using WireDataTypes;
using BaseBlockControls;
using CustomForms;

namespace ProcessBlockControls
{
	/// <summary>
	/// Process Block which applies an inverse SINC function to its input data.
	/// </summary>
	[DisplayInfoAttribute("Inverse Sinc","Applies an inverse sinc to the frequency response to compensate for a DAC's sinc function.","Processes")]
	public class PB_InverseSinc : ProcessBlock
	{
		#region Data
		/// <summary>
		/// Output waveform; it is replaced on each ProcessData with a new real or complex waveform
		/// matching the input. It starts as an empty real waveform, so the output type reads as
		/// real before the first run.
		/// </summary>
		private WD_Samples mO_Samples;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Construction/Destruction
		public PB_InverseSinc() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Initialize Data
			mO_Samples = new WD_WaveformReal();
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
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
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
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(96, 64);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(0, 72);
			this.pnlResizer.Name = "pnlResizer";
			// 
			// pnlClient
			// 
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(64, 48);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Inverse Sinc";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(96, 17);
			// 
			// PB_InverseSinc
			// 
			this.Name = "PB_InverseSinc";
			this.Size = new System.Drawing.Size(96, 64);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion 
		#endregion

		#region Block Engine
		public override bool CheckInputData()
		{
			// Only the first input node is checked, since the block has one input.
			return (this.pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
		}

		public override bool CheckInputDataType(int Index, System.Type DataType)
		{
			// Index is ignored; only real or complex waveforms may be connected.
			return (DataType == typeof(WD_WaveformReal) || DataType == typeof(WD_WaveformComplex));
		}

		public override WireData GetOutputData(int Index)
		{
			return this.mO_Samples;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return this.mO_Samples.WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return this.mO_Samples.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return this.mO_Samples.GetType();
		}

		public override bool ProcessData()
		{
			WD_Samples InSamples = (WD_Samples)this.pnlInput.Node(0).Data;

			// Update status message
			StatusMessage sMessage = base.StatusNotify.SetMessage(new StatusMessage("Applying DAC sinc function compensation...", StatusConstants.Busy));

			double[] fVs;
			double[] fSincFreqResp;
			double fSincNorm;
			int iBins;
			int idx;

			// Initialize Data
			if (InSamples is WD_WaveformComplex)
			{
				this.mO_Samples = new WD_WaveformComplex(InSamples.SampleFreq);
				// Complex input data is already interleaved real/imaginary, so it is copied as is;
				// the copy keeps the input array unchanged by the in-place scaling below.
				fVs = new double[((WD_Array)InSamples).Data.Length];
				Array.Copy(((WD_Array)InSamples).Data, fVs, ((WD_Array)InSamples).Data.Length);
			}
			else
			{
				this.mO_Samples = new WD_WaveformReal(InSamples.SampleFreq);
				// Real input is paired with an equal-length array of zeros so it can go through
				// the same complex FFT path.
				fVs = DotNETRoutines.Math.InterleaveArray(((WD_Array)InSamples).Data, DotNETRoutines.Math.CopyConst(0, System.Convert.ToInt32(((WD_Array)InSamples).Length)), System.Convert.ToInt32(((WD_Array)InSamples).Length));
			}

			iBins = System.Convert.ToInt32(InSamples.SampleCount);
			// sin(pi/2)/(pi/2) = 2/pi ≈ 0.637, applied as a fixed gain to the time samples before
			// the FFT.
			fSincNorm = System.Math.Sin(System.Math.PI / 2) / (System.Math.PI / 2);

			// Normalize the test vectors
			DotNETRoutines.Math.MultConst(fVs, fVs, fSincNorm);
	
			// Apply the FFT
			fVs = DotNETRoutines.Signal.FFT(fVs);

			// Build SINC Freq response
			fSincFreqResp = new double[iBins];
			fSincFreqResp[0] = 1;
			// Bin 0 stays 1; bin k gets pi*k / (N*sin(pi*k/N)) and is mirrored into bin N-k. For N
			// = 8 and k = 4 this gives pi/2 ≈ 1.571. iBins / 2 is integer division, so odd N stops
			// at (N-1)/2.
			for(int k=1;k<=System.Convert.ToInt32(System.Math.Floor((double)(iBins / 2)));k++)
			{
				fSincFreqResp[k] = (System.Math.PI * k) / (iBins * System.Math.Sin(System.Math.PI * k / iBins));
				fSincFreqResp[iBins - k] = fSincFreqResp[k];
			}

			idx = 0;
			// idx walks the interleaved buffer two entries per bin, so the real and imaginary
			// parts of bin k are scaled together.
			for(int k=0;k<=iBins-1;k++)
			{
				fVs[idx] *= fSincFreqResp[k];
				fVs[idx + 1] *= fSincFreqResp[k];
				idx += 2;
			}

			// Apply the IFFT
			fVs = DotNETRoutines.Signal.IFFT(fVs);

			// Change events stay off while the output is filled and marked ready, so listeners see
			// only the finished data.
			this.mO_Samples.ThrowDataChangedEvent = false;
			if (this.mO_Samples is WD_WaveformComplex)
			{
				((WD_Array)this.mO_Samples).InitData(fVs);
			}
			else
			{
				((WD_Array)this.mO_Samples).InitData(DotNETRoutines.Math.DeInterleaveArray(fVs, fVs.Length, 0, 2));
			}
			// Both branches above must finish before this point; only then is the output flagged
			// ready for downstream blocks.
			this.mO_Samples.SetDataReady(true);

			//Rethrow data changed event
			this.mO_Samples.ThrowDataChangedEvent = true;

			// Update status message back to original message
			base.StatusNotify.SetMessage(sMessage);

			return true;
		}
		#endregion
	}
}
