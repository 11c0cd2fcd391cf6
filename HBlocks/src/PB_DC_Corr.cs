using System;
using System.Drawing;
using System.ComponentModel;
using BaseBlockControls;
using CustomForms;
using RALDAREN.Signal.Analysis;
using WireDataTypes;


namespace H.Blocks
{

	/// <summary>
	/// Performs a DC correction and outputs the corrected complex waveform.
	/// </summary>
	[RALDAREN.DisplayInfo("X_DC_Corr", "Performs a DC Correction on input waveform data and produces output waveform data.", "Processes")]
	public class PB_DC_Corr : BaseBlockControls.ProcessBlock
	{
		private WireDataTypes.WD_WaveformComplex _out_data;
		private System.ComponentModel.Container components = null;

		[System.Runtime.InteropServices.DllImport("exp_cust.dll")]

		private static extern void x_dc_corr(ref double out_i, ref double out_q, ref double in_i, ref double in_q, int len);


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.pnlOutput.Location = new System.Drawing.Point(77, 15);
			this.pnlOutput.Size = new System.Drawing.Size(17, 44);
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Size = new System.Drawing.Size(17, 44);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "X_DC_Corr 0";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Size = new System.Drawing.Size(95, 17);
			// 
			// pnlClient
			// 
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Size = new System.Drawing.Size(63, 44);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(14, 52);
			this.pnlResizer.Size = new System.Drawing.Size(64, 9);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Size = new System.Drawing.Size(95, 60);
			// 
			// PB_DC_Corr
			// 
			this.Name = "PB_DC_Corr";
			this.Size = new System.Drawing.Size(95, 60);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public PB_DC_Corr() : base()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

			_out_data = new WireDataTypes.WD_WaveformComplex();
		}

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <returns></returns>
		public override bool CheckInputData()
		{
			return (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
		}

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="Index"></param>
		/// <param name="DataType"></param>
		/// <returns></returns>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			return (DataType == typeof(WireDataTypes.WD_WaveformComplex));
		}

		/// <summary>
		/// Overridden - return data created during ProcessBlock.
		/// </summary>
		/// <param name="Index"></param>
		/// <returns></returns>
		public override WireData GetOutputData(int Index)
		{
			return _out_data;
		}

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="Index"></param>
		/// <returns></returns>
		public override System.Drawing.Color GetOutputDataColor(int Index)
		{
			return _out_data.WireColor;
		}

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="Index"></param>
		/// <returns></returns>
		public override bool GetOutputDataReady(int Index)
		{
			return _out_data.DataReady;
		}

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="Index"></param>
		/// <returns></returns>
		public override Type GetOutputDataType(int Index)
		{
			return _out_data.GetType();
		}


		/// <summary>
		/// Overridden - create output data and notify any output ports that new data is available.
		/// </summary>
		/// <returns></returns>
		public override bool ProcessData()
		{
			double[] x_i;
			double[] x_q;
			double[] out_i;
			double[] out_q;
			double[] synth_samples;

			CustomForms.StatusMessage StatusMessage;

			WireDataTypes.WD_Samples Samples = (WireDataTypes.WD_Samples)pnlInput.Node(0).Data;
			// The cast runs before the complex check below, so an input that is not WD_Samples
			// throws here instead of reaching the error branch.
			_out_data.SampleFreq = Samples.SampleFreq;

			if (Samples is WD_WaveformComplex)
			{
				StatusMessage = StatusNotify.SetMessage(new StatusMessage("Performing X0_DC_Corr...", StatusConstants.Busy));

				// An empty waveform skips processing, but it is still marked ready below, so the
				// previous output data is passed on unchanged.
				if (Samples.Length > 0)
				{
					x_i = new double[Convert.ToInt32(Samples.SampleCount - 1) + 1];
					x_q = new double[Convert.ToInt32(Samples.SampleCount - 1) + 1];
					out_i = new double[Convert.ToInt32(Samples.SampleCount - 1) + 1];
					out_q = new double[Convert.ToInt32(Samples.SampleCount - 1) + 1];
					synth_samples = new double[Convert.ToInt32(Samples.Length - 1) + 1];

					// Passing element 0 by ref hands the native routine a pointer to the whole
					// array, so each buffer must hold at least SampleCount values.
					adianalysis.ComplexSplit(ref Samples.Data[0], ref x_i[0], ref x_q[0], Convert.ToInt32(Samples.SampleCount));
					// The native routine writes its output into out_i and out_q, which are
					// separate from x_i and x_q, so the split input is left unchanged.
					x_dc_corr(ref out_i[0], ref out_q[0], ref x_i[0], ref x_q[0], Convert.ToInt32(Samples.SampleCount));
					adianalysis.ComplexMerge(ref synth_samples[0], ref out_i[0], ref out_q[0], Convert.ToInt32(Samples.SampleCount));

					_out_data.InitData(synth_samples);
				}

				_out_data.SetDataReady(true);
			}
			else
			{
				// This message names QEC although the block is a DC correction. The output is
				// marked not ready, so downstream blocks do not take stale data.
				StatusMessage = StatusNotify.SetMessage(new StatusMessage("Error: Input data to QEC must be complex", StatusConstants.Error));
				_out_data.SetDataReady(false);
			}

			// The message is sent once when it is created and once again here. Both branches
			// assign it, so it is never unassigned at this point.
			StatusNotify.SetMessage(StatusMessage);

			// This always returns true, so a bad input type is reported only through the status
			// message and the ready flag.
			return true;
		}

	}
}
