/*
 * Describes a two-source converter on an evaluation board. Each source maps to one capture key,
 * with a 100 MHz default clock and a fixed 16-bit-word parse method. The settings control carries
 * the FPGA output-clock choice: ApplySettings copies it back, and the XML methods persist it as an
 * outputClock attribute. OnStartCapture enables FIFO channels for the requested sources, writes
 * the clock choice to the FPGA on board type C, and fills the FIFO. OnCapturing then points the
 * board at one FIFO per source. On board type C the channel-to-FIFO mapping is swapped.
 */
namespace RALDAREN.ADC.Device
{
	using System;
	using System.Xml;
	using System.Windows.Forms;
	using RALDAREN.ADC.Device.Settings;
	using RALDAREN.Signal;
	using RALDAREN.Signal.Capture;

	public class AD9251 : ADCBase
	{
		/// <summary>
		/// Structure used to define a register for a specified sub ID.
		/// </summary>
		private struct _Register
		{
			public short Address;
			public byte Data;
			public _Register(short address, byte data)
			{
				this.Address = address;
				this.Data = data;
			}
		}

		private enum CaptureKey : int
		{
			Ch_A_Data = 0,
			Ch_B_Data = 1
		}

		private enum SourceID : int
		{
			ChannelA = 1,
			ChannelB = 2
		}

		/// <summary>
		/// Names a CaptureKey for string.Format, and any key other than Ch_A_Data is named Ch. B
		/// Data. A boxed int also unboxes to the enum, as GetHeader relies on. A boxed value of any
		/// other type throws InvalidCastException, which is rethrown as ArgumentException.
		/// </summary>
		private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
		{
			#region ICustomFormatter Members

			public string Format(string format, object arg, IFormatProvider formatProvider)
			{
				// Sanity Checks
				if (arg == null)
				{
					throw new ArgumentNullException("arg");
				}

				try
				{
					CaptureKey key = (CaptureKey)arg;
					switch (key)
					{
						case CaptureKey.Ch_A_Data:
							return "Ch. A Data";
						default:
							return "Ch. B Data";
					}
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Object to format must be a AD9251.CaptureKey enumeration.", "arg");
				}
			}

			public object GetFormat(Type formatType)
			{
				// string.Format asks for ICustomFormatter, so returning this makes Format handle
				// every placeholder.
				if (formatType.Equals(typeof(ICustomFormatter)))
					return this;
				else
					return null;
			}

			#endregion
		}

		#region Parse Methods

		/// <summary>
		/// Numeric codes handed to the parser through GetParseMethod; only _16BitWords is ever
		/// assigned in this class.
		/// </summary>
		private enum ParseMethods : int
		{
			_16BitWords = 0x00,
			_32BitWords = 0x01,
			_18BitLSB = 0x02,
			_18BitMSB = 0x03
		}

		#endregion

		private ParseMethods _parse_method;		
		private AD9251Control.FpgaClock _outputClock;

		/// <summary>
		/// Initializes a new instance of the AD9251 class.
		/// </summary>
		public AD9251(string name, int device_id, DeviceProgramMethod program_method)
			: base(device_id, ParserDeviceID.Default, program_method)
		{
			// Need to do this first 
			this.Name = name;

			// Initialize Internal Variables
			this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);

			// Setup the source list
			this.SourceList.AddRange(new SourceHeader[]
			{
				new SourceHeader((int)SourceID.ChannelA),
				new SourceHeader((int)SourceID.ChannelB)
			});

			// Key format provider
			this.KeyFormatter = new _KeyFormatProvider();

			// Add signal headers
			int[] keys = this.GetKeys();
			// Only the first key, Ch_A_Data, gets a default header; GetHeader can build one for
			// Ch_B_Data on request.
			this.Headers.Add(this.GetHeader(keys[0]));

			// Format
			_parse_method = ParseMethods._16BitWords;
			_outputClock = AD9251Control.FpgaClock.Asynchronous;
		}

		public AD9251(string name, int device_id)
			: this(name, device_id, DeviceProgramMethod.SPI)
		{
		}

		public AD9251(string name)
			: this(name, -1, DeviceProgramMethod.None)
		{
		}

		#region Properties

		#region ADCBase

		/// <summary>
		/// Gets the settings control used by this device.
		/// </summary>
		public override ISettingsControl SettingsControl
		{
			get
			{
				// A new control is built on each read, seeded with the current output clock; edits
				// reach the device only through ApplySettings.
				return new AD9251Control{OutputClock = _outputClock};
			}
		}

		#endregion

		#endregion

		#region Method Overrides

		#region ADCBase

