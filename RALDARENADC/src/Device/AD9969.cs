/*
 * Captures data from a two-channel converter on an evaluation board. Each source (ChannelA,
 * ChannelB) is mapped to an FPGA FIFO channel, with A and B swapped on board type C. The base
 * class is asked for raw words, and their bits are then reordered into samples. The nested
 * operation mode holds the output mode (word or nibble) and the RXSYNC polarity; a settings dialog
 * edits these, XML saves them, and Capture reads them on every call. Keys get display names
 * through a custom formatter, and the mode settings are saved inside an "op_mode" child element.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using RALDAREN.Signal;
using RALDAREN.Signal.Analysis;
using RALDAREN.Signal.Capture;
using RALDAREN.Math;
using RALDAREN.Scripting;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// AD9969 -- Eval board and SDP driver.
	/// </summary>
	public class AD9969 : ADCBase
	{
		/// <summary>
		/// Signal header keys 0 and 1; CheckHeader, GetHeader and GetLengths accept only these
		/// values.
		/// </summary>
		enum CaptureKey : int
		{
			Ch_A_Data,
			Ch_B_Data
		}

		/// <summary>
		/// Source IDs stored in SourceHeader; OnStartCapture and Capture turn them into FIFO
		/// channels.
		/// </summary>
		enum SourceID : int
		{
			ChannelA = 1,
			ChannelB = 2
		}

		enum ParseMethods : int
		{
			/// <summary>
			/// The only parse method GetParseMethod reports, whatever the header.
			/// </summary>
			_16BitWords = 0
		}

		enum RxOutputMode : int
		{
			Word,
			Nibble
		}

		enum RXSYNCPolarity : int
		{
			Low,
			High
		}

		/// <summary>
		/// Used by GetHeader through string.Format to turn a key into its display name; every value
		/// other than Ch_A_Data, including undefined integers, formats as "Ch. B Data".
		/// </summary>
		class _KeyFormatProvider : ICustomFormatter, IFormatProvider
		{
			public string Format(string format, object arg, IFormatProvider formatProvider)
			{
				if (arg == null)
					throw new ArgumentNullException("arg");

				try
				{
					CaptureKey key = (CaptureKey)arg;
					if (key == CaptureKey.Ch_A_Data)
						return "Ch. A Data";
					else
						return "Ch. B Data";
				}
				catch (InvalidCastException)
				{
					// A boxed int unboxes to the int-based enum, so only arguments of other types
					// reach this branch.
					throw new ArgumentException("Object to format must be a AD9863.CaptureKey enumeration.", "arg");
				}
			}

			public object GetFormat(Type formatType)
			{
				// Only requests for ICustomFormatter get this object, which sends each format
				// argument through Format; other requests get null and the default formatting.
				if (formatType.Equals(typeof(ICustomFormatter)))
				{
					return this;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Holds the two settings Capture reads; the dialog and FromXmlNode both write the same two
		/// fields.
		/// </summary>
		class _NormalOpMode : OpModeBase
		{
			RxOutputMode _output_mode;
			RXSYNCPolarity _rxsync_polarity;
			frmAD9969Settings _frm_settings;

			public _NormalOpMode()
				: base()
			{
				_output_mode = RxOutputMode.Word;
				_rxsync_polarity = RXSYNCPolarity.Low;
				_frm_settings = null;
			}

			public override bool HasSettingsForm
			{
				get { return true; }
			}

			public RxOutputMode OutputMode
			{
				get { return _output_mode; }
				set { _output_mode = value; }
			}

			public RXSYNCPolarity RXSYNC_Polarity
			{
				get { return _rxsync_polarity; }
				set { _rxsync_polarity = value; }
			}

			/// <summary>
			/// The dialog is created on the first call and shown modally, and the Closed handler
			/// clears it, so the next call builds a fresh dialog.
			/// </summary>
			public override void ShowSettingsForm(Form owner_form)
			{
				if (_frm_settings == null)
				{
					_frm_settings = new frmAD9969Settings();
					_frm_settings.LoadingSettings += _frm_settings_LoadingSettings;
					_frm_settings.ValidatingSettings += _frm_settings_ValidatingSettings;
					_frm_settings.Closed += _frm_settings_Closed;
					_frm_settings.ShowDialog();
				}
				else
				{
					_frm_settings.Activate();
				}
			}

			public override void KillSettingsForm()
			{
				if (_frm_settings != null)
				{
					_frm_settings.Close();
				}
			}

			void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
			{
				// Any value other than Word selects the nibble button, and any polarity other than
				// Low selects High.
				if (_output_mode == RxOutputMode.Word)
					_frm_settings.rbWordMode.Checked = true;
				else
					_frm_settings.rbNibbleMode.Checked = true;

				if (_rxsync_polarity == RXSYNCPolarity.Low)
					_frm_settings.rbRXSYNC_Low.Checked = true;
				else
					_frm_settings.rbRXSYNC_High.Checked = true;
			}

			void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
			{
				if (_frm_settings.rbWordMode.Checked)
					_output_mode = RxOutputMode.Word;
				else
					_output_mode = RxOutputMode.Nibble;

				if (_frm_settings.rbRXSYNC_Low.Checked)
					_rxsync_polarity = RXSYNCPolarity.Low;
				else
					_rxsync_polarity = RXSYNCPolarity.High;

				// Raised after both fields are updated, so listeners see the new pair together.
				NotifySettingsChanged();
			}

			void _frm_settings_Closed(object sender, EventArgs e)
			{
				// Clearing the reference lets ShowSettingsForm create a new dialog and makes
				// KillSettingsForm a no-op once closed.
				_frm_settings.Dispose();
				_frm_settings = null;
			}

			public override IList CaptureData(ISignalProvider sp)
			{
				return null;
			}

			public override bool FromXmlNode(XmlDocument doc, XmlElement node)
			{
				if (base.FromXmlNode(doc, node))
				{
					// Enum.Parse throws when the attribute text is not a member name; ToXmlNode
					// writes the names through ToString, so saved files round-trip.
					_output_mode = (RxOutputMode)Enum.Parse(typeof(RxOutputMode), node.GetAttribute("output_mode"));
					_rxsync_polarity = (RXSYNCPolarity)Enum.Parse(typeof(RXSYNCPolarity), node.GetAttribute("rxsync_polarity"));
					return true;
				}
				return false;
			}

			public override bool ToXmlNode(XmlDocument doc, XmlElement node)
			{
				if (base.ToXmlNode(doc, node))
				{
					node.SetAttribute("output_mode", _output_mode.ToString());
					node.SetAttribute("rxsync_polarity", _rxsync_polarity.ToString());
					return true;
				}
				return false;
			}
		}


		/// <summary>
		/// The single instance GetOpMode returns for Normal, serialized under "op_mode".
		/// </summary>
		_NormalOpMode _normal_mode;

		public AD9969(string name, int device_id, DeviceProgramMethod program_method)
			: base(device_id, ParserDeviceID.Default, program_method)
		{
			Name = name;
			// 100 times the mega prefix, so 100 MHz.
			ClockFrequency = 100.0 * SI.GetPrefixValue(SI.Prefixes.M_mega);
			SourceList.AddRange(new SourceHeader[] { new SourceHeader((int)SourceID.ChannelA), new SourceHeader((int)SourceID.ChannelB) });

			// Must be set before GetHeader, which formats names through it; only the first key's
			// header (Ch_A_Data) is added by default.
			KeyFormatter = new _KeyFormatProvider();
			int[] keys = GetKeys();
			Headers.Add(GetHeader(keys[0]));

			_normal_mode = new _NormalOpMode();
			OpModeID = OperationModeID.Normal;
		}

		public AD9969(string name, int device_id)
			: this(name, device_id, DeviceProgramMethod.SPI)
		{ }

		public AD9969(string name)
			: this(name, -1, DeviceProgramMethod.None)
		{ }

		protected override OpModeBase GetOpMode(OperationModeID op_mode_id)
		{
			if (op_mode_id == OperationModeID.Normal)
				return _normal_mode;
			else
				return base.GetOpMode(op_mode_id);
		}

		protected override uint GetParseMethod(SignalHeader header)
		{
			return (uint)ParseMethods._16BitWords;
		}

		protected override bool CheckHeader(SignalHeader header)
		{
			// Accepts a header only if its key is 0 or 1.
			return Enum.IsDefined(typeof(CaptureKey), header.Key);
		}

		protected override int[] GetKeys(SourceHeader source_header)
		{
			SourceID source_id = (SourceID)source_header.SourceID;
			// ChannelA gives key 0, which is Ch_A_Data; any other source ID gives Ch_B_Data.
			if (source_id == SourceID.ChannelA)
				return new int[] { 0 };
			else
				return new int[] { (int)CaptureKey.Ch_B_Data };
		}

		public override int[] GetKeys()
		{
			// Gives the keys in enum order, {0, 1}.
			CaptureKey[] keys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
			int[] result = new int[keys.Length];
			for (int i = 0; i < keys.Length; i++)
				result[i] = (int)keys[i];
			return result;
		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
				return new SignalHeader(string.Format(KeyFormatter, "{0}", key), key, 1 << 14);
			else
				return null;
		}

		public override int[] GetLengths(int key)
		{
			// Both defined keys share the same length array; undefined keys give null.
			if (Enum.IsDefined(typeof(CaptureKey), key))
				return DataCaptureBase.GetLengthArray(9, 23);
			else
				return null;
		}

		protected override void OnStartCapture(CaptureListEventArgs e)
		{
			ADCEvalBase.FIFOChannel test_channel = ADCEvalBase.FIFOChannel.None;

			// Builds a FIFO mask by OR-ing one channel per requested source; on type C boards
			// ChannelA uses FIFO B. Requesting both sources gives A|B on any board.
			foreach (SourceHeader src_header in e.Headers)
				if (src_header.SourceID == (int)SourceID.ChannelA)
					test_channel |= (Board.BoardType == ADCEvalBase.EvalBoardType.C ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A);
				else
					test_channel |= (Board.BoardType == ADCEvalBase.EvalBoardType.C ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B);


			Board.Channel = test_channel;
			// Board.Channel must hold the full mask before Fill and the base start run.
			Fill();
			base.OnStartCapture(e);
		}

		/// <summary>
		/// Selects the FIFO for this source, captures twice the requested word count in nibble mode, then rebuilds
		/// the samples according to the output mode.
		/// </summary>
		protected override IList Capture(SourceHeader source_header, IList signal_header_list)
		{
			SourceID source_id = (SourceID)source_header.SourceID;

			//first select FPGA channel
			if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
				Board.Channel = (source_id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A);
			else
				Board.Channel = (source_id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B);

			//setup capture headers under this source
			IList capture_headers = new ArrayList();
			// Doubles each length in nibble mode because it needs two raw words per sample; nibble
			// parsing halves the count back, e.g. 4096 requested, 8192 read, 4096 returned.
			foreach (SignalHeader header in signal_header_list)
				capture_headers.Add(new SignalHeader(header.Name, header.Key,
					_normal_mode.OutputMode == RxOutputMode.Nibble ? header.Length * 2 : header.Length));

			// Each result is DigitalData whose Data is an int[] of raw words, with the lengths
			// requested above.
			IList results = base.Capture(source_header, capture_headers);

			//build our digital data list after parsing
			IList digital_data_list = new ArrayList();
			// Word mode reorders each raw word in place, keeping the length.
			if (_normal_mode.OutputMode == RxOutputMode.Word)
			{
				foreach (DigitalData data in results)
				{
					int[] raw_data = (int[])data.Data;
					if (raw_data != null && raw_data.Length > 0)
					{
						int len = raw_data.Length;
						for (int i = 0; i < len; i++)
							raw_data[i] = _ParseWord(raw_data[i]);

						digital_data_list.Add(new DigitalData(new SignalHeader(data.Header.Name, data.Header.Key, len),
									raw_data, SignalFormat.Decimal, data.SampleFrequency));
					}
					else
						throw new ADCException("Null or zero-length arrays not permitted when capturing data.");
				}
			}
			else
			{
				foreach (DigitalData data in results)
				{
					int[] raw_data = (int[])data.Data;
					if (raw_data != null && raw_data.Length > 0)
					{
						int len = raw_data.Length;
						// Two raw words per sample, so 8192 words give 4096 samples; an odd
						// trailing word is dropped.
						int new_len = len >> 1;
						int i, j;
						bool use_high_only = false;
						int[] even_data = new int[new_len];
						int[] odd_data = new int[new_len];
						int[] buff = new int[new_len];

						// Bit 15 of the first raw word and the RXSYNC polarity together decide
						// which half is filled from the phase-0 words and which from the phase-1
						// words. The two DeInterleave calls differ only in that 0 or 1 argument.
						// In two of the four cases, use_high_only is set, and each high half is
						// then paired with the next low half.
						if ((raw_data[0] & 0x8000) != 0)
						{

							if (_normal_mode.RXSYNC_Polarity == RXSYNCPolarity.Low)
							{
								adianalysis.DeInterleave(ref even_data[0], new_len, ref raw_data[0], len, 0, 2, 1);
								adianalysis.DeInterleave(ref odd_data[0], new_len, ref raw_data[0], len, 1, 2, 1);
								use_high_only = true;
							}
							else
							{
								adianalysis.DeInterleave(ref even_data[0], new_len, ref raw_data[0], len, 1, 2, 1);
								adianalysis.DeInterleave(ref odd_data[0], new_len, ref raw_data[0], len, 0, 2, 1);
							}
						}
						else
						{
							if (_normal_mode.RXSYNC_Polarity == RXSYNCPolarity.Low)
							{
								adianalysis.DeInterleave(ref even_data[0], new_len, ref raw_data[0], len, 1, 2, 1);
								adianalysis.DeInterleave(ref odd_data[0], new_len, ref raw_data[0], len, 0, 2, 1);
							}
							else
							{
								adianalysis.DeInterleave(ref even_data[0], new_len, ref raw_data[0], len, 0, 2, 1);
								adianalysis.DeInterleave(ref odd_data[0], new_len, ref raw_data[0], len, 1, 2, 1);
								use_high_only = true;
							}
						}

						// With use_high_only, j starts at 1, so for new_len 4 the loop fills
						// buff[0..2] from (odd0, even1), (odd1, even2) and (odd2, even3).
						j = use_high_only ? 1 : 0;
						for (i = 0; i < new_len && j < new_len; i++, j++)
							buff[i] = _ParseWord(odd_data[i], even_data[j]);

						if (use_high_only)
							buff[new_len - 1] = _ParseWord(odd_data[new_len - 1], 0);

						digital_data_list.Add(new DigitalData(new SignalHeader(data.Header.Name, data.Header.Key, new_len),
									buff, SignalFormat.Decimal, data.SampleFrequency));
					}
					else
						throw new ADCException("Null or zero-length arrays not permitted when capturing data.");
				}
			}

			return digital_data_list;
		}

		/// <summary>
		/// Moves bit k to bit 15-k for k from 0 to 11, so 0x001 becomes 0x8000 and 0x800 becomes
		/// 0x0010; bits above 11 are dropped, and bits 0-3 of the result are always zero.
		/// </summary>
		int _ParseWord(int data)
		{
			int result;
			result = ((data & 0x001) << 15) |
					 ((data & 0x002) << 13) |
					 ((data & 0x004) << 11) |
					 ((data & 0x008) <<  9) |
					 ((data & 0x010) <<  7) |
					 ((data & 0x020) <<  5) |
					 ((data & 0x040) <<  3) |
					 ((data & 0x080) <<  1) |
					 ((data & 0x100) >>  1) |
					 ((data & 0x200) >>  3) |
					 ((data & 0x400) >>  5) |
					 ((data & 0x800) >>  7);
			return result;
		}

		/// <summary>
		/// Uses only bits 7-12 of each input. The high bits go to bits 10-15 (bit 12 to 15, bit 7
		/// to 14, bit 8 to 13, bit 9 to 12, bit 10 to 11, bit 11 to 10). The low bits go to bits
		/// 4-9 (bit 12 to 9, bit 7 to 8, bit 8 to 7, bit 9 to 6, bit 10 to 5, bit 11 to 4). For
		/// example, high 0x1000 gives 0x8000, and low 0x1000 gives 0x0200.
		/// </summary>
		int _ParseWord(int high_data, int low_data)
		{
			int result_hi = ((high_data & 0x1000) << 3) |
					 ((high_data & 0x800) >> 1) |
					 ((high_data & 0x400) << 1) |
					 ((high_data & 0x200) << 3) |
					 ((high_data & 0x100) << 5) |
					 ((high_data & 0x080) << 7);

			int result_lo = ((low_data & 0x1000) >> 3) |
					 ((low_data & 0x800) >> 7) |
					 ((low_data & 0x400) >> 5) |
					 ((low_data & 0x200) >> 3) |
					 ((low_data & 0x100) >> 1) |
					 ((low_data & 0x080) << 1);
			return (result_hi | result_lo);
		}

		#region Save / Load

		public override bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.FromXmlNode(doc, node))
			{
				// The op_mode child is optional; without it, the mode keeps its current settings.
				XmlElement op_node = node["op_mode"];
				if (op_node != null)
				{
					_normal_mode.FromXmlNode(doc, op_node);
				}
				return true;
			}
			else
				return false;
		}

		public override bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.ToXmlNode(doc, node))
			{
				XmlElement op_node = doc.CreateElement("op_mode");
				op_node.SetAttribute("name", "normal");
				// The op_mode child is appended only if the mode writes its attributes; otherwise
				// false is returned and the node has no child.
				if (_normal_mode.ToXmlNode(doc, op_node))
				{
					node.AppendChild(op_node);
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
