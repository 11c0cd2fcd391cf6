using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using Microsoft.VisualBasic;
using RALDAREN;
using BaseBlockControls;
using WireDataTypes;
using DotNETRoutines;

namespace ProcessBlockControls
{
    /// <summary>
    /// This is a block that will extract designated 
    /// set of samples from the total input.
    /// </summary>
	[DisplayInfo("Subset","Outputs a subset of the input samples.","Processes")]
    public class PB_Subset : ProcessBlock
    {
        /// <summary>
        /// The number of samples to be taken from the input
        /// for the output.
        /// </summary>
        private int _samples;
        /// <summary>
        /// The output data.
        /// </summary>
        private WD_Samples  mO_Samples;
        /// <summary>
        /// Delegate to the method that will do the actual
        /// data processing.
        /// </summary>
        private System.Windows.Forms.MethodInvoker _CallProcess;
        /// <summary>
        /// The starting position for the subset.
        /// </summary>
        private int _start_pos;
        /// <summary>
        /// Min value for sample power of 2
        /// </summary>
        private const int SAMPLE_MIN_POW = 9;
        /// <summary>
        /// Max value for sample power of 2
        /// </summary>
        private const int SAMPLE_MAX_POW = 22;

        #region " Windows Form Designer generated code "

        public PB_Subset() : base()
        {
            // The delegate is built before InitializeComponent so ProcessData can marshal
            // _ProcessData onto the UI thread through Invoke.
            this._CallProcess = new System.Windows.Forms.MethodInvoker(this._ProcessData);

            //This call is required by the Windows Form Designer.
            InitializeComponent();

            //Instance Creation Code.
            mO_Samples = new WD_Samples();
            _samples = 1024;

            // Runs with no input connected, so the limit is 2^22 samples and the start text, empty
            // at this point, is reset to 0; the combo then lists 512 up to 4194304 with 1024
            // selected.
            this.FixSettings();
        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.Container components = null;
        internal System.Windows.Forms.Label lblSamples;
        internal System.Windows.Forms.ComboBox cmbSamples;
        internal System.Windows.Forms.Label lblStart;
        internal System.Windows.Forms.TextBox txtStart;
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
        {
            this.lblSamples = new System.Windows.Forms.Label();
            this.cmbSamples = new System.Windows.Forms.ComboBox();
            this.cmbSamples.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSamples_Validating);
            this.lblStart = new System.Windows.Forms.Label();
            this.txtStart = new System.Windows.Forms.TextBox();
            this.txtStart.Validating += new System.ComponentModel.CancelEventHandler(this.txtStart_Validating);
            this.pnlOutline.SuspendLayout();
            this.pnlClient.SuspendLayout();
            this.SuspendLayout();
            //
            //pnlOutput
            //
            this.pnlOutput.Location = new System.Drawing.Point(238, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new System.Drawing.Size(17, 72);
            //
            //pnlInput
            //
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(17, 72);
            //
            //pnlOutline
            //
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(256, 88);
            //
            //pnlResizer
            //
            this.pnlResizer.Location = new System.Drawing.Point(80, 84);
            this.pnlResizer.Name = "pnlResizer";
            //
            //pnlClient
            //
            this.pnlClient.Controls.Add(this.txtStart);
            this.pnlClient.Controls.Add(this.lblStart);
            this.pnlClient.Controls.Add(this.cmbSamples);
            this.pnlClient.Controls.Add(this.lblSamples);
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(224, 72);
            //
            //pnlHeader
            //
            this.pnlHeader.Caption = "Subset";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(256, 17);
            //
            //lblSamples
            //
            this.lblSamples.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSamples.Location = new System.Drawing.Point(8, 40);
            this.lblSamples.Name = "lblSamples";
            this.lblSamples.Size = new System.Drawing.Size(104, 16);
            this.lblSamples.TabIndex = 0;
            this.lblSamples.Text = "Output Samples:";
            //
            //cmbSamples
            //
            this.cmbSamples.BackColor = System.Drawing.SystemColors.Window;
            this.cmbSamples.Location = new System.Drawing.Point(112, 40);
            this.cmbSamples.Name = "cmbSamples";
            this.cmbSamples.Size = new System.Drawing.Size(104, 21);
            this.cmbSamples.TabIndex = 3;
            //
            //lblStart
            //
            this.lblStart.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStart.Location = new System.Drawing.Point(8, 16);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(96, 16);
            this.lblStart.TabIndex = 4;
            this.lblStart.Text = "Start Position:";
            //
            //txtStart
            //
            this.txtStart.Location = new System.Drawing.Point(112, 16);
            this.txtStart.Name = "txtStart";
            this.txtStart.Size = new System.Drawing.Size(104, 20);
            this.txtStart.TabIndex = 5;
            this.txtStart.Text = "";
            //
            //PB_Subset
            //
            Name = "PB_Subset";
            this.Size = new System.Drawing.Size(256, 88);
            this.pnlOutline.ResumeLayout(false);
            this.pnlClient.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Gets/Sets the start position used in extracting the subset
        /// </summary>
        public int StartPos
        {
            [RALDAREN.Scripting.Scriptable(Name="GetStartPosition",
                Description="Gets the start position")]
            get
            {
                return this._start_pos;
            }
            [RALDAREN.Scripting.Scriptable(Name="SetStartPosition",
            Description="Sets the start position")]
            set
            {
                // Updating the start text touches controls, so the assignment is marshalled to the
                // UI thread when called from a script or worker thread.
                SignalBlock.SendInt32 _send_int32 =
                    delegate(int start_pos)
                    {
                        this._start_pos = start_pos;
                        // SetStartText writes the text and calls FixSettings, so an out-of-range
                        // start is reset to 0 rather than kept.
                        this.SetStartText();
                        return;
                    };
                if (this.InvokeRequired)
                {
                    this.Invoke(_send_int32, new object[] { value });
                }
                else
                {
                    _send_int32(value);
                }
                return;
            }
        }

        /// <summary>
        /// Gets/Sets sample count
        /// </summary>
        public int Samples
        {
            [RALDAREN.Scripting.Scriptable(Name="GetOutputSamples", 
                Description="Gets the Output samples size")]
            get{return this._samples;}
            [RALDAREN.Scripting.Scriptable(Name="SetOutputSamples", 
            Description="Sets the Output samples size")]
            set
            {
                // Same marshalling as StartPos; FixSettings may replace the value with the nearest
                // combo entry that fits the remaining samples.
                SignalBlock.SendInt32 _send_int32 =
                    delegate(int out_samples)
                    {
                        this._samples = out_samples;
                        this.FixSettings();
                        return;
                    };
                if (this.InvokeRequired)
                {
                    this.Invoke(_send_int32, new object[] { value });                    
                }
                else
                {
                    _send_int32(value);
                }
                return;
            }
        }

        /// <summary>
        /// We will fix up our display to account for the new start text.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtStart_Validating(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // FixSettings runs before NotifyDataChange so downstream blocks see a start position
            // already clamped to the input.
            this.FixSettings();
            this.NotifyDataChange();
        }
        /// <summary>
        /// We will fix up our display to account for the new sample size.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSamples_Validating(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A non-numeric entry cancels validation and keeps focus in the combo; _samples is
            // left unchanged.
            try
            {
                this._samples = Convert.ToInt32(cmbSamples.Text);
            }
            catch (Exception exi)
            {
                e.Cancel = true;
            }
            if (e.Cancel == false)
            {
                this.FixSettings();
                this.NotifyDataChange();
            }
        }
        /// <summary>
        /// Determines if any input data is connected.
        /// </summary>
        /// <remarks></remarks>
        public override bool CheckInputData()
        {
			return pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid;
        }
        /// <summary>
        /// Checks to see if input data is the right type before connecting
        /// block to another block.
        /// </summary>
        /// <remarks></remarks>
        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // Accepts WD_Samples and any subclass, so complex sample sets can be connected too.
            return DataType == typeof(WD_Samples) || DataType.IsSubclassOf(typeof(WD_Samples));
        }
        protected override void OnNodeDataChange(object Sender, NodeEventArgs e)
        {
            // The input length may have changed, so start and length are re-clamped before the
            // base class passes the change on.
            this.FixSettings();
            base.OnNodeDataChange(Sender, e);
        }
        /// <summary>
        /// Gets the reference to the output data
        /// </summary>
        /// <remarks></remarks>
        public override WireData GetOutputData(int Index)
        {
            return mO_Samples;
        }
        /// <summary>
        /// Retrieves the output data color
        /// </summary>
        /// <remarks></remarks>
        public override Color GetOutputDataColor(int Index)
        {
            return mO_Samples.WireColor;
        }
        /// <summary>
        /// Retrieves the status of the output data
        /// </summary>
        /// <remarks></remarks>
        public override bool GetOutputDataReady(int Index)
        {
            return mO_Samples.DataReady;
        }
        /// <summary>
        /// Retrieves the output data type
        /// </summary>
        /// <remarks></remarks>
        public override Type GetOutputDataType(int Index)
        {
            return mO_Samples.GetType();
        }
        /// <summary>
        /// This method will set up the combo boxes so that they have
        /// a valid range of data items
        /// </summary>
        /// 
        private void FixSettings()
        {
            // _max_samples is the input length when a sample set is connected, otherwise 2^22 =
            // 4194304.
            int _start_value, _max_samples = 0;
            //we will first check to see if the block
            //is connected to an input
            if (this.CheckInputData() && 
                this.CheckInputDataType(0, this.pnlInput.Node(0).Data.GetType()))
            {
                _max_samples = Convert.ToInt32(
                ((WD_Samples)this.pnlInput.Node(0).Data).SampleCount);
            }
            else
            {
                _max_samples = Convert.ToInt32(System.Math.Pow(2, SAMPLE_MAX_POW));
            }
            //based on the connection, start position and
            //sample size must be adjusted
            _start_value = this.FixStartText(_max_samples);
            int _remainder_samples;
        
            // An input reporting zero samples falls back to the 2^22 limit instead of leaving zero
            // room for the output.
            if (_max_samples > 0)
            {
                _remainder_samples = _max_samples - _start_value;
            }
            else
            {
                _remainder_samples = Convert.ToInt32(System.Math.Pow(2, SAMPLE_MAX_POW));
            }
            //check to make sure that the remaining samples is enough to support
            //the output sample count
            _samples = SetupCombo(cmbSamples, 
                System.Math.Min(System.Math.Max(_samples,1), _remainder_samples),
                _remainder_samples);

        }
        /// <summary>
        /// Makes sure that the value in the start text combo box is within 1 and 
        /// the maximum number of samples 
        /// </summary>
        /// <param name="total_samples"></param>
        /// <returns></returns>
        private int FixStartText(int total_samples)
        {
            this._start_pos = 0;
            //make sure that the input text is valid
            try
            {
                // Negative input becomes 0, and a start at or past the last sample also resets to
                // 0 rather than to the last valid index.
                _start_pos = System.Math.Max(Convert.ToInt32(txtStart.Text),0);
                if (_start_pos > (total_samples - 1))
                {
                    _start_pos = 0;
                }
            }
            catch (Exception exi)
            {
                _start_pos = 0;
            }
            //return with the start position
            txtStart.Text = _start_pos.ToString();
            return _start_pos;
        }
        /// <summary>
        /// Makes sure to update the combo value and fix the settings
        /// </summary>
        private void SetStartText()
        {
            this.txtStart.Text = this._start_pos.ToString();
            this.FixSettings();
        }
        /// <summary>
        /// This method gets the list of powers of 2 and inserts the sample size
        /// in the list if needed.  This method also selects the current sample
        /// size in the list automatically, making it the currently selected
        /// item in the list box
        /// </summary>
        /// <param name="combo_box"></param>
        /// <param name="samples"></param>
        /// <returns></returns>
        private int SetupCombo(ComboBox combo_box, int samples, int max_samples)
        {
            int _power, _max_power;
            //clear the combo box
            combo_box.Items.Clear();
            //list the possible power of 2 values that 
            //the input samples can be
            _max_power = Convert.ToInt32(System.Math.Floor(
                DotNETRoutines.Math.Log2(
                    Convert.ToDouble(max_samples))));
            // The list normally starts at 2^9 = 512; if max_samples is below 512 it starts at the
            // largest power of 2 that fits. Example: max 300 gives only 256.
            for (_power = System.Math.Min(_max_power,SAMPLE_MIN_POW);  _power <= _max_power; _power++) 
            {
				combo_box.Items.Add(System.Math.Pow(2, _power));
            }
            //we will determine if the input sample size can fit a power of 2
            //and if it cannot then we will include the actual input sample size
            if (max_samples > System.Math.Pow(2, _max_power))
			combo_box.Items.Add(max_samples);
            //sorts the power of 2 used so that they can be selected in ascending
            //order
            for (_power = 0; _power <= (combo_box.Items.Count - 1); _power++)
			if (samples < Convert.ToInt32(combo_box.Items[_power]))
            {
                 combo_box.Items.Insert(_power, samples);
                combo_box.SelectedIndex = _power;
                break;
            }
            else if (samples == Convert.ToInt32(combo_box.Items[_power]))
            {
                combo_box.SelectedIndex = _power;
                break;
            }
            // Returns the selected entry, which is what FixSettings stores back into _samples.
            return Convert.ToInt32(combo_box.SelectedItem);    
        }
        /// <doc:method>
		/// <summary>Processes data from input nodes and creates output data for any connecting blocks to pick up.</summary>
		/// <returns>Returns a True if successfull, a False otherwise.  Any exceptions that need to be thrown should be passed up in ErrorMessge.</returns>
		/// </doc:method>
        public override bool ProcessData()
        {
            //we will call the method to do the processing that way we don't
            //have to worry about any exceptions happening again
            this.Invoke(this._CallProcess);
            return true;
        }
        private void _ProcessData()
        {
            //to save loop time, we will copy the data first
            //then cut off the unwanted data from the left and
            //right
            mO_Samples=((WD_Samples)((WD_Samples)pnlInput.Node(0).Data).Clone());
            // Conversion.Int drops any fractional part typed into the text.
            int _start = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(System.Convert.ToDouble(txtStart.Text)));
            int _samples = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(System.Convert.ToDouble(cmbSamples.Text)));
            //make sure that this data processing code doesn't exceed the range
            //if so it will fixup the display and obtain the new
            //correct start position and sample size
            if ((_start + _samples) > mO_Samples.SampleCount)
            {
                FixSettings();
                _start = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(System.Convert.ToDouble(txtStart.Text)));
                _samples = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(System.Convert.ToDouble(cmbSamples.Text)));
            }
            //Make sure that we have the right formatted data
            //for the complex data set, we need to shift the values
            //to the right by a multiple of 2 so that we get the
            //correct biased start and sample lengths
            if( mO_Samples is WD_SamplesComplex )
            {
                _start*=2;
                _samples*=2;
            }

            //here, we set the data ready to false so that we won't
            //waste processing time on trying to process partially
            //correct data
            mO_Samples.ThrowDataChangedEvent=false;
            mO_Samples.SetDataReady(false);
            double[] _new_data;
            CustomForms.StatusMessage _msg;
            _msg = base.StatusNotify.SetMessage(new CustomForms.StatusMessage("Extracting subset...", CustomForms.StatusConstants.Busy));
            // The end index is inclusive, hence start + samples - 1.
            _new_data = DotNETRoutines.Math.SubSet(mO_Samples.Data, _start, _start + _samples - 1);
            mO_Samples.InitData(_new_data);
            mO_Samples.ThrowDataChangedEvent=true;
            mO_Samples.SetDataReady(true);
            base.StatusNotify.SetMessage(_msg);
        }
        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
            var _result = false;
			if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try
				{
					// Conversion.Val reads the leading number and yields 0 for non-numeric text,
					// so a bad Start entry becomes 0 instead of failing.
					txtStart.Text = Convert.ToString(Conversion.Val(xmlElem["Start"].FirstChild.Value));
					_samples = Convert.ToInt32(xmlElem["Samples"].FirstChild.Value);
                    // Clamps the loaded start and length against whatever input is connected at
                    // load time.
                    this.FixSettings();
                    _result = true;
				}
				catch(Exception exi)
				{
				}
			}
            return _result;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			base.OnSaveConfig(xmlConfig, xmlElem);
			// Start is saved as its text and Samples as the resolved count, matching what
			// OnLoadConfig reads.
			xmlElem.AppendChild(xmlConfig.CreateElement("Start")).AppendChild(xmlConfig.CreateTextNode(txtStart.Text));
			xmlElem.AppendChild(xmlConfig.CreateElement("Samples")).AppendChild(xmlConfig.CreateTextNode(_samples.ToString()));
			return true;
		}
    }
}