		/// <summary>
		/// Applies the device settings from the specified settings control.
		/// </summary>
		/// <param name="settings_control">
		/// The settings control to aquire the device settings from.
		/// </param>
		public override void ApplySettings(ISettingsControl settings_control)
		{
			// settings_control must be an AD9251Control; any other type gives null here, and the
			// next line then throws.
			AD9251Control settings = settings_control as AD9251Control;
			_outputClock = settings.OutputClock;
		}

		#endregion

		protected override uint GetParseMethod(SignalHeader header)
		{
			// Every header gets the same parse method, whatever its key.
			return (uint)_parse_method;
		}

		protected override bool CheckHeader(SignalHeader header)
		{
			return Enum.IsDefined(typeof(AD9251.CaptureKey), header.Key);
		}

		protected override int[] GetKeys(SourceHeader source_header)
		{
			// Any source other than ChannelA, including undefined IDs, maps to Ch_B_Data.
			SourceID source_id = (SourceID)source_header.SourceID;
			switch (source_id)
			{
				case SourceID.ChannelA:
					return new int[] { (int)CaptureKey.Ch_A_Data };
				default:
					return new int[] { (int)CaptureKey.Ch_B_Data };
			}
		}

		public override int[] GetKeys()
		{
			// Yields the keys in ascending value order, here {0, 1}.
			Array vals = Enum.GetValues(typeof(CaptureKey));
			int[] keys = new int[vals.Length];

			for (int x = 0; x < vals.Length; x++)
			{
				keys[x] = (int)vals.GetValue(x);
			}

			return keys;
		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
				// The name comes from KeyFormatter, for example key 1 gives "Ch. B Data", and both
				// keys get 32768 as the size argument. Undefined keys give null.
				return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 32768);
			}
			else
				return null;
		}

		public override int[] GetLengths(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
				// Both keys share the same length array.
				return DataCaptureBase.GetLengthArray(9, 23);
			}
			else
				return null;
		}

		protected override void OnStartCapture(CaptureListEventArgs e)
		{
			// Set the FIFO mode
			ADCEvalBase.FIFOChannel channel = ADCEvalBase.FIFOChannel.None;
			// Builds the FIFO mask from every requested source. Outside board type C, ChannelA
			// enables FIFO A and any other source enables FIFO B; on type C the pair is swapped.
			// Example: sources A and B on type C give B | A.
			foreach (SourceHeader sh in e.Headers)
			{
				if (sh.SourceID == (int)SourceID.ChannelA)
				{
					channel |= (this.Board.BoardType == ADCEvalBase.EvalBoardType.C ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A);
				}
				else
				{
					channel |= (this.Board.BoardType == ADCEvalBase.EvalBoardType.C ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B);
				}
			}
			// The mask and, on type C, the clock register are set before Fill runs.
			this.Board.Channel = channel;

			/*
			 * In case of evaluation board C, output clock needs to be written to register 0x03
			 */
			// EVAL-AD9251EB C-Rev
			if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
			{
				// The enum's numeric value is written to the FPGA clock-select register through
				// CS_FPGA. The chip select is then returned to the one GetChipSelect gives for
				// this board type.
				byte OutputClockType = (byte)_outputClock;
				this.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
				this.Board.Write((short)FPGADevices.FPGARegister.FPGA_AD9251_CLOCK_SEL, OutputClockType);
				this.Board.Select(this.GetChipSelect(this.Board.BoardType));
			}

			// Fill the FIFO
			this.Fill();

			// Fall through
			base.OnStartCapture(e);
		}

		protected override void OnCapturing(CaptureEventArgs e)
		{
			// Selects a single FIFO per source during capture, with the same type-C swap as
			// OnStartCapture.
			SourceID source_id = (SourceID)e.Header.SourceID;

			// EVAL-AD9251EB C-Rev
			if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
				this.Board.Channel = (source_id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A);
			else
				this.Board.Channel = (source_id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B);

			// Fall through
			base.OnCapturing(e);
		}

		public override bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			// Always reset when loading a 9251
			this._outputClock = AD9251Control.FpgaClock.Asynchronous;

			// The clock is reset before base loading, so XML without outputClock yields
			// Asynchronous rather than an earlier value. The reset also stands when base loading
			// fails.
			if (base.FromXmlNode(doc, node))
			{
				// Output clock
				if (node.HasAttribute("outputClock"))
				{
					// Enum.Parse throws ArgumentException when the text names no FpgaClock member.
					_outputClock = ((AD9251Control.FpgaClock)Enum.Parse(typeof(AD9251Control.FpgaClock), node.GetAttribute("outputClock")));
				}

				// Okay
				return true;
			}

			return false;
		}

		public override bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.ToXmlNode(doc, node))
			{
				// Writes the member name, which FromXmlNode turns back into the enum with
				// Enum.Parse.
				node.SetAttribute("outputClock", this._outputClock.ToString());
				return true;
			}

			return false;
		}

		#endregion
	}
}
