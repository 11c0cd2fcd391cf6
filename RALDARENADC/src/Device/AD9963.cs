using System;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Analysis;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Represents a custom device adapter for programming the AD9963 from ADC Eval board.
    /// </summary>
    public class AD9963 : ADCBase
    {
		#region <<< Constants (Register Addresses) >>>

		private const short RA_HD_CONFIG = 0x0A;
		private const short RA_RX_MODE = 0x50;
		/// <summary>
		/// Four byte registers of one 32-bit frequency; the byte index used with _SetByte is the
		/// address offset from 0x60.
		/// </summary>
		private const short RA_RX_CLK_FREQ_0 = 0x60;
		private const short RA_RX_CLK_FREQ_1 = 0x61;
		private const short RA_RX_CLK_FREQ_2 = 0x62;
		private const short RA_RX_CLK_FREQ_3 = 0x63;
		/// <summary>
		/// Low and high bytes of the 16-bit receive clock delay.
		/// </summary>
		private const short RA_RX_CLK_PHASE_0 = 0x70;
		private const short RA_RX_CLK_PHASE_1 = 0x71;

		private const short _DDR_MODE_ADDRESS = 0x14;
		private const byte _DDR_MODE_BIT = 0x08;

		#endregion

        /// <summary>
        /// A single source, so every capture uses the same SourceHeader.
        /// </summary>
        private enum SourceID
        {
            ChannelA = 1
        }

        /// <summary>
        /// Values 0, 1 and 2; CheckHeader, GetHeader and GetLengths accept only these.
        /// </summary>
        private enum CaptureKey
        {
            Rx_Data_IQ,
            Rx_Data_I,
            Rx_Data_Q
        }
        
        private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            #region <<< ICustomFormatter Methods >>>

            // Formats the argument according to the specified format and format provider.
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // check argument
                if (arg == null)
                    throw new ArgumentNullException("arg");

                AD9963.CaptureKey key;

                try
                {
                    // A boxed int from GetHeader unboxes to this int-based enum; any other boxed
                    // type becomes ArgumentException.
                    key = (AD9963.CaptureKey)arg;
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a AD9963.CaptureKey enumeration.",
                        "arg");
                }

                // determine the header
                switch (key)
                {
                    case CaptureKey.Rx_Data_IQ:
                        return "Rx Data (I and Q)";
                    case CaptureKey.Rx_Data_I:
                        return "Rx Data (I only)";
                    // Every value other than IQ and I, including an undefined one, gets the Q-only
                    // name.
                    default:
                        return "Rx Data (Q only)";
                }
            }

            #endregion

            #region <<< IFormatProvider Methods >>>

            // The method returns an object that provides formatting services for the specified type.
            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                {
                    return this;
                }
                return null;
            }

            #endregion
        }

        enum ParseMethods
        {
            _16BitWords
        }

		#region <<< Constructors >>>

        public AD9963(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            // initialize default properties
            this.Name = name;
			// 100 times the mega prefix gives a default clock of 100 MHz.
			this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);

			// add sources
			this.SourceList.Add(new SourceHeader((int)SourceID.ChannelA));

            // set key string formatter
            this.KeyFormatter = new _KeyFormatProvider();

            // adds the first signal header to the list
            int[] keys = this.GetKeys();
            // keys[0] is Rx_Data_IQ, so the device starts with the combined header of length
            // 32768.
            this.Headers.Add(this.GetHeader(keys[0]));
        }

        public AD9963(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        public AD9963(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

		#endregion

		#region <<< Scriptable AD9963-Specific Properties >>>

		/// <summary>
		/// Only the low 16 bits are kept. Example: 0x1234 writes 0x12 to 0x71, then 0x34 to 0x70,
		/// then the transfer register.
		/// </summary>
		public int ReceiveClockDelay
		{
			[Scriptable(Name = "SetReceiveClockDelay", Description = "Sets the receive clock delay.")]
			set
			{
				// Throws InvalidCastException when Board is not an ADCEvalC.
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				byte data = _GetByte((uint)value, 1);
				board.Write(RA_RX_CLK_PHASE_1, data);

				data = _GetByte((uint)value, 0);
				board.Write(RA_RX_CLK_PHASE_0, data);

				_WriteTransferBit(board);
			}
			[Scriptable(Name = "GetReceiveClockDelay", Description = "Gets the receive clock delay.")]
			get
			{
				// Must start at zero because _SetByte only ORs bytes in.
				uint value = 0;
				byte data = 0;
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				data = board.Read(RA_RX_CLK_PHASE_1);
				_SetByte(ref value, 1, data);

				data = board.Read(RA_RX_CLK_PHASE_0);
				_SetByte(ref value, 0, data);

				return (int)value;
			}
		}

		/// <summary>
		/// Read-only; bytes are read from the most significant down. A register value of 2^31 or
		/// more comes back negative after the cast to int.
		/// </summary>
		public int ReceiveClockFrequency
		{
			[Scriptable(Name = "GetReceiveClockFrequency", Description = "Gets the receive clock frequency.")]
			get
			{
				uint value = 0;
				byte data = 0;
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				data = board.Read(RA_RX_CLK_FREQ_3);
				_SetByte(ref value, 3, data);

				data = board.Read(RA_RX_CLK_FREQ_2);
				_SetByte(ref value, 2, data);

				data = board.Read(RA_RX_CLK_FREQ_1);
				_SetByte(ref value, 1, data);

				data = board.Read(RA_RX_CLK_FREQ_0);
				_SetByte(ref value, 0, data);

				return (int)value;
			}
		}

		public int ReceiveDataRate
		{
			[Scriptable(Name = "SetReceiveDataRate", Description = "Sets the receive data rate.")]
			set
			{
				byte data = 0;
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				data = board.Read(RA_RX_MODE);
				// Only the value's LSB reaches bit 0; for example, 3 writes 1, and the other bits
				// of the register are kept.
				_SetBits(ref data, 0, 0, (byte)value);

				board.Write(RA_RX_MODE, data);

				_WriteTransferBit(board);
			}
			[Scriptable(Name = "GetReceiveDataRate", Description = "Gets the receive data rate.")]
			get
			{
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				// Returns 0 or 1.
				return _GetBits(board.Read(RA_RX_MODE), 0, 0);
			}
		}

		public int ReceivePolarity
		{
			[Scriptable(Name = "SetReceivePolarity", Description = "Sets the receive polarity.")]
			set
			{
				byte data = 0;
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				data = board.Read(RA_RX_MODE);
				// Bit 1 of RX_MODE; the other bits are preserved by the read-modify-write.
				_SetBits(ref data, 1, 1, (byte)value);

				board.Write(RA_RX_MODE, data);

				_WriteTransferBit(board);
			}
			[Scriptable(Name = "GetReceivePolarity", Description = "Gets the receive polarity.")]
			get
			{
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				return _GetBits(board.Read(RA_RX_MODE), 1, 1);
			}
		}

		public int BusConfig
		{
			[Scriptable(Name = "SetBusConfig", Description = "Sets the bus configuration.")]
			set
			{
				byte data = 0;
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				data = board.Read(RA_HD_CONFIG);
				// Bit 0 of the half-duplex config register.
				_SetBits(ref data, 0, 0, (byte)value);

				board.Write(RA_HD_CONFIG, data);

				_WriteTransferBit(board);
			}

			[Scriptable(Name = "GetBusConfig", Description = "Gets the bus configuration.")]
			get
			{
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				return _GetBits(board.Read(RA_HD_CONFIG), 0, 0);
			}
		}

		public int ClockConfig
		{
			[Scriptable(Name = "SetClockConfig", Description = "Sets the clock configuration for half-duplex mode.")]
			set
			{
				byte data = 0;
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				data = board.Read(RA_HD_CONFIG);
				// Bit 1 of the same register that BusConfig and Direction share; the
				// read-modify-write keeps their bits intact.
				_SetBits(ref data, 1, 1, (byte)value);

				board.Write(RA_HD_CONFIG, data);

				_WriteTransferBit(board);
			}

			[Scriptable(Name = "GetClockConfig", Description = "Gets the clock configuration for half-duplex mode.")]
			get
			{
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				return _GetBits(board.Read(RA_HD_CONFIG), 1, 1);
			}
		}

		public int Direction
		{
			[Scriptable(Name = "SetDirection", Description = "Sets the direction for half-duplex mode.")]
			set
			{
				byte data = 0;
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				data = board.Read(RA_HD_CONFIG);
				// Bit 2 of the half-duplex config register.
				_SetBits(ref data, 2, 2, (byte)value);

				board.Write(RA_HD_CONFIG, data);

				_WriteTransferBit(board);
			}

			[Scriptable(Name = "GetDirection", Description = "Gets the direction for half-duplex mode.")]
			get
			{
				ADCEvalC board = (ADCEvalC)Board;
				board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				return _GetBits(board.Read(RA_HD_CONFIG), 2, 2);
			}
		}

		#endregion

		#region <<< Device Members >>>

		public override ISettingsControl SettingsControl
		{
			get
			{
				// Each read builds a new control bound to this device.
				return new Settings.AD9963Control() { Device = this };
			}
		}

		protected override uint GetParseMethod(SignalHeader header)
        {
			return (uint)ParseMethods._16BitWords;
        }

        /// <summary>
        /// Offset binary applies to every header; Capture uses it to tag the split data.
        /// </summary>
        protected override SignalFormat GetFormat(SignalHeader header)
        {
			// AD9963 uses offset binary format
			return SignalFormat.ParallelOffsetBinary;
        }

        // returns true if the specified header is a valid AD9963 header
        protected override bool CheckHeader(SignalHeader header)
        {
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }

		// returns an array of valid keys for the specified source header
		protected override int[] GetKeys(SourceHeader source_header)
		{
			// All three keys are offered whatever the source.
			return new int[] {(int)CaptureKey.Rx_Data_IQ,
							  (int)CaptureKey.Rx_Data_I,
							  (int)CaptureKey.Rx_Data_Q};
		}

        // return all keys that are supported by this device
        public override int[] GetKeys()
        {
			CaptureKey[] keys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
			int[] int_keys = new int[keys.Length];

			for (int i = 0; i < keys.Length; i++)
			{
				int_keys[i] = (int)keys[i];
			}
			
			return int_keys;
        }

        // returns the header associated with an AD9963 specific key
        public override SignalHeader GetHeader(int key)
        {
            // check key validity
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // create and return the applicable header
                return new SignalHeader(String.Format(KeyFormatter, "{0}", key),
                                        key,
										32768);
            }
            else
            {
                return null;
            }
        }

        // returns an array of valid lengths for the specified key
        public override int[] GetLengths(int key)
        {
            // check key validity
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            else
            {
                return null;
            }
        }

        // perform actions before data capture
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // determine channel
            ADCEvalBase.FIFOChannel channel = ADCEvalBase.FIFOChannel.B;

            // set channel
            Board.Channel = channel;

			Fill();

            // let the base do the rest
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Entries are replaced in place, so the list keeps its order and count.
        /// </summary>
        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            // capture AD9963 data
			IList digital_list = base.Capture(source_header, signal_header_list);

			for (int i = 0; i < digital_list.Count; i++)
			{
				DigitalData captured_data = (DigitalData)digital_list[i];
				CaptureKey key = (CaptureKey)captured_data.Header.Key;

				// separate data
				int index;
				switch (key)
				{
					case CaptureKey.Rx_Data_IQ:
						// Combined data is returned as captured.
						continue;
					case CaptureKey.Rx_Data_I:
						index = 0;
						break;
					default:
						index = 1;
						break;
				}

				int[] data = (int[])captured_data.Data;
				// Example: 32768 interleaved words give 16384 for one component; for an odd length
				// the last word is dropped.
				int[] data_out = new int[data.Length / 2];

				// With fewer than two captured words data_out is empty, and indexing data_out[0]
				// throws IndexOutOfRangeException.
				adianalysis.DeInterleave(ref data_out[0], data_out.Length, ref data[0], data.Length, index, 2, 1);

				// The split data is tagged with the format GetFormat reports, while Resolution and
				// Alignment carry over from the capture.
				digital_list.RemoveAt(i);
				// Remove and insert at the same index keep the loop's Count unchanged.
				digital_list.Insert(i, new DigitalData(captured_data.Header,
													   data_out,
													   GetFormat(captured_data.Header),
													   captured_data.SampleFrequency,
													   captured_data.Resolution,
													   captured_data.Alignment));
			}

			return digital_list;
        }

		#endregion

		#region <<< Private – Helpers >>>

		private static byte _GetByte(uint value, ushort index)
		{
			if(index > 3)
			{
				throw new Exception("Argument \"index\" of \"AD9963._GetByte\" should be in range [0, 3].");
			}

			// Example: 0x12345678 with index 1 gives 0x56.
			return (byte)((value >> (index * 8)) & 0xFF);
		}

		private static void _SetByte(ref uint value, ushort index, byte byte_data)
		{
			if(index > 3)
			{
				throw new Exception("Argument \"index\" of \"AD9963._SetByte\" should be in range [0, 3].");
			}

			// Only ORs, without clearing, so callers start value at zero.
			value |= ((uint)byte_data << (index * 8));
		}

		private static byte _GetBits(byte byte_data, ushort msb_index, ushort lsb_index)
		{
			// Example: msb 2 and lsb 1 give mask (8 - 2) = 0x06.
			byte mask = (byte)((1 << (msb_index + 1)) - (1 << lsb_index));
			return (byte)((byte_data & mask) >> lsb_index);
		}

		private static void _SetBits(ref byte byte_data, ushort msb_index, ushort lsb_index, byte bit_data)
		{
			byte mask = (byte)((1 << (msb_index + 1)) - (1 << lsb_index));
			// Bits of bit_data beyond the field are masked off. Example: 0x0A with field 0..0 and
			// bit_data 1 becomes 0x0B.
			byte_data = (byte)((byte_data & ~mask) | ((bit_data << lsb_index) & mask));
		}

		private static void _WriteTransferBit(ADCEvalC board)
		{
			// Writes 0x01 to 0xFF on the chip already selected; each setter calls it last.
			board.Write(0xFF, 0x01);
		}

		#endregion
	}
}
