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
	/// This is a block that will apply a selected windowing routine to
	/// the input waveform.
	/// </summary>
	/// <remarks></remarks>
	[DisplayInfo("Window Routine","Applies a windowing routine to the given waveform and produces an output waveform of the same type.","Processes")]
    public class PB_Window : ProcessBlock
    {
        private WD_Samples mO_Samples;
        private double[] _wnd_data;
        private int _wnd_sample_count;
        private DotNETRoutines.Constants.WindowConstants _wnd_type;
        private DotNETRoutines.Constants.WindowConstants _cur_wnd_type;
        #region " Windows Form Designer generated code "
        /// <doc:method>
        /// <summary>This method initializes the window routine options for this block.</summary>
        /// <remarks></remarks>
		/// </doc:method>
        public PB_Window() 
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();
            mO_Samples = new WD_WaveformReal();
            var _wnd_list = Enum.GetValues(typeof(DotNETRoutines.Constants.WindowConstants));
            for (int _i = 0; _i < _wnd_list.Length; _i++)
            {
                // Items are added in enum order, so a combo index is cast straight to
                // WindowConstants throughout; reordering the list would break that mapping.
                cmbWindow.Items.Add(DotNETRoutines.Constants.ToString((DotNETRoutines.Constants.WindowConstants)_wnd_list.GetValue(_i)));
            }
            // Index 1 is the default selection, read back as the enum value with that position.
            cmbWindow.SelectedIndex = 1;
            this._cur_wnd_type = (DotNETRoutines.Constants.WindowConstants)cmbWindow.SelectedIndex;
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
        internal System.Windows.Forms.Label lblWindow;
        internal System.Windows.Forms.ComboBox cmbWindow;
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
        {
            this.lblWindow = new System.Windows.Forms.Label();
            this.cmbWindow = new System.Windows.Forms.ComboBox();
            this.cmbWindow.Validated += new System.EventHandler(this.cmbWindow_Validated);
            this.pnlOutline.SuspendLayout();
            this.pnlClient.SuspendLayout();
            this.SuspendLayout();
            //
            //pnlOutput
            //
            this.pnlOutput.Location = new System.Drawing.Point(238, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new System.Drawing.Size(17, 48);
            //
            //pnlInput
            //
            this.pnlInput.Location = new System.Drawing.Point(-1, 15);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(17, 48);
            //
            //pnlOutline
            //
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(256, 64);
            //
            //pnlResizer
            //
            this.pnlResizer.Location = new System.Drawing.Point(167, 14);
            this.pnlResizer.Name = "pnlResizer";
            this.pnlResizer.Size = new System.Drawing.Size(208, 9);
            //
            //pnlClient
            //
            this.pnlClient.Controls.Add(this.cmbWindow);
            this.pnlClient.Controls.Add(this.lblWindow);
            this.pnlClient.Location = new System.Drawing.Point(15, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(224, 48);
            //
            //pnlHeader
            //
            this.pnlHeader.Caption = "Window Routine";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(256, 17);
            //
            //lblWindow
            //
            this.lblWindow.ForeColor = System.Drawing.Color.Black;
            this.lblWindow.Location = new System.Drawing.Point(8, 16);
            this.lblWindow.Name = "lblWindow";
            this.lblWindow.Size = new System.Drawing.Size(72, 16);
            this.lblWindow.TabIndex = 0;
            this.lblWindow.Text = "Window:";
            //
            //cmbWindow
            //
            this.cmbWindow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWindow.Location = new System.Drawing.Point(80, 16);
            this.cmbWindow.Name = "cmbWindow";
            this.cmbWindow.Size = new System.Drawing.Size(136, 21);
            this.cmbWindow.TabIndex = 1;
            //
            //PB_Window
            //
            Name = "PB_Window";
            this.Size = new System.Drawing.Size(256, 64);
            this.pnlOutline.ResumeLayout(false);
            this.pnlClient.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        #endregion
        /// <summary>
        /// Gets/Sets The window routine type.  <seealso cref="DotNETRoutines.Constants.ToString"/>. Uses the Strings for the list.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public string WindowType
        {
            [RALDAREN.Scripting.Scriptable(Name="GetWindowType", 
                Description="Gets the window type used.")]
            get
            {
                if (this.InvokeRequired)
                {
                    // Reading SelectedItem must happen on the UI thread, so the call is marshalled
                    // when needed.
                    return (string)this.Invoke(new Func<string>(this._GetWindowTypeString));
                }
                else
                {
                    return this._GetWindowTypeString();
                }
            }
            [RALDAREN.Scripting.Scriptable(Name="SetWindowType", 
                Description="Sets the window type used.")]
            set
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action<string>(this._SetWindowTypeString), value);
                }
                else
                {
                    this._SetWindowTypeString(value);
                }
                return;
            }
        }
        private string _GetWindowTypeString()
        {
            return cmbWindow.SelectedItem.ToString();
        }
        private void _SetWindowTypeString(string value)
        {
            // Names not in the list are ignored and the current window kept.
            if (cmbWindow.Items.Contains(value))
            {
                cmbWindow.SelectedItem = value;
                this._cur_wnd_type = (DotNETRoutines.Constants.WindowConstants)cmbWindow.SelectedIndex;
            }
        }
 
        /// <summary>
        /// Determines if any input data is connected.
        /// </summary>
        /// <remarks></remarks>
        public override bool CheckInputData()
        {
            return this.pnlInput.Node(0).ConnectState ==
                PortNode.NodeConnectState.ConnectValid;
        }
        /// <summary>
        /// Checks to see if input data is the right type before connecting
        /// block to another block.
        /// </summary>
        /// <remarks></remarks>
        public override bool CheckInputDataType(int Index, Type DataType)
        {
            // Only the two waveform types are accepted, exact type match, so subclasses are
            // refused.
            return DataType == typeof(WD_WaveformReal) || DataType == typeof(WD_WaveformComplex);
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
            return this.mO_Samples.WireColor;
        }
        /// <summary>
        /// Retrieves the status of the output data
        /// </summary>
        /// <remarks></remarks>
        public override bool GetOutputDataReady(int Index)
        {
            return this.mO_Samples.DataReady;
        }
        /// <summary>
        /// Retrieves the output data type
        /// </summary>
        /// <remarks></remarks>
        public override Type GetOutputDataType(int Index)
        {
            return this.mO_Samples.GetType();
        }
        /// <doc:method>
		/// <summary>Processes data from input nodes and creates output data for any connecting blocks to pick up.</summary>
		/// <returns>Returns a True if successfull, a False otherwise.  Any exceptions that need to be thrown should be passed up in ErrorMessge.</returns>
		/// </doc:method>
        public override bool ProcessData()
        {
            //get the input wave data
            WD_Samples _input_wave = (WD_Samples)this.pnlInput.Node(0).Data;
            //create a new WD_Wave of the same type as the input data
            CustomForms.StatusMessage _message;
            _message = this.StatusNotify.SetMessage(new CustomForms.StatusMessage("Applying selected window function to input data...", CustomForms.StatusConstants.Busy));
            //end of message
            if (_input_wave is WD_WaveformComplex)
            {
                // The output type follows the input so complex data stays complex.
                this.mO_Samples = new WD_WaveformComplex();
            }
            else
            {
                this.mO_Samples = new WD_WaveformReal();
            }
            //here we will turn off any data change events 
            this.mO_Samples.ThrowDataChangedEvent=false;
            this.mO_Samples.SetDataReady(false);
            double[] _wave_data = _input_wave.Data;
            double[] _new_array = new double [_wave_data.Length];
            int _idx;
            //no windowing needed
            if (_cur_wnd_type == DotNETRoutines.Constants.WindowConstants.wndNone)
            {
                Array.Copy(_wave_data, _new_array, _wave_data.Length);
            }
            else
            {
                // The window array is cached and rebuilt only when the type or the input sample
                // count changes.
                if (_cur_wnd_type != _wnd_type || _wnd_sample_count != _input_wave.SampleCount)
                {
                    //create new window data only if the input wave sample size
                    //has changed or the window type has changed
                    _wnd_data = Signal.GetWindowArray(System.Convert.ToInt32(_input_wave.SampleCount), _cur_wnd_type);
                    _wnd_sample_count = System.Convert.ToInt32(_input_wave.SampleCount);
                    _wnd_type = _cur_wnd_type;
                }
                //multiply the vector.  If it is complex data, we will need to treat
                //it a little differently
                if( _input_wave is WD_WaveformComplex )
                {
                    // Complex data holds interleaved real/imaginary pairs, so each window value
                    // scales two elements and the data index advances by 2. Example: window index
                    // 3 scales elements 6 and 7.
                    int _k = 0;
                    //here we will need to apply the window to both real and imaginary coordinates
                    for (int _i = 0; _i <= _wnd_data.Length - 1; _i++)
                    {
                        _new_array[_k] = _wave_data[_k]*_wnd_data[_i];
                        _new_array[_k+1] = _wave_data[_k+1]*_wnd_data[_i];
                        _k += 2;
                    }
                }
                else
                {
                    //if real, just multiply it as it is one dimensional data.
                    for (_idx = 0; _idx <= _wnd_data.Length - 1; _idx++)
                    {
                        _new_array[_idx] = _wave_data[_idx] * _wnd_data[_idx];
                    }
                }
            }
            mO_Samples.InitData(_new_array);
            // The sample rate is copied so the output keeps the input time base.
            mO_Samples.SampleFreq = _input_wave.SampleFreq;
            //we will bypass any processing of the output connections for
            //now and set the output status to comply with a onetimeprocess
            //that is, it will not process any further output connections
            //unless absolutely necessary
            mO_Samples.SetDataReady(true);
            mO_Samples.ThrowDataChangedEvent=true;
            //return any messages back to the main routine
            this.StatusNotify.SetMessage(_message);
            return true;
        }

        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            bool _result;
            if (base.OnLoadConfig(xmlConfig, xmlElem))
            {
                try
                {
                    // The name is saved as the enum name and mapped back to a combo index by its
                    // numeric value; an unknown name throws and the load returns false.
                    cmbWindow.SelectedIndex = System.Convert.ToInt32(Enum.Parse(typeof(DotNETRoutines.Constants.WindowConstants), xmlElem["WindowRoutine"].FirstChild.Value));
                    this._cur_wnd_type = (DotNETRoutines.Constants.WindowConstants)cmbWindow.SelectedIndex;
                    _result = true;
                }
                catch (Exception exi)
                {
                    _result = false;
                }
            }
            else
            {
                return false;
            }
            return _result;
        }

        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            base.OnSaveConfig(xmlConfig, xmlElem);
            // Saves the enum name rather than the index so the file reads by name.
            xmlElem.AppendChild(xmlConfig.CreateElement("WindowRoutine")).AppendChild(xmlConfig.CreateTextNode(((DotNETRoutines.Constants.WindowConstants)cmbWindow.SelectedIndex).ToString()));
            return true;
        }

        private void cmbWindow_Validated(Object sender, EventArgs e)
        {
            // Processing reads _cur_wnd_type, so a new selection takes effect only after
            // validation; NotifyDataChange then triggers the rerun.
            this._cur_wnd_type = (DotNETRoutines.Constants.WindowConstants)this.cmbWindow.SelectedIndex;
            this.NotifyDataChange();
        }
    }
}
