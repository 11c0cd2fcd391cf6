/*
 * A Windows Forms process block that accumulates a running memory of sample vectors over a counted
 * number of iterations. ProcessData reads WD_Samples from input node 0 and clears the memory
 * buffer whenever the input's complex flag, mode or sample count changes. It then passes the
 * buffer to the overridable RunMethod, which returns the new iteration count; the base RunMethod
 * only advances the count cyclically. Output 0 is a clone of the input refilled with the memory,
 * and output 1 is a double that is 1 on the iteration where the count reaches the maximum. The
 * settings form, the reset button, the scripting properties and the XML config all change
 * _max_count or _doRunning and refresh the count label.
 */
namespace ProcessBlockControls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using RALDAREN.Scripting;
    using static RALDAREN.Signal.Analysis.adianalysis;
    using BaseBlockControls;
    using CustomDrawing;
    using CustomForms;
    using WireDataTypes;

    public class PB_RunningMemoryBase : ProcessBlock
    {
        /// <summary>
        /// Enum values are indices into fbTop.Items and into the 16-pixel slices of the button
        /// bitmap, so button order must match this enum.
        /// </summary>
        private enum _ToolButtons
        {
            Settings,
            Reset
        }

        private frmAverage _frm_settings;
        private WireData[] _output_data;
        /// <summary>
        /// In the base RunMethod this cycles through 1..max_count, and it is reset to 0 by Reset or
        /// a change of input shape.
        /// </summary>
        private int _current_count;
        private int _max_count;
        /// <summary>
        /// Together with _mode and _num_samples, this holds the input shape seen last; any mismatch
        /// throws away _mem_data.
        /// </summary>
        private int _complex;
        private int _num_samples;
        /// <summary>
        /// Stays null until the first non-empty input arrives, and is sized to that input's data
        /// length.
        /// </summary>
        private double[] _mem_data;
        private APHMode _mode;
        /// <summary>
        /// While set, the label shows "Run. (max)" instead of "count of max".
        /// </summary>
        private bool _doRunning;
        private string _method_name;
        /// <summary>
        /// Cached delegate so Invoke and BeginInvoke can run the label update on the UI thread.
        /// </summary>
        private MethodInvoker _SetCountTextBinder;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        internal CustomForms.FlatBar fbTop;
        internal System.Windows.Forms.Label lblCount;
        internal System.Windows.Forms.ToolTip ttCount;

        /// <summary>
        /// The empty method name makes the settings form title just " Settings".
        /// </summary>
        public PB_RunningMemoryBase()
            : this("")
        {
        }

        protected PB_RunningMemoryBase(string method_name)
        {
            InitializeComponent();

            _SetCountTextBinder = new MethodInvoker(_SetCountText);

            // Setup Tool Buttons
            Bitmap bmpButtons = (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ProcessBlockControls.ToolButtons.bmp"));
            FlatBarButton[] btnButtons = new FlatBarButton[] {
				new FlatBarButton(),
				new FlatBarButton()
			};
            btnButtons[(int)_ToolButtons.Settings].Name = "fbSettings";
            btnButtons[(int)_ToolButtons.Settings].ToolTipText = "Settings...";
            btnButtons[(int)_ToolButtons.Reset].Name = "fbReset";
            btnButtons[(int)_ToolButtons.Reset].ToolTipText = "Reset Count...";
            for (int i = 0; i <= btnButtons.Length - 1; i++)
            {
                // Button i takes the slice at x = i*16, so Settings uses pixels 0..15 and Reset
                // uses 16..31 of the strip.
                btnButtons[i].Image = (Image)bmpButtons.Clone(new Rectangle(i * 16, 0, 16, 16), PixelFormat.Undefined);
                btnButtons[i].BackColor = fbTop.BackColor;
                btnButtons[i].OutlineColor = pnlHeader.ForeColor;
                btnButtons[i].SelectColor = pnlHeader.BackColor;
                btnButtons[i].Size = new Size(24, 24);
                btnButtons[i].Text = "";
                btnButtons[i].Click += new EventHandler(ToolButton_Click);
                fbTop.Items.Add(btnButtons[i]);
            }

            // Two outputs, matching pnlOutput's fixed node count of 2: the memory samples and the
            // completion flag.
            _output_data = new WireData[2];
            _output_data[0] = new WD_Samples();
            _output_data[1] = new WD_Double();
            _complex = 0;
            // Input modes are only ever absolute or dB, so UNDEFINED forces the first ProcessData
            // to allocate _mem_data.
            _mode = APHMode.APHM_UNDEFINED;
            _num_samples = 0;

            _current_count = 0;
            _max_count = 10;
            _method_name = method_name;
            // Called directly because the constructor runs on the thread creating the control.
            _SetCountText();
        }

        // Clean up any resources being used.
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fbTop = new CustomForms.FlatBar();
            this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
            this.lblCount = new System.Windows.Forms.Label();
            this.lblCount.TextChanged += new System.EventHandler(this.lblCount_TextChanged);
            this.ttCount = new System.Windows.Forms.ToolTip(this.components);
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(174, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.NodeCount = 2;
            this.pnlOutput.NodeMaxCount = 2;
            this.pnlOutput.NodeMinCount = 2;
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
            this.pnlClient.Controls.Add(this.lblCount);
            this.pnlClient.Controls.Add(this.fbTop);
            this.pnlClient.DockPadding.All = 8;
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(160, 48);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(192, 17);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(192, 64);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(48, 72);
            this.pnlResizer.Name = "pnlResizer";
            // 
            // fbTop
            // 
            this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.fbTop.Location = new System.Drawing.Point(8, 8);
            this.fbTop.Name = "fbTop";
            this.fbTop.ShowToolTips = true;
            this.fbTop.ShowTopBorder = false;
            this.fbTop.Size = new System.Drawing.Size(144, 28);
            this.fbTop.TabIndex = 3;
            // 
            // lblCount
            // 
            this.lblCount.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblCount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblCount.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblCount.Location = new System.Drawing.Point(72, 14);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(72, 16);
            this.lblCount.TabIndex = 4;
            this.lblCount.Text = "0 of 10";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PB_RunningMemoryBase
            // 
            this.Name = "PB_RunningMemoryBase";
            this.Size = new System.Drawing.Size(192, 64);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public int MaxCount
        {
            [Scriptable(Description = "Gets the maximum iteration count.", Name = "MaxCount")]
            get
            {
                return _max_count;
            }
            [Scriptable(Description = "Sets the maximum iteration count.")]
            set
            {
                _max_count = value;
                // Invoke needs a created window handle and blocks until the label has been updated
                // on the UI thread.
                this.Invoke(_SetCountTextBinder);
            }
        }

        public bool DoRunning
        {
            [Scriptable(Name = "GetDoRunning", Description = "Gets the status of the do running flag.")]
            get
            {
                return _doRunning;
            }
            [Scriptable(Name = "SetDoRunning", Description = "Sets the the do running flag.")]
            set
            {
                _SetDoRunning(value);
            }
        }

        public int Count
        {
            [Scriptable(Description = "Gets the current iteration count.", Name = "Count")]
            get { return _current_count; }
        }

        [Scriptable(Description = "Resets the iteration counter.")]
        public virtual void Reset()
        {
            _current_count = 0;
            this.Invoke(_SetCountTextBinder);
        }

        /// <summary>
        /// Unlike the MaxCount setter, this updates the label on the calling thread without Invoke.
        /// </summary>
        public void SetMaxCountDirect(int value)
        {
            _max_count = value;
            _SetCountText();
        }

        #region ProcessBlock Implementation
        public override bool CheckInputData()
        {
            // Only input node 0 is checked for a valid connection.
            return (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
        }

        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // The index is ignored; every input accepts WD_Samples or any subclass.
            return (DataType == typeof(WD_Samples)) || DataType.IsSubclassOf(typeof(WD_Samples));
        }

        public override WireData GetOutputData(int Index)
        {
            if (Index < _output_data.Length)
            {
                return _output_data[Index];
            }
            else
            {
                // An out-of-range index yields a fresh empty WireData, so the color, ready and
                // type getters below do not fail.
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
            return GetOutputData(Index).GetType();
        }
        #endregion

        #region Private Methods

        private void _SetCountText()
        {
            if (_doRunning)
            {
                lblCount.Text = "Run. (" + _max_count.ToString() + ")";
            }
            else
            {
                lblCount.Text = _current_count.ToString() + " of " + _max_count.ToString();
            }
        }

        private void _SetDoRunning(bool value)
        {
            // Reset runs only on an actual change, so re-applying the same flag keeps the current
            // count.
            if (value != _doRunning)
            {
                _doRunning = value;
                Reset();
            }
        }

        #endregion

        #region Overridables
        public override bool ProcessData()
        {
            bool processed = false;
            int complex, num_samples;
            APHMode mode;
            if (pnlInput.Node(0).Data is WD_Samples)
            { // Input data available
                WD_Samples input_wd = (WD_Samples)pnlInput.Node(0).Data;
                if (input_wd.Length > 0)
                { // Samples are available to be processed

                    // The clone keeps the input's concrete type and metadata; its data is replaced
                    // with the memory below.
                    WD_Samples output_wd = (WD_Samples)input_wd.Clone();
                    WD_Double count_wd = (WD_Double)_output_data[1];
                    // The count output is marked not ready while this iteration is computed.
                    count_wd.SetDataReady(false);

                    double[] input_data = input_wd.Data;
                    // Change events stay off until both outputs hold consistent new values, then
                    // are re-enabled together.
                    output_wd.ThrowDataChangedEvent = false;
                    count_wd.ThrowDataChangedEvent = false;

                    // Evaluates to 1 for complex sample input, otherwise 0.
                    complex = Convert.ToInt32(input_wd is WD_SamplesComplex);
                    // FFT inputs are accumulated as absolute values; all other inputs use dB mode.
                    mode = ((input_wd is WD_FFT_Complex) || ((input_wd is WD_FFT_Real))) ? APHMode.APHM_ABSOLUTE : APHMode.APHM_DB;
                    num_samples = Convert.ToInt32(input_wd.SampleCount);
                    if ((complex != _complex) || (mode != _mode) || (num_samples != _num_samples))
                    {
                        _current_count = 0;
                        _complex = complex;
                        _mode = mode;
                        _num_samples = num_samples;
                        // Length - 1 + 1 is just Length, so a 512-value input gives a 512-element
                        // buffer; the count restarts at 0 with the fresh memory.
                        _mem_data = new double[input_data.Length - 1 + 1];
                    }

                    // With the base method and max 10, a count of 3 becomes 4, and a count of 10
                    // wraps to 1 because 10 % 10 + 1 = 1.
                    _current_count = RunMethod(_mem_data, input_data, _num_samples, _current_count, _max_count, _complex, (int)_mode);

                    // Flag the wires changed
                    output_wd.InitData(_mem_data);
                    // The flag is 1 only on the iteration whose count equals max, for example the
                    // tenth of ten.
                    count_wd.Value = Convert.ToDouble(_current_count == _max_count ? 1 : 0);
                    count_wd.SetDataReady(true);
                    output_wd.SetDataReady(true);
                    count_wd.ThrowDataChangedEvent = true;
                    output_wd.ThrowDataChangedEvent = true;
                    // Output 0 is replaced by a new object on every processed input, not updated
                    // in place.
                    _output_data[0] = output_wd;

                    // Waits for the label update on the UI thread, so ProcessData may run on a
                    // worker thread and the text is current when it returns.
                    // Mono's EndInvoke waits forever on the control's own thread: run directly there.
                    if (InvokeRequired) EndInvoke(BeginInvoke(_SetCountTextBinder)); else _SetCountTextBinder();
                    processed = true;
                }
            }
            return processed;
        }

        /// <summary>
        /// Derived classes update mem_data from input_data and return the next count; this base
        /// version leaves both arrays untouched.
        /// </summary>
        protected virtual int RunMethod(double[] mem_data, double[] input_data, int num_samples, int current_count, int max_count, int complex, int mode)
        {
            return (current_count % max_count) + 1;
        }

        #endregion

        #region Event Handlers
        private void lblCount_TextChanged(object sender, System.EventArgs e)
        {
            // Keeps the tooltip in step with the label, so truncated text can still be read.
            ttCount.SetToolTip(lblCount, lblCount.Text);
        }

        private void ToolButton_Click(object sender, System.EventArgs e)
        {
            // The sender's position in fbTop.Items identifies which tool button was clicked.
            if (fbTop.Items.IndexOf((FlatBarButton)sender) == (int)_ToolButtons.Settings)
            {
                // Only one settings form exists at a time; a second click brings the open one to
                // the front.
                if (_frm_settings == null)
                {
                    _frm_settings = new frmAverage();
                    _frm_settings.LoadingSettings += new SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
                    _frm_settings.ValidatingSettings += new SettingsForm.ValidatingSettingsEventHandler(_frm_settings_ValidatingSettings);
                    _frm_settings.Closed += new EventHandler(_frm_settings_Closed);
                    _frm_settings.Text = _method_name + " Settings";
                    _frm_settings.Show();
                }
                else
                {
                    _frm_settings.Activate();
                }
            }
            else if (fbTop.Items.IndexOf((FlatBarButton)sender) == (int)_ToolButtons.Reset)
            {
                Reset();
            }
        }

        private void fbTop_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // The width and height are reduced by 1 so that the right and bottom edges of the
            // rounded border fall inside the client area.
            GraphicsPath path = Routines.GetRoundedRectangle(new Rectangle(0, 0, fbTop.ClientSize.Width - 1, fbTop.ClientSize.Height - 1), 4);
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.DrawPath(Pens.DarkGray, path);
            // The path is disposed because a new one is built on every paint.
            path.Dispose();
        }

        private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
        {
            // Fills the form with the current settings when it loads.
            _frm_settings.txtCount.Text = _max_count.ToString();
            _frm_settings.ChkBxContData.Checked = _doRunning;
        }

        private void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
        {
            try
            {
                // Non-numeric text makes Convert.ToInt32 throw, which the catch below turns into
                // an error box and a cancelled validation.
                int tmp = Convert.ToInt32(_frm_settings.txtCount.Text);
                if (tmp < 1)
                {
                    throw new Exception("Please enter a valid number of iterations >= 1.");
                }
                else
                {
                    // The maximum is stored before the flag is applied, so the label refresh
                    // caused by the Reset inside _SetDoRunning already shows the new maximum.
                    _max_count = tmp;
                    _SetCountText();
                    _SetDoRunning(_frm_settings.ChkBxContData.Checked);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, _frm_settings.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            // Runs whether validation succeeded or was cancelled.
            NotifyDataChange();
        }

        private void _frm_settings_Closed(object sender, EventArgs e)
        {
            _frm_settings.Dispose();
            // Clearing the field lets the next Settings click create a new form.
            _frm_settings = null;
        }
        #endregion

        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            // The block's own elements are read only when the base configuration loaded.
            if (base.OnLoadConfig(xmlConfig, xmlElem))
            {
                try
                {
                    // A missing element throws and is silently caught; if max_count fails,
                    // doRunning is not read, yet the method still returns true.
                    _max_count = Convert.ToInt32(xmlElem["max_count"].FirstChild.Value);
                    _current_count = 0;

                    _SetCountText();
                    _SetDoRunning(Convert.ToBoolean(xmlElem["doRunning"].FirstChild.Value));
                }
                catch (Exception ) { }
                return true;
            }
            return false;
        }

        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            base.OnSaveConfig(xmlConfig, xmlElem);
            // Element names must match the ones OnLoadConfig reads.
            xmlElem.AppendChild(xmlConfig.CreateElement("doRunning")).AppendChild(xmlConfig.CreateTextNode(_doRunning.ToString()));
            xmlElem.AppendChild(xmlConfig.CreateElement("max_count")).AppendChild(xmlConfig.CreateTextNode(_max_count.ToString()));
            return true;
        }

        protected override void NotifyRemove()
        {
            // Closing the form raises Closed, whose handler disposes the form and clears the
            // field.
            if (_frm_settings != null)
                _frm_settings.Close();
        }

    }
}
