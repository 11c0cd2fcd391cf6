/*
 * A source block that emits loaded vector data as a waveform on output 0 and the loader's saved
 * configuration as an XML string on output 1. The constructor builds a one-button toolbar and
 * reads a security level and an RxGeneration feature flag from the ini "Vector Generator" entry.
 * The Settings button opens frmVectorGenerator, which edits this block's own DataFileLoader
 * directly. Validation serializes that loader into _loaderSettings and rebuilds the block's vector
 * combo box, while cancelling replaces the loader and reloads it from that string. ProcessData
 * reads the combo box's selected entry, and OnSaveConfig/OnLoadConfig round-trip _loaderSettings
 * together with the selected position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BaseBlockControls;
using RALDAREN;
using RALDAREN.Scripting.Python;
using WireDataTypes;
using DotNETRoutines;
using CustomDrawing;
using CustomForms;
using System.Drawing.Drawing2D;
using DortaTor.Vector.Common;
using RALDAREN.Forms;

namespace DortaTor.Vector.Blocks
{
    [RALDAREN.DisplayInfo("Vector Generator", "Generates a customized vector.", "Sources")]
    public class SB_VectorGenerator : SourceBlock, ISecurityLevelProvider
    {
        /// <summary>
        /// Buttons appear on toolbar left-to-right according to the order defined by the string below.
        /// </summary>
        private enum _ToolButtons
        {
            /// <summary>
            /// The value is used both as the button's index in tbarButtons and fbTop.Items and as
            /// its tile column in the toolbar bitmap.
            /// </summary>
            Settings = 0
        }

        #region Class Variables

        /// <summary>
        /// Output 0. ProcessData replaces this with a new waveform object on every run, so its
        /// concrete type depends on the selected vector.
        /// </summary>
        WD_Samples _outputSamples;
        /// <summary>
        /// Output 1, carrying the text of _loaderSettings.
        /// </summary>
        WD_String _outputXML;
        frmVectorGenerator _frmSettings;
        /// <summary>
        /// Last bounds of the settings window, saved when it closes and reapplied when it is
        /// reopened; Empty means the window's default start position is used.
        /// </summary>
        Rectangle _frmBounds;
        private ComboBox vectorComboBox;
        /// <summary>
        /// Shared with the settings form, which edits it in place. The cancel handler replaces it,
        /// so a form opened later receives whichever instance is current.
        /// </summary>
        private DataFileLoader _dataFileLoader;
        /// <summary>
        /// XML of the loader's last accepted configuration, or an empty string when no vectors are
        /// loaded. It is the source for the XML output, for restoring after a cancel, and for
        /// saving.
        /// </summary>
        private string _loaderSettings;
        internal CustomForms.FlatBar fbTop;
        private System.ComponentModel.Container components = null;
        private DataSecurityLevel _securityLevel;
        /// <summary>
        /// Kept so the RxGeneration flag can be added again whenever _InitDataFileLoader creates a
        /// new loader.
        /// </summary>
        private bool _rxGenerationEnabled;
        #endregion


        public SB_VectorGenerator()
        {
            this.InitializeComponent();

            // Create the flat bar toolbar.
            System.IO.Stream ioBitmap = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DortaTor.Vector.Blocks.ToolButtons.bmp");
            Bitmap bmpButtons = (Bitmap)Image.FromStream(ioBitmap);

            CustomForms.FlatBarButton[] tbarButtons = new CustomForms.FlatBarButton[]
                {
                    new CustomForms.FlatBarButton(),
                };

            FlatBarButton fbButton = tbarButtons[(int)_ToolButtons.Settings];
            fbButton.Name = "fbSettings";
            fbButton.ToolTipText = "Settings...";

            for (int iLoop = 0; iLoop <= tbarButtons.Length - 1; iLoop++)
            {
                FlatBarButton fbCurButton = tbarButtons[iLoop];

                // Button i takes the tile at x = i * 16, so Settings (0) uses the rectangle (0, 0,
                // 16, 16).
                fbCurButton.Image = bmpButtons.Clone(new System.Drawing.Rectangle(iLoop * 16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
                fbCurButton.BackColor = this.fbTop.BackColor;
                fbCurButton.OutlineColor = this.pnlHeader.ForeColor;
                fbCurButton.SelectColor = this.pnlHeader.BackColor;

                fbCurButton.Size = new System.Drawing.Size(24, 24);
                fbCurButton.Text = "";

                // Every button shares one handler, which identifies the button by its position in
                // fbTop.Items.
                tbarButtons[iLoop].Click += new EventHandler(ToolButton_Click);
                this.fbTop.Items.Add(tbarButtons[iLoop]);
            }

            _outputSamples = new WD_Samples();
            _outputXML = new WD_String();
            _InitDataFileLoader();
            _loaderSettings = "";

            this._frmBounds = Rectangle.Empty;

            // Stays disabled until _RefreshVectorComboBox finds loaded controls.
            this.vectorComboBox.Enabled = false;

            _securityLevel = DataSecurityLevel.None;
            if (RALDAREN.App.Ini.Loaded)
            {
                // Get .ini [component_list]
                RALDAREN.App.IniObjectList coListComponents = RALDAREN.App.Ini.Config.ConfigObjectList("component_list");
                if (coListComponents != null)
                {
                    // Get block configuration section for this block
                    RALDAREN.App.IniObject objMyComponent = coListComponents.ConfigObject("Vector Generator");
                    if (objMyComponent != null)
                    {
                        System.Xml.XmlElement elemMyComponent = objMyComponent.SourceElement;
                        if (elemMyComponent.HasAttribute("SecurityLevel"))
                        {
                            // Enum.Parse throws if the attribute text is not a DataSecurityLevel
                            // name or number, and that exception leaves the constructor.
                            this._securityLevel = (DataSecurityLevel)Enum.Parse(typeof(DataSecurityLevel),
                                elemMyComponent.GetAttribute("SecurityLevel"));
                        }

                        // Determine whether Rx Generation is supported
                        var _RxGenerationFeature = objMyComponent.ConfigFeature("RxGeneration");
                        if (_RxGenerationFeature != null && _RxGenerationFeature.Enabled)
                        {
                            // This flag is added to the loader created above. If the settings
                            // window is cancelled, it is added again to the rebuilt loader.
                            this._rxGenerationEnabled = true;
                            this._dataFileLoader.ExtendedProperties.Add("AVG_RxGenerationEnable", true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes of resources used by this block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component_Designer_Constructor

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.fbTop = new CustomForms.FlatBar();
            this.vectorComboBox = new System.Windows.Forms.ComboBox();
            base.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOutput
            // 
            base.pnlOutput.Location = new System.Drawing.Point(174, 15);
            base.pnlOutput.NodeCount = 2;
            base.pnlOutput.NodeMaxCount = 2;
            base.pnlOutput.NodeMinCount = 2;
            base.pnlOutput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlHeader
            // 
            base.pnlHeader.Caption = "Vector Generator";
            base.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            base.pnlHeader.Size = new System.Drawing.Size(192, 17);
            // 
            // pnlClient
            // 
            base.pnlClient.Controls.Add(this.vectorComboBox);
            base.pnlClient.Controls.Add(this.fbTop);
            base.pnlClient.Location = new System.Drawing.Point(-1, 15);
            base.pnlClient.Padding = new System.Windows.Forms.Padding(8);
            base.pnlClient.Size = new System.Drawing.Size(176, 48);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(48, 72);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Size = new System.Drawing.Size(192, 64);
            // 
            // fbTop
            // 
            this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.fbTop.Location = new System.Drawing.Point(8, 8);
            this.fbTop.Name = "fbTop";
            this.fbTop.ShowToolTips = true;
            this.fbTop.ShowTopBorder = false;
            this.fbTop.Size = new System.Drawing.Size(160, 28);
            this.fbTop.TabIndex = 3;
            this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
            // 
            // vectorComboBox
            // 
            this.vectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.vectorComboBox.FormattingEnabled = true;
            this.vectorComboBox.Location = new System.Drawing.Point(40, 12);
            this.vectorComboBox.Name = "vectorComboBox";
            this.vectorComboBox.Size = new System.Drawing.Size(121, 21);
            this.vectorComboBox.TabIndex = 4;
            this.vectorComboBox.SelectedIndexChanged += new System.EventHandler(this.vectorComboBox_SelectedIndexChanged);
            // 
            // SB_VectorGenerator
            // 
            this.Name = "SB_VectorGenerator";
            this.Size = new System.Drawing.Size(192, 64);
            base.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        

        /// <summary>
        /// Index 0 is the samples and index 1 the XML string, matching the two output nodes. Any
        /// other index gets a fresh WireData, so the three getters below report that object's
        /// defaults.
        /// </summary>
        public override BaseBlockControls.WireData GetOutputData(int Index)
        {
            if (Index == 0)
                return _outputSamples;
            else if (Index == 1)
                return _outputXML;
            return new BaseBlockControls.WireData();
        }

        public override System.Drawing.Color GetOutputDataColor(int Index)
        {
            return GetOutputData(Index).WireColor;
        }

        public override bool GetOutputDataReady(int Index)
        {
            return GetOutputData(Index).DataReady;
        }

        public override System.Type GetOutputDataType(int Index)
        {
            return GetOutputData(Index).GetType();
        }

        public override bool ProcessData()
        {
            bool bStart = false;   // Assume failure.

            try
            {
                // Starts from an empty complex waveform so that, with no vectors loaded, output 0
                // still becomes ready, only with no samples.
                this._outputSamples = new WD_WaveformComplex();
                this._outputSamples.ThrowDataChangedEvent = false;

                // The XML output is refreshed first and does not depend on any vector being
                // selected.
                this._outputXML.Value = this._loaderSettings;
                this._outputXML.Value.ToString();
                this._outputXML.SetDataReady(true);
                this._outputXML.ThrowDataChangedEvent = true;

                // DataSource is set only by _RefreshVectorComboBox when the loader has controls,
                // so a non-null value means there is at least one item.
                if (vectorComboBox.DataSource != null)
                {
                    VectorGeneratorControl item = vectorComboBox.SelectedItem as VectorGeneratorControl;

                    // The first vector supplies the status name, the sample rate and, for two
                    // vectors, the interleave length.
                    DataVector[] arrVector = item.Vectors;

                    CustomForms.StatusMessage msgStatus = this.StatusNotify.SetMessage(new CustomForms.StatusMessage(string.Format("Generating {0} vector...",
                        arrVector[0].DisplayName),
                        CustomForms.StatusConstants.Normal));

                    // Exactly two vectors are interleaved into a complex waveform, using the first
                    // vector's length as the count. Any other count takes only the first vector as
                    // a real waveform.
                    if (arrVector.Length == 2)
                    {
                        this._outputSamples = new WD_WaveformComplex();
                        this._outputSamples.InitData(DotNETRoutines.Math.InterleaveArray(arrVector[0].Data, arrVector[1].Data, arrVector[0].Data.Length));
                    }
                    else
                    {
                        this._outputSamples = new WD_WaveformReal();
                        this._outputSamples.InitData(arrVector[0].Data);
                    }
                    this._outputSamples.SecurityLevel = this._securityLevel;
                    this._outputSamples.set_SampleFreq(Constants.FreqUnits.Hz, arrVector[0].SampleRate);

                    this.StatusNotify.SetMessage(msgStatus);
                }

                // The waveform is marked ready before change events are switched on.
                this._outputSamples.SetDataReady(true);
                this._outputSamples.ThrowDataChangedEvent = true;
                bStart = true;    // Indicate success.
            }
            catch (RALDAREN.Scripting.Python.PyAPIException ex)
            {
                // The {1}{1} places a blank line between the Python error message and its Python
                // stack trace.
                this.StatusNotify.SetMessage(new CustomForms.StatusMessage(string.Format("{0}{1}{1}{2}",
                    ex.Message, Environment.NewLine,
                    ex.PyStackTrace), CustomForms.StatusConstants.Error));
            }
            catch (Exception ex)
            {
                this.StatusNotify.SetMessage(new CustomForms.StatusMessage(string.Format("{0} : {1}",
                    ex.GetType(), ex.Message), CustomForms.StatusConstants.Error));
            }

            // False after any exception. The XML output may already have been updated and marked
            // ready by then.
            return bStart;
        }

        /// <summary>
        /// Builds a fresh loader with the add-file button and resolution control hidden, and points
        /// its plugin search at this assembly's folder. It does not add the RxGeneration flag, so
        /// callers apply that themselves.
        /// </summary>
        private void _InitDataFileLoader()
        {
            _dataFileLoader = new DataFileLoader();
            _dataFileLoader.ShowAddDataFileButton = false;
            _dataFileLoader.ShowResolutionControl = false;
            _dataFileLoader.FindPluginsPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        private void ToolButton_Click(object sender, System.EventArgs e)
        {
            if (this.fbTop.Items.IndexOf((CustomForms.FlatBarButton)sender) == (int)_ToolButtons.Settings)
            {
                // Only one settings window exists at a time. A later click brings the open one to
                // the front.
                if (this._frmSettings == null)
                {
                    _frmSettings = new frmVectorGenerator();
                    // The Closed handler disposes the form and clears this field, so the next
                    // click creates a new window.
                    _frmSettings.Closed += new EventHandler(this._frmSettings_Closed);
                    _frmSettings.CancelledSettings += new EventHandler(_frmSettings_CancelledSettings);
                    _frmSettings.LoadedSettings += new EventHandler(_frmSettings_LoadedSettings);
                    _frmSettings.ValidatingSettings += new System.ComponentModel.CancelEventHandler(_frmSettings_ValidatingSettings);
                    if (this._frmBounds != Rectangle.Empty)
                    {
                        this._frmSettings.StartPosition = FormStartPosition.Manual;
                        this._frmSettings.Bounds = this._frmBounds;
                    }
                    // The form gets the same loader instance, so its edits change the block's
                    // loader immediately. That is why cancelling rebuilds the loader from
                    // _loaderSettings.
                    this._frmSettings.DataFileLoaderControl = this._dataFileLoader;
                    this._frmSettings.Show();
                }
                else
                    this._frmSettings.Activate();
            }
        }

        /// <summary>
        /// Stores the loader's current state, rebuilds the combo box at the form's selected
        /// position, then tells downstream blocks the data changed.
        /// </summary>
        private void _frmSettings_SettingsChanged(object sender, EventArgs e)
        {
            if (_dataFileLoader.LoadedControls.Length > 0)
                _loaderSettings = _dataFileLoader.SaveVectorConfig();  // save loaded vector settings
            else
                _loaderSettings = "";

            _RefreshVectorComboBox(_frmSettings.SelectedItemIndex);

            this.NotifyDataChange();
        }

        private void _frmSettings_CancelledSettings(object sender, EventArgs e)
        {
            _InitDataFileLoader();  // reinitialize the DataFileLoader and restore the saved settings
            if (_rxGenerationEnabled)
                _dataFileLoader.ExtendedProperties.Add("AVG_RxGenerationEnable", true);
            // An empty string means nothing was loaded, so the new loader stays empty.
            if(_loaderSettings != "")
                _dataFileLoader.LoadVectorConfig(_loaderSettings); 
        }

        private void _frmSettings_Closed(object sender, EventArgs e)
        {
            // The bounds are read before disposal so a reopened window appears in the same place.
            _frmBounds = this._frmSettings.Bounds;
            this._frmSettings.Dispose();
            this._frmSettings = null;
        }

        private void _frmSettings_LoadedSettings(object sender, EventArgs e)
        {
            // Once the form has loaded, it takes over the block's current selection so both show
            // the same vector.
            _frmSettings.SelectedItemIndex = vectorComboBox.SelectedIndex;
        }

        private void _frmSettings_ValidatingSettings(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Commits the accepted edits: the serialized loader state becomes the block's
            // settings, the combo box follows the form's choice, and consumers are notified.
            if (_dataFileLoader.LoadedControls.Length > 0)
                _loaderSettings = _dataFileLoader.SaveVectorConfig();  // save loaded vector settings
            else
                _loaderSettings = "";

            _RefreshVectorComboBox(_frmSettings.SelectedItemIndex);

            this.NotifyDataChange();
        }

        private void vectorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._frmSettings != null)
            {
                // Pushes the block's selection into an open form. The guards skip the push when
                // the list is empty, nothing is selected (-1), or both already agree.
                if (vectorComboBox.Items.Count > 0 && _frmSettings.SelectedItemIndex != vectorComboBox.SelectedIndex && vectorComboBox.SelectedIndex >= 0)
                    _frmSettings.SelectedItemIndex = vectorComboBox.SelectedIndex;
            }
        }

        private void _RefreshVectorComboBox(int selectedIndex)
        {
            VectorGeneratorControl[] controls = _dataFileLoader.LoadedControls;

            // Detached while the DataSource is cleared and rebound, so the index changes that
            // causes do not reach the form. It is reattached at the end.
            vectorComboBox.SelectedIndexChanged -= vectorComboBox_SelectedIndexChanged;
            vectorComboBox.DataSource = null;
            if (_dataFileLoader.LoadedControls.Length > 0)
            {
                // Sorted with the same comparison the form uses, so position i refers to the same
                // vector in both combo boxes.
                Array.Sort(controls, frmVectorGenerator.DisplayIndexComparison);
                vectorComboBox.DataSource = controls;
                // Items show their DisplayIndex rather than a name.
                vectorComboBox.DisplayMember = "DisplayIndex";
                vectorComboBox.Enabled = true;

                // An index outside the list, including a negative one from a saved config or an
                // empty form selection, falls back to the first item.
                if (selectedIndex >= 0 && selectedIndex < controls.Length)    // verify that the selectedIndex is not out of bounds
                    vectorComboBox.SelectedIndex = selectedIndex;
                else
                    vectorComboBox.SelectedIndex = 0;
            }
            else
                vectorComboBox.Enabled = false;

            vectorComboBox.SelectedIndexChanged += vectorComboBox_SelectedIndexChanged;
        }

        protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
        {
            bool bDone = false;
            // Cleared first so a config without a VectorConfigurationFile element leaves the block
            // with no loader settings.
            _loaderSettings = "";

            if (base.OnLoadConfig(xmlConfig, xmlElem))
            {
                try
                {
                    // extract DataFileLoader settings
                    XmlElement xmlDataFileLoader = xmlElem["VectorConfigurationFile"];
                    if (xmlDataFileLoader != null)
                    {
                        int selectedIndex = Convert.ToInt32(xmlDataFileLoader.GetAttribute("selectedIndex"));
                        // The position is stripped so that _loaderSettings holds only the loader's
                        // XML. OnSaveConfig adds it back with the position current at save time.
                        // This edits the passed-in element.
                        xmlDataFileLoader.RemoveAttribute("selectedIndex");
                        _loaderSettings = xmlDataFileLoader.OuterXml;        // save settings as a string
                        _dataFileLoader.LoadVectorConfig(_loaderSettings);          // load DataGeneratorFiles
                        _RefreshVectorComboBox(selectedIndex);
                    }
                    // Counts as success even when the element is absent.
                    bDone = true;    // Indicate success.
                }
                catch (Exception)
                {
                    // Disregard exceptions
                }
            }
            return bDone;
        }

        protected override bool OnSaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
        {
            bool bDone = false;

            if (base.OnSaveConfig(xmlConfig, xmlElem))
            {
                try
                {
                    if (_loaderSettings != "")
                    {
                        System.IO.StringReader stringReader = new System.IO.StringReader(_loaderSettings);
                        System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
                        xmlReader.MoveToContent();
                        // ReadNode creates the node inside xmlConfig, which lets it be appended to
                        // xmlElem below.
                        System.Xml.XmlElement xmlDataFileLoader = xmlConfig.ReadNode(xmlReader) as System.Xml.XmlElement;
                        xmlReader.Close();

                        // Stores the block combo box's position, which OnLoadConfig passes to
                        // _RefreshVectorComboBox.
                        xmlDataFileLoader.SetAttribute("selectedIndex", vectorComboBox.SelectedIndex.ToString());

                        xmlElem.AppendChild(xmlDataFileLoader);
                    }
                    bDone = true;    // Indicate success.
                }
                catch (Exception)
                {
                    // Disregard exceptions
                }
            }
            return bDone;

        }

        /// <summary>
        /// Closes an open settings window when the block is removed. Its Closed handler then
        /// disposes it.
        /// </summary>
        protected override void NotifyRemove()
        {
            if (this._frmSettings != null)
                this._frmSettings.Close();
        }

        /// <summary>
        /// Outlines the toolbar with a dark gray rounded rectangle of radius 4. The rectangle is
        /// inset by one pixel so the right and bottom edges stay inside the client area.
        /// </summary>
        private void fbTop_Paint(object sender, PaintEventArgs e)
        {
            // Create GraphicsPath for our "rounded button"
            GraphicsPath path = CustomDrawing.Routines.GetRoundedRectangle(
                new Rectangle(0, 0, this.fbTop.ClientSize.Width - 1, this.fbTop.ClientSize.Height - 1), 4);

            // Draw Anti-Aliased version of the path
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.DrawPath(Pens.DarkGray, path);

            // Cleanup
            path.Dispose();
        }

        /// <summary>
        /// The ini value, or None if there is none. ProcessData stamps it on each output waveform.
        /// </summary>
        public DataSecurityLevel SecurityLevel
        {
            get { return _securityLevel; }
        }
        public event EventHandler SecurityLevelChanged;
    }
}
