/*
 * Turns a real waveform into complex waveform data through the frequency domain. ProcessData reads
 * input node 0, takes an FFT, zeroes the upper part of the spectrum, takes the inverse FFT, and
 * interleaves the input samples with a doubled part of that result. The single WD_WaveformComplex
 * made in the constructor is refilled on each run, and every GetOutput method reports on that same
 * object whatever index is asked for.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RALDAREN;
using WireDataTypes;
using BaseBlockControls;
using DotNETRoutines;
using RALDAREN.Scripting;
using CustomForms;
using Math = DotNETRoutines.Math;

namespace ProcessBlockControls
{
    [DisplayInfo("Hilbert Transform", "Produces complex waveform data given real waveform data input.", "Processes")]
    public class PB_Hilbert : ProcessBlock
    {
        private WD_Samples mO_Samples;

        private System.ComponentModel.Container components = null;

        public PB_Hilbert() 
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            mO_Samples = new WD_WaveformComplex();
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
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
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
            // pnlOutline
            // 
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(128, 64);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(31, 54);
            this.pnlResizer.Name = "pnlResizer";
            this.pnlResizer.Size = new System.Drawing.Size(64, 9);
            // 
            // pnlClient
            // 
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(96, 48);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "Hilbert Transform";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(128, 17);
            // 
            // PB_Hilbert
            // 
            this.Name = "PB_Hilbert";
            this.Size = new System.Drawing.Size(128, 64);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Input/Output

        public override bool CheckInputData()
        {
            // Processing is allowed only when input node 0 holds a valid connection; other nodes
            // are not checked.
            return (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
        }

        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // Index is ignored, and the type must equal WD_WaveformReal exactly, so types derived
            // from it are refused.
            return (DataType == typeof(WD_WaveformReal));
        }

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

        #endregion

        public override bool ProcessData()
        {
            double[] vDataHilbert;
            WD_Samples WD_InputSamples = (WD_Samples)pnlInput.Node(0).Data;
            StatusMessage myStatus = StatusNotify.SetMessage(
                new StatusMessage("Performing Hilbert transform...", StatusConstants.Busy));

            // The FFT runs on the input samples interleaved with an equal-length array of zeros
            // built by CopyConst.
            vDataHilbert = Signal.FFT(Math.InterleaveArray(WD_InputSamples.Data, Math.CopyConst(0, Convert.ToInt32(WD_InputSamples.Length)),
                Convert.ToInt32(WD_InputSamples.Length)));

            // The start index comes from integer division: for a 16-element spectrum the loop
            // clears indices 10 through 15 and leaves 0 through 9 as they were.
            for (int index = Convert.ToInt32(vDataHilbert.Length / 2 + 2); index <= (vDataHilbert.Length - 1); index++)
            {
                vDataHilbert[index] = 0;
            }

            vDataHilbert = Signal.IFFT(vDataHilbert);

            // DeInterleaveArray with 1 and 2 picks values out of the inverse transform, and
            // MultConst doubles them. They are then interleaved with the original input samples to
            // form the complex output.
            vDataHilbert = Math.InterleaveArray(WD_InputSamples.Data, Math.MultConst(Math.DeInterleaveArray(vDataHilbert,
                vDataHilbert.Length, 1, 2), 2), Convert.ToInt32(WD_InputSamples.Length));

            // Change events are off and the output is marked not ready while its data and sample
            // frequency are replaced; readiness is set again only after both are in place.
            mO_Samples.ThrowDataChangedEvent = false;
            mO_Samples.SetDataReady(false);
            mO_Samples.InitData(vDataHilbert);
            mO_Samples.SampleFreq = WD_InputSamples.SampleFreq;
            mO_Samples.ThrowDataChangedEvent = true;
            mO_Samples.SetDataReady(true);

            // The message returned by the first SetMessage call is handed back here once
            // processing is done.
            StatusNotify.SetMessage(myStatus);

            return true;
        }
    }
}
