/*
 * A logic-analysis processing block: the constructor lays out the designer panels and stores a
 * LogicAnalysis in the inherited Analysis property. Inputs are limited to real or complex
 * waveforms. When loading configuration, the base loader handles any element containing a
 * data_analysis child; otherwise HighBit and LowBit are read straight into the LogicAnalysis.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using RALDAREN;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using WireDataTypes;

using DataAnalysis;

using static DotNETRoutines.Signal;

namespace DataAnalysis.Blocks
{
	/// <summary>
	/// Summary description for PB_LogicAnalysis.
	/// </summary>
	[DisplayInfo("Logic Analysis", "Performs logic analysis of time domain data.", "Processes")]
	public class PB_LogicAnalysis : PB_AnalysisBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PB_LogicAnalysis()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Analysis = new LogicAnalysis();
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
			this.pnlHeader.Caption = "Logic Analysis";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(128, 17);
			this.pnlResizer.Location = new System.Drawing.Point(16, 72);
			this.pnlResizer.Name = "pnlResizer";
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(128, 64);
			// 
			// PB_LogicAnalysis
			// 
			base.Name = "PB_LogicAnalysis";
			this.Size = new System.Drawing.Size(128, 64);
			pnlClient.ResumeLayout(false);
			pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Methods

		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Index is ignored, so every input accepts the same two waveform types.
			if (DataType == typeof(WD_WaveformReal) || DataType == typeof(WD_WaveformComplex))
				return true;

			return false;
		}

		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// The presence of a data_analysis child decides which layout is parsed; only without
			// it does the direct HighBit/LowBit path run.
			if (xmlElem["data_analysis"] != null)
				return base.OnLoadConfig(xmlConfig, xmlElem);

			// This cast depends on the constructor having stored a LogicAnalysis in Analysis.
			LogicAnalysis analysis = (LogicAnalysis) Analysis;
			bool retVal = false;

			try
			{
				// A missing element or non-numeric text throws, so the method returns false; if
				// only LowBit fails, HighBit has already been changed.
				analysis.HighBit = Convert.ToInt32(xmlElem["HighBit"].FirstChild.Value);
				analysis.LowBit = Convert.ToInt32(xmlElem["LowBit"].FirstChild.Value);

				retVal = true;
			}
			catch (Exception)
			{
				// Just return false
			}

			return retVal;
		}
		#endregion
	}
}
