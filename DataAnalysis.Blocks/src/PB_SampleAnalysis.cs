/*
 * A waveform-analysis processing block that pairs a SampleAnalysis with the shared analysis base
 * and names its base script "WaveformAnalysis". It accepts only real or complex waveforms. When
 * the base passes in input samples, it switches the analysis to complex mode for complex
 * waveforms.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RALDAREN;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using WireDataTypes;

using DataAnalysis;

namespace DataAnalysis.Blocks
{
	/// <summary>
	/// Summary description for PB_SampleAnalysis.
	/// </summary>
	[DisplayInfo("Waveform Analysis", "Performs numerical analysis of waveform data.", "Processes")]
	public class PB_SampleAnalysis : PB_AnalysisBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PB_SampleAnalysis()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Analysis = new SampleAnalysis();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			pnlClient.SuspendLayout();
			pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlOutput
			// 
			this.pnlOutput.Location = new System.Drawing.Point(110, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.fbTop);
			this.pnlClient.DockPadding.All = 8;
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(96, 48);
			this.pnlHeader.Caption = "Waveform Analysis";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(128, 17);
			this.pnlResizer.Location = new System.Drawing.Point(16, 72);
			this.pnlResizer.Name = "pnlResizer";
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(128, 64);
			// 
			// PB_SampleAnalysis
			// 
			base.Name = "PB_SampleAnalysis";
			this.Size = new System.Drawing.Size(128, 64);
			pnlClient.ResumeLayout(false);
			pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		protected override string GetBaseScriptName()
		{
			return "WaveformAnalysis";
		}

		/// <summary>
		/// Index is ignored, so each input accepts the same waveform types.
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			if (DataType == typeof(WD_WaveformReal) || DataType == typeof(WD_WaveformComplex))
				return true;

			return false;
		}

		/// <summary>
		/// Complex is recomputed on every call, true only for WD_WaveformComplex; real input sets
		/// it back to false. The cast assumes the SampleAnalysis stored by the constructor.
		/// </summary>
		protected override void SetAnalysisParameters(WD_Samples input_samples, DataAnalysisBase analysis)
		{
			((SampleAnalysis) analysis).Complex = input_samples is WD_WaveformComplex;
		}

	}
}
