/*
 * Models a single-channel ADC whose capture yields two signals: a data word stream and a one-bit
 * overrange stream. The output mode picks the format mode, and in the debug modes it also sets the
 * bit width and alignment of the data signal. An INI "allow_debug" attribute gates the debug
 * settings panel and the saving and loading of debug attributes. On capture, OnCapturing programs
 * FPGA register 3 on type C boards and fills the FIFO. Capture can then shift and mask DebugDdr
 * words down to the bare data bits. _SetOutputMode keeps _output_mode and _debug consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Math;
using RALDAREN.Scripting;

namespace RALDAREN.ADC.Device
{
	public class AD9434 : ADCBase
	{
		// <-- Added variables for Debug mode --> //
		private bool _allow_debug;
		/// <summary>
		/// Derived state, never assigned apart from the constructor and _SetOutputMode. It is true
		/// only when debug is allowed and the mode is DebugSdr or DebugDdr. OnCapturing reads it to
		/// decide what goes into FPGA register 3.
		/// </summary>
		private bool _debug;
		private AD9434Control.DataOutputMode _output_mode;
		/// <summary>
		/// Together with _useExtendedRange, this only has an effect in DebugDdr mode. It makes
		/// GetResolution and GetAlignment report 12 or 15 instead of 25, and makes Capture strip
		/// each data word down to that many bits.
		/// </summary>
		private bool _keepDataBitsOnly;
		private bool _useExtendedRange;
		// <-- End added variables for Debug mode --> //

		#region Private Enums

		private enum CaptureKey {
			/// <summary>
			/// These values serve as signal header keys and, through GetParseMethod, as the parse
			/// method. GetHeader and GetLengths accept only these two.
			/// </summary>
			Ch_A_Data = 0,
			Ch_A_OVR = 1
		}

		private enum FormatMode {
			AD9434_FM_NORMAL = 0,
			AD9434_FM_DEBUG_SDR = 1,
			AD9434_FM_DEBUG_DDR = 2
		}

		private enum SourceID {
			A = 0
		}

		#endregion Private Enums

		#region Constructors and Destructors

		/// <summary>
		/// _allow_debug is cleared before _SetOutputMode runs, so _debug starts false. Only the
		/// data header (key 0) is added here, so the overrange header is not in Headers after
		/// construction.
		/// </summary>
		public AD9434(string name, int device_id, DeviceProgramMethod program_method)
			: base(device_id, ParserDeviceID.AD9434, program_method)
		{
			Name = name;
			ClockFrequency = 100 * SI.GetPrefixValue(SI.Prefixes.M_mega);
			SourceList.AddRange(new SourceHeader[] {
				new SourceHeader((int)SourceID.A)
			});

			KeyFormatter = new _KeyFormatProvider();
			int[] keys = GetKeys();
			Headers.Add(GetHeader(keys[0]));

			_allow_debug = false;
			_debug = false;
			_keepDataBitsOnly = false;
			_useExtendedRange = false;
			_SetOutputMode(AD9434Control.DataOutputMode.NormalSdr);
		}
		public AD9434(string name, int device_id)
			: this(name, device_id, DeviceProgramMethod.SPI)
		{
		}
		public AD9434(string name)
			: this(name, -1, DeviceProgramMethod.None)
		{
		}
		#endregion Constructors and Destructors

		#region Public Methods

		public int OutputMode
		{
			// The setter stores whatever mode it is given, even when debug is not allowed. Because
			// it goes through _SetOutputMode, _debug is still recomputed and stays false in that
			// case.
			[Scriptable(Name = "GetOutputMode", Description = "Gets the output mode of the AD9434 data capture.")]
			get
			{
				return (int)this._output_mode;
			}
			[Scriptable(Name = "SetOutputMode", Description = "Sets the output mode of the AD9434 data capture.")]
			set
			{
				_SetOutputMode((AD9434Control.DataOutputMode)value);
			}
		}

		public override ISettingsControl SettingsControl
		{
			get
			{
				// The settings panel is offered only when the INI node enabled "allow_debug".
				// Otherwise callers get null.
				if (_allow_debug)
				{
					AD9434Control c = new AD9434Control(_allow_debug);
					c.OutputMode = this._output_mode;
					c.KeepDataBitsOnly = this._keepDataBitsOnly;
					c.UseExtendedRange = this._useExtendedRange;
					return c;
				}
				else
				{
					return null;
				}
			}
		}

		#endregion Public Methods

		#region Protected Methods

		protected override uint GetParseMethod(SignalHeader header)
		{
			// The key itself is the parse method: 0 for data and 1 for overrange.
			return (uint)header.Key;
		}

		protected override uint GetFormatMode(SignalHeader header)
		{
			// The format mode follows _output_mode alone, not _debug, so a debug mode chosen
			// without permission still changes how data is formatted.
			switch (_output_mode)
			{
				case AD9434Control.DataOutputMode.DebugSdr:
					return (uint)FormatMode.AD9434_FM_DEBUG_SDR;
				case AD9434Control.DataOutputMode.DebugDdr:
					return (uint)FormatMode.AD9434_FM_DEBUG_DDR;
				default:
					return (uint)FormatMode.AD9434_FM_NORMAL;
			}
		}

		protected override ushort GetResolution(SignalHeader header)
		{
			// Worked example: in DebugDdr with keepDataBitsOnly and extended range the result is
			// 15. Without extended range it is 12, and without keepDataBitsOnly it is 25. These
			// widths match the masks that Capture applies.
			if (header.Key == (int)CaptureKey.Ch_A_Data)
			{
				switch (_output_mode)
				{
					case AD9434Control.DataOutputMode.DebugSdr: return 25;
					case AD9434Control.DataOutputMode.DebugDdr:
						if (_keepDataBitsOnly)
						{
							if (!_useExtendedRange)
							{
								return 12;
							}
							return 15;
						}
						else
						{
							return 25;
						}
					default: return base.GetResolution(header);
				}
			}
			// Overrange samples are always one bit wide.
			return 1;
		}

		protected override ushort GetAlignment(SignalHeader header)
		{
			if (header.Key == (int)CaptureKey.Ch_A_Data)
			{
				// Alignment uses exactly the same mode table as GetResolution, so changes to one
				// should be mirrored in the other.
				switch (_output_mode)
				{
					case AD9434Control.DataOutputMode.DebugSdr: return 25;
					case AD9434Control.DataOutputMode.DebugDdr:
						if (_keepDataBitsOnly)
						{
							if (!_useExtendedRange)
							{
								return 12;
							}
							return 15;
						}
						else
						{
							return 25;
						}
					default: return base.GetAlignment(header);
				}
			}
			return 1;
		}

		public override void ApplySettings(ISettingsControl settings_control)
		{
			// Expects the AD9434Control built by SettingsControl. _SetOutputMode runs first so
			// that _debug is recomputed from the new mode.
			AD9434Control c = settings_control as AD9434Control;
			_SetOutputMode(c.OutputMode);
			this._keepDataBitsOnly = c.KeepDataBitsOnly;
			this._useExtendedRange = c.UseExtendedRange;
		}

		protected override bool CheckHeader(SignalHeader header)
		{
			return Enum.IsDefined(typeof(CaptureKey), header.Key);
		}
		protected override int[] GetKeys(SourceHeader source_header)
		{
			// There is only source A, so both keys are returned whatever source is passed.
			return new int[] {0, 1};
		}

		public override int[] GetKeys()
		{
			return new int[] { 0, 1 };
		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
				// KeyFormatter turns key 0 into "Ch. A Data" and key 1 into "Ch. A Overrange".
				return new SignalHeader(String.Format(KeyFormatter, "{0}", key), key, 32768);
			}
			return null;
		}
		
		public override int[] GetLengths(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
				
				return DataCaptureBase.GetLengthArray(9, 23);
			}
			return null;
		}

		protected override void OnCapturing(CaptureEventArgs e)
		{
			// On type C boards data is read from FIFO channel B and FPGA register 3 may be
			// written. Other boards only select FIFO channel A before filling.
			if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
			{
				ADCEvalC board = (ADCEvalC)Board;
				board.Channel = ADCEvalBase.FIFOChannel.B;
				// In normal use the raw mode value goes to register 3. In debug SDR the register
				// gets 0. In debug DDR it is left as it was.
				if (!_debug)
				{
					board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
					board.Write((Int16)3, (byte)_output_mode);
					// Chip select is switched back to the ADC so that later SPI traffic reaches
					// the device rather than the FPGA.
					board.Select(GetChipSelect(board.BoardType));
				}
				else if (_output_mode == AD9434Control.DataOutputMode.DebugSdr)
				{
					board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
					board.Write((Int16)3, (byte)0);
					board.Select(GetChipSelect(board.BoardType));
				}
				Fill();
			}
			else
			{
				Board.Channel = ADCEvalBase.FIFOChannel.A;
				Fill();
			}
			base.OnCapturing(e);
		}

		protected override IList Capture(SourceHeader source_header, IList signal_header_list)
		{
			// The base returns one data object per header, in the same order, so index walks both
			// lists in step.
			IList data_list = base.Capture(source_header, signal_header_list);
			if ((_output_mode == AD9434Control.DataOutputMode.DebugDdr) && _keepDataBitsOnly)
			{
				// Worked example without extended range: the word 74565 shifted right by 10 gives
				// 72, and masking with 4095 (12 bits) keeps 72. With extended range the shift is 8
				// and the mask is 32767 (15 bits).
				int bits_to_shift = _useExtendedRange ? 8 : 10;
				int mask = _useExtendedRange ? Int16.MaxValue : 4095;
				int index = 0;
				foreach (object obj in data_list)
				{
					// Only the data key carries the wide words; one-bit overrange samples stay as they are.
					if (((SignalHeader)signal_header_list[index++]).Key != (int)CaptureKey.Ch_A_Data)
					{
						continue;
					}
					int[] data_array = (int[])((DigitalData)obj).Data;
					for (int i = 0; i < data_array.Length; i++)
					{
						data_array[i] = (data_array[i] >> bits_to_shift) & mask;
					}
				}
			}
			return data_list;
		}

		#endregion Protected Methods

		/// <summary>
		/// Lets String.Format in GetHeader produce readable signal names from integer keys.
		/// </summary>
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
					// The boxed int key is unboxed to CaptureKey. Any value other than Ch_A_Data
					// formats as the overrange name.
					CaptureKey k = (CaptureKey)arg;
					return (k == CaptureKey.Ch_A_Data) ? "Ch. A Data" : "Ch. A Overrange";
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Object to format must be a AD9434.CaptureKey enumeration.", "arg");
				}
			}

			public object GetFormat(Type formatType)
			{
				// String.Format asks the provider for an ICustomFormatter. Returning this routes
				// the formatting to Format above.
				if (formatType.Equals(typeof(ICustomFormatter)))
				{
					return this;
				}
				return null;
			}
		}

		private void _SetOutputMode(AD9434Control.DataOutputMode output_mode)
		{
			_output_mode = output_mode;
			// This is the only place, apart from construction, where _debug is recomputed. Any
			// code that changes _output_mode should go through here.
			_debug = _allow_debug && (_output_mode == AD9434Control.DataOutputMode.DebugSdr || _output_mode == AD9434Control.DataOutputMode.DebugDdr);
		}

		public override bool LoadININode(XmlDocument doc, XmlElement node)
		{
			if (base.LoadININode(doc, node))
			{
				// A missing attribute, or a failed base load, leaves debug disallowed.
				if (node.HasAttribute("allow_debug"))
				{
					_allow_debug = Convert.ToBoolean(node.GetAttribute("allow_debug"));
				}
				else
				{
					_allow_debug = false;
				}
				return true;
			}
			_allow_debug = false;
			return false;
		}

		public override bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			// Resets to NormalSdr first. Debug attributes are read only if _allow_debug is already
			// true, which only LoadININode can set, so LoadININode has to run first for them to
			// apply. Absent flag attributes leave the current flags as they were.
			_SetOutputMode(AD9434Control.DataOutputMode.NormalSdr);
			if (base.FromXmlNode(doc, node))
			{
				if (_allow_debug)
				{
					if(node.HasAttribute("output_mode")) {
						// Enum.Parse expects the mode name as ToXmlNode writes it. An unknown name
						// throws ArgumentException.
						_SetOutputMode((AD9434Control.DataOutputMode)Enum.Parse(typeof(AD9434Control.DataOutputMode), node.GetAttribute("output_mode")));
					}
					if (node.HasAttribute("keepDataBitsOnly"))
					{
						_keepDataBitsOnly = Convert.ToBoolean(node.GetAttribute("keepDataBitsOnly"));
					}
					if (node.HasAttribute("useExtendedRange"))
					{
						_useExtendedRange = Convert.ToBoolean(node.GetAttribute("useExtendedRange"));
					}
				}
				return true;
			}
			return false;
		}

		public override bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.ToXmlNode(doc, node))
			{
				// Debug attributes are saved only while debug is allowed, matching the condition
				// under which FromXmlNode reads them back.
				if (_allow_debug)
				{
					node.SetAttribute("output_mode", this._output_mode.ToString());
					node.SetAttribute("keepDataBitsOnly", this._keepDataBitsOnly.ToString());
					node.SetAttribute("useExtendedRange", this._useExtendedRange.ToString());
				}
				return true;
			}
			return false;
		}
	}
}
