using System;
using System.ComponentModel;
using System.Drawing;

using BaseBlockControls;
using WireDataTypes;
using static DotNETRoutines.Constants;

namespace DataAnalysis.Blocks
{
    /// <summary>
    /// I/Q analysis block.
    /// </summary>
    [RALDAREN.DisplayInfo("I vs. Q", "Performs a I vs. Q analysis on complex waveform input data.", "Processes")]
    public class PB_IQAnalysis : PB_AnalysisBase
    {
        private System.ComponentModel.Container components = null;

        #region Constructors
        public PB_IQAnalysis()
        {
            InitializeComponent();

            // Assigning through Analysis hooks settings changes and the Settings button visibility
            // in the base.
            Analysis = new IQAnalysis();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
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
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "I vs. Q";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(128, 17);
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
            // PB_IQAnalysis
            // 
            this.Name = "PB_IQAnalysis";
            this.Size = new System.Drawing.Size(128, 64);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Public Methods
        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // Index is ignored; every input node accepts only complex waveforms.
            return (DataType == typeof(WD_WaveformComplex));
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Casts the analysis argument, the base's primary analyzer, to IQAnalysis; Complex is true
        /// only for WD_WaveformComplex input.
        /// </summary>
        protected override void SetAnalysisParameters(WD_Samples input_samples, DataAnalysisBase analysis)
        {
            ((IQAnalysis)analysis).Complex = (input_samples is WD_WaveformComplex);
        }
        #endregion
    }
}
