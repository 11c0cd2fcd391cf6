/*
 * Builds a histogram of integer sample codes over several runs, or reformats data that arrives
 * already binned. For plain waveform input, ProcessData adds samples up to the remaining budget
 * into _hist_data. That array lives between runs until it is full, a setting changes, or the reset
 * button or script rebuilds it through _InitHistogram. After each run the whole accumulated array
 * goes through _FormatHistogram into a fresh WD_Histogram on port 0. Port 1 carries a WD_Double
 * that reads 0 while collection is under way and 1 once it is complete.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using RALDAREN;
using WireDataTypes;
using BaseBlockControls;
using RALDAREN.Scripting;
using RALDAREN.Forms;
using RALDAREN.Signal;
using CustomForms;
using RALDAREN.Signal.Analysis;
using MathMath = DotNETRoutines.Math;

namespace ProcessBlockControls
{
    [DisplayInfo("Histogram", "Performs a histogram on input waveform, or formats existing histogram data.", "Processes")]
    [Revision(ReleaseLevel.Beta, RevisionLevel.Rev2)]
    public class PB_Histogram : PB_NumberFormatter
    {
        /// <summary>
        /// Number of input samples to accumulate before the histogram counts as complete; the
        /// constructor starts it at 2^20 = 1048576.
        /// </summary>
        private int _hist_size;
        /// <summary>
        /// Takes effect only when _has_extra_codes is true and this count is above zero. Then the
        /// raw bins double and the formatted output gains twice this many bins.
        /// </summary>
        private int _extra_codes;
        /// <summary>
        /// Samples accumulated since the last _InitHistogram; always set through _SetCurrentSize so
        /// the progress bar follows it.
        /// </summary>
        private int _current_size;
        private bool _has_extra_codes;
        /// <summary>
        /// Set by any setting change so the next accumulating run discards old counts and rebuilds
        /// _hist_data at the new size.
        /// </summary>
        private bool _prop_changed;
        /// <summary>
        /// Raw accumulating bins, 2^Alignment long, or 2^(Alignment+1) with extra codes; passed by
        /// reference to its first element into the native histogram routines.
        /// </summary>
        private int[] _hist_data;
        private RALDAREN.Forms.SolidProgressBar spbProgress;

        /// <summary>
        /// Completion flag for output port 1: 0 while samples are still being gathered, 1 when full
        /// or when the input was already a histogram.
        /// </summary>
        private WD_Double _out_value;

        private System.ComponentModel.Container components = null;

        public PB_Histogram() : base("Histogram")
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Add reset button.
            Bitmap bm = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ProcessBlockControls.ToolButtons.bmp")) as Bitmap;
            FlatBarButton btnReset = new FlatBarButton();
            btnReset.Name = "fbReset";
            btnReset.ToolTipText = "Reset Histogram";
            // Button index 1 is the value OnToolButtonClick tests to reset the histogram.
            this.AddButton(btnReset, bm, 1);

            _hist_size = Convert.ToInt32(Math.Pow(2, 20));
            _extra_codes = 0;
            _has_extra_codes = false;
            // Sizes the raw bins from the inherited Alignment and zeroes the progress.
            _InitHistogram();

            // Static output ports.
            this.pnlOutput.NodeMaxCount = 2;
            // The port count is pinned at two by making maximum, count and minimum all 2.
            this.pnlOutput.NodeCount = 2;
            this.pnlOutput.NodeMinCount = 2;
            _out_value = new WD_Double(0.0);
            // The flag is marked ready here, and this class never clears that; its change events
            // stay off, and only Value is changed later.
            _out_value.SetDataReady(true);
            _out_value.ThrowDataChangedEvent = false;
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
            this.spbProgress = new RALDAREN.Forms.SolidProgressBar();
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOutput
            // 
            this.pnlOutput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlInput
            // 
            this.pnlInput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "Histogram";
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.spbProgress});
            this.pnlClient.Size = new System.Drawing.Size(160, 48);
            this.pnlClient.Controls.SetChildIndex(this.spbProgress, 0);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(48, 72);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Size = new System.Drawing.Size(192, 64);
            // 
            // spbProgress
            // 
            this.spbProgress.BackColor = System.Drawing.Color.WhiteSmoke;
            this.spbProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.spbProgress.ForeColor = System.Drawing.Color.DodgerBlue;
            this.spbProgress.Location = new System.Drawing.Point(72, 18);
            this.spbProgress.Max = 1;
            this.spbProgress.Min = 0;
            this.spbProgress.Name = "spbProgress";
            this.spbProgress.Size = new System.Drawing.Size(75, 8);
            this.spbProgress.TabIndex = 4;
            this.spbProgress.Text = "solidProgressBar1";
            this.spbProgress.Value = 0;
            // 
            // PB_Histogram
            // 
            this.Name = "PB_Histogram";
            this.Size = new System.Drawing.Size(192, 64);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Scriptable

        public int CurrentSize
        {
            [Scriptable(Name = "GetCurrentSize", Description = "Gets the current size of the histogram (samples).")]
            get
            {
                return _current_size;
            }
        }

        public int HistSize
        {
            [Scriptable(Name = "GetHistSize", Description = "Gets the histogram size (samples).")]
            get
            {
                return _hist_size;
            }
            [Scriptable(Name = "SetHistSize", Description = "Sets the histogram size (samples).")]
            set
            {
                _hist_size = value;
                // Setting any of these three properties only flags the change; the bins are
                // rebuilt on the next accumulating run, not now.
                _prop_changed = true;
            }
        }

        public int ExtraCodes
        {
            [Scriptable(Name = "GetExtraCodes", Description = "Gets the amount of extra codes (extended range).")]
            get
            {
                return _extra_codes;
            }
            [Scriptable(Name = "SetExtraCodes", Description = "Sets the amount of extra codes (extended range).")]
            set
            {
                _extra_codes = value;
                _prop_changed = true;
            }
        }

        public bool HasExtraCodes
        {
            [Scriptable(Name = "GetHasExtraCodes", Description = "Gets whether the histogram has extra codes (extended range).")]
            get
            {
                return _has_extra_codes;
            }
            [Scriptable(Name = "SetHasExtraCodes", Description = "Sets whether the histogram has extra codes (extended range).")]
            set
            {
                _has_extra_codes = value;
                _prop_changed = true;
            }
        }

        [Scriptable(Description="Resets the current size of histogram.")]
        public void Reset()
        {
            // _InitHistogram writes to the progress bar, a control, so a call from another thread
            // is first marshalled onto the control's thread with Invoke.
            if (this.InvokeRequired == true)
            {
                this.Invoke(new MethodInvoker(_InitHistogram));
                return;
            }
            else
            {
                _InitHistogram();
            }
        }

        #endregion

        protected override void OnPropChanged(EventArgs e)
        {
            // Base number-format settings such as Alignment decide the bin count, so changing them
            // also forces a rebuild on the next run.
            _prop_changed = true;
            base.OnPropChanged(e);
        }

        public override WireData GetOutputData(int Index)
        {
            // Port 1 is the completion flag; every other index goes to the base class.
            if (Index == 1)
            {
                return _out_value;
            }

            return base.GetOutputData(Index);
        }
        
        public override bool ProcessData()
        {
            WD_Samples WD_InputSamples = (WD_Samples)pnlInput.Node(0).Data;
            int[] vData = WD_Array.ToInteger(WD_InputSamples.Data);

            int align;
            StatusMessage myStatus; 
            myStatus = new StatusMessage();

            // A new WD_Histogram is built on every run with the input's sample frequency, and its
            // change events stay off until the end.
            mO_Array = new WD_Histogram(WD_InputSamples.SampleFreq);
            mO_Array.ThrowDataChangedEvent = false;
            if (WD_InputSamples.Length > 0)
            {
                // Input that is already a histogram is only reformatted; the accumulated counts
                // and _current_size are left as they are.
                if (WD_InputSamples is WD_Histogram)
                {
                    myStatus = StatusNotify.SetMessage(
                        new StatusMessage("Formatting histogram data...", StatusConstants.Busy));
                    _out_value.Value = 1;
                    mO_Array.InitData(_FormatHistogram(vData));
                    mO_Array.SetDataReady(true);
                }
                else
                {
                    align = this.Alignment;
                    myStatus = StatusNotify.SetMessage(
                        new StatusMessage("Histogramming data...", StatusConstants.Busy));

                    // Counts restart after a setting change or once the previous run filled the
                    // histogram, so a full histogram is reported once and the next batch begins a
                    // new one.
                    if (_prop_changed || (_current_size >= _hist_size))
                    {
                        _InitHistogram();
                    }
                    // Only the samples that still fit are used. With _hist_size 1000,
                    // _current_size 900 and 256 input samples, len is 100, _current_size becomes
                    // 1000, port 1 reads 1, and the next run starts over.
                    int len = Math.Min(vData.Length, _hist_size - _current_size);
                    // With extra codes the raw bins are twice as many, so the routine is given one
                    // more bit of alignment to match _hist_data.
                    if (_has_extra_codes && (_extra_codes > 0))
                    {
                        adianalysis.Histogram(ref _hist_data[0], ref vData[0], len, align + 1, 0);
                    }
                    else
                    {
                        adianalysis.Histogram(ref _hist_data[0], ref vData[0], len, align, 0);
                    }
                    _SetCurrentSize(_current_size + len);
                    _out_value.Value = (_current_size < _hist_size) ? 0 : 1;
                    // The return value of this busy message is not kept; the message saved from
                    // the first SetMessage is the one restored at the end.
                    StatusNotify.SetMessage(new StatusMessage("Formatting histogram data...", StatusConstants.Busy));
                    // The whole accumulated array is formatted each time, so the output shows the
                    // running total rather than just this batch.
                    mO_Array.InitData(_FormatHistogram(_hist_data));
                    mO_Array.SetDataReady(true);
                }
            }
            else
            {
                // Empty input leaves the output not ready and returns false; no busy message was
                // posted on this path, so none is restored.
                mO_Array.SetDataReady(false);
            }
            mO_Array.ThrowDataChangedEvent = true;

            if (mO_Array.DataReady)
            {
                StatusNotify.SetMessage(myStatus);
            }

            return mO_Array.DataReady;
        }

        private int[] _FormatHistogram(int[] input_data)
        {
            int[] output_data;
            int res = this.Resolution;
            int align = this.Alignment;

            // Formatting needs at least 2^Alignment raw bins; with Alignment 12, an input under
            // 4096 entries throws.
            if (input_data.Length < System.Math.Pow(2, align)) throw (new Exception("Length of unformatted histogram cannot be less than the alignment setting."));

            if (_has_extra_codes && (_extra_codes > 0))
            {
                // For Resolution 8 and 4 extra codes, size is 256 + 8 = 264, while odat holds 2^9
                // = 512 values formatted one bit wider.
                int size = Convert.ToInt32(Math.Pow(2, res)) + _extra_codes * 2;
                output_data = new int[size];
                int[] odat = new int[Convert.ToInt32(Math.Pow(2, res + 1))];
                if (this.NumberFormat == NumberFormat.SignedMagnitude)
                {
                    adianalysis.HistFormat(ref odat[0], ref input_data[0], input_data.Length, res + 1, align + 1, (int)this.NumberFormat);
                    // Signed-magnitude layout puts the last _extra_codes entries of odat first,
                    // then fills the rest from the start of odat. With the numbers above,
                    // output[0..3] = odat[508..511] and output[4..263] = odat[0..259].
                    // ConstrainedCopy throws if _extra_codes exceeds 2^Resolution, since the
                    // second copy would then run past odat.
                    Array.ConstrainedCopy(odat, odat.Length - _extra_codes, output_data, 0, _extra_codes);
                    Array.ConstrainedCopy(odat, 0, output_data, _extra_codes, size - _extra_codes);
                }
                else
                {
                    adianalysis.HistFormat(ref odat[0], ref input_data[0], input_data.Length, res + 1, align + 1, (int)this.NumberFormat);
                    // Other formats take a centred window. The offset is (512 - 264) / 2 = 124, so
                    // output holds odat[124..387], and the loops below fold odat[0..123] into the
                    // first bin and odat[388..511] into the last.
                    Array.ConstrainedCopy(odat, (odat.Length - output_data.Length) / 2, output_data, 0, output_data.Length);
                    for (int i = 0; i < (odat.Length - output_data.Length) / 2; i++)
                    {
                        output_data[0] += odat[i];
                    }
                    for (int i = (odat.Length + output_data.Length) / 2; i < odat.Length; i++)
                    {
                        output_data[output_data.Length - 1] += odat[i];
                    }
                }
            }
            else
            {
                // Without extra codes the output has 2^Resolution bins, or fewer if the input is
                // shorter.
                output_data = new int[Convert.ToInt32(Math.Min(input_data.Length, Math.Pow(2, res)))];
                adianalysis.HistFormat(ref output_data[0], ref input_data[0], input_data.Length, res, align, (int)this.NumberFormat);
            }

            return output_data;
        }

        private void _InitHistogram()
        {
            int size;
            if (_has_extra_codes && (_extra_codes > 0))
            {
                // Raw bin count follows Alignment: for Alignment 12 that is 4096 bins, or 8192
                // with extra codes.
                size = Convert.ToInt32(Math.Pow(2, this.Alignment + 1));
            }
            else
            {
                size = Convert.ToInt32(Math.Pow(2, this.Alignment));
            }
            _SetCurrentSize(0);
            // A new array also drops any earlier counts.
            _hist_data = new int[size];
            _prop_changed = false;
        }

        private void _SetCurrentSize(int value)
        {
            _current_size = value;
            // The progress bar runs from 0 to 1, so it gets the filled fraction: 524288 of 1048576
            // samples shows as 0.5.
            spbProgress.Value = (double)_current_size / (double)_hist_size;
        }

        protected override void OnToolButtonClick(int index)
        {
            // Reset histogram.
            if (index == 1)
            {
                // Index 1 is the reset button added in the constructor; other indexes do nothing
                // here.
                _InitHistogram();
            }
        }

        protected override frmNumberFormat CreateSettingsForm()
        {
            // The base number-format form gets an extra HistogramControl, which LoadSettings fills
            // and ValidateSettings reads back.
            frmNumberFormat frm = new frmNumberFormat(false);
            HistogramControl histCtrl = new HistogramControl();
            frm.AddHistogramControl(histCtrl);
            return frm;
        }

        protected override void LoadSettings(frmNumberFormat frm_settings)
        {
            base.LoadSettings(frm_settings);
            HistogramControl histCtrl = frm_settings.HistControl;
            histCtrl.HistSize = _hist_size;
            histCtrl.ExtraCodes = _extra_codes;
            histCtrl.HasExtraCodes = _has_extra_codes;
        }

        protected override void ValidateSettings(frmNumberFormat frm_settings)
        {
            base.ValidateSettings(frm_settings);
            HistogramControl histCtrl = frm_settings.HistControl;
            _hist_size = histCtrl.HistSize;
            _extra_codes = histCtrl.ExtraCodes;
            _has_extra_codes = histCtrl.HasExtraCodes;
            // Accepting the form rebuilds the bins at once, discarding counts gathered so far.
            _InitHistogram();
        }

        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            bool success = false;
            if (base.OnLoadConfig(xmlConfig, xmlElem))
            {
                // A config without a histogram element keeps the current values and still counts
                // as loaded if the base part succeeded. An attribute that cannot be converted
                // makes Convert throw.
                XmlElement xmlGeneric = xmlElem["histogram"];
                if (xmlGeneric != null)
                {
                    _hist_size = Convert.ToInt32(xmlGeneric.GetAttribute("hist_size"));
                    _has_extra_codes = Convert.ToBoolean(xmlGeneric.GetAttribute("has_extra_codes"));
                    _extra_codes = Convert.ToInt32(xmlGeneric.GetAttribute("extra_codes"));
                }
                success = true;
            }
            // The bins are rebuilt whether or not loading succeeded, so counts never carry over
            // from before a load.
            _InitHistogram();
            return success;
        }

        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            if (base.OnSaveConfig(xmlConfig, xmlElem))
            {
                XmlElement xmlGeneric = xmlConfig.CreateElement("histogram");
                xmlGeneric.SetAttribute("hist_size", _hist_size.ToString());
                // bool.ToString writes True or False, which Convert.ToBoolean reads back in
                // OnLoadConfig.
                xmlGeneric.SetAttribute("has_extra_codes", _has_extra_codes.ToString());
                xmlGeneric.SetAttribute("extra_codes", _extra_codes.ToString());
                xmlElem.AppendChild(xmlGeneric);
                return true;
            }
            return false;
        }
    }
}
