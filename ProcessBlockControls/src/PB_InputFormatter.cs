/*
 * Converts input data into signed form using the number-format settings inherited from
 * PB_NumberFormatter. ProcessData clones the input so the output keeps its concrete type, then
 * replaces the data. Histogram input is rebinned with HistFormat, and any other array is converted
 * sample by sample with ConvertToSigned. Empty input leaves the output not ready, and the busy
 * status message is restored only when output was produced.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RALDAREN;
using WireDataTypes;
using BaseBlockControls;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Analysis;
using CustomForms;
using MathMath = DotNETRoutines.Math;

namespace ProcessBlockControls
{
    [DisplayInfo("Input Formatter", "Converts common input formats to signed data (+/- 1).", "Processes")]
    public class PB_InputFormatter : PB_NumberFormatter
    {
        private System.ComponentModel.Container components = null;

        public PB_InputFormatter() : base("Input Formatter")
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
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
            // pnlInput
            // 
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(110, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "Input Formatter";
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(128, 17);
            // 
            // pnlClient
            // 
            this.pnlClient.DockPadding.All = 8;
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(96, 48);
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
            // PB_InputFormatter
            // 
            this.Name = "PB_InputFormatter";
            this.Size = new System.Drawing.Size(128, 64);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public override bool ProcessData()
        {
            WD_Array WD_InputData = (WD_Array)this.pnlInput.Node(0).Data;
            // All settings are read into locals once, so a single run works with one set of values
            // throughout.
            ushort convert = doConvert;
            ushort weight = doWeight;
            int align = Alignment;
            int res = Resolution;
            RALDAREN.Signal.NumberFormat nform = NumberFormat;
            StatusMessage myStatus = new StatusMessage();

            // Clone(true) keeps the input's concrete type, which the WD_Histogram test below
            // relies on; its data is overwritten on both paths.
            mO_Array = (WD_Array)WD_InputData.Clone(true);
            mO_Array.ThrowDataChangedEvent = false;
            if (WD_InputData.Length > 0)
            {
                if (mO_Array is WD_Histogram)
                {
                    // Formatted bins are capped at 2^Resolution: with Resolution 10, a 4096-entry
                    // histogram becomes 1024 bins, while a 600-entry one keeps 600.
                    int data_length = Convert.ToInt32(Math.Min(WD_InputData.Length, Math.Pow(2, res)));
                    int[] input_data_ptr = WD_Array.ToInteger(WD_InputData.Data);
                    int[] output_data_ptr = new int[data_length];

                    myStatus = StatusNotify.SetMessage(new StatusMessage(string.Format(new adianalysis.NumberFormatProvider(), "Formatting {0} input histogram data...", nform), StatusConstants.Busy));
                    // The native routine writes through a reference to output_data_ptr[0], so the
                    // array must already have data_length entries.
                    adianalysis.HistFormat(ref output_data_ptr[0], ref input_data_ptr[0], input_data_ptr.Length, res, align, (int)nform);
                    mO_Array.InitData(output_data_ptr);
                    mO_Array.SetDataReady(true);
                }
                else
                {
                    double[] input_data_ptr = WD_InputData.Data;
                    double[] output_data_ptr = new double[input_data_ptr.Length];
                    myStatus = StatusNotify.SetMessage(
                        new StatusMessage(string.Format(new adianalysis.NumberFormatProvider(), "Applying signed format to {0} input data...", nform), 
                        StatusConstants.Busy));
                    // Non-histogram data keeps its length. Each sample is converted using
                    // resolution, alignment, format and the doConvert and doWeight flags, with
                    // results written from output_data_ptr[0] on.
                    adianalysis.ConvertToSigned(ref output_data_ptr[0], ref input_data_ptr[0], input_data_ptr.Length, res, align, (int)nform, convert, weight);
                    mO_Array.InitData(output_data_ptr);
                    mO_Array.SetDataReady(true);
                }
            }
            else
            {
                // An empty input gives a not-ready output and a false return; no busy message was
                // set on this path, so none is restored.
                mO_Array.SetDataReady(false);
            }
            mO_Array.ThrowDataChangedEvent = true;

            if (mO_Array.DataReady)
            {
                StatusNotify.SetMessage(myStatus);
            }

            return mO_Array.DataReady;
        }
    }
}
