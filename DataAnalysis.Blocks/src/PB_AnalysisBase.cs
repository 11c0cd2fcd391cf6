/*
 * Turns a sample wire into one or two analysis result wires. ProcessData reads the WD_Samples on
 * input node 0, or a CSV file set by script. It runs the primary analysis after the
 * SetAnalysisParameters hook and publishes it on output 0. If that run succeeds and a secondary
 * analysis is set, the secondary analyzes the primary's Data and SampleFreq and publishes on
 * output 1. Subclasses assign Analysis in their constructor, override CheckInputDataType to accept
 * input types and may override the two parameter hooks; settings edits of either analyzer raise
 * NotifyDataChange, and config is kept under data_analysis and second_analysis elements.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using RALDAREN.Signal;
using RALDAREN.Scripting;
using System.Windows.Forms;

using BaseBlockControls;
using WireDataTypes;
using CustomForms;
using static DotNETRoutines.Constants;
using CustomDrawing;

namespace DataAnalysis.Blocks
{
	/// <summary>
	/// Base class for data analysis blocks.
	/// </summary>
    public class PB_AnalysisBase : BaseBlockControls.ProcessBlock
    {
        /// <summary>
        /// Primary analyzer, set through Analysis; used by ProcessData, the Settings button, config
        /// load and save, and NotifyRemove.
        /// </summary>
        private DataAnalysisBase _analysis;     //data analyzer class reference
        /// <summary>
        /// Optional analyzer fed with the primary's output data; while it is null, output 1 is
        /// never updated.
        /// </summary>
        private DataAnalysisBase _second_analysis;
        
        /// <summary>
        /// Output wire 0, carrying _analysis after each run; created once in the constructor and
        /// reused for every run.
        /// </summary>
        WD_DataAnalysis _output_analysis;       //data analysis wire data
        /// <summary>
        /// Output wire 1, carrying _second_analysis; its data and ready flag change only when the
        /// primary run succeeds and a secondary analysis exists.
        /// </summary>
        WD_DataAnalysis _output_analysis_2;

        private string _file_name;              //analysis file name
        /// <summary>
        /// One-shot switch: set by SetCSVDataFile and cleared after the next file-based run, so
        /// later runs read the input wire again.
        /// </summary>
        private bool _load_from_file = false;   //flag to indicate load files data

        internal FlatBar fbTop;

        #region ToolButtons
        /// <summary>
        /// Values double as indexes into fbTop.Items and as 16-pixel slot positions in the toolbar
        /// bitmap strip; Settings is 0.
        /// </summary>
        enum _ToolButtons
        {
            Settings
        }
        #endregion

        private System.ComponentModel.Container components = null;

        #region Constructors
        public PB_AnalysisBase()
        {
            InitializeComponent();

            #region ToolBar

            // The embedded bitmap is a horizontal strip of 16x16 icons, one per tool button, in
            // _ToolButtons order.
            Bitmap bmpTools = new Bitmap(
                System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "DataAnalysis.Blocks.ToolButtons.bmp"));

            FlatBarButton[] oButtons = new FlatBarButton[] {
                       new FlatBarButton()};

            oButtons[(int)_ToolButtons.Settings].Name = "fbSettings";
            oButtons[(int)_ToolButtons.Settings].ToolTipText = "Settings...";

            for (int i = 0; i <= oButtons.Length - 1; i++)
            {
                // Button i takes the icon at x = i*16, so Settings (0) uses the rectangle from x 0
                // to 15; adding a button needs a matching icon further along the strip.
                oButtons[i].Image = bmpTools.Clone(
                    new Rectangle(i * 16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.DontCare);
                oButtons[i].BackColor = fbTop.BackColor;
                oButtons[i].OutlineColor = pnlHeader.ForeColor;
                oButtons[i].SelectColor = pnlHeader.BackColor;
                oButtons[i].Size = new System.Drawing.Size(24, 24);
                oButtons[i].Text = "";
                // All buttons share one click handler, which tells them apart by their index in
                // fbTop.Items.
                oButtons[i].Click += new System.EventHandler(ToolButton_Click);
                fbTop.Items.Add(oButtons[i]);
            }
            #endregion

            // The output wires exist before any analysis is assigned, so GetOutputData returns an
            // object for indexes 0 and 1 even before the first run.
            _output_analysis = new WD_DataAnalysis();
            _output_analysis_2 = new WD_DataAnalysis();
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
            this.fbTop = new CustomForms.FlatBar();
            this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlInput
            // 
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(110, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new System.Drawing.Size(17, 48);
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
            this.pnlHeader.Caption = "(Data Analysis)";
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
            // fbTop
            // 
            this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.fbTop.Location = new System.Drawing.Point(8, 8);
            this.fbTop.Name = "fbTop";
            this.fbTop.ShowToolTips = true;
            this.fbTop.ShowTopBorder = false;
            this.fbTop.Size = new System.Drawing.Size(80, 28);
            this.fbTop.TabIndex = 3;
            // 
            // PB_AnalysisBase
            // 
            this.Name = "PB_AnalysisBase";
            this.Size = new System.Drawing.Size(128, 64);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties
        /// <summary>
        /// DataAnalysis class reference.
        /// </summary>
        [Browsable(false)]
        public DataAnalysisBase Analysis
        {
            set
            {
                // A null assignment is ignored and keeps the previous analyzer.
                if (value != null)
                {
                    _analysis = value;
                    // Settings edits in the analyzer come back to this block as NotifyDataChange.
                    _analysis.SettingsChanged += new DataAnalysisBase.SettingsChangedEventHandler(_analysis_SettingsChanged);
                    // Item 0 is the Settings button, already added by the base constructor, so
                    // subclasses can assign Analysis in their own constructors; it is hidden for
                    // analyzers without settings.
                    fbTop.Items[0].Visible = _analysis.HasSettings;
                }
            }
            get
            {
                return _analysis;
            }
        }

        /// <summary>
        /// Optional second DataAnalysis class reference.
        /// </summary>
        [Browsable(false)]
        public DataAnalysisBase SecondaryAnalysis
        {
            set
            {
                _second_analysis = value;
                // Settings edits in the secondary analyzer also raise NotifyDataChange on this
                // block.
                _second_analysis.SettingsChanged += new DataAnalysisBase.SettingsChangedEventHandler(_second_analysis_SettingsChanged);
            }
            get
            {
                return _second_analysis;
            }
        }

        #endregion

        #region ScriptMethods
        /// <summary>
        /// Sets a CSV data file for analysis (bypassing any input data).
        /// When the data is analyzed on the next input, the input data will be ignored and the file loaded instead.
        /// </summary>
        /// <param name="file_name"></param>
        [Scriptable(Description = "Sets up a CSV data file for analysis.")]
        public void SetCSVDataFile(string file_name)
        {
            // Only records the path; AnalyzefromFile reads the file on the next ProcessData run,
            // and that run skips SetAnalysisParameters.
            _file_name = file_name;
            _load_from_file = true;
        }

        /// <summary>
        /// Gets the current result output objects as an array of strings. 
        /// </summary>
        /// <param name="index">Manual index</param>
        /// <returns></returns>
        [Scriptable(Description = "Queries the results object list at the given index.")]
        public string[] Results(int index)
        {
            Collections.IKeyValueProvider provider;

            // Index 0 selects the primary analyzer; any other value, negative ones included,
            // selects the secondary.
            if (index == 0)
                provider = _analysis;
            else
                provider = _second_analysis;

            // With no analyzer or no pairs the result is a one-element array holding an empty
            // string rather than null or an empty array.
            if (provider != null)
            {
                Collections.KeyValueCollection props = provider.GetKeyValuePairs(-1);
                
                if (props.Count > 0)
                {
                    // Pairs are flattened as key, value, key, value: three pairs give a
                    // six-element array {k0, v0, k1, v1, k2, v2}.
                    string[] ret_args = new string[props.Count * 2];
                    int j = 0;

                    for (int i = 0; i < props.Count; i++)
                    {
                        ret_args[j] = props[i].Key;
                        ret_args[j+1] = props[i].SimpleValue;
                        j += 2;
                    }

                    return ret_args;
                }
                else
                    return new string[] { string.Empty };
            }
            else
                return new string[] { string.Empty };
        }
        #endregion

        #region Events
        /// <summary>
        /// Both analyzers route settings edits to the same notification, so either one marks the
        /// block's data as changed.
        /// </summary>
        private void _analysis_SettingsChanged(object sender, EventArgs e)
        {
            NotifyDataChange();
        }

        private void _second_analysis_SettingsChanged(object sender, EventArgs e)
        {
            NotifyDataChange();
        }
        #endregion

        #region Public Methods
        public override bool CheckInputData()
        {
            // Only the connection state of input node 0 is checked here; the accepted wire types
            // come from CheckInputDataType.
            return
                (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
        }

        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // The base accepts no input type; each concrete block overrides this with the wire
            // types it can analyze.
            return false;
        }

        public override WireData GetOutputData(int Index)
        {
            switch (Index)
            {
                case 0:
                    return _output_analysis;
                case 1:
                    return _output_analysis_2;
                default:
                    // Any index other than 0 or 1 yields a fresh empty WireData, so the color,
                    // ready and type accessors below always have an object to read.
                    return new WireData();
            }
        }

        public override Color GetOutputDataColor(int Index)
        {
            return GetOutputData(Index).WireColor;
        }

        public override bool GetOutputDataReady(int Index)
        {
            return GetOutputData(Index).DataReady;
        }

        public override Type GetOutputDataType(int Index)
        {
            // Returns the runtime type of the wire object, which is WD_DataAnalysis for indexes 0
            // and 1.
            return GetOutputData(Index).GetType();
        }

        public override bool ProcessData()
        {
            bool bRet = false;
            WD_Samples data_in;
            StatusMessage oOldMsg;

            //data will be saved in wd_data_analysis
            oOldMsg = StatusNotify.SetMessage(new StatusMessage("Analyzing data...", StatusConstants.Normal));

            // The input is cast before the branch, so it is read in file mode too, and
            // SetSecondaryParameters receives it in both modes.
            data_in = (WD_Samples)(pnlInput.Node(0)).Data;

            if (_load_from_file)
            {
                try
                {
                    // An exception is shown as an error status and leaves bRet false, so the
                    // output is still published, marked not ready, instead of the run aborting.
                    bRet = _analysis.AnalyzefromFile(this._file_name);
                }
                catch (Exception eData)
                {
                    StatusNotify.SetMessage(new StatusMessage(eData.Message, StatusConstants.Error));
                }

                // ThrowDataChangedEvent is switched off while the analyzer and the ready flag are
                // written and switched back on afterwards.
                _output_analysis.ThrowDataChangedEvent = false;
                _output_analysis.SetData(_analysis);
                _output_analysis.SetDataReady(bRet);
                _output_analysis.ThrowDataChangedEvent = true;
                // Clearing the flag makes the file load a one-time override of the input wire.
                _load_from_file = false;
            }
            else
            {
                try
                {
                    // The hook runs before Analyze so subclasses can configure the analyzer from
                    // the input wire, such as its Complex flag.
                    SetAnalysisParameters(data_in, _analysis);
                    // The sample frequency is passed in hertz.
                    bRet = _analysis.Analyze(data_in.Data, data_in.get_SampleFreq(FreqUnits.Hz));
                }
                catch (Exception eData)
                {
                    StatusNotify.SetMessage(new StatusMessage(eData.Message, StatusConstants.Error));
                }

                _output_analysis.ThrowDataChangedEvent = false;
                _output_analysis.SetData(_analysis);
                _output_analysis.SetDataReady(bRet);
                _output_analysis.ThrowDataChangedEvent = true;
            }

            // The secondary runs only after a successful primary run; otherwise output 1 keeps its
            // previous data and ready flag.
            if (bRet && _second_analysis != null)
            {
                // From here on bRet reflects the secondary run, so the method returns the
                // secondary result whenever one runs.
                bRet = false;

                try
                {
                    SetSecondaryParameters(data_in, _analysis, _second_analysis);
                    // The secondary analyzes the primary's results and sample frequency, not the
                    // raw input wire.
                    bRet = _second_analysis.Analyze(_analysis.Data, _analysis.SampleFreq);
                }
                catch (Exception eData)
                {
                    StatusNotify.SetMessage(new StatusMessage(eData.Message, StatusConstants.Error));
                }

                _output_analysis_2.ThrowDataChangedEvent = false;
                _output_analysis_2.SetData(_second_analysis);
                _output_analysis_2.SetDataReady(bRet);
                _output_analysis_2.ThrowDataChangedEvent = true;
            }

            // An error set above changes the status code, so the earlier message is restored only
            // when every step left the status Normal.
            if (StatusNotify.Message.Code == StatusConstants.Normal)
                StatusNotify.SetMessage(oOldMsg);

            return bRet;
        }

        #endregion

        #region SetAnalysisParameters
        /// <summary>
        /// Called before Analyze is called to pass any parameters that require input sample.
        /// Examples are complex data.
        /// </summary>
        /// <param name="input_samples"></param>
        /// <param name="analysis"></param>
        protected virtual void SetAnalysisParameters(WD_Samples input_samples, DataAnalysisBase analysis)
        { }

        /// <summary>
        /// Called before Analyze is called for a secondary analysis.
        /// </summary>
        /// <param name="input_samples"></param>
        /// <param name="analysis"></param>
        /// <param name="second_analysis"></param>
        protected virtual void SetSecondaryParameters(WD_Samples input_samples, DataAnalysisBase analysis, DataAnalysisBase second_analysis)
        { }


        #endregion

        #region ToolButton/Paint Events
        private void fbTop_Paint(object sender, PaintEventArgs e)
        {
            // Width and height are reduced by one so the right and bottom edges of the rounded
            // border fall inside the client area.
            System.Drawing.Drawing2D.GraphicsPath gpBorder =
                Routines.GetRoundedRectangle(new Rectangle(0, 0,
                this.fbTop.ClientSize.Width - 1, this.fbTop.ClientSize.Height - 1), 4);
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            e.Graphics.DrawPath(System.Drawing.Pens.DarkGray, gpBorder);
            gpBorder.Dispose();
        }
        
        private void ToolButton_Click(object sender, EventArgs e)
        {
            // The sender's position in fbTop.Items is matched against _ToolButtons, the same order
            // used when the buttons were added.
            if (fbTop.Items.IndexOf((FlatBarButton)sender) == (int)_ToolButtons.Settings)
            {
                if (_analysis.HasSettings)
                    _analysis.ShowSettings();
            }
        }
        #endregion

        #region run-time overrides
        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            bool bRet = false;
            XmlElement analysis_config = (XmlElement)xmlElem["data_analysis"];
            XmlElement sec_analysis_config = (XmlElement)xmlElem["second_analysis"];

            // Returns false when the data_analysis element or the primary analyzer is missing; the
            // secondary is not loaded in that case.
            if (analysis_config != null && _analysis != null)
            {
                bRet = _analysis.LoadConfig(xmlConfig, analysis_config);

                // The second element is optional: without it, bRet stays the primary result; with
                // it, && skips the secondary load when the primary load failed.
                if (sec_analysis_config != null && _second_analysis != null)
                    bRet = bRet && _second_analysis.LoadConfig(xmlConfig, sec_analysis_config);
            }

            return bRet;
        }

        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            bool bRet = false;
            // The data_analysis element is appended even when no primary analyzer is set, in which
            // case the method returns false.
            XmlElement analysis_config = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("data_analysis"));

            if (analysis_config != null && _analysis != null)
            {
                bRet = _analysis.SaveConfig(xmlConfig, analysis_config);

                if (_second_analysis != null)
                {
                    // This element is appended before the && check, so it stays empty when the
                    // primary save failed.
                    XmlElement sec_analysis_config = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("second_analysis"));
                    bRet = bRet && _second_analysis.SaveConfig(xmlConfig, sec_analysis_config);
                }
            }

            return bRet;
        }

        protected override void NotifyRemove()
        {
            // Hides the primary analyzer's settings display when the block is removed.
            _analysis.HideSettings();            
        }
        #endregion
    }
}
