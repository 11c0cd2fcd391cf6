/*
 * Two process blocks that transform an incoming sample array: PB_MathArrayScalar combines the
 * array with a real or complex constant, and PB_Mixer multiplies a waveform by a generated sine
 * tone. Both blocks follow the same pattern. Control events call NotifyDataChange, and
 * OnDataChanged copies the control values into private fields through _SetValues. ProcessData then
 * reads only those fields, builds a fresh output object and exposes it through the GetOutput*
 * overrides. OnLoadConfig and OnSaveConfig move the control contents to and from an XmlElement,
 * and each OnLoadConfig ends by calling _SetValues.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using Microsoft.VisualBasic;

using RALDAREN;
using RALDAREN.Scripting;
using DataTypes;
using DotNETRoutines;
using CustomForms;
using WireDataTypes;
using Collections;

using BaseBlockControls;

namespace ProcessBlockControls
{
    /// <summary>
    /// This block performs a specified Math class method on array data using a double scalar value.
    /// </summary>
    [RALDAREN.DisplayInfo("Scalar Math", "Operates on arrays using a scalar signed float input.", "Processes")]
    public class PB_MathArrayScalar : ProcessBlock
	{
		/// <summary>
		/// Output object. ProcessData replaces it on every run, and all four GetOutput* methods
		/// read whichever instance is current.
		/// </summary>
		WD_Samples mO_OutputSamples;
		/// <summary>
		/// The fields below cache the control values set by _SetValues. _i is the real part and _q
		/// the imaginary part, and _q is forced to 0 whenever the complex box is unchecked.
		/// </summary>
		string _method_name;
		MethodInfo _method;
		bool _complex_scalar;
		double _i;
		double _q;
		private System.ComponentModel.Container components;

        #region Constructor
        /// <summary>
        /// Controls must exist before defaults are written. _SetValues runs last, so the cached
        /// fields are valid before any ProcessData call.
        /// </summary>
        public PB_MathArrayScalar()
		{
			InitializeComponent();
            mO_OutputSamples = new WD_Samples();
            chkComplex.Checked = false;
            txtComplex.Enabled = false;
            txtScalar.Text = "1";
            txtComplex.Text = "0";

            // Fills the combo only with DotNETRoutines.Math methods that return double[] and take
            // (double[], double). These are the methods ProcessData can call by reflection with
            // the array and _i.
            cmbMethod.LoadMethods(typeof(DotNETRoutines.Math),
                typeof(double[]),
                new Type[] { typeof(double[]), typeof(double) },
                "Double()\\Double()\\Double");

            _SetValues();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        internal System.Windows.Forms.Label lblMethod;
        internal Collections.MethodComboBox cmbMethod;
        internal System.Windows.Forms.GroupBox gbParams;
        internal System.Windows.Forms.TextBox txtScalar;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMethod = new System.Windows.Forms.Label();
            this.cmbMethod = new Collections.MethodComboBox(this.components);
            this.cmbMethod.SelectedIndexChanged += new System.EventHandler(this.cmbMethod_SelectedIndexChanged);
            this.gbParams = new System.Windows.Forms.GroupBox();
            this.txtComplex = new System.Windows.Forms.TextBox();
            this.txtComplex.Validated += new System.EventHandler(this.Text_Validated);
            this.chkComplex = new System.Windows.Forms.CheckBox();
            this.chkComplex.CheckedChanged += new System.EventHandler(this.chkComplex_CheckedChanged);
            this.txtScalar = new System.Windows.Forms.TextBox();
            this.txtScalar.Validated += new System.EventHandler(this.Text_Validated);
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.gbParams.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlInput
            // 
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(17, 112);
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(318, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new System.Drawing.Size(17, 112);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "Scalar Math";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(336, 17);
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.gbParams);
            this.pnlClient.Controls.Add(this.cmbMethod);
            this.pnlClient.Controls.Add(this.lblMethod);
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(304, 112);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(336, 128);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(120, 104);
            this.pnlResizer.Name = "pnlResizer";
            // 
            // lblMethod
            // 
            this.lblMethod.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMethod.Location = new System.Drawing.Point(16, 16);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.Size = new System.Drawing.Size(56, 16);
            this.lblMethod.TabIndex = 1;
            this.lblMethod.Text = "Method:";
            // 
            // cmbMethod
            // 
            this.cmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMethod.Location = new System.Drawing.Point(88, 16);
            this.cmbMethod.Name = "cmbMethod";
            this.cmbMethod.Size = new System.Drawing.Size(128, 21);
            this.cmbMethod.TabIndex = 2;
            // 
            // gbParams
            // 
            this.gbParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbParams.Controls.Add(this.txtComplex);
            this.gbParams.Controls.Add(this.chkComplex);
            this.gbParams.Controls.Add(this.txtScalar);
            this.gbParams.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbParams.Location = new System.Drawing.Point(8, 48);
            this.gbParams.Name = "gbParams";
            this.gbParams.Size = new System.Drawing.Size(288, 56);
            this.gbParams.TabIndex = 3;
            this.gbParams.TabStop = false;
            this.gbParams.Text = "Scalar";
            // 
            // txtComplex
            // 
            this.txtComplex.Location = new System.Drawing.Point(168, 24);
            this.txtComplex.Name = "txtComplex";
            this.txtComplex.Size = new System.Drawing.Size(112, 20);
            this.txtComplex.TabIndex = 5;
            this.txtComplex.Text = "";
            // 
            // chkComplex
            // 
            this.chkComplex.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.chkComplex.Location = new System.Drawing.Point(128, 24);
            this.chkComplex.Name = "chkComplex";
            this.chkComplex.Size = new System.Drawing.Size(40, 20);
            this.chkComplex.TabIndex = 4;
            this.chkComplex.Text = "+ j";
            this.chkComplex.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // txtScalar
            // 
            this.txtScalar.Location = new System.Drawing.Point(8, 24);
            this.txtScalar.Name = "txtScalar";
            this.txtScalar.Size = new System.Drawing.Size(112, 20);
            this.txtScalar.TabIndex = 3;
            this.txtScalar.Text = "";
            // 
            // PB_MathArrayScalar
            // 
            this.Name = "PB_MathArrayScalar";
            this.Size = new System.Drawing.Size(336, 128);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.gbParams.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        internal System.Windows.Forms.CheckBox chkComplex;
        internal System.Windows.Forms.TextBox txtComplex;
        #endregion

        #region Public Interface
        #region Data Members
        /// <summary>
        /// The getter returns the cached name, not the combo text, so it lags until _SetValues
        /// runs.
        /// </summary>
        public string MethodName
        {
            get { return _method_name; }
            set
            {
                cmbMethod.Text = value;
                NotifyDataChange();
            }
        }

        /// <summary>
        /// Built from the cached parts, so Q reads 0 while the complex box is unchecked. The setter
        /// does not tick that box, so a nonzero Q stays in the text box but is not used.
        /// </summary>
        public Complex Scalar
        {
            get { return new Complex(_i, _q); }
            set
            {
                txtScalar.Text = value.I.ToString();
                txtComplex.Text = value.Q.ToString();
                NotifyDataChange();
            }
        }
        #endregion

        /// <summary>
        /// The Scalar setter writes to text boxes, so calls from other threads are marshalled onto
        /// the control's thread with Invoke.
        /// </summary>
        [Scriptable(Name = "SetScalar", Description="Sets the scalar value.")]
        public void SetScalar(double re, double im)
        {
            _SetScalar deleg = delegate(double real, double imag)
            {
                Scalar = new Complex(real, imag);
            };

            if (InvokeRequired)
                Invoke(deleg, new object[] { re, im });
            else
                deleg(re, im);
        }

        private delegate void _SetScalar(double re, double im);

        [Scriptable(Name = "GetRealValue", Description = "Gets the real value.")]
        public double GetRealValue()
        {
            return _i;
        }

        [Scriptable(Name = "GetImaginaryValue", Description = "Gets the imaginary value.")]
        public double GetImaginaryValue()
        {
            return _q;
        }

        protected override string GetBaseScriptName()
        {
            return "ScalarMath";
        }
        #endregion

		#region Event Handlers
		private void cmbMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			NotifyDataChange();
		}

		/// <summary>
		/// The imaginary-part box is editable only while a complex scalar is selected.
		/// </summary>
		private void chkComplex_CheckedChanged(object sender, EventArgs e)
		{
			txtComplex.Enabled = chkComplex.Checked;
			NotifyDataChange();
		}

		/// <summary>
		/// Shared by both text boxes. Validated fires when focus leaves a box, not on each
		/// keystroke, so typing alone does not update the cached values.
		/// </summary>
		private void Text_Validated(object sender, EventArgs e)
		{
			NotifyDataChange();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Only the first input port is checked, and it must be validly connected.
		/// </summary>
		public override bool CheckInputData()
		{
			return ((PortNode)pnlInput.Node(0)).ConnectState == PortNode.NodeConnectState.ConnectValid;
		}

		/// <summary>
		/// Accepts WD_Array and any type derived from it.
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			return DataType ==  typeof(WD_Array) || DataType.IsSubclassOf(typeof(WD_Array));
		}

		public override WireData GetOutputData(int Index)
		{
			return mO_OutputSamples;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return mO_OutputSamples.WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return mO_OutputSamples.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return mO_OutputSamples.GetType();
		}

		/// <summary>
		/// Chooses an output type from the input and scalar kinds, fills it with the result, and
		/// reports progress through StatusNotify. Any exception, including a failed cast of the
		/// input, is reported as an error and yields false.
		/// </summary>
		public override bool ProcessData()
		{
			try
			{
				StatusMessage _msg;

				// Notify user
				_msg = StatusNotify.SetMessage(new StatusMessage("Performing " + _method_name + " routine on input data...",
					StatusConstants.Busy));

				// get input data
                WD_Samples data_in = (WD_Samples)((PortNode)pnlInput.Node(0)).Data;
                // Passed to the complex-constant routines to say whether the input array holds
                // complex data.
                bool complex_in;

				// initialize output data
				if(data_in is WD_SamplesComplex)
				{
					// A complex input stays complex whatever the scalar is, so its clone is
					// reused.
					mO_OutputSamples = (WD_Samples)data_in.Clone(true);
					complex_in = true;
				}
                else
                {
                    // A real input with a complex scalar is promoted to the matching complex type,
                    // for example WD_FFT_Real becomes WD_FFT_Complex. Other real types are cloned
                    // unchanged.
                    if (_complex_scalar)
                    {
                        if (data_in is WD_FFT_Real)
                            mO_OutputSamples = new WD_FFT_Complex();
                        else if (data_in is WD_WaveformReal)
                            mO_OutputSamples = new WD_WaveformComplex();
                        else
                            mO_OutputSamples = (WD_Samples)data_in.Clone(true);
                    }
                    else
                    {
                        mO_OutputSamples = (WD_Samples)data_in.Clone(true);
                    }
                    complex_in = false;
                }
				// Copied explicitly because the promoted outputs are created empty.
				mO_OutputSamples.SampleFreq = data_in.SampleFreq;
			
				// perform method & set output
				mO_OutputSamples.ThrowDataChangedEvent = false;
                // The complex path chooses its routine by name rather than through _method. Any
                // name other than Multiply, Divide or Add falls through to the subtraction
                // routine.
                if (_complex_scalar)
                {
                    if (_method_name == "Multiply")
                        mO_OutputSamples.InitData(DotNETRoutines.Math.MultComplexConst(((WD_Array)data_in).Data, _i, _q, complex_in));
                    else if (_method_name == "Divide")
                        mO_OutputSamples.InitData(DotNETRoutines.Math.DivComplexConst(((WD_Array)data_in).Data, _i, _q, complex_in));
                    else if (_method_name == "Add")
                        mO_OutputSamples.InitData(DotNETRoutines.Math.AddComplexConst(((WD_Array)data_in).Data, _i, _q, complex_in));
                    else
                        mO_OutputSamples.InitData(DotNETRoutines.Math.SubComplexConst(((WD_Array)data_in).Data, _i, _q, complex_in));
                }
                else
                {
                    // The real path calls the selected method on a new Math instance with (array,
                    // _i). A null or failing method throws into the catch below.
                    mO_OutputSamples.InitData((double[])_method.Invoke(new DotNETRoutines.Math(), new object[] { ((WD_Array)data_in).Data, _i }));
                }
				// The change flag is cleared around InitData and set again only after the new data
				// is in place.
				mO_OutputSamples.ThrowDataChangedEvent = true;

				StatusNotify.SetMessage(_msg);
				return true;
			}
			catch(Exception ex)
			{
                StatusNotify.SetMessage(new StatusMessage("Scalar Math error:" + ex.Message,
					StatusConstants.Error));
				return false;
			}

		}
		#endregion

		#region Protected Methods
		void _SetValues()
		{
			// set variables
			_method_name = cmbMethod.Text;
			_method = cmbMethod.Method;

            _complex_scalar = chkComplex.Checked;
            try
            {
                _i = Convert.ToDouble(txtScalar.Text);
                
            }
            catch (Exception)
            {
                _i = 0;
            }

            if (_complex_scalar)
            {
                try
                {
                    _q = Convert.ToDouble(txtComplex.Text);
                }
                catch (Exception)
                {
                    _q = 0;
                }
            }
            else
            {
                // A real scalar always has a zero imaginary part, whatever txtComplex holds.
                _q = 0;
            }

		}

		/// <summary>
		/// Fields are refreshed before the base class handles the change, so later processing sees
		/// the new values.
		/// </summary>
		protected override void OnDataChanged(EventArgs e)
		{
			_SetValues();
			base.OnDataChanged(e);
		}

		/// <summary>
		/// Two stored forms are read. One uses attributes, as OnSaveConfig writes them; the other
		/// uses Method and Scalar child elements and always gives a real scalar. The function
		/// returns true only if the base load and this parse both succeed.
		/// </summary>
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
            bool _return = false;
            
			if(base.OnLoadConfig (xmlConfig, xmlElem))
			{
                try
                {
                    // acceptable data loaded
                    if (xmlElem.HasAttribute("method"))
                    {
                        // Assigning SelectedItem fires the selection handler, which notifies a
                        // data change.
                        cmbMethod.SelectedItem = xmlElem.GetAttribute("method");
                        chkComplex.Checked = Convert.ToBoolean(xmlElem.GetAttribute("complex_scalar")); 
                        txtScalar.Text = xmlElem.GetAttribute("i");
                        txtComplex.Text = xmlElem.GetAttribute("q");
                        txtComplex.Enabled = chkComplex.Checked;
                    }
                    else
                    {
                        // A missing child element throws here, and the empty catch turns that into
                        // a false result.
                        cmbMethod.SelectedItem = xmlElem["Method"].FirstChild.Value;
                        txtScalar.Text = xmlElem["Scalar"].FirstChild.Value;
                        chkComplex.Checked = false;
                        txtComplex.Enabled = false;
                    }

                    // This point is reached only when every control was set without an exception.
                    _return = true;
                }
                catch (Exception)
                { // data out of defined bounds
                }
			}

            // set/reset data in 
			_SetValues();

            return _return;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			base.OnSaveConfig (xmlConfig, xmlElem);

            // The raw control text is saved, not the parsed values, so unparsable text is saved
            // unchanged and parses to 0 again on load.
            xmlElem.SetAttribute("method", cmbMethod.Text);
            xmlElem.SetAttribute("complex_scalar", chkComplex.Checked.ToString());
            xmlElem.SetAttribute("i", txtScalar.Text);
            xmlElem.SetAttribute("q", txtComplex.Text);
            return true;
		}
		#endregion
    }
	/// <summary>
	/// This block performs a frequency mixing of an input waveform.
	/// </summary>
    [RALDAREN.DisplayInfo("Mixer", "Performs a complex frequency shift of the input data and produces waveform output.", "Processes")]
    public class PB_Mixer : ProcessBlock
	{
		/// <summary>
		/// Output waveform, recreated on each ProcessData call as real or complex according to
		/// _complex.
		/// </summary>
		WD_Samples			mO_Samples;
        /// <summary>
        /// Mixing frequency in Hz. The text box holds MHz, so "2.5" gives 2.5e6.
        /// </summary>
        double _freq;
        bool _complex;
        bool _non_int_cycles;
        /// <summary>
        /// Result handed back from _CheckInputData, which runs on the control's thread through
        /// Invoke.
        /// </summary>
        bool _input_checked = false;
        private System.ComponentModel.Container components;

		#region Constructor
		/// <summary>
		/// The delegate is created first because CheckInputData relies on it to reach the UI
		/// thread.
		/// </summary>
		public PB_Mixer()
		{
			_CallCheckInputData = new MethodInvoker(_CheckInputData);
			InitializeComponent();
			mO_Samples = new WD_WaveformReal();
			txtFreq.Text = "0";
            chkNonIntCycles.Checked = false;

			_SetValues();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion

        #region Windows Form Designer generated code
        internal System.Windows.Forms.Panel pnlFreq;
        internal System.Windows.Forms.CheckBox chkNonIntCycles;
        internal System.Windows.Forms.TextBox txtFreq;
        internal System.Windows.Forms.Label lblFreq;
        internal System.Windows.Forms.CheckBox chkComplex;
        internal System.Windows.Forms.TextBox txtFreqCoherent;

        private System.Windows.Forms.MethodInvoker _CallCheckInputData;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlFreq = new System.Windows.Forms.Panel();
            this.chkNonIntCycles = new System.Windows.Forms.CheckBox();
            this.txtFreqCoherent = new System.Windows.Forms.TextBox();
            this.chkComplex = new System.Windows.Forms.CheckBox();
            this.txtFreq = new System.Windows.Forms.TextBox();
            this.lblFreq = new System.Windows.Forms.Label();
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.pnlFreq.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(270, 15);
            this.pnlOutput.Size = new System.Drawing.Size(17, 80);
            // 
            // pnlInput
            // 
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Size = new System.Drawing.Size(17, 80);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "Mixer";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Size = new System.Drawing.Size(288, 17);
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.pnlFreq);
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Size = new System.Drawing.Size(256, 80);
            // 
            // pnlResizer
            // 
            this.pnlResizer.Location = new System.Drawing.Point(51, 82);
            this.pnlResizer.Size = new System.Drawing.Size(184, 9);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Size = new System.Drawing.Size(288, 96);
            // 
            // pnlFreq
            // 
            this.pnlFreq.Controls.Add(this.chkNonIntCycles);
            this.pnlFreq.Controls.Add(this.txtFreqCoherent);
            this.pnlFreq.Controls.Add(this.chkComplex);
            this.pnlFreq.Controls.Add(this.txtFreq);
            this.pnlFreq.Controls.Add(this.lblFreq);
            this.pnlFreq.Location = new System.Drawing.Point(8, 16);
            this.pnlFreq.Name = "pnlFreq";
            this.pnlFreq.Size = new System.Drawing.Size(240, 56);
            this.pnlFreq.TabIndex = 8;
            // 
            // chkNonIntCycles
            // 
            this.chkNonIntCycles.AutoSize = true;
            this.chkNonIntCycles.ForeColor = System.Drawing.Color.Black;
            this.chkNonIntCycles.Location = new System.Drawing.Point(112, 32);
            this.chkNonIntCycles.Name = "chkNonIntCycles";
            this.chkNonIntCycles.Size = new System.Drawing.Size(115, 17);
            this.chkNonIntCycles.TabIndex = 16;
            this.chkNonIntCycles.Text = "Non-integer Cycles";
            this.chkNonIntCycles.CheckedChanged += new System.EventHandler(this.chkNonIntCycles_CheckedChanged);
            // 
            // txtFreqCoherent
            // 
            this.txtFreqCoherent.BackColor = System.Drawing.SystemColors.Control;
            this.txtFreqCoherent.Location = new System.Drawing.Point(176, 0);
            this.txtFreqCoherent.Name = "txtFreqCoherent";
            this.txtFreqCoherent.ReadOnly = true;
            this.txtFreqCoherent.Size = new System.Drawing.Size(64, 20);
            this.txtFreqCoherent.TabIndex = 15;
            this.txtFreqCoherent.TextChanged += new System.EventHandler(this.txtFreqCoherent_TextChanged);
            // 
            // chkComplex
            // 
            this.chkComplex.AutoSize = true;
            this.chkComplex.ForeColor = System.Drawing.Color.Black;
            this.chkComplex.Location = new System.Drawing.Point(0, 32);
            this.chkComplex.Name = "chkComplex";
            this.chkComplex.Size = new System.Drawing.Size(101, 17);
            this.chkComplex.TabIndex = 14;
            this.chkComplex.Text = "Complex Output";
            this.chkComplex.CheckedChanged += new System.EventHandler(this.chkComplex_CheckedChanged);
            // 
            // txtFreq
            // 
            this.txtFreq.BackColor = System.Drawing.SystemColors.Window;
            this.txtFreq.Location = new System.Drawing.Point(104, 0);
            this.txtFreq.Name = "txtFreq";
            this.txtFreq.Size = new System.Drawing.Size(64, 20);
            this.txtFreq.TabIndex = 8;
            this.txtFreq.TextChanged += new System.EventHandler(this.txtFreq_TextChanged);
            // 
            // lblFreq
            // 
            this.lblFreq.ForeColor = System.Drawing.Color.Black;
            this.lblFreq.Location = new System.Drawing.Point(0, 0);
            this.lblFreq.Name = "lblFreq";
            this.lblFreq.Size = new System.Drawing.Size(96, 16);
            this.lblFreq.TabIndex = 9;
            this.lblFreq.Text = "Frequency (MHz):";
            // 
            // PB_Mixer
            // 
            this.Name = "PB_Mixer";
            this.Size = new System.Drawing.Size(288, 96);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.pnlFreq.ResumeLayout(false);
            this.pnlFreq.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

		#region Public Methods
		/// <summary>
		/// Invoke runs _CheckInputData synchronously on the control's thread, because it changes
		/// chkComplex. It then returns the result stored in the field.
		/// </summary>
		public override bool CheckInputData()
		{
			Invoke(_CallCheckInputData);
			return _input_checked;
		}

		void _CheckInputData()
		{
			// A complex waveform on the input forces complex output.
			_input_checked = ((PortNode)pnlInput.Node(0)).ConnectState == PortNode.NodeConnectState.ConnectValid;

            // complex waveform input forces complex output
            if (((PortNode)pnlInput.Node(0)).Data is WD_WaveformComplex)
            {
                // Disabling happens before Checked is set, so the CheckedChanged handler sees
                // Enabled false and does not notify a data change.
                chkComplex.Enabled = false;
                if (!chkComplex.Checked)
                    chkComplex.Checked = true;
                _complex = true;
            }
            else
            {
                chkComplex.Enabled = true;
            }
		}

		/// <summary>
		/// Only these two exact types are accepted, not subclasses.
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			return DataType ==  typeof(WD_WaveformReal) || DataType == typeof(WD_WaveformComplex);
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

		public override bool ProcessData()
		{
			StatusMessage _msg;
			// Output sample rate and length follow the input. The tone below is built with the
			// input's sample count, so the product loop indexes both arrays in step.
			WD_Samples samples = (WD_Samples)((PortNode)pnlInput.Node(0)).Data;
            WD_CWTone mixer;

			// create output
			if(_complex)
			{
				mO_Samples = new WD_WaveformComplex(samples.SampleFreq);
			}
			else
			{
				mO_Samples = new WD_WaveformReal(samples.SampleFreq);
			}
			mO_Samples.ThrowDataChangedEvent = false;
			mO_Samples.SetDataReady(false);

			// Converts back to MHz for the tone parameters; for example a _freq of 2.5e6 gives
			// 2.5.
			double freq_MHz = _freq/1e6;

			// Notify user
			_msg = StatusNotify.SetMessage(new StatusMessage("Mixing input data with " + freq_MHz.ToString() + " MHz signal...",
				StatusConstants.Busy));

			// generate sig gen parameters
			mixer = new WD_CWTone(samples.SampleFreq,
				freq_MHz,       
				0,          
				0,          
				Convert.ToInt32(samples.SampleCount)); 

			// get parmeters and save calculated frequency if needed
			SigGen.GeneratorParameters new_params;
			new_params = mixer.Parameters;
            // Unless non-integer cycles are allowed, the frequency is replaced by the coherent
            // value that GetCoherentFrequency returns in Hz. The read-only box shows it in MHz.
            if (!_non_int_cycles)
                new_params.freq = mixer.GetCoherentFrequency(DotNETRoutines.Constants.FreqUnits.Hz, true);
			// Writing this box fires txtFreqCoherent_TextChanged, which marks the shown value as
			// current.
			txtFreqCoherent.Text = Convert.ToString(new_params.freq / 1e6);

			// generate signal
			double[] sine_wave = SigGen.GetSineWave(new_params,
				Convert.ToInt32(samples.SampleCount),
				samples.get_SampleFreq(DotNETRoutines.Constants.FreqUnits.Hz),
				0,
				_complex,
				(short)0);

			// set mixer output
			mO_Samples.InitData(sine_wave);

			// multiply input with mixer output to produce product
			for (long i=0; i<mO_Samples.SampleCount; i++)
			{
				// Each output sample is replaced by its product with the matching input sample.
				// This is a complex multiply, so real and complex data share one path.
				mO_Samples.set_Sample(i, Complex.Multiply(mO_Samples.get_Sample(i), 
					samples.get_Sample(i)));
			}
			mO_Samples.ThrowDataChangedEvent = true;
			mO_Samples.SetDataReady(true);
			StatusNotify.SetMessage(_msg);
			return true;
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Changes made while the box is disabled come only from a forced complex input, and those
		/// do not notify.
		/// </summary>
		private void chkComplex_CheckedChanged(object sender, EventArgs e)
		{
            if (chkComplex.Enabled)
			    NotifyDataChange();
		}

		private void chkNonIntCycles_CheckedChanged(object sender, EventArgs e)
		{
			NotifyDataChange();
		}

		/// <summary>
		/// A data change is notified only when the text parses, so partial input such as "-" is
		/// ignored and the previous frequency stays in use.
		/// </summary>
		private void txtFreq_TextChanged(object sender, EventArgs e)
		{
			try
			{
				Convert.ToDouble(txtFreq.Text);
				NotifyDataChange();
			}
			catch(Exception){}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Unlike the scalar block, a failed parse leaves _freq at its previous value.
		/// </summary>
		void _SetValues()
		{
			// set variables
			_complex = chkComplex.Checked;
            _non_int_cycles = chkNonIntCycles.Checked;
			try
			{
				_freq = Convert.ToDouble(txtFreq.Text) * 1e6;

			}
			catch(Exception)
			{}

			//set fonts for coherent text
			txtFreqCoherent.Font = new Font(txtFreqCoherent.Font, FontStyle.Italic);
			// The italic grey style marks the coherent frequency as stale until ProcessData writes
			// a new one and TextChanged turns it green.
			txtFreqCoherent.ForeColor = SystemColors.ControlDarkDark;

		}

		protected override void OnDataChanged(EventArgs e)
		{
			_SetValues();
			base.OnDataChanged(e);
		}

		/// <summary>
		/// The Frequency element holds Hz, which is divided by 1e6 for the MHz text box.
		/// Conversion.Val reads only the leading numeric part, so "12abc" gives 12. A missing
		/// element throws and yields false; a missing non_int_cycles attribute defaults to false.
		/// </summary>
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			if(base.OnLoadConfig (xmlConfig, xmlElem))
			{
				// acceptable data loaded
				try
				{
					txtFreq.Text = (Conversion.Val(xmlElem["Frequency"].FirstChild.Value)/1e6).ToString();
					chkComplex.Checked = Boolean.Parse(xmlElem["ComplexOutput"].FirstChild.Value);
                    if (xmlElem.HasAttribute("non_int_cycles"))
                    {
                        chkNonIntCycles.Checked = Convert.ToBoolean(xmlElem.GetAttribute("non_int_cycles"));
                    }
                    else
                    {
                        chkNonIntCycles.Checked = false;
                    }

					// data loaded
					_SetValues();
					return true;
				}
				catch(Exception)
				{ // data out of defined bounds
				}
			}

			// unacceptable data loaded
			_SetValues();
			return false;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			base.OnSaveConfig (xmlConfig, xmlElem);

			// Stores the frequency in Hz; for example a text of "2.5" is saved as 2500000.
			xmlElem.AppendChild(xmlConfig.CreateElement("Frequency")).AppendChild(xmlConfig.CreateTextNode((Conversion.Val(txtFreq.Text) * 1e6).ToString()));
			xmlElem.AppendChild(xmlConfig.CreateElement("ComplexOutput")).AppendChild(xmlConfig.CreateTextNode(chkComplex.Checked.ToString()));
            xmlElem.SetAttribute("non_int_cycles", chkNonIntCycles.Checked.ToString());
			return true;
		}

		#endregion

		/// <summary>
		/// The text changes when ProcessData writes a coherent frequency, and the green style marks
		/// that value as current.
		/// </summary>
		private void txtFreqCoherent_TextChanged(object sender, EventArgs e)
		{
			txtFreqCoherent.Font = new Font(txtFreqCoherent.Font, FontStyle.Regular);
			txtFreqCoherent.ForeColor = Color.DarkGreen;
		}

    }
}
