/*
 * Runs a loaded ADC simulation model as one block of a block diagram. Input node 0 takes a real or
 * complex waveform and the optional input node 1 takes a tone list. Output node 0 gives the
 * converted samples and output node 1 gives the model's read-write properties as key-value pairs.
 * Loading a model file goes through _LoadModel, which refreshes the caption, the info label and
 * the cached format, resolution and maximum clock. ProcessData runs the model on the control's
 * thread and rebuilds _output_samples. A single settings form and the XML configuration both read
 * and write the model's properties through this block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

using static DotNETRoutines.Constants;

using WireDataTypes;

using RALDAREN;
using RALDAREN.App;
using RALDAREN.Signal;
using RALDAREN.Signal.Simulation;
using RALDAREN.ADC.Simulation;
using RALDAREN.Scripting;

using BaseBlockControls;
using CustomForms;

using Collections;
using EvalADC.Blocks;

namespace EvalADC.Blocks {
    #region Classes...
    [DisplayInfo("ADC Model", "Models a user-selected ADC by using DortaTor' MOTIF™ Library.", "Models")]
    public class PB_ADCModel : ProcessBlock {
        #region Private Fields...
        /// <summary>
        /// Simulation engine, null until a model file loads; ModelFile, GetPropertyValue,
        /// SetPropertyValue and _RunModel need a loaded model.
        /// </summary>
        ADCSimulation _model;
        /// <summary>
        /// Cached copies of the model's output format, output resolution and maximum clock, set
        /// only by _SetOutputValues when a model is present.
        /// </summary>
        NumberFormat _output_format;
        int _res;
        double _max_fclk;
        /// <summary>
        /// Data for output node 0; each run replaces it with a new real or complex waveform, so a
        /// reference returned by an earlier GetOutputData call keeps the old object.
        /// </summary>
        WD_Samples _output_samples;
        /// <summary>
        /// Data for output node 1; GetOutputData hands out clones of it, never this instance.
        /// </summary>
        WD_KeyValue_Col _output_values;
        /// <summary>
        /// Read once from the INI in the constructor; it controls the debug group on the settings
        /// form and the "debug" XML element.
        /// </summary>
        bool _allow_debug;
        /// <summary>
        /// When true, _RunModel reloads the model before each run.
        /// </summary>
        bool _reload;
        /// <summary>
        /// Chooses whether the saved Center element reads "Frequency" or "Nyquist";
        /// OnNodeDataChange forces it to true whenever a tone list arrives.
        /// </summary>
        bool _use_tessitura;
        /// <summary>
        /// The open settings form, or null; the Closed handler clears it, so at most one form
        /// exists at a time.
        /// </summary>
        frmADCModel _frm_settings;
        /// <summary>
        /// Delegate created once so ProcessData can marshal _RunModel to the control's thread.
        /// </summary>
        System.Windows.Forms.MethodInvoker _CallRunModel;
        private System.ComponentModel.Container components = null;
        internal System.Windows.Forms.Label lblInfo;
        internal CustomForms.FlatBar fbTop;
        #endregion
        #region Internal Methods...
        /// <summary>
        /// Constructor
        /// </summary>
        public PB_ADCModel() {
            // Must run first, because the toolbar setup below reads the colors of fbTop and
            // pnlHeader.
            InitializeComponent();
            #region Control Setup...
            _CallRunModel = new MethodInvoker(_RunModel);
            #region Top Toolbar...
            // Icon strip of 16x16 tiles; button i takes the tile starting at x = i*16, so the
            // single settings button uses pixels 0 to 15.
            var Bmp = (Bitmap)Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("EvalADC.Blocks.ToolButtons.bmp"));
            var Buttons = new FlatBarButton[] { new FlatBarButton() };
            var fb = Buttons[0]; fb.Name = "fbSettings"; fb.ToolTipText = "Settings...";
            for (var i = 0; i <= Buttons.Length - 1; i++) {
                var item = Buttons[i];
                item.Image = (Image)Bmp.Clone(new Rectangle(i * 16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
                item.BackColor = fbTop.BackColor; item.OutlineColor = pnlHeader.ForeColor;
                item.SelectColor = pnlHeader.BackColor; item.Size = new System.Drawing.Size(24, 24);
                item.Text = @""; Buttons[i].Click += new EventHandler(ToolButton_Click);
                fbTop.Items.Add(Buttons[i]);
            }
            #endregion
            #endregion
            #region Create Internal Data Types...
            // Output objects exist before any run so GetOutputData never returns null; the sample
            // output starts as a real waveform.
            _output_samples = new WD_WaveformReal(); _output_values = new WD_KeyValue_Col();
            #endregion
            #region INI Settings...
            // Debug stays off unless the INI is loaded and every level, from component_list to
            // "ADC Model" to "debug", is found.
            _allow_debug = false;
            if (RALDAREN.App.Ini.Loaded) {
                var comps = RALDAREN.App.Ini.Config.ConfigObjectList("component_list");
                if (comps != null) {
                    var comp = comps.ConfigObject("ADC Model");
                    if (comp != null) {
                        var feat = comp.ConfigFeature("debug");
                        if (feat != null) _allow_debug = feat.Enabled;
                    }
                }
            }
            #endregion
            _reload = false; _use_tessitura = true;
        }
        /// <summary>
        /// Disposes the resources associated with this block.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The designer container is disposed only on an explicit dispose, and the base class
            // is disposed in both cases.
            if (disposing) if (components != null) components.Dispose(); base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent() {
            this.fbTop = new CustomForms.FlatBar();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlInput
            // 
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.NodeCount = 2;
            this.pnlInput.NodeMaxCount = 2;
            this.pnlInput.NodeMinCount = 2;
            this.pnlInput.Size = new System.Drawing.Size(17, 80);
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(238, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.NodeCount = 2;
            this.pnlOutput.NodeMaxCount = 2;
            this.pnlOutput.NodeMinCount = 2;
            this.pnlOutput.Size = new System.Drawing.Size(17, 80);
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.lblInfo);
            this.pnlClient.Controls.Add(this.fbTop);
            this.pnlClient.DockPadding.All = 8;
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(224, 80);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "ADC Model";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(256, 17);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(256, 96);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(80, 88);
            this.pnlResizer.Name = "pnlResizer";
            // 
            // fbTop
            // 
            this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.fbTop.Location = new System.Drawing.Point(8, 8);
            this.fbTop.Name = "fbTop";
            this.fbTop.ShowToolTips = true;
            this.fbTop.ShowTopBorder = false;
            this.fbTop.Size = new System.Drawing.Size(208, 28);
            this.fbTop.TabIndex = 3;
            this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblInfo.Location = new System.Drawing.Point(8, 40);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(208, 32);
            this.lblInfo.TabIndex = 4;
            // 
            // PB_ADCModel
            // 
            this.Name = "PB_ADCModel";
            this.Size = new System.Drawing.Size(256, 96);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Public Properties...
        /// <summary>
        /// Gets or sets the ADC model file name.
        /// </summary>
        public string ModelFile {
            [Scriptable(Description="Gets the ADC model file name.", 
                Name="ModelFile")]
            get { return _model.FileName; }
            // A failed load is not reported here; it leaves the block with no model and the plain
            // caption.
            [Scriptable(Description="Loads the ADC model using the given file name.", 
                Name="LoadModel")]
            set { _LoadModel(value); }
        }
        public bool UseTessitura { get { return _use_tessitura; } set { _use_tessitura = value; } }
        public bool AllowDebug { get { return _allow_debug; } }
        public bool Reload { get { return _reload; } set { _reload = value; } }
        /// <summary>
        /// Gets wether the ADC model is imported.
        /// </summary>
        public bool Imported {
            // True whenever a model object exists, whether it came from _LoadModel or CreateModel.
            [Scriptable(Description="Gets whether the ADC model is imported.",
                Name="Imported")]
            get { return (_model != null); }
        }
        public ADCSimulation Model { get { return _model; } }
        public NumberFormat OutputFormat { get { return _output_format; } }
        /// <summary>
        /// Gets the ADC model output number format as a string.
        /// </summary>
        public string OutputFormatString {
            [Scriptable(Description="Gets the ADC model output number format as a string.",
                Name="OutputFormat")]
            get { 
                // Uses the same analysis-library format provider as the info label, so both show
                // the format the same way.
                return string.Format(new RALDAREN.Signal.Analysis.adianalysis.NumberFormatProvider(), "{0}", _output_format); 
            }
        }
        /// <summary>
        /// Gets the ADC model resolution.
        /// </summary>
        public int Resolution {
            [Scriptable(Description="Gets the ADC model resolution.",
                Name="Resolution")]
            get { return _res; }
        }
        /// <summary>
        /// Gets the ADC model maximum clock frequency.
        /// </summary>
        public double MaxClkFreq {
            [Scriptable(Description="Gets the ADC model maximum clock frequency.", 
                Name="MaxClkFreq")]
            get { return _max_fclk; }
        }

        /// <summary>
        /// Gets the value of the property specified by block and property names.
        /// </summary>
        [Scriptable(Description="Gets the value of the property specified by block and property names.")]
        public string GetPropertyValue(string block_name, string prop_name) {
            // A missing block and property combination throws ArgumentException instead of
            // returning null.
            if (_model.ChipProperties[block_name, prop_name] == null) 
                throw new System.ArgumentException("Block and property name combination does not exist.");
            else
                return _model.ChipProperties[block_name, prop_name].Value;
        }
        /// <summary>
        /// Sets the value of the property specified by block and property names.
        /// </summary>
        [Scriptable(Description="Sets the value of the property specified by block and property names.")]
        public void SetPropertyValue(string block_name, string prop_name, string value) {
            SimulationProperty prop;
            // The caller's names only locate the property; the write goes through the model using
            // the property's own block name and internal name.
            if ((prop = _model.ChipProperties[block_name, prop_name]) == null) throw new System.ArgumentException("Block and property name combination does not exist.");
            SetProp(prop.BlockName, prop.InternalName, value);
        }
        /// <summary>
        /// Thin pass-throughs to the model, used elsewhere with internal names such as
        /// "GLOBAL"/"fclk" and "settings"/"nthnyquist".
        /// </summary>
        internal string GetProp(string blockName, string propName) { return _model.GetProp(blockName, propName); }
        internal void SetProp(string blockName, string propName, string value) { _model.SetProp(blockName, propName, value); }
        #endregion
        #region Public Methods...
        public override bool CheckInputData() {
            // Only the waveform input must be validly connected; the tone-list input is optional.
            return ((PortNode)pnlInput.Node(0)).ConnectState == PortNode.NodeConnectState.ConnectValid;
        }
        public override bool CheckInputDataType(int Index, Type DataType) {
            // Node 1 accepts only a tone list, and every other index accepts a real or complex
            // waveform.
            if (Index == 1) return DataType == typeof(WD_CWTone_List);
            return DataType == typeof(WD_WaveformReal) || 
                DataType == typeof(WD_WaveformComplex);
        }
        public override bool CheckSetup() {
            return _model != null;
        }
        public override WireData GetOutputData(int Index) {
            switch (Index) {
                // Samples are returned by reference and values as a clone; any index other than 0
                // or 1 gets an empty WireData.
                case 0: return _output_samples;
                case 1: return (WireData)_output_values.Clone();
                default: return new WireData();
            }
        }
        /// <summary>
        /// Color, readiness and type all come from GetOutputData, so each call for index 1 makes a
        /// fresh clone.
        /// </summary>
        public override Color GetOutputDataColor(int Index) { return GetOutputData(Index).WireColor; }
        public override bool GetOutputDataReady(int Index) { return GetOutputData(Index).DataReady; }
        public override Type GetOutputDataType(int Index) { return GetOutputData(Index).GetType(); }
        public override bool ProcessData() {
            // Off the UI thread, BeginInvoke followed by EndInvoke blocks until _RunModel finishes
            // on the control's thread. The result is the readiness of whatever _output_samples
            // holds afterwards.
            if (InvokeRequired) EndInvoke(BeginInvoke(_CallRunModel)); else _RunModel(); return _output_samples.DataReady;
        }
        void _RunModel() {
            // The cast relies on CheckInputDataType, which only admits real or complex waveforms
            // on this node.
            WD_Samples input = (WD_Samples)pnlInput.Node(0).Data;
            SignalFormat fmt;
            // The busy message is kept so it can be passed back to StatusNotify after a successful
            // run; on failure an error message is posted instead.
            var sm = StatusNotify.SetMessage(new StatusMessage("Running " + _model.Name + " ADC model...", StatusConstants.Busy));
            if (input is WD_WaveformComplex) fmt = SignalFormat.Complex; 
            else fmt = SignalFormat.Real;
            try {
                // -1 means no clock change; Run may set it through ref, and only a positive value
                // is applied below.
                var target_clk = -1.0;
                // Wraps the input as analog data whose header carries the sample count, along with
                // the sample frequency in Hz.
                var data = new AnalogData(new SignalHeader("", 0, Convert.ToInt32(input.Length)), input.Data, fmt,
                    input.get_SampleFreq(FreqUnits.Hz));
                if (_reload) _model.Reload();
                var o = _model.Run(data, ref target_clk);
                if (target_clk > 0) { 
                    // The returned clock becomes the GLOBAL fclk property, and an open settings
                    // form refreshes its global fields so it shows the new value.
                    SetProp("GLOBAL", "fclk", target_clk.ToString());
                    if (_frm_settings != null) _frm_settings._SetupGlobals();
                }
                // The output type follows the model's output format, not the input's format.
                if (o.Format == SignalFormat.Complex) _output_samples = new WD_WaveformComplex();
                else _output_samples = new WD_WaveformReal();
                // Events are muted and readiness is cleared while the data is filled, so listeners
                // never see a half-built waveform; both are restored after InitData.
                _output_samples.ThrowDataChangedEvent = false;
                _output_samples.SetDataReady(false);
                _output_samples.set_SampleFreq(FreqUnits.Hz, o.SampleFrequency);
                // The model output holds integer codes.
                int[] output_values = (int[])o.Data;
                // Only for two's-complement output are the codes converted from signed to two's
                // complement at _res bits; other formats pass through unchanged.
                if (_output_format == NumberFormat.TwosComplement) {
                    RALDAREN.Signal.Analysis.adianalysis.ConvertNumberFormat(ref output_values[0], ref output_values[0], output_values.Length, _res, 
                        Convert.ToInt32(NumberFormat.Signed), Convert.ToInt32(NumberFormat.TwosComplement));
                }
                // The integer codes are stored as doubles in the output waveform.
                _output_samples.InitData(WD_Array.ToDouble(output_values));
                _output_samples.ThrowDataChangedEvent = true;
                _output_samples.SetDataReady(true);
                StatusNotify.SetMessage(sm);
            } catch (Exception e) { StatusNotify.SetMessage(new StatusMessage(e.Message + Environment.NewLine + e.StackTrace, StatusConstants.Error)); }
        }
        /// <summary>
        /// Creates an ADC model using the given file name. The model cannot be set interactively.
        /// </summary>
        public void CreateModel(string fileName) { _model = new ADCSimulation(fileName); }
        /// <summary>
        /// Disposes any current model before building the new one, so a failed construction leaves
        /// no model and returns false. The caption and output values are refreshed in both cases.
        /// </summary>
        private bool _LoadModel(string FileName) {
            bool results = true;
            try {
                if (_model != null) {
                    _model.Dispose(); _model = null;
                }
                _model = new ADCSimulation(FileName);
            } catch (Exception) { _model = null; results = false; }
            SetCaption(); _SetOutputValues();
            return results;
        }
        /// <summary>
        /// Updates the caption of the ADC model block to show the selected ADC model.
        /// </summary>
        public void SetCaption() {
            if (_model != null) pnlHeader.Caption = "ADC Model : " + _model.Name;
            else pnlHeader.Caption = "ADC Model";
        }
        void _SetOutputValues() {
            SimulationPropertyList plist;
            RALDAREN.Signal.Analysis.adianalysis.NumberFormatProvider fmt;
            if (_model != null) {
                // Only read-write ADC properties reach output node 1, each as a name and value
                // pair.
                plist = _model.ADCProperties.FilterFor(null, null, SimulationProperty.PermissionLevel.ReadWrite);
                fmt = new RALDAREN.Signal.Analysis.adianalysis.NumberFormatProvider();
                // Cleared before filling so that loading another model does not accumulate
                // entries.
                _output_values.Items.Clear();
                foreach (SimulationProperty prop in plist) { _output_values.Items.Add(new Collections.KeyValuePair(prop.Name, prop.Value)); }
                _output_values.SetDataReady(true);
                _output_format = _model.OutputNumberFormat;
                _res = _model.OutputResolution;
                _max_fclk = _model.ClockMax;
                // For example, a 12-bit model shows its formatted output format on the first line
                // and "Resolution = 12" on the second.
                lblInfo.Text = string.Format(fmt, "Output Format = {0}", _output_format) + Environment.NewLine + string.Format("Resolution = {0}", _res);
            } else { lblInfo.Text = ""; _output_values.Items.Clear(); _output_values.SetDataReady(false); }
        }
        #endregion
        /// <summary>
        /// Settings has the value 0, the index of the only toolbar button.
        /// </summary>
        enum _ToolButtons { Settings }

        private void ToolButton_Click(object sender, EventArgs e) {
            // The button is identified by its position in fbTop; index 0 is the settings button.
            if (fbTop.Items.IndexOf((CustomForms.FlatBarButton)sender) == 0) {
                if (_frm_settings == null) {
                    ADCSimulation tmp_mdl = null;
                    if (_model != null) {
                        tmp_mdl = new ADCSimulation(_model.FileName);
                        tmp_mdl.SelectedModeIndex = _model.SelectedModeIndex;
                        SimulationPropertyList plist = _model.ChipProperties;
                        for (int i = 0; i <= plist.Count - 1; i++) {
                            SimulationProperty prop = tmp_mdl.ChipProperties[i];
                            if (prop.Permission == SimulationProperty.PermissionLevel.ReadWrite)
                                prop.Value = plist[i].Value;
                        }
                    }
                    // The form gets this block and works on the model through the block's members.
                    _frm_settings = new frmADCModel(this);
                    // Closed disposes the form and clears the reference, so the next click builds
                    // a new form; LoadingSettings sets up the debug controls and global fields as
                    // the form loads.
                    _frm_settings.Closed += new EventHandler(_frm_settings_Closed);
                    _frm_settings.LoadingSettings += new SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
                    _frm_settings.Show();
                } else _frm_settings.Activate();
            }
        }
        private void fbTop_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            // Rounded outline with radius 4, one pixel smaller than the client area so the right
            // and bottom edges stay visible.
            var p = CustomDrawing.Routines.GetRoundedRectangle(
                new Rectangle(0, 0, fbTop.ClientSize.Width - 1, fbTop.ClientSize.Height - 1), 4);
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            e.Graphics.DrawPath(Pens.DarkGray, p);
            // The path is disposed after drawing because each paint creates a new one.
            p.Dispose();
        }
        private void _frm_settings_LoadingSettings(object sender, System.ComponentModel.CancelEventArgs e) {
            // The debug group and the reload checkbox reflect the INI flag and _reload only when
            // debugging is allowed.
            _frm_settings.gbDebug.Visible = _allow_debug;
            _frm_settings._SetupGlobals();
            if (_allow_debug) _frm_settings.chkReload.Checked = _reload;
        }
        private void _frm_settings_Closed(object sender, EventArgs e) {
            _frm_settings.Dispose(); _frm_settings = null;
        }

        /// <summary>
        /// Returns true only when the base load succeeds and no exception occurs. Any exception,
        /// such as from a missing FileName, Center or props element, is swallowed and reported as
        /// false, and any settings already read stay applied.
        /// </summary>
        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem) {
            bool res = false;
            if (base.OnLoadConfig(xmlConfig, xmlElem)) {
                try {
                    string file = xmlElem["FileName"].FirstChild.Value;
                    // Center is read only when no tone list is connected, because a connected tone
                    // list sets _use_tessitura itself in OnNodeDataChange.
                    if (((PortNode)pnlInput.Node(1)).ConnectState == PortNode.NodeConnectState.NoConnect)
                        _use_tessitura = xmlElem["Center"].FirstChild.Value.Equals("Frequency");
                    if (_allow_debug) {
                        XmlElement dbg = xmlElem["debug"]; 
                        if (dbg != null) { _reload = Convert.ToBoolean(dbg.GetAttribute("reload")); }
                    }
                    // An empty file name skips loading and keeps the current model.
                    if (!string.Empty.Equals(file)) _LoadModel(file);
                    if (_model != null) {
                        XmlNodeList nodes;
                        XmlElement sim = xmlElem["sim"];
                        if (sim != null) {
                            // Restores the mode, then matches chip property values to the saved
                            // prop elements by position, not by their name attribute. With 10
                            // properties and 8 saved entries, the last 2 keep their current
                            // values.
                            _model.SelectedModeIndex = Convert.ToInt32(sim.GetAttribute("mode"));
                            SimulationPropertyList plist = _model.ChipProperties;
                            nodes = sim["props"].GetElementsByTagName("prop");
                            for (int i = 0; i <= plist.Count - 1; i++) {
                                if (i < nodes.Count) { 
                                    XmlElement node = (XmlElement)nodes[i];
                                    plist[i].Value = node.GetAttribute("value"); 
                                }
                            }
                        }
                    }
                    res = true;
                } catch (Exception) { }
            }
            return res;
        }
        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem) {
            // Without a model only the base content is written, and the method returns true in
            // every case.
            base.OnSaveConfig(xmlConfig, xmlElem); string fileName;
            if (_model != null) fileName = _model.FileName; else fileName = "";
            if (_model != null) {
                xmlElem.AppendChild(xmlConfig.CreateElement("FileName")).AppendChild(xmlConfig.CreateTextNode(fileName));
                // Frequency, Nyquist and Jitter are written from model properties, but
                // OnLoadConfig does not read these three elements back.
                xmlElem.AppendChild(xmlConfig.CreateElement("Frequency")).AppendChild(xmlConfig.CreateTextNode(GetProp("GLOBAL", "tessitura")));
                xmlElem.AppendChild(xmlConfig.CreateElement("Nyquist")).AppendChild(xmlConfig.CreateTextNode(GetProp("settings", "nthnyquist")));
                xmlElem.AppendChild(xmlConfig.CreateElement("Jitter")).AppendChild(xmlConfig.CreateTextNode(GetProp("settings", "extjitter")));
                xmlElem.AppendChild(xmlConfig.CreateElement("Center")).AppendChild(xmlConfig.CreateTextNode((_use_tessitura ? "Frequency" : "Nyquist")));
                if (_allow_debug) {
                    XmlElement dbg = xmlConfig.CreateElement("debug");
                    dbg.SetAttribute("reload", _reload.ToString());
                    xmlElem.AppendChild(dbg);
                }
                XmlElement settings = xmlConfig.CreateElement("sim");
                SimulationPropertyList plist = _model.ChipProperties;
                XmlElement props = xmlConfig.CreateElement("props");
                // Properties are written in ChipProperties order, which the positional restore in
                // OnLoadConfig depends on.
                settings.SetAttribute("mode", _model.SelectedModeIndex.ToString());
                for (int i = 0; i <= plist.Count - 1; i++) {
                    SimulationProperty prop = plist[i];
                    XmlElement node = xmlConfig.CreateElement("prop");
                    node.SetAttribute("name", prop.Name);
                    node.SetAttribute("value", prop.Value);
                    props.AppendChild(node);
                }
                settings.AppendChild(props);
                xmlElem.AppendChild(settings);
            }
            return true;
        }

        protected override void OnNodeDataChange(object Sender, NodeEventArgs e) {
            if (_model == null) return;
            // Acts only when a model is loaded and a tone list is connected to input node 1.
            if (Sender == pnlInput && e.Index == 1 && e.Node.ConnectState != PortNode.NodeConnectState.NoConnect && e.Node.Data is WD_CWTone_List) {
                var tones = (WD_CWTone_List)e.Node.Data;
                var f = 0.0;
                // Picks the enabled tone with the largest absolute frequency and keeps its sign,
                // using coherent frequencies for a coherent list. Enabled tones at -30 MHz and 20
                // MHz give f = -30e6, and with no enabled tone f stays 0.
                if (tones.Coherent) {
                    for (int i = 0; i <= tones.Tones.Count - 1; i++) {
                        double tmp = tones.Tones[i].GetCoherentFrequency(FreqUnits.Hz);
                        if ((tones.Tones[i].Enabled && System.Math.Abs(tmp) > System.Math.Abs(f))) f = tmp;
                    }
                } else {
                    for (int i = 0; i <= tones.Tones.Count - 1; i++) {
                        double tmp = tones.Tones[i].GetFrequency(FreqUnits.Hz);
                        if ((tones.Tones[i].Enabled && System.Math.Abs(tmp) > System.Math.Abs(f))) f = tmp;
                    }
                }
                // A tone-driven frequency switches the saved Center back to "Frequency", writes f
                // to GLOBAL tessitura and refreshes an open settings form.
                _use_tessitura = true;
                SetProp("GLOBAL", "tessitura", f.ToString());
                if (_frm_settings != null) _frm_settings._SetupGlobals();
            }
        }
        /// <summary>
        /// Closing the form on removal triggers its Closed handler, which disposes it and clears
        /// the reference.
        /// </summary>
        protected override void NotifyRemove() { if (_frm_settings != null) _frm_settings.Close(); }
    }
    #endregion
}
