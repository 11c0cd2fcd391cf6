/*
 * Captures samples from an ADC through a USB evaluation board and publishes each captured signal
 * as wire data on the block's output nodes. The constructor builds the toolbar, loads the ADC list
 * and feature flags from the ini, and subscribes to USB events. It then calls _RefreshToUSB to
 * bind a board and pick an ADC, and _RefreshComponent to update the LED, tooltip and node enables.
 * ProcessData captures through the selected ADC and converts each returned signal with _GetNewData
 * into _output_samples, which GetOutputData serves by index. The settings form and
 * OnLoadConfig/OnSaveConfig read and write the same fields, and _loaded keeps node enables from
 * being recomputed while setup or config loading is still in progress.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

using RALDAREN;
using RALDAREN.App;
using RALDAREN.ADC.Device;
using RALDAREN.Forms;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

using CustomDrawing;
using CustomForms;
using BaseBlockControls;
using DotNETRoutines;
using WireDataTypes;

namespace EvalADC.Blocks
{
	[DisplayInfoAttribute("ADC Data Capture", "Captures data from an ADC evaluation board by interfacing with a HSC-ADC-EVAL board.", "Board Interfaces")]
	public class SB_ADCCapture : SourceBlock, IScriptableProvider
	{
        /// <summary>
        /// Fill delay per board family: updateFillDelay uses FILL_ADSV7 (120) for HADv6, ADS7V1 and
        /// ADS7V2 boards and FILL_DEFAULT (60) for every other board or when no board is present.
        /// </summary>
        enum _FillDelay		: int
        {
            FILL_DEFAULT    = 60,
            FILL_ADSV7      = 120
        }
        /// <summary>
        /// The order must match both each button's position in fbTop.Items and its 16-pixel tile in
        /// the toolbar bitmap, because ToolButton_Click identifies the pressed button by its index.
        /// </summary>
        private enum _ToolButtons : int
        {
            Settings,
            USB_Refresh
        };
        /// <summary>
        /// Every known ADC, from ADCBase.GetADCList; _adc_index indexes into it, and each entry's
        /// Board is repeatedly set to _board.
        /// </summary>
        private IList           _adc_list;
        /// <summary>
        /// Index into the list from ADCEvalBase.GetBoardList, or into the settings form's BoardList
        /// after validation.
        /// </summary>
        private int             _board_index;
        private int             _adc_index;
		private ADCEvalBase     _board;
		/// <summary>
		/// Board for which the ADC was last reselected; _RefreshToUSB reselects the ADC only while
		/// this is null, i.e. on the first board found after having none.
		/// </summary>
		private ADCEvalBase     _last_board;
		private ADCBase         _adc;
        private Histogram       _hist;
		/// <summary>
		/// Sample frequency in Hz; it is only stored here and pushed into _adc.ClockFrequency at
		/// the start of each ProcessData.
		/// </summary>
		private double          _fs;
		/// <summary>
		/// Flag value: NoSuspend is always set by the form and by config loading, with PollFullFlag
		/// added when polling is on; tests use a bitwise AND against PollFullFlag.
		/// </summary>
		private ADCEvalBase.FIFOFillMode _fill_mode;
		private int             _fill_delay;
		private int				_poll_time;
		private string          _fpga_file;
		private bool			_fpga_control;
		private bool            _use_ram;
		private bool			_override_vadj;
		private double			_override_vadj_value;
		/// <summary>
		/// One WireData per captured signal, rebuilt on each ProcessData; it starts empty so
		/// outputs read as blank data before any capture.
		/// </summary>
		private WireData[]		_output_samples;
		/// <summary>
		/// False during construction and OnLoadConfig so that OnNodeAdd does not recompute node
		/// enables halfway through setup.
		/// </summary>
		private bool            _loaded;
		/// <summary>
		/// Feature flags from the ini entry; each stays false unless its feature is present and
		/// enabled.
		/// </summary>
		private bool			_allow_op_modes;
		private bool			_allow_control_option;
		private bool			_allow_ram;
		private bool			_allow_vadj_override;
		private bool            _allow_fill_fifos;
		/// <summary>
		/// True for board types C, HADv6, ADS7V1 and ADS7V2, or when no board exists;
		/// updateFillFifoSettings uses it to force polling and hide the delay panel.
		/// </summary>
		private bool			_board_support_poll_flag;
        private frmADCCapture   _frm_settings;
        
        /// <summary>
        /// Raised by refresh_usb after a USB change; the open settings form and the Vadj refresh
        /// are attached to it only while the form exists.
        /// </summary>
        public UsbEventHandler updateBoards;

		private System.ComponentModel.IContainer components;
        internal RALDAREN.Forms.LED ledUSB;
        internal CustomForms.FlatBar fbTop;
        internal ToolTip ttComp;

		public SB_ADCCapture()
		{
			InitializeComponent();

			// All tool images come from one embedded bitmap strip; button i takes the 16x16 tile
			// at x = i*16, so Settings uses pixels 0-15 and USB_Refresh uses 16-31.
			Bitmap tool_bmp = (Bitmap) Bitmap.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("EvalADC.Blocks.ToolButtons.bmp"));
			FlatBarButton[] tools = new FlatBarButton[] {new FlatBarButton(), new FlatBarButton()};

			tools[(int) _ToolButtons.Settings].Name			= "fbSettings";
			tools[(int) _ToolButtons.Settings].ToolTipText	= "Settings...";
			tools[(int) _ToolButtons.USB_Refresh].Name      = "fbUSB_Refresh";
			tools[(int) _ToolButtons.USB_Refresh].ToolTipText = "Refresh USB";

            for (int i = 0; i < tools.Length; i++)
			{
				tools[i].Image        = tool_bmp.Clone(new Rectangle(i * 16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
				tools[i].BackColor    = this.fbTop.BackColor;
				tools[i].OutlineColor = pnlHeader.ForeColor;
				tools[i].SelectColor  = pnlHeader.BackColor;
				tools[i].Size         = new Size(24, 24);
				tools[i].Text         = "";

                tools[i].Click += new System.EventHandler(this.ToolButton_Click);
                fbTop.Items.Add(tools[i]);
            }

            _output_samples = new WireData[0];

			_adc_list = ADCBase.GetADCList();
			foreach (ADCBase adc in _adc_list)
			{
				// Any ADC's clock change is shown in the settings form's clock box in MHz.
				adc.UpdateClockFrequency += new FrequencyEventHandler(adc_UpdateClockFrequency);
                adc.UpdateLog += new BaseBlockControls.LogEventHandler(this.UpdateLogData);
            }
			// Software histogram used when hardware histogramming is unavailable, constructed with
			// 2^20 (1048576) and 32768.
			_hist				= new RALDAREN.Signal.Capture.Histogram(Convert.ToInt32(System.Math.Pow(2, 20)), 32768);
			// Default rate of 100 MHz, expressed in Hz by multiplying by the MHz unit value.
			_fs					= 100 * Convert.ToInt32(Constants.FreqUnits.MHz);
			_fill_mode			= ADCEvalBase.FIFOFillMode.NoSuspend;
			_poll_time			= 1000;
			_fpga_file			= string.Empty;
			_fpga_control		= true;
			_allow_ram			= false;
			_use_ram			= false;
			_override_vadj		= false;
			_override_vadj_value = 1.8;
			
			// Feature switches come from the "ADC Data Capture" object of the ini's
			// component_list; any missing level leaves every flag false.
			if (Ini.Loaded)
			{
				IniObjectList block_list = Ini.Config.ConfigObjectList("component_list");
				if (block_list != null)
				{
					IniObject ini = block_list.ConfigObject("ADC Data Capture");
					if (ini != null)
					{
						IniFeature ini_feature = ini.ConfigFeature("op_modes");
						if (ini_feature != null)
							_allow_op_modes = ini_feature.Enabled;

						ini_feature = ini.ConfigFeature("fpga_control");
						if (ini_feature != null)
							_allow_control_option = ini_feature.Enabled;

						ini_feature = ini.ConfigFeature("ram_capture");
						if (ini_feature != null)
							_allow_ram = ini_feature.Enabled;

						ini_feature = ini.ConfigFeature("vadj_override");
						if (ini_feature != null)
							_allow_vadj_override = ini_feature.Enabled;

						ini_feature = ini.ConfigFeature("fill_fifo");
						if (ini_feature != null)
							_allow_fill_fifos = ini_feature.Enabled;
					}
				}
			}

			// Without the fill_fifo feature, capture polls the FIFO full flag rather than using
			// NoSuspend.
			if (_allow_fill_fifos == false)
				_fill_mode = ADCEvalBase.FIFOFillMode.PollFullFlag;

			// USB arrival or removal triggers refresh_usb.
			usb_event.usb_event_handler += new System.EventHandler(this.refresh_usb);

            // Order matters: the board and ADC must be chosen before the LED and node enables are
            // refreshed, and updateFillDelay reads _board.
            _RefreshToUSB();
            _RefreshComponent();
			updateFillDelay();
			
			// Set before the last enable refresh so that later node additions also update enables.
			_loaded = true;
			_SetOutputEnables();
		}

		private void adc_UpdateClockFrequency(object sender, FrequencyEventArgs e)
		{
			// Converts the reported frequency from Hz to MHz for display.
			_frm_settings.txtClock.Text = (e.Frequency / Convert.ToDouble(Constants.FreqUnits.MHz)).ToString();
		}

		private void adc_UpdateLogData(object sender, LogEventArgs e)
		{
            // Shows an ADC log description as a warning status message.
            StatusNotify.SetMessage(new StatusMessage(e.Description, StatusConstants.Warning));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.ledUSB = new RALDAREN.Forms.LED();
            this.fbTop = new CustomForms.FlatBar();
            this.ttComp = new System.Windows.Forms.ToolTip(this.components);
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOutput
            // 
            this.pnlOutput.Location = new System.Drawing.Point(174, 15);
            this.pnlOutput.NodeCount = 2;
            this.pnlOutput.NodeMaxCount = -1;
            this.pnlOutput.NodeMinCount = 2;
            this.pnlOutput.Size = new System.Drawing.Size(17, 48);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Caption = "ADC Data Capture";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Size = new System.Drawing.Size(192, 17);
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.ledUSB);
            this.pnlClient.Controls.Add(this.fbTop);
            this.pnlClient.Location = new System.Drawing.Point(-1, 15);
            this.pnlClient.Padding = new System.Windows.Forms.Padding(8);
            this.pnlClient.Size = new System.Drawing.Size(176, 40);
            // 
            // pnlResizer
            // 
            this.pnlResizer.AllowResize = true;
            this.pnlResizer.Location = new System.Drawing.Point(-1, 54);
            this.pnlResizer.MinBlockHeight = 64;
            this.pnlResizer.MinBlockWidth = 192;
            this.pnlResizer.Size = new System.Drawing.Size(176, 9);
            // 
            // pnlOutline
            // 
            this.pnlOutline.Size = new System.Drawing.Size(192, 64);
            // 
            // ledUSB
            // 
            this.ledUSB.FalseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ledUSB.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ledUSB.ImageFill = false;
            this.ledUSB.ImageSize = new System.Drawing.Size(16, 16);
            this.ledUSB.Location = new System.Drawing.Point(144, 14);
            this.ledUSB.Name = "ledUSB";
            this.ledUSB.Size = new System.Drawing.Size(16, 16);
            this.ledUSB.TabIndex = 3;
            this.ledUSB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ledUSB.TrueColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(255)))), ((int)(((byte)(64)))));
            this.ledUSB.Value = false;
            // 
            // fbTop
            // 
            this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.fbTop.Location = new System.Drawing.Point(8, 8);
            this.fbTop.Name = "fbTop";
            this.fbTop.ShowToolTips = true;
            this.fbTop.ShowTopBorder = false;
            this.fbTop.Size = new System.Drawing.Size(160, 28);
            this.fbTop.TabIndex = 2;
            this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
            // 
            // SB_ADCCapture
            // 
            this.Name = "SB_ADCCapture";
            this.Size = new System.Drawing.Size(192, 64);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
		#endregion

		#region Properties
        [CLSCompliant(false)]
        public ADCBase ADC
		{
			get { return _adc;}
		}
		/// <summary>
		/// Casts between int and OperationModeID on the current ADC, so it needs an ADC to be
		/// loaded.
		/// </summary>
		public int OpModeID
		{
            [Scriptable(Name = "GetOpMode", Description = "Gets the data capture operation mode.")]
			get {return (int) _adc.OpModeID;}
            [Scriptable(Name = "SetOpMode", Description = "Sets the data capture operation mode.")]
			set {_adc.OpModeID = (OperationModeID) value;}
		}
		/// <summary>
		/// Stored only; the ADC receives the new value on the next ProcessData.
		/// </summary>
		public double SampleFrequency
		{
			[Scriptable(Description="Gets the ADC sampling frequency (Hz)", Name = "SampleFrequency")]
			get { return _fs; }
			[Scriptable(Description="Sets the ADC sampling frequency (Hz)")]
			set { _fs = value; }
		}
        /// <summary>
        /// Applied as AllowSPIControl in ProcessData, and only when the board is an ADCEvalC.
        /// </summary>
        public bool AutoFPGAControl
		{
			[Scriptable(Description="Gets whether the HSC-ADC-EVALC FPGA is auto-controlled", Name = "AutoFPGAControl")]
			get { return _fpga_control; }
			[Scriptable(Description="Sets whether the HSC-ADC-EVALC FPGA is auto-controlled")]
			set { _fpga_control = value; }
		}
		public int HistSize
		{
			[Scriptable(Name="GetHistSize", Description="Gets the histogram size.")]
			get {return _hist.HistogramSize;}
			[Scriptable(Name="SetHistSize", Description="Sets the histogram size.")]
			set {_hist.HistogramSize = value;}
		}
		public int HistBufferSize
		{
			[Scriptable(Name="GetHistBufferSize", Description="Gets the histogram buffer size.")]
			get {return _hist.BufferSize;}
			[Scriptable(Name="SetHistBufferSize", Description="Sets the histogram buffer size.")]
			set {_hist.BufferSize = value;}
		}
        /// <summary>
        /// Applied as UseRAM in ProcessData, and only when the board is an ADCEvalC.
        /// </summary>
        public bool UseExternalRam
        {
            [Scriptable(Name = "GetUseExternalRam", Description = "Gets whether external RAM is used.")]
            get { return _use_ram; }
            [Scriptable(Name = "SetUseExternalRam", Description = "Sets whether external RAM is used.")]
            set { _use_ram = value; }
        }
		#endregion

		#region Interface
		[Scriptable(Description="Loads the ADC represented by the given adc_name string.")]
        public bool LoadADC(string adc_name)
        {
			bool found_adc = false;
            int adc_index = ADCBase.FindADC(_adc_list, adc_name);
            if (adc_index > -1)
                found_adc = true;
            else
                adc_index = 0;
			_adc_index = adc_index;
			
			_adc = (ADCBase) _adc_list[_adc_index];
			_adc.OpModeID = OperationModeID.Normal;

			_fs = _adc.ClockFrequency;

            OnScriptChangeRequest(new EventArgs());
			return found_adc;
		}
		[Scriptable(Description="Clears the ADC capture header list.")]
		public void ClearADCHeaders()
		{
			_adc.Headers.Clear();
		}
		[Scriptable(Description="Adds an ADC header to the ADC capture header list.")]
		public void AddADCHeader(int key, int length)
		{
			SignalHeader sh = _adc.GetHeader(key);
			sh.Length = length;
			_adc.Headers.Add(sh);
		}
        public override WireData GetOutputData(int Index)
        {
			if (Index < _output_samples.Length)
                return _output_samples[Index];
            return new WireData();
        }
        public override Color GetOutputDataColor(int Index)
		{
			WireData wd = GetOutputData(Index);
			return wd.WireColor;
		}
		public override bool GetOutputDataReady(int Index)
		{
			WireData wd = GetOutputData(Index);
			return wd.DataReady;
		}
		public override Type GetOutputDataType(int Index)
		{
			WireData wd = GetOutputData(Index);
			return wd.GetType();
		}
		/// <summary>
		/// Only node additions on the output panel, after loading, re-run the enable check, so a
		/// new node starts enabled only if a header exists for it.
		/// </summary>
		protected override void OnNodeAdd(object Sender, NodeEventArgs e)
		{
			if ((_loaded) && (Sender == pnlOutput))
				_SetOutputEnables();
			base.OnNodeAdd(Sender, e);
		}
		public override bool ProcessData()
		{
			IList samples;
			StatusMessage org_msg;
			bool result = false;
			
			try
			{
				// Cleared first so that a failed or skipped capture leaves no stale outputs
				// behind.
				_output_samples = new WireData[0];
				if (_adc == null)
					return result;

				ADCEvalC adcEvalc = _adc.Board as ADCEvalC;
				
				if (adcEvalc != null)
				{
					adcEvalc.AllowSPIControl = _fpga_control;
					adcEvalc.UseRAM          = _use_ram;
				}
				
				// Pushes the block's frequency into the ADC before every capture, overriding any
				// value the ADC held.
				_adc.ClockFrequency = _fs;

				// The histogram path is taken only when op modes are allowed; it uses the ADC's
				// hardware histogram when that is both allowed and enabled, and otherwise builds
				// one in software through _hist.
				if ((_allow_op_modes) && (_adc.OpModeID == OperationModeID.Histogram))
				{
					// The value returned by SetMessage is put back on the status line once capture
					// finishes.
					org_msg = StatusNotify.SetMessage(new StatusMessage("Histogramming " + _adc.Name + " data from " + _adc.Board.Name, StatusConstants.Warning));
					if ((_adc.IsHardwareHistAllowed) && (_adc.IsHardwareHistEnabled))
						samples = _adc.CaptureSignalData();
					else
						samples = _hist.FormatData(_adc);
				}
				else
				{
					org_msg = StatusNotify.SetMessage(new StatusMessage("Capturing " + _adc.Name + " data...", StatusConstants.Warning));
					samples = _adc.CaptureSignalData();
				}

				// A capture that returns no signals leaves the outputs empty but still counts as
				// success.
				if (samples.Count > 0)
				{
					_output_samples = new WireData[samples.Count];
					
					for (int j = 0; j < samples.Count; ++j)
						_output_samples[j] = _GetNewData(_adc.OpModeID, samples[j]);
				}

				StatusNotify.SetMessage(org_msg);
			
				result = true;
			}
            catch (Exception e)
            {
                // Any exception during capture becomes an error status and the method returns
                // false.
                StatusNotify.SetMessage(new StatusMessage("ADC Data Capture: " + e.Message, StatusConstants.Error));
			}

			return result;
		}
		/// <summary>
		/// Raw mode signals are already WireData and pass through unchanged; any other signal is an
		/// ISignalData wrapped as a histogram in Histogram mode, or as a complex or real waveform
		/// according to its format. In every case change events are suppressed and the data is
		/// marked ready.
		/// </summary>
		private WireData _GetNewData(OperationModeID mode, object signal_data)
		{
			if (mode == OperationModeID.Raw)
			{
				WireData wd = (WireData) signal_data;
				wd.ThrowDataChangedEvent = false;
				wd.SetDataReady(true);
				return wd;
			}


			WD_Samples wdOut;
			ISignalData sdIn = (ISignalData) signal_data;

            if (mode == OperationModeID.Histogram)
                wdOut = new WD_Histogram();
			else
			{
				if (sdIn.Format == SignalFormat.Complex)
					wdOut = new WD_WaveformComplex();
				else
					wdOut = new WD_WaveformReal();
			}
            // The signal's sample frequency is passed along with the MHz unit constant.
            wdOut.set_SampleFreq(Constants.FreqUnits.MHz, sdIn.SampleFrequency);
			wdOut.InitData(sdIn.Data);
			wdOut.ThrowDataChangedEvent = false;
			wdOut.SetDataReady(true);

			return wdOut;

		}

		private void _RefreshToUSB()
		{
            IList boards = ADCEvalBase.GetBoardList();

            if (boards.Count > 0)
			{
				// Chooses a board using the current ADC, board and index, so the same board tends
				// to stay selected across refreshes.
				_board_index = ADCEvalBase.FindPreferredBoard(boards, _adc, _board, _board_index);
				OperationModeID adc_mode;
                ADCEvalBase new_adc_board = (ADCEvalBase) boards[_board_index];
				if (new_adc_board != null)
				{

					// C, HADv6, ADS7V1 and ADS7V2 boards poll the full flag and other types use
					// NoSuspend; this overrides any fill mode from settings or config on every
					// refresh.
					if ((new_adc_board.BoardType == ADCEvalBase.EvalBoardType.C) || 
						(new_adc_board.BoardType == ADCEvalBase.EvalBoardType.HADv6) ||
						(new_adc_board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (new_adc_board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2))
						_fill_mode = ADCEvalBase.FIFOFillMode.PollFullFlag;
					else 
						_fill_mode = ADCEvalBase.FIFOFillMode.NoSuspend;
				}
				
                // _SetBoard also pushes the cached fill mode, fill delay and poll time onto the
                // board.
                _SetBoard(new_adc_board);

                // The ADC is reselected and reattached only on the transition from no board to a
                // board; later refreshes only rebind _board.
                if ((_last_board == null) && (_board != null))
                {
                    if ((_board.BoardType == ADCEvalBase.EvalBoardType.C) || 
						(_board.BoardType == ADCEvalBase.EvalBoardType.HADv6) ||
						(_board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (_board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2))
						_board_support_poll_flag = true;
                    else
                        _board_support_poll_flag = false;

					updateFillFifoSettings();
				
					foreach (object adc in _adc_list)
					{
						((ADCBase) adc).Board = _board;
					}

					// Keeps the previous operation mode if the newly preferred ADC supports it;
					// otherwise it falls back to Normal, for example when no ADC was selected yet.
					if (_adc != null)
						adc_mode = _adc.OpModeID;
					else
						adc_mode = OperationModeID.Normal;

					_adc_index  = ADCEvalBase.FindPreferredADC(_adc_list, _board, _adc);
                	_adc = (ADCBase) _adc_list[_adc_index];
					
					if (_adc.SupportsOpModeID(adc_mode))
						_adc.OpModeID = adc_mode;
					else
						_adc.OpModeID = OperationModeID.Normal;


                    _last_board = _board;
                }
			}
			else
			{
				// With no boards, every ADC is detached and the block is treated as poll-capable,
				// so the open form hides the delay panel.
				_board = null;
                _last_board = null;
                _board_support_poll_flag = true;
                foreach (object adc in _adc_list)
                {
                    ((ADCBase)adc).Board = null;
                }

				updateFillFifoSettings();
            }
            OnScriptChangeRequest(new EventArgs());
		}
		private void _RefreshComponent()
		{
			string device_info, software_info, firmware_info, tt_info;
			
			// LED on with a device/DLL/firmware tooltip when a board is bound; a null firmware
			// string shows as "(version unknown)".
			if (_board != null)
			{
				software_info = "DLL : Version " + ADCEvalBase.DLLVersion;
                ledUSB.Value  = true;
				device_info   = "Device : " + _board.Name + " (" + _board.InstanceName + ")";
				firmware_info = _board.FirmwareVersion;
				if (firmware_info != null)
					firmware_info = "Firmware : " + firmware_info;
				else
					firmware_info = "Firmware : (version unknown)";
				tt_info       = device_info + Environment.NewLine + software_info + Environment.NewLine + firmware_info;
			}
			else
			{
                ledUSB.Value = false;
				tt_info = "Device : (no devices present)";
			}
			ttComp.SetToolTip(ledUSB, tt_info);

			_SetOutputEnables();

		}
        /// <summary>
        /// Output node i is enabled only when i is below the ADC's header count; for example, with
        /// 2 nodes and 1 header, node 0 is enabled and node 1 is disabled. All nodes are disabled
        /// when there is no ADC.
        /// </summary>
        private void _SetOutputEnables()
        {
			if (_adc != null)
			{
				IList signal_list = _adc.Headers;
				for (int i = 0; i < pnlOutput.NodeCount; i++)
					pnlOutput.Node(i).Enabled = (i < signal_list.Count);
			}
			else
			{
				for (int i = 0; i < pnlOutput.NodeCount; i++)
					pnlOutput.Node(i).Enabled = false;
			}

			Refresh();
		}
		/// <summary>
		/// Dereferences board, so callers pass an entry taken from a non-empty board list.
		/// </summary>
		private void _SetBoard(ADCEvalBase board)
		{
			_board              = board;
			_board.FillMode     = _fill_mode;
			_board.FillDelay    = _fill_delay;
			_board.MaxPollTime  = _poll_time;
		}
		#endregion

		#region Event Maintenance
		private void ToolButton_Click(object sender, EventArgs e)
		{
			if (fbTop.Items.IndexOf((FlatBarButton)sender) == (int)_ToolButtons.Settings)
			{
				// Only one settings form exists at a time; a second click brings it to the front.
				// Every handler attached here is detached in _frm_settings_Closed.
				if (_frm_settings == null)
				{
					_frm_settings = new frmADCCapture(_board, _board_index, _adc_list, _adc_index);
					_frm_settings.Closed += new EventHandler(_frm_settings_Closed);
                    updateBoards += new UsbEventHandler(_frm_settings.UpdateBoardList);
					updateBoards += new BaseBlockControls.UsbEventHandler(_update_VadjSettings);
                    _frm_settings.LoadingSettings += new CustomForms.SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
					_frm_settings.ValidatingSettings += new CustomForms.SettingsForm.ValidatingSettingsEventHandler(_frm_settings_ValidatingSettings);
					
					_frm_settings.Show();
				}
				else
					_frm_settings.Activate();
			}
			else if (fbTop.Items.IndexOf((FlatBarButton)sender) == (int)_ToolButtons.USB_Refresh)
			{
                // Manual refresh: the same steps as refresh_usb, but without the settle delay or
                // the updateBoards event.
                _RefreshToUSB();
				_RefreshComponent();
			}

		}
		private void fbTop_Paint(object sender, PaintEventArgs e)
		{
			// Shrinks the rectangle by one pixel so the right and bottom edges of the rounded
			// border (radius 4) fall inside the client area.
			Rectangle r                 = new Rectangle(0, 0, fbTop.ClientSize.Width - 1, fbTop.ClientSize.Height - 1);
			GraphicsPath gp	            = Routines.GetRoundedRectangle(r, 4);

			e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			e.Graphics.DrawPath(Pens.DarkGray, gp);

			gp.Dispose();
		}
		#endregion

		private void _frm_settings_Closed(object sender, EventArgs e)
		{
			// Reattaches every ADC to the block's board once the form closes.
			foreach (ADCBase adc in _adc_list)
			{
				adc.Board = _board;
			}
			_frm_settings.Closed -= new System.EventHandler(_frm_settings_Closed);
			_frm_settings.LoadingSettings -= new CustomForms.SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
			_frm_settings.ValidatingSettings -= new CustomForms.SettingsForm.ValidatingSettingsEventHandler(_frm_settings_ValidatingSettings);
            updateBoards -= new UsbEventHandler(_frm_settings.UpdateBoardList);
			updateBoards -= new BaseBlockControls.UsbEventHandler(_update_VadjSettings);
            _frm_settings.Dispose();
			// Clearing the reference lets the next Settings click build a new form.
			_frm_settings = null;
		}
		private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
		{
			// Fills the form from the block's fields, showing the clock in MHz and the poll
			// checkbox from the PollFullFlag bit.
			_frm_settings.txtClock.Text         = (_fs / Convert.ToDouble(Constants.FreqUnits.MHz)).ToString();
			_frm_settings.cmbHistSize.SelectedItem = _hist.HistogramSize;
			_frm_settings.cmbBufferSize.SelectedItem = _hist.BufferSize;
			_frm_settings.chkPoll.Checked		 = ((_fill_mode & ADCEvalBase.FIFOFillMode.PollFullFlag) == ADCEvalBase.FIFOFillMode.PollFullFlag);
			_frm_settings.txtDelay.Text			 = _fill_delay.ToString();
			_frm_settings.txtPoll.Text           = _poll_time.ToString();
			_frm_settings.txtFPGAFile.Text       = _fpga_file;
			
			if (_allow_op_modes == false)
			{
				_frm_settings.lblOpMode.Visible = false;
				_frm_settings.cmbOpMode.Visible = false;
			}
			// When a feature is disabled, its control is hidden and set to the value that
			// validation will force: FPGA control on, RAM off.
			if (_allow_control_option)
			{
				_frm_settings.chkFPGAControl.Checked = _fpga_control;
			}
			else
			{
				_frm_settings.chkFPGAControl.Checked = true;
				_frm_settings.chkFPGAControl.Visible = false;
			}

			if (_allow_ram)
			{
				_frm_settings.chkUseRAM.Checked = _use_ram;
			}
			else
			{
				_frm_settings.chkUseRAM.Checked = false;
				_frm_settings.chkUseRAM.Visible = false;
			}
			
			updateFillFifoSettings();
			updateVadjOverride();

			// Hardware histogram is shown as checked only when it is both allowed and enabled.
			if (_adc != null)		// prevents a blank check box from being displayed
				_frm_settings.chkHistHardware.Checked = (_adc.IsHardwareHistAllowed && _adc.IsHardwareHistEnabled);
		}
		private void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
		{
			double clock;
			int fill_delay;
			int poll_time;
			try
			{
				// The clock is entered in MHz and converted to Hz. Checks run in the order clock,
				// delay, poll time, and values assigned before a failed check keep their new
				// values.
				clock = Convert.ToDouble(_frm_settings.txtClock.Text) * Convert.ToDouble(Constants.FreqUnits.MHz);
				fill_delay = Convert.ToInt32(_frm_settings.txtDelay.Text);
				poll_time = Convert.ToInt32(_frm_settings.txtPoll.Text);
				
				if (clock > 0) 
					_fs = clock;
				else
					throw new Exception("Please enter a valid sample frequency greater than zero.");
				if (fill_delay >= 0) 
					_fill_delay = fill_delay;
				else
					throw new Exception("Please enter a valid fill delay.");
				if (poll_time >= 0) 
					_poll_time = poll_time;
				else
					throw new Exception("Please enter a valid maximum poll time.");

				// Checked poll gives NoSuspend|PollFullFlag; unchecked gives NoSuspend alone.
				_fill_mode = (ADCEvalBase.FIFOFillMode)((int)ADCEvalBase.FIFOFillMode.NoSuspend | (int)(_frm_settings.chkPoll.Checked ? ADCEvalBase.FIFOFillMode.PollFullFlag : (ADCEvalBase.FIFOFillMode)0));
				_board_index = _frm_settings.BoardIndex;
				// An empty board list leaves the block without a board.
				if (_frm_settings.BoardList.Count > 0)
				{
					_SetBoard((ADCEvalBase) _frm_settings.BoardList[_board_index]);
				}
				else
					_board = null;

				_adc_index = _frm_settings.ADCIndex;
				_adc = (ADCBase) _adc_list[_adc_index];

				// The ADC's header list is replaced wholesale by the form's list, which then
				// drives the node enables through _RefreshComponent.
				_adc.Headers.Clear();
				foreach (SignalHeader sh in _frm_settings.HeaderList)
				{
					_adc.Headers.Add(sh);
				}

				// Changes to op-mode settings trigger NotifyDataChange.
				if (_adc.OpMode != null)
					_adc.OpMode.SettingsChanged += new EventHandler(_op_mode_SettingsChanged);
				if (_adc.IsHardwareHistAllowed)
					_adc.IsHardwareHistEnabled = _frm_settings.chkHistHardware.Checked;
				// Histogram sizes come straight from the combo selections.
				_hist.HistogramSize = Convert.ToInt32(_frm_settings.cmbHistSize.SelectedItem);
				_hist.BufferSize = Convert.ToInt32(_frm_settings.cmbBufferSize.SelectedItem);
				_fpga_file = _frm_settings.txtFPGAFile.Text;
				// Disabled features are forced to their defaults rather than read from hidden
				// controls.
				if(_allow_control_option)
					_fpga_control = _frm_settings.chkFPGAControl.Checked;
				else
					_fpga_control = true;
				if(_allow_ram)
					_use_ram = _frm_settings.chkUseRAM.Checked;
				else
					_use_ram = false;

				if (_allow_vadj_override)
				{
					_override_vadj = _frm_settings.chkVadjOverride.Checked;
					_override_vadj = _frm_settings.chkVadjOverride.Checked;
					_override_vadj_value = Double.Parse(_frm_settings.cmbVadjOverrideValues.SelectedItem.ToString());
				}
				else
				{
					_override_vadj = false;
				}

			}
			catch (Exception err)
			{
				// Shows the first failure and cancels validation so the form stays open.
				MessageBox.Show(_frm_settings, err.Message, _frm_settings.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}

			// Runs even after a cancelled validation, so the tooltip, node enables and script
			// state reflect whatever fields were already changed.
			_RefreshComponent();	// update tool tip when USB controls might have changed.
			NotifyDataChange();
            OnScriptChangeRequest(new EventArgs());
		}

		private void updateFillFifoSettings()
		{
			if (_frm_settings != null)
			{
				// Three cases: with fill_fifo allowed the delay panel is always shown; on a board
				// without poll-flag support the delay is shown and polling is user-selectable,
				// starting off; otherwise polling is forced on and the delay is hidden. Nothing
				// happens while no form is open.
				if(_allow_fill_fifos)
				{
					_frm_settings.pnlDelay.Visible = true;
				}
				else if(!_board_support_poll_flag)
				{
					_frm_settings.pnlDelay.Visible = true;
					_frm_settings.chkPoll.Checked = false;
					_frm_settings.chkPoll.Enabled = true;

				}
				else
				{
					_frm_settings.pnlDelay.Visible = false;
					_frm_settings.chkPoll.Checked = true;
					_frm_settings.chkPoll.Enabled = false;
				}
			}
		}
		private void _op_mode_SettingsChanged(object sender, EventArgs e)
		{
			NotifyDataChange();
		}
		private void _update_VadjSettings(object sender, EventArgs e)
		{
			updateVadjOverride();
		}
		/// <summary>
		/// Reads the XML written by OnSaveConfig. Any exception, such as a missing mode or
		/// clock_frequency element, stops loading and gives false, but _loaded is still restored
		/// and the enables refreshed.
		/// </summary>
		protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
            bool result = false;

			_loaded = false;

            if (base.OnLoadConfig(xmlConfig, xmlElem))
            {
                try
                {
                    IList boards = ADCEvalBase.GetBoardList();

                    OperationModeID mode;
                    if (_allow_op_modes)
                    {
                        // The mode is read only when op modes are allowed; an unknown name falls
                        // back to Normal.
                        string mode_str = xmlElem["mode"].FirstChild.Value;
                        if (Enum.IsDefined(typeof(OperationModeID), mode_str))
                            mode = (OperationModeID)Enum.Parse(typeof(OperationModeID), mode_str);
                        else
                            mode = OperationModeID.Normal;
                    }
                    else
                    {
                        mode = OperationModeID.Normal;
                    }

                    _fs = Convert.ToDouble(xmlElem["clock_frequency"].FirstChild.Value);

                    // fill FIFO
                    XmlElement ei = xmlElem["fill"];
                    if (ei != null)
                    {
                        // Same flag composition as in validation: poll="True" adds PollFullFlag to
                        // NoSuspend.
                        _fill_mode = (ADCEvalBase.FIFOFillMode)((int)ADCEvalBase.FIFOFillMode.NoSuspend | (int)(Convert.ToBoolean(ei.GetAttribute("poll")) ? ADCEvalBase.FIFOFillMode.PollFullFlag : (ADCEvalBase.FIFOFillMode)0));
                        _fill_delay = Convert.ToInt32(ei.GetAttribute("fill_delay"));
                        _poll_time = Convert.ToInt32(ei.GetAttribute("poll_time"));
                    }

                    // fpga
                    XmlElement el = xmlElem["fpga"];
                    if (el != null)
                    {
                        _fpga_file = el.GetAttribute("file");
                        // The control attribute is read only when the option is allowed, and
                        // use_ram only when RAM is allowed and the attribute is present.
                        if (_allow_control_option)
                            _fpga_control = Convert.ToBoolean(el.GetAttribute("control"));
                        if(_allow_ram && el.HasAttribute("use_ram"))
                            _use_ram = Convert.ToBoolean(el.GetAttribute("use_ram"));
                    }

                    // histogram
                    XmlElement eh = xmlElem["histogram"];
                    if (eh != null)
                    {
                        _hist.HistogramSize = Convert.ToInt32(eh.GetAttribute("hist_size"));
                        _hist.BufferSize = Convert.ToInt32(eh.GetAttribute("buffer_size"));
                    }
                    // adc
                    ADCBase adc = null;
                    XmlElement ea = xmlElem["adc"];
                    if (ea != null)
                    {
                        // An unknown name gives -1 and leaves adc null, so FindPreferredADC picks
                        // the ADC on its own.
                        _adc_index = ADCBase.FindADC(_adc_list, ea.GetAttribute("name"));
                        if (_adc_index > -1)
                            adc = (ADCBase) _adc_list[_adc_index];

                        if (boards.Count > 0)
                        {
                            // Board choice ignores any previously bound board and index.
                            _board_index = ADCEvalBase.FindPreferredBoard(boards, adc, null, 0);
                            _SetBoard((ADCEvalBase) boards[_board_index]);
                            foreach (object adcObj in _adc_list)
                            {
                                ((ADCBase) adcObj).Board = _board;
                            }
                        }
                        _adc_index = ADCEvalBase.FindPreferredADC(_adc_list, null, adc);
                        _adc       = (ADCBase) _adc_list[_adc_index];

                        if (_adc.SupportsOpModeID(mode))
                            _adc.OpModeID = mode;
                        else
                            _adc.OpModeID = OperationModeID.Normal;

                        if (_adc.OpMode != null)
                            _adc.OpMode.SettingsChanged += new EventHandler(_op_mode_SettingsChanged);

                        // ADC-specific settings and headers are restored only when the chosen ADC
                        // is the one that was saved; otherwise the chosen ADC keeps its current
                        // headers.
                        if (adc != null && _adc.Name.Equals(adc.Name))
                        {
                            _adc.FromXmlNode(xmlConfig, ea);

                            _adc.Headers.Clear();
                            XmlElement sle = ea["signal_list"];
                            if (sle != null)
                            {
                                XmlNodeList ee = sle.GetElementsByTagName("signal_header");
                                foreach (XmlElement heade in ee)
                                {
                                    string name = heade.GetAttribute("name");
                                    int key = Convert.ToInt32(heade.GetAttribute("key"));
                                    int len = Convert.ToInt32(heade.GetAttribute("length"));
                                    _adc.Headers.Add(new SignalHeader(name, key, len));
                                }
                            }
                        }
                    }
                    result = true;
                }
                catch (Exception) { }
            }
			_loaded = true;
			_SetOutputEnables();
            OnScriptChangeRequest(new EventArgs());

            return result;
		}
		/// <summary>
		/// Applies the board family's fill delay to the bound board; for example, an ADS7V1 board
		/// gets 120 and a type C board gets 60.
		/// </summary>
		private void updateFillDelay(){
			if (_board != null)
			{
				ADCEvalBase.EvalBoardType board_type = _board.BoardType;
				if (board_type == ADCEvalBase.EvalBoardType.HADv6 || board_type == ADCEvalBase.EvalBoardType.ADS7V1 || board_type == ADCEvalBase.EvalBoardType.ADS7V2)
				{
					_fill_delay = (int) _FillDelay.FILL_ADSV7;
				}
				else
				{
					_fill_delay = (int) _FillDelay.FILL_DEFAULT;
				}

				_board.FillDelay = _fill_delay;
			}
			else		//if no board present then go back to the default
			{
				_fill_delay = (int) _FillDelay.FILL_DEFAULT;
			}
		}
		/// <summary>
		/// Uses _frm_settings directly, so it runs only while the form is open, from
		/// LoadingSettings or through updateBoards.
		/// </summary>
		private void updateVadjOverride()
		{
			

			bool vadjControllable = false;

			if (_allow_vadj_override == true)
			{
				//Set the dropdown value to be selected as per _override_vadj_value
				foreach (object item in _frm_settings.cmbVadjOverrideValues.Items)
				{
					// Selects the dropdown item whose text equals the stored value's text, e.g.
					// 1.8 matches the item "1.8"; with no match the selection is left unchanged.
					if (item.ToString() == _override_vadj_value.ToString())
					{
						_frm_settings.cmbVadjOverrideValues.SelectedItem = item;
						break;
					}
				}

			if (_board != null)
			{
				// Vadj can be set only on HADv6, ADS7V1, ADS7V2 and B boards.
				vadjControllable = _board.BoardType == ADCEvalBase.EvalBoardType.HADv6 || _board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || _board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2 || _board.BoardType == ADCEvalBase.EvalBoardType.B;
			}
			
			_frm_settings.chkVadjOverride.Checked = ((_override_vadj == true) && (vadjControllable == true));
			}
			// The panel is visible whenever the feature is allowed but enabled only when the bound
			// board is also controllable.
			_frm_settings.flpVadjOverride.Visible = _allow_vadj_override;
			_frm_settings.flpVadjOverride.Enabled = ((_allow_vadj_override == true) && (vadjControllable == true));
		}

		protected void refresh_usb(object sender, EventArgs args)
		{
			// Wait 1/10 sec to let board get connected to USB registry before looking for it
			System.Threading.Thread.Sleep(100);

            _RefreshToUSB();
			_RefreshComponent();

			// Lets the open settings form refresh its board list and Vadj state.
			if (updateBoards != null)
				updateBoards(this, new EventArgs());
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
            // Writes the elements OnLoadConfig reads: mode, clock_frequency, fill, fpga, optional
            // histogram and adc. Mode falls back to Normal when no ADC is selected.
            base.OnSaveConfig(xmlConfig, xmlElem);

			XmlElement eo;
			if (_adc != null)
			{
				eo = xmlConfig.CreateElement("mode");
				eo.AppendChild(xmlConfig.CreateTextNode(_adc.OpModeID.ToString()));
				xmlElem.AppendChild(eo);
			}
			else
			{
				eo = xmlConfig.CreateElement("mode");
				eo.AppendChild(xmlConfig.CreateTextNode(OperationModeID.Normal.ToString()));
				xmlElem.AppendChild(eo);
			}

			eo = xmlConfig.CreateElement("clock_frequency");
			eo.AppendChild(xmlConfig.CreateTextNode(_fs.ToString()));
			xmlElem.AppendChild(eo);

			XmlElement ef = xmlConfig.CreateElement("fill");
			ef.SetAttribute("poll", ((_fill_mode & ADCEvalBase.FIFOFillMode.PollFullFlag) == ADCEvalBase.FIFOFillMode.PollFullFlag).ToString());
			ef.SetAttribute("fill_delay", _fill_delay.ToString());
			ef.SetAttribute("poll_time", _poll_time.ToString());
			xmlElem.AppendChild(ef);

			XmlElement ef2 = xmlConfig.CreateElement("fpga");
			ef2.SetAttribute("file", _fpga_file.ToString());
			ef2.SetAttribute("control", _fpga_control.ToString());
			// use_ram is written only when RAM capture is allowed, matching the load-side check
			// for the attribute.
			if(_allow_ram)
				ef2.SetAttribute("use_ram", _use_ram.ToString());
			xmlElem.AppendChild(ef2);
			
			
			// Histogram sizes are saved only when op modes are allowed; load accepts the element
			// whenever it exists.
			if (_allow_op_modes)
			{
				XmlElement eh = xmlConfig.CreateElement("histogram");
				eh.SetAttribute("hist_size", _hist.HistogramSize.ToString());
				eh.SetAttribute("buffer_size", _hist.BufferSize.ToString());
				xmlElem.AppendChild(eh);
			}

			XmlElement ea;
			// The ADC's own settings and its signal headers (name, key, length) are nested under
			// the adc element; nothing is written without an ADC.
			if (_adc != null)
			{
				ea = xmlConfig.CreateElement("adc");
				ea.SetAttribute("name", _adc.Name);
				_adc.ToXmlNode(xmlConfig, ea);

				XmlElement e1 = xmlConfig.CreateElement("signal_list");
				foreach (SignalHeader head in _adc.Headers)
				{
					eo = xmlConfig.CreateElement("signal_header");
					eo.SetAttribute("name", head.Name);
					eo.SetAttribute("key", head.Key.ToString());
					eo.SetAttribute("length", head.Length.ToString());
					e1.AppendChild(eo);
				}
				ea.AppendChild(e1);

				xmlElem.AppendChild(ea);
			}

			return true;
		}
		
		protected override void NotifyRemove()
		{
			// Closing the form runs _frm_settings_Closed, which detaches its handlers and disposes
			// it; the ADC's op-mode settings form is closed too.
			if (_frm_settings != null)
				_frm_settings.Close();
			if ((_adc != null) && (_adc.OpMode != null))
				_adc.OpMode.KillSettingsForm();
		}

		#region IExportableData Members
        [CLSCompliant(false)]
		protected override ISettingsProvider GetOutputSettingsProvider(int Index)
		{
            // Output settings come from the current ADC for the given node index, or null when no
            // ADC is selected.
            if (_adc != null)
			    return _adc.GetDataSettings(Index);

            return null;
		}

		#endregion

        #region IScriptableProvider Members

        public IScriptable[] ScriptItems
        {
            get
            {
                // A new array is built on each read, so scripting always sees the currently
                // selected ADC, which may be null.
                return new IScriptable[] { _adc };
            }
        }

        #endregion
    }
}
