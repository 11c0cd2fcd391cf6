/*
 * Wraps an FFT as a process block: a real or complex waveform arrives on input node 0, and one
 * output carries the transformed frequency data. Every output query reads the single mO_Samples
 * field. That field starts as a WD_FFT_Real built with no arguments and is replaced each time
 * ProcessData runs.
 */
namespace ProcessBlockControls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using RALDAREN;
    using BaseBlockControls;
    using CustomForms;
    using DotNETRoutines;
    using WireDataTypes;

    [DisplayInfo("FFT", "Performs an FFT on input waveform data and produces output frequency data.", "Processes")]
    public class PB_FFT : ProcessBlock
    {
        /// <summary>
        /// Replaced rather than refilled on each run, so a caller holding an earlier reference
        /// keeps the older result.
        /// </summary>
        private WD_Samples mO_Samples;
        private Container components = null;

        public PB_FFT()
        {
            this.InitializeComponent();
            this.mO_Samples = new WD_FFT_Real();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.pnlOutline.SuspendLayout();
            base.SuspendLayout();
            this.pnlOutput.Location = new Point(0x4e, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new Size(0x11, 0x30);
            this.pnlInput.Location = new Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new Size(0x11, 0x30);
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new Size(0x60, 0x40);
            this.pnlResizer.Location = new Point(15, 0x36);
            this.pnlResizer.Name = "pnlResizer";
            this.pnlResizer.Size = new Size(0x40, 9);
            this.pnlClient.Location = new Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new Size(0x40, 0x30);
            this.pnlHeader.Caption = "FFT";
            this.pnlHeader.Location = new Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(0x60, 0x11);
            base.Name = "PB_FFT";
            base.Size = new Size(0x60, 0x40);
            this.pnlOutline.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        public override bool CheckInputData()
        {
            // Only input node 0 is checked, and only a valid connection counts as usable input.
            return (this.pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
        }

        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // Index is ignored, so every port accepts either waveform type.
            return ((DataType == typeof(WD_WaveformReal)) || (DataType == typeof(WD_WaveformComplex)));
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
            // Follows the current object, so the reported type becomes WD_FFT_Complex after a
            // complex input is processed.
            return this.mO_Samples.GetType();
        }

        public override bool ProcessData()
        {
            StatusMessage message;
            // This local shadows the field, and the cast expects the input data to be a
            // WD_Samples.
            WD_Samples mO_Samples = (WD_Samples) (this.pnlInput.Node(0).Data);
            if (mO_Samples is WD_WaveformComplex)
            {
                // SetMessage returns the status that was showing before, which is put back once
                // the transform finishes.
                message = base.StatusNotify.SetMessage(new StatusMessage("Taking complex FFT...", StatusConstants.Busy));
                this.mO_Samples = new WD_FFT_Complex(mO_Samples.SampleFreq);
                this.mO_Samples.InitData(Signal.ComplexFFT(mO_Samples.Data));
            }
            else
            {
                message = base.StatusNotify.SetMessage(new StatusMessage("Taking real FFT...", StatusConstants.Busy));
                this.mO_Samples = new WD_FFT_Real(mO_Samples.SampleFreq);
                this.mO_Samples.InitData(Signal.RealFFT(mO_Samples.Data));
            }
            // Readiness is set only after InitData has filled the new result.
            this.mO_Samples.SetDataReady(true);
            base.StatusNotify.SetMessage(message);
            return true;
        }
    }
}
