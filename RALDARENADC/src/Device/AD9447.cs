/*
 * Describes an ADC device built on ADCStandardFPGAInterleaved that runs with one channel or, when
 * the INI sets "dual", with two. The overrange keys are added only when "ovr" is also set. The
 * board type, dual mode and resolution decide the parse method and alignment. OnCapturing chooses
 * the FIFO channel, programs FPGA register 0x3 with the channel index on dual type C boards, and
 * fills up to the longest requested header length. A Debug operation mode is loaded by reflection
 * from a separate assembly and gets the current board whenever the board changes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Math;
using System.Windows.Forms;
using RALDAREN.Scripting;
using System.Reflection;

namespace RALDAREN.ADC.Device {
	public class AD9447 : ADCStandardFPGAInterleaved {

		// Private Enums

		private enum _SourceID : int
		{
			ChannelA = 1,
			ChannelB = 2
		}

		// Class variables

		private bool _dual;
		/// <summary>
		/// Dual mode and overrange are both off after construction. LoadININode is the only place
		/// that turns them on.
		/// </summary>
		private bool _ovr;

		// Constructors

		#region Constructors

		public AD9447(string name, int device_id, DeviceProgramMethod program_method)
			: base(name, device_id, program_method)
		{
			Name = name;
			ClockFrequency = 100 * SI.GetPrefixValue(SI.Prefixes.M_mega);
			// Channel A is always present. LoadININode adds channel B only for dual
			// configurations.
			SourceList.Add(new SourceHeader((int)_SourceID.ChannelA));

			KeyFormatter = new _KeyFormatProvider();
			int[] keys = GetKeys();
			// keys[0] is always Ch_A_Data, whatever the mode.
			Headers.Add(GetHeader(keys[0]));

			_dual = false;
			_ovr = false;

			// SDRAM capture and the FPGA error register are enabled only when the device name is
			// exactly "AD9467".
			if (Name == "AD9467")
			{
				SDRAMCaptureEnable = true;
				FPGAErrorRegister = true;
			}
		}
		public AD9447(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI) {}
		public AD9447(string name) : this(name, -1, DeviceProgramMethod.None) {}

		#endregion Constructors

		// Public Methods

		#region Public Methods

        /// <summary>
        /// Gets an ISettingsControl which manages the device's settings.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {

                // A settings control is returned only when settings are allowed, a board is
                // attached, and it is an ADS7V1 or ADS7V2. Every other case yields null.
                if (AllowSettings == true && Board != null)
                {
                    if (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)
                    {
                        DefaultADCStandardFPGAControl c = new DefaultADCStandardFPGAControl(IsInternal);
                        this.InitializeStandardSettings(c);
                        c.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                        c.IsGtxRxEqualizationControlEnabled = false;
                        return c;
                    }
                }
                return null;
            }
        }
		
        protected override void OnBoardChanged(EventArgs e)
        {
            // In Debug mode the op mode holds its own board reference, so the new board is handed
            // to it before the base handles the change.
            if (OpModeID == OperationModeID.Debug)
            {
                (this.OpMode as IADCEvalUser).Board = Board;
            }
            base.OnBoardChanged(e);
        }

        public override RALDAREN.Signal.ISettingsProvider GetDataSettings(int key)
        {
            if (OpModeID == OperationModeID.Debug)
            {
                // In Debug mode the op mode supplies the data settings instead of the base device.
                return OpMode.GetDataSettings(key);
            }
            return base.GetDataSettings(key);
        }

        #endregion Public Methods

        // Protected Methods

        #region Protected Methods

        protected override uint GetParseMethod(SignalHeader header)
		{
			// Type C is assumed when no board is attached yet.
			ADCEvalBase.EvalBoardType board_type = ADCEvalBase.EvalBoardType.C;
			if (Board != null)
			{ 
				board_type = Board.BoardType;
			}
			// Worked example on a type C board: single channel returns 2. Dual at resolution 11
			// returns 0 for data keys and 1 for overrange keys. Dual at any other resolution
			// returns 0. Non-C boards always get 0.
			if (board_type == ADCEvalBase.EvalBoardType.C)
			{
				if (_dual)
				{
					if (Resolution == 11)
					{
						if (header.Key == (int)ADCStandardFPGA.CaptureKey.Ch_A_Data
							|| header.Key == (int)ADCStandardFPGA.CaptureKey.Ch_B_Data)
						{
							return 0u;
						}
						return 1u;
					}
					else
					{
						return 0u;
					}
				}
				else
				{
					return 2u;
				}
			}
			return 0u;
		}

		protected override ushort GetAlignment(SignalHeader header)
		{
			// Dual mode aligns to 16 and single mode to 18, for every key.
			if (_dual)
			{
				return 16;
			}
			return 18;
		}

		protected override bool CheckHeader(SignalHeader header)
		{
			return Enum.IsDefined(typeof(ADCStandardFPGA.CaptureKey), header.Key);
		}

		protected override int[] GetKeys(SourceHeader source_header)
		{
			// Any source other than channel A is treated as channel B.
			if (source_header.SourceID == (int)_SourceID.ChannelA)
			{
				return new int[] { (int)ADCStandardFPGA.CaptureKey.Ch_A_Data, (int)ADCStandardFPGA.CaptureKey.Ch_A_Overrange };
			}
			return new int[] { (int)ADCStandardFPGA.CaptureKey.Ch_B_Data, (int)ADCStandardFPGA.CaptureKey.Ch_B_Overrange };
		}

		protected override IList Capture(SourceHeader sourceHeader, IList signalHeaders)
		{
			int[] datArray = new int[GetMaxCaptureSize(sourceHeader)];
			// Only the first signal's raw words from the base capture are used. GetDigitalData
			// then builds the result from them and the source header.
			datArray = (base.Capture(sourceHeader, signalHeaders)[0] as DigitalData).DataArray;

			return GetDigitalData(sourceHeader, datArray);
		}

		public override int[] GetKeys()
		{
			// Key order matters: in dual mode index 1 is always Ch_B_Data, which LoadININode
			// relies on. Single mode exposes only Ch_A_Data, even though CheckHeader accepts every
			// defined key.
			if (_dual)
			{
				if (_ovr)
				{
					return new int[] {
						(int)ADCStandardFPGA.CaptureKey.Ch_A_Data,
						(int)ADCStandardFPGA.CaptureKey.Ch_B_Data,
						(int)ADCStandardFPGA.CaptureKey.Ch_A_Overrange,
						(int)ADCStandardFPGA.CaptureKey.Ch_B_Overrange,
					};
				}
				return new int[] { (int)ADCStandardFPGA.CaptureKey.Ch_A_Data, (int)ADCStandardFPGA.CaptureKey.Ch_B_Data };
			}
			return new int[] { (int)ADCStandardFPGA.CaptureKey.Ch_A_Data  };
		}

		private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
		{
			public string Format(string format, object arg, IFormatProvider formatProvider)
			{
				if (arg == null)
				{
					throw new ArgumentNullException("arg");
				}
				try
				{
					ADCStandardFPGA.CaptureKey k = (ADCStandardFPGA.CaptureKey)arg;
					switch (k)
					{
						case ADCStandardFPGA.CaptureKey.Ch_A_Data: return "Ch. A Data";
						case ADCStandardFPGA.CaptureKey.Ch_B_Data: return "Ch. B Data";
						case ADCStandardFPGA.CaptureKey.Ch_A_Overrange: return "Ch. A Overrange";
						// Any key not matched above, including undefined ones, formats as channel
						// B overrange.
						default: return "Ch. B Overrange";
					}
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Object to format must be a AD9447.CaptureKey enumeration.", "arg");
				}
			}

			public object GetFormat(Type formatType)
			{
				if (formatType.Equals(typeof(ICustomFormatter)))
				{
					return this;
				} 
				return null;
			}

		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(ADCStandardFPGA.CaptureKey), key))
			{
				return new SignalHeader(String.Format(KeyFormatter, "{0}", key), key,
					65536);
			}
			return null;
		}

		public override int[] GetLengths(int key)
		{
			if (Enum.IsDefined(typeof(ADCStandardFPGA.CaptureKey), key))
			{
				return DataCaptureBase.GetLengthArray(9, 23);
			}
			return null;
		}

		protected override void OnCapturing(CaptureEventArgs e)
		{
			// Type C boards use FIFO channel value 2 and all other boards use 1.
			Board.Channel = (ADCEvalBase.FIFOChannel)(Board.BoardType == ADCEvalBase.EvalBoardType.C ? 2 : 1);
			if (Board.BoardType == ADCEvalBase.EvalBoardType.C && _dual)
			{
				// Register 0x3 gets 0 for a channel A capture and 1 otherwise, then chip select
				// returns to the ADC.
				int ch = e.Header.SourceID == (int)_SourceID.ChannelA ? 0 : 1;
				Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
				Board.Write((Int16)0x3, (byte)ch);
				Board.Select(GetChipSelect(Board.BoardType));
			}
			// The FIFO is filled to the longest requested header length; an empty header list
			// gives 0.
			this.Fill(GetMaxLength(e.Header.SignalHeaders));
			
			base.OnCapturing(e);
		}

		private int GetMaxLength(IEnumerable headers)
		{
			int mLen = 0;
			foreach (SignalHeader sh in headers)
			{
				mLen = System.Math.Max(mLen, sh.Length);
			}
			return mLen;
		}

		public override bool LoadININode(XmlDocument doc, XmlElement node)
		{
			if (base.LoadININode(doc, node))
			{
				if (node.HasAttribute("dual"))
				{
					// "ovr" and the resolution-11 parser switch are only checked when a "dual"
					// attribute exists, even if its value is false.
					_dual = Convert.ToBoolean(node.GetAttribute("dual"));
					if (_dual)
					{
						SourceList.Add(new SourceHeader((int)_SourceID.ChannelB));
						// Adds a header for Ch_B_Data, at index 1 of GetKeys() in either dual
						// layout.
						Headers.Add(GetHeader(GetKeys()[1]));
					}
					if (node.HasAttribute("ovr"))
					{
						_ovr = Convert.ToBoolean(node.GetAttribute("ovr"));
					}
					if (Resolution == 11)
					{
						ParserID = ParserDeviceID.AD6656;
					}
				}
				return true;
			}
			return false;
		}

		public override bool SupportsOpModeID(OperationModeID op_mode_id)
		{
			return (op_mode_id == OperationModeID.Debug) || base.SupportsOpModeID(op_mode_id);
		}

		protected override OpModeBase GetOpMode(OperationModeID op_mode_id)
		{
			if (op_mode_id == OperationModeID.Debug)
			{
				try
				{
					string current = Environment.CurrentDirectory;
					// LoadFrom resolves the relative assembly path against the current directory.
					// The directory is therefore switched to the application's startup path and
					// restored afterwards.
					Environment.CurrentDirectory = Application.StartupPath;
					Assembly debug_asm = Assembly.LoadFrom("RALDAREN.ADC.Debug.dll");
					Type debug_type = debug_asm.GetType("RALDAREN.ADC.Debug.ADCDebugMode");
					Environment.CurrentDirectory = current;
					OpModeBase result = Activator.CreateInstance(debug_type) as OpModeBase;
					(result as IADCEvalUser).Board = this.Board;
					return result;
				}
				catch (Exception ex)
				{
					// Any load or creation failure is rethrown as ADCException, keeping the
					// original as the inner exception.
					throw new ADCException(ex.Message, ex);
				}
			}
			else
			{
				return base.GetOpMode(op_mode_id);
			}
		}
		#endregion Protected Methods

	}
	
}
