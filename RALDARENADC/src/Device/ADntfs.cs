/*
 * Models a device with three sources feeding ten capture keys. ChannelA and ChannelB each give a
 * data key and an FD key, and any other source gives six power and threshold statistics. With SPI
 * format on, signal format and sample rate come from device register bits read over SPI. Before a
 * capture, OnFilling mirrors the interleaved and complex bits into the FPGA control byte
 * _fpga_reg. OnCapturing then adds a SPORT bit and writes that byte to FPGA register 0. Complex
 * captures are reordered in CreateData from two halves into alternating pairs. FIFO channels are
 * crossed: ChannelA and SPORT read FIFO B, and ChannelB reads FIFO A.
 */
namespace RALDAREN.ADC.Device
{
	using System;
	using System.Xml;
	using System.Windows.Forms;
	using RALDAREN.Signal;
	using RALDAREN.Signal.Capture;

	public class ADntfs : ADCBase
	{
		/// <summary>
		/// Values 0-3 are per-channel streams and 4-9 come from SPORT. GetKeys returns them in this
		/// order, and the constructor builds default headers from the first two.
		/// </summary>
		protected enum CaptureKey : int
		{
			Ch_A_Data = 0,
			Ch_B_Data = 1,
			Ch_A_FD = 2,
			Ch_B_FD = 3,
			Ch_A_RMS_Power = 4,
			Ch_B_RMS_Power = 5,
			Ch_A_Peak_Power = 6,
			Ch_B_Peak_Power = 7,
			Ch_A_Thresh_Cross_Count = 8,
			Ch_B_Thresh_Cross_Count = 9
		}

		/// <summary>
		/// GetKeys, OnStartCapture and OnCapturing match these IDs; GetKeys gives any unmatched ID
		/// the six SPORT keys.
		/// </summary>
		protected enum SourceID : int
		{
			ChannelA = 0,
			ChannelB = 1,
			SPORT = 2
		}

