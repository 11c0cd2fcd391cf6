/*
 * Runs an inverse FFT on FFT data from input node 0 and exposes the resulting waveform on its
 * output. ProcessData picks the complex or real routine from the runtime type of the input. Each
 * run replaces mO_Samples with a new waveform object of the matching kind, and the GetOutput
 * methods report on whatever object mO_Samples holds at the time.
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

namespace ProcessBlockControls
{
    [DisplayInfo("Inverse FFT", "Performs an Inverse FFT on input frequency data and produces output waveform data.", "Processes")]
    public class PB_IFFT : ProcessBlock
    {
        private WD_Samples mO_Samples;

        private System.ComponentModel.Container components = null;

        public PB_IFFT() 
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Until the first run, the reported output type is WD_WaveformReal.
            mO_Samples = new WD_WaveformReal();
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
            this.pnlHeader.Caption = "Inverse FFT";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(96, 17);
            // 
            // PB_IFFT
            // 
            this.Name = "PB_IFFT";
            this.Size = new System.Drawing.Size(96, 64);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Input/Output

        public override bool CheckInputData()
        {
            return (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
        }

        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // Index is ignored; only these two exact types pass, and types derived from them do
            // not.
            return (DataType == typeof(WD_FFT_Real) || DataType == typeof(WD_FFT_Complex));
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
            StatusMessage myStatus;
            WD_Samples WD_InputSamples = (WD_Samples)pnlInput.Node(0).Data;
            // Only WD_FFT_Complex takes the complex path; every other accepted input, which given
            // the type check is WD_FFT_Real, takes the real one.
            if (WD_InputSamples is WD_FFT_Complex)
            {
                // Complex IFFT
                myStatus = StatusNotify.SetMessage(
                    new StatusMessage("Taking complex Inverse FFT...", StatusConstants.Busy));
                // A new object is made on each run, so a reference obtained earlier from
                // GetOutputData still points to the previous result; the input's sample frequency
                // is carried over.
                mO_Samples = new WD_WaveformComplex(WD_InputSamples.SampleFreq);
                mO_Samples.InitData(Signal.ComplexIFFT(WD_InputSamples.Data));
            }
            else
            {
                // Real IFFT
                myStatus = StatusNotify.SetMessage(
                    new StatusMessage("Taking real Inverse FFT...", StatusConstants.Busy));
                mO_Samples = new WD_WaveformReal(WD_InputSamples.SampleFreq);
                mO_Samples.InitData(Signal.RealIFFT(WD_InputSamples.Data));
            }
            mO_Samples.SetDataReady(true);
            StatusNotify.SetMessage(myStatus);

            // There is no empty-input branch; the method returns true after any run that does not
            // throw.
            return true;
        }

    }
}