		/// <summary>
		/// Any key not matched above is named "Ch. B Threshold Crossing Count"; a boxed value of
		/// the wrong type becomes ArgumentException.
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
						case CaptureKey.Ch_B_Data:
							return "Ch. B Data";
						case CaptureKey.Ch_A_FD:
							return "Ch. A FD Bits";
						case CaptureKey.Ch_B_FD:
							return "Ch. B FD Bits";
						case CaptureKey.Ch_A_RMS_Power:
							return "Ch. A RMS Power";
						case CaptureKey.Ch_B_RMS_Power:
							return "Ch. B RMS Power";
						case CaptureKey.Ch_A_Peak_Power:
							return "Ch. A Peak Power";
						case CaptureKey.Ch_B_Peak_Power:
							return "Ch. B Peak Power";
						case CaptureKey.Ch_A_Thresh_Cross_Count:
							return "Ch. A Threshold Crossing Count";
						default:
							return "Ch. B Threshold Crossing Count";
					}
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Object to format must be a ADntfs.CaptureKey enumeration.", "arg");
				}
			}

			public object GetFormat(Type formatType)
			{
				if (formatType.Equals(typeof(ICustomFormatter)))
					return this;
				else
					return null;
			}

			#endregion
		}

		/// <summary>
		/// Bit values matching the literal masks applied to _fpga_reg: 1 interleaved, 2 decimate, 4
		/// SPORT, 8 complex; All is their OR, 15.
		/// </summary>
		protected enum _FPGA_Format : int
		{
			Standard = 0,
			Interleaved = 1,
			Decimate = 2,
			SPORT = 4,
			Complex = 8,
			All = 15
		}

		/// <summary>
		/// Device register addresses and the bit tested in each, read over SPI by GetFormat,
		/// GetSampleFrequency and OnFilling.
		/// </summary>
		private const short _INTERLEAVED_ADDRESS = 0x14;
		private const byte _INTERLEAVED_BIT = 0x20;
		private const short _COMPLEX_ADDRESS = 0x102;
		private const byte _COMPLEX_BIT = 0x2;
		private const short _FILTER_ADDRESS = 0x103;
		private const byte _FILTER_HB_BIT = 0x1;

		/// <summary>
		/// Control byte written to FPGA register 0x00. Bits 0 and 3 come from OnFilling, and bit 2
		/// is set per source by OnCapturing.
		/// </summary>
		private byte _fpga_reg;
		/// <summary>
		/// When false, no register is read or written, and every key is Real at ClockFrequency.
		/// </summary>
		private bool _spi_format;

		/// <summary>
		/// Initializes a new instance of the ADntfs class.
		/// </summary>
		public ADntfs(string name, int device_id, DeviceProgramMethod program_method)
			: base(device_id, ParserDeviceID.ADntfs, program_method)
		{
			// Need to do this first 
			this.Name = name;

			// Initialize Internal Variables
			this.ClockFrequency = 150 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);

			// Setup the source list
			this.SourceList.AddRange(new SourceHeader[]
			{
				new SourceHeader((int)SourceID.ChannelA),
				new SourceHeader((int)SourceID.ChannelB),
				new SourceHeader((int)SourceID.SPORT)
			});

			// Initialize internal variables
			_fpga_reg = 0x00;
			// SPI format starts on; the SPIFormat property or a spi_format attribute in
			// LoadININode can turn it off.
			_spi_format = true;

			// Key format provider
			this.KeyFormatter = new _KeyFormatProvider();

			// Add signal headers
			int[] keys = this.GetKeys();
			// Default headers cover only Ch_A_Data and Ch_B_Data.
			this.Headers.Add(this.GetHeader(keys[0]));
			this.Headers.Add(this.GetHeader(keys[1]));
		}

		public ADntfs(string name, int device_id)
			: this(name, device_id, DeviceProgramMethod.SPI)
		{
		}

		public ADntfs(string name)
			: this(name, -1, DeviceProgramMethod.None)
		{
		}

		#region Properties

		protected bool SPIFormat
		{
			get { return _spi_format; }
			set { _spi_format = value; }
		}

		#endregion

		#region Method Overrides

		protected override bool CheckHeader(SignalHeader header)
		{
			return Enum.IsDefined(typeof(CaptureKey), header.Key);
		}

		protected override SignalFormat GetFormat(SignalHeader header)
		{
			switch ((CaptureKey)header.Key)
			{
				case CaptureKey.Ch_A_Data:
				case CaptureKey.Ch_B_Data:
				case CaptureKey.Ch_A_FD:
				case CaptureKey.Ch_B_FD:
					// Data and FD keys read the complex bit through CSB_1 on every call, and the
					// chip select is left at CSB_1 afterwards.
					if (_spi_format)
					{
						// Select the FPGA
						Board.Select(ADCEvalBase.SPIChipSelect.CSB_1);

						// Read in complex signaling bit
						short addr_value = Board.Read(ADntfs._COMPLEX_ADDRESS);

						// Check bit
						return ((addr_value & ADntfs._COMPLEX_BIT) > 0) ? SignalFormat.Complex : SignalFormat.Real;
					}
					else
					{
						// Interleaved is the default
						return SignalFormat.Real;
					}
				default:
					// Everything else is real
					return SignalFormat.Real;
			}
		}

		protected override double GetSampleFrequency(SignalHeader header)
		{
			switch ((CaptureKey)header.Key)
			{
				case CaptureKey.Ch_A_Data:
				case CaptureKey.Ch_B_Data:
				case CaptureKey.Ch_A_FD:
				case CaptureKey.Ch_B_FD:
					// Example: a 150 MHz ClockFrequency with the half-band bit set gives 75 MHz
					// for data and FD keys, and 150 MHz otherwise.
					if (_spi_format)
					{
						// Select the FPGA
						Board.Select(ADCEvalBase.SPIChipSelect.CSB_1);

						// Read in half-band filter bit
						short addr_value = Board.Read(ADntfs._FILTER_ADDRESS);

						// Check bit
						return ((addr_value & ADntfs._FILTER_HB_BIT) > 0) ? this.ClockFrequency / 2 : this.ClockFrequency;
					}
					else
					{
						// No filter
						return this.ClockFrequency;
					}
				default:
					// Everything else is the clock frequency
					return this.ClockFrequency;
			}
		}

		protected override ushort GetResolution(SignalHeader header)
		{
			// Data keys use the base resolution; every other key gets a fixed bit width.
			switch ((CaptureKey)header.Key)
			{
				case CaptureKey.Ch_A_Data:
				case CaptureKey.Ch_B_Data:
					return base.GetResolution(header);
				case CaptureKey.Ch_A_FD:
				case CaptureKey.Ch_B_FD:
					return 4;
				case CaptureKey.Ch_A_Peak_Power:
				case CaptureKey.Ch_B_Peak_Power:
					return 13;
				case CaptureKey.Ch_A_RMS_Power:
				case CaptureKey.Ch_B_RMS_Power:
					return 20;
				case CaptureKey.Ch_A_Thresh_Cross_Count:
				case CaptureKey.Ch_B_Thresh_Cross_Count:
					return 16;
				default:
					return base.GetResolution(header);
			}
		}

		protected override ushort GetAlignment(SignalHeader header)
		{
			CaptureKey key = (CaptureKey)header.Key;
			// Data samples always align to 14 bits. Every other key aligns to its own resolution,
			// so RMS power aligns to 20.
			if (key == CaptureKey.Ch_A_Data || key == CaptureKey.Ch_B_Data)
				return 14;
			else
				return this.GetResolution(header);
		}

		protected override DigitalData CreateData(SignalHeader header, int[] data, SignalFormat format, double sample_frequency, ushort resolution, ushort alignment)
		{
			// Create the data
			if (format == SignalFormat.Complex)
			{
				// The buffer's first half and second half are woven into alternating pairs, so the
				// length is expected to be even. Example: {1,2,3,4} splits into {1,2} and {3,4}
				// and becomes {1,3,2,4}.
				int len = data.Length / 2;
				int[] di = new int[data.Length];
				int[] d1 = (int[])ArrayMethods.SubSet(data, 0, len - 1);
				int[] dq = (int[])ArrayMethods.SubSet(data, len, data.Length - 1);

				for (int i = 0, j = 0; i < data.Length; i += 2, j++)
				{
					di[i] = d1[j];
					di[i + 1] = dq[j];
				}

				return new DigitalData(header, di, format, sample_frequency, resolution, alignment);
			}
			else
			{
				return new DigitalData(header, data, format, sample_frequency, resolution, alignment);
			}
		}

		protected override int[] GetKeys(SourceHeader source_header)
		{
			switch ((SourceID)source_header.SourceID)
			{
				case SourceID.ChannelA:
					return new int[] {(int)CaptureKey.Ch_A_Data,
										 (int)CaptureKey.Ch_A_FD};
				case SourceID.ChannelB:
					return new int[] {(int)CaptureKey.Ch_B_Data,
										 (int)CaptureKey.Ch_B_FD};
				default:
					// Reached by SPORT and by any source ID not matched above.
					return new int[] {(int)CaptureKey.Ch_A_RMS_Power,
										 (int)CaptureKey.Ch_B_RMS_Power,
										 (int)CaptureKey.Ch_A_Peak_Power,
										 (int)CaptureKey.Ch_B_Peak_Power,
										 (int)CaptureKey.Ch_A_Thresh_Cross_Count,
										 (int)CaptureKey.Ch_B_Thresh_Cross_Count};
			}
		}

		public override int[] GetKeys()
		{
			// Returns all ten keys in value order, 0 through 9.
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
				switch ((CaptureKey)key)
				{
					case CaptureKey.Ch_A_Data:
					case CaptureKey.Ch_B_Data:
					case CaptureKey.Ch_A_FD:
					case CaptureKey.Ch_B_FD:
						// Data and FD keys get 16384 as the size argument, and the statistics keys
						// get 1024; undefined keys give null.
						return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 16384);
					default:
						return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 1024);
				}
			}
			else
				return null;
		}

		public override int[] GetLengths(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
				switch ((CaptureKey)key)
				{
					case CaptureKey.Ch_A_Data:
					case CaptureKey.Ch_B_Data:
					case CaptureKey.Ch_A_FD:
					case CaptureKey.Ch_B_FD:
						// Both branches return the same length array.
						return DataCaptureBase.GetLengthArray(9, 23);
					default:
						return DataCaptureBase.GetLengthArray(9, 23);
				}
			}
			else
				return null;
		}

		protected override void OnStartCapture(CaptureListEventArgs e)
		{
			// Set the FIFO mode
			this.Board.Channel = ADCEvalBase.FIFOChannel.None;
			// Board.Channel is cleared and then OR-ed per source; ChannelA and SPORT both map to
			// FIFO B, so requesting both still enables only B.
			foreach (SourceHeader sh in e.Headers)
			{
				switch ((SourceID)sh.SourceID)
				{
					case SourceID.ChannelA:
					case SourceID.SPORT:
						this.Board.Channel |= ADCEvalBase.FIFOChannel.B;
						break;
					case SourceID.ChannelB:
						this.Board.Channel |= ADCEvalBase.FIFOChannel.A;
						break;
				}
			}

			// Fill the FIFO
			this.Fill();

			// Fall through
			base.OnStartCapture(e);
		}

		/// <summary>
		/// Copies the interleaved bit at 0x14 into bit 0 and the complex bit at 0x102 into bit 3 of
		/// _fpga_reg. It then writes the byte to FPGA register 0 through CS_FPGA and restores the
		/// device chip select.
		/// </summary>
		protected override void OnFilling(EventArgs e)
		{
			if (_spi_format)
			{
				// Select the FPGA
				this.Board.Select(this.GetChipSelect(this.Board.BoardType));

				// Read in interleaved bit
				short addr_value = this.Board.Read(ADntfs._INTERLEAVED_ADDRESS);

				// Check bit
				if ((addr_value & ADntfs._INTERLEAVED_BIT) > 0)
				{
					_fpga_reg |= 0x01;
				}
				else
				{
					// 0x0E clears bit 0 and keeps bits 1-3; it also clears bits 4-7. Example: 0x0D
					// becomes 0x0C.
					_fpga_reg &= (0x0E);
				}

				// Read in complex signaling bit
				addr_value = this.Board.Read(ADntfs._COMPLEX_ADDRESS);

				// Check bit
				if ((addr_value & ADntfs._COMPLEX_BIT) > 0)
				{
					_fpga_reg |= 0x08;
				}
				else
				{
					// 0x07 clears bit 3 and keeps bits 0-2. Example: 0x09 becomes 0x01.
					_fpga_reg &= (0x07);
				}

				// Select the FPGA
				this.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				// Write out to FPGA
				this.Board.Write(0x00, _fpga_reg);

				// Select the FPGA
				this.Board.Select(this.GetChipSelect(this.Board.BoardType));
			}

			// Fall through
			base.OnFilling(e);
		}

		protected override void OnCapturing(CaptureEventArgs e)
		{
			SourceID source_id = (SourceID)e.Header.SourceID;

			// Clear regsiter
			if (_spi_format)
			{
				// Keeps only the interleaved and complex bits from OnFilling, dropping bit 2 from
				// an earlier SPORT capture. Example: 0x0D becomes 0x09.
				_fpga_reg &= (0x08 | 0x01);
			}
			else
			{
				_fpga_reg = 0x00;
			}

			// Set new channel
			switch (source_id)
			{
				case SourceID.ChannelA:
					this.Board.Channel = ADCEvalBase.FIFOChannel.B;
					break;
				case SourceID.ChannelB:
					this.Board.Channel = ADCEvalBase.FIFOChannel.A;
					break;
				case SourceID.SPORT:
					// SPORT sets bit 2 and reads FIFO B, the same FIFO as ChannelA. A source ID
					// matching no case leaves Board.Channel unchanged.
					_fpga_reg |= 0x04;
					this.Board.Channel = ADCEvalBase.FIFOChannel.B;
					break;
			}

			// Without SPI format the updated _fpga_reg is not written to the FPGA.
			if (_spi_format)
			{
				// Select the FPGA
				this.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

				// Write out to FPGA
				this.Board.Write(0x00, _fpga_reg);

				// Select the FPGA
				this.Board.Select(this.GetChipSelect(this.Board.BoardType));
			}

			// Fall through
			base.OnCapturing(e);
		}

		public override bool LoadININode(XmlDocument doc, XmlElement node)
		{
			if (base.LoadININode(doc, node))
			{
				// SPI
				if (node.HasAttribute("spi_format"))
				{
					// A missing attribute keeps the current setting, and when base loading fails
					// the attribute is not read.
					_spi_format = Convert.ToBoolean(node.GetAttribute("spi_format"));
				}

				// Okay
				return true;
			}

			return false;
		}

		#endregion
	}
}
