using System;
using System.Collections;
using System.Collections.Generic;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Evaluation-board ADC with two channel sources and a dual source that captures both channels
    /// and interleaves them. Channel A and B map to swapped FIFO channels on EVAL-C and EVAL-C GX
    /// boards.
    /// </summary>
    public class StandardADC : ADCBase
    {
        public StandardADC(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            Name = name;
            ClockFrequency = 100 * Math.SI.GetPrefixValue(Math.SI.Prefixes.M_mega);

            // Source ids 1, 2 and 3 match SourceID ChannelA, ChannelB and Dual, which
            // GetKeys(SourceHeader) and Capture switch on.
            SourceList.AddRange(new SourceHeader[] { new SourceHeader(1), new SourceHeader(2), new SourceHeader(3) });
            KeyFormatter = new _KeyFormatProvider();

            int[] keys = GetKeys();
            // Starts with a single header for the first capture key, Ch. A Data, with the default
            // length of 1 << 14 = 16384 samples.
            Headers.Add(GetHeader(keys[0]));

            // These defaults hold until LoadININode reads the "ow" and "ch_rev" attributes, which
            // can replace them.
            _parse_method = ParseMethods._16BitWords;
            _ch_rev = false;
            _auto_write = new List<_Register>();
        }

        public StandardADC(string name, int device_id) 
            : this(name, device_id, DeviceProgramMethod.SPI) { }

        public StandardADC(string name) 
            : this(name, -1, DeviceProgramMethod.None) { }

        #region Override Methods
        /// <summary>
        /// Get the parse method for a particular signal.
        /// </summary>
        /// <param name="header">Signal for which user wants parse method.</param>
        /// <returns>Parse method for the signal input.</returns>
        protected override UInt32 GetParseMethod(SignalHeader header)
        {
            return (UInt32)_parse_method;
        }

        /// <summary>
        /// Check that the header passed is supported by the evaluation board.
        /// </summary>
        /// <param name="header">Header to check.</param>
        /// <returns>True if supported. False if otherwise.</returns>
        protected override bool CheckHeader(SignalHeader header)
        {
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }

        /// <summary>
        /// The implementing class should return the capture keys that are supported 
        /// by the source defined by the source key.
        /// </summary>
        /// <param name="source_header">Signal source header.</param>
        /// <returns>Capture key.</returns>
        protected override int[] GetKeys(SourceHeader source_header)
        {
            // With ch_rev set, the A and B sources report each other's capture keys. The dual
            // source offers both interleave orders either way.
            if (_ch_rev)
            {
                switch ((SourceID)source_header.SourceID)
                {
                    case SourceID.ChannelA:
                        return new int[] { (int)CaptureKey.Ch_B_Data };
                    case SourceID.ChannelB:
                        return new int[] { (int)CaptureKey.Ch_A_Data };
                    default:
                        return new int[] { (int)CaptureKey.Interleaved_A_B, (int)CaptureKey.Interleaved_B_A };
                }
            }
            else
            {
                switch ((SourceID)source_header.SourceID)
                {
                    case SourceID.ChannelA:
                        return new int[] { (int)CaptureKey.Ch_A_Data };
                    case SourceID.ChannelB:
                        return new int[] { (int)CaptureKey.Ch_B_Data };
                    default:
                        return new int[] { (int)CaptureKey.Interleaved_A_B, (int)CaptureKey.Interleaved_B_A };
                }
            }
        }

        /// <summary>
        /// Get an array of keys to the signals that device provides.
        /// </summary>
        /// <returns>Array of signal keys.</returns>
        public override int[] GetKeys()
        {
            // Every CaptureKey value is supported, so adding an enum member publishes a new signal
            // key here and in CheckHeader, GetHeader and GetLengths.
            CaptureKey[] keys_enum = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
            int[] keys = new int[keys_enum.Length];
            for (int i = 0; i < keys_enum.Length; i++)
                keys[i] = (int)keys_enum[i];
            return keys;
        }

        /// <summary>
        /// Get the signal header for that key.
        /// </summary>
        /// <param name="key">Signal key.</param>
        /// <returns>Signal header.</returns>
        public override SignalHeader GetHeader(int key)
        {
            // Unknown keys return null rather than throwing. Callers must check for null.
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return new SignalHeader(String.Format(KeyFormatter, "{0}", key), key, 1 << 14);
            else
                return null;
        }

        /// <summary>
        /// Get the possible sample lengths for a particular capture key.
        /// </summary>
        /// <param name="key">The capture key.</param>
        /// <returns>Array of the supported sample lengths.</returns>
        public override int[] GetLengths(int key)
        {
            // The supported lengths come from DataCaptureBase.GetLengthArray with bounds 9 and 23.
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return DataCaptureBase.GetLengthArray(9, 23);
            else
                return null;
        }

        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // The FIFO is filled once for the largest request over all sources. Amplitude-format
            // signals count double, so 8192 samples in amplitude format need 16384.
            int buffer_length = 0;
            //FIFO Channel, list of captures for that channel
            ADCEvalBase.FIFOChannel channel = ADCEvalBase.FIFOChannel.None;
            //transverse the source headers, one for each fifo channel
            foreach (SourceHeader s_header in e.Headers)
            {
                //determine FIFO channel, and determine the largest sample length
                if (s_header.SourceID == (int)SourceID.Dual)
                {
                    // The dual source needs both channels; its lengths count like any other source's.
                    channel |= ADCEvalBase.FIFOChannel.Dual;
                }
                else if (s_header.SourceID == (int)SourceID.ChannelA)
                    channel |= Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A;
                else
                    channel |= Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B;

                //transverse the signal headers to determine the largest sample length
                foreach (SignalHeader signal_header in s_header.SignalHeaders)
                {
                    int buffer = signal_header.Length;
                    if (GetFormat(signal_header) == SignalFormat.Amplitude)
                        buffer <<= 1;
                    buffer_length = System.Math.Max(buffer_length, buffer);
                }
            }
            //set the board to fill all captures under the FIFO channel parameter
            Board.Channel = channel;
            //set the OutputWidth if evaluation board is evalb.
            if (Board.BoardType == ADCEvalBase.EvalBoardType.B)
                ((ADCEvalB)Board).OutputWidth = _parse_method == ParseMethods._18BitLSB ? ADCEvalB.FIFOOutputWidth._18Bit : ADCEvalB.FIFOOutputWidth._16Bit;
            else if (Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
            {
                // The registers from "auto_write" are written to the FPGA chip select before each
                // capture. The device chip select is then restored, so later SPI traffic reaches
                // the converter again.
                if (_auto_write.Count > 0)
                {
                    Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                    foreach (_Register register in _auto_write)
                        Board.Write(register.Address, register.Data);
                    Board.Select(GetChipSelect(Board.BoardType));
                }
            }
            //fillup the FIFO
            Fill(buffer_length);
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Caputre a source using the specified header and signal header list.
        /// </summary>
        /// <param name="source_header">Source Header.</param>
        /// <param name="signal_header_list">List of signal headers that the source should use.</param>
        /// <returns>List of captured signals.</returns>
        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            SourceID source_id = (SourceID)source_header.SourceID;
            // A dual capture reads A and B separately at half length each, then interleaves them.
            // A requested length of 16384 gives 8192 samples per channel and 16384 combined.
            if (source_id == SourceID.Dual)
            {
                // Each capture call sets Board.Channel itself, so the board is left on the channel
                // of the B capture afterwards.
                IList temp_1 = _Capture_A(source_header, signal_header_list);
                IList temp_2 = _Capture_B(source_header, signal_header_list);
                IList temp_3 = new ArrayList();

                for (int index = 0; index < signal_header_list.Count; index++)
                {
                    SignalHeader header = signal_header_list[index] as SignalHeader;
                    // Assumes the per-channel captures return the same number of signals as
                    // signal_header_list, in the same order.
                    Array data_1 = (temp_1[index] as DigitalData).Data;
                    Array data_2 = (temp_2[index] as DigitalData).Data;
                    // Interleaved_A_B puts the A sample first in each pair. Any other key here
                    // gets B first.
                    if (header.Key == (int)CaptureKey.Interleaved_A_B)
                        temp_3.Add(new DigitalData(header, (int[])ArrayMethods.Interleave(data_1, data_2), GetFormat(header), GetSampleFrequency(header)));
                    else
                        temp_3.Add(new DigitalData(header, (int[])ArrayMethods.Interleave(data_2, data_1), GetFormat(header), GetSampleFrequency(header)));
                }

                return temp_3;
            }
            else
            {
                // A single-channel capture re-selects the FIFO channel, because a previous dual or
                // other-channel capture may have changed it. The same board-dependent A/B swap
                // applies.
                if (Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
                    Board.Channel = source_id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A; 
                else
                    Board.Channel = source_id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B;

                return base.Capture(source_header, signal_header_list);
            }
        }

        /// <summary>
        /// Capture channel A data at half the length of each requested signal.
        /// </summary>
        /// <param name="source_header">Source Header.</param>
        /// <param name="signal_header_list">List of signal headers that the source should use.</param>
        /// <returns>List of captured signals.</returns>
        private IList _Capture_A(SourceHeader source_header, IList signal_header_list)
        {
            IList headers = new ArrayList();
            foreach (SignalHeader header in signal_header_list)
                headers.Add(new SignalHeader(header.Name, (int)CaptureKey.Ch_A_Data, header.Length / 2));

            if (Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
                Board.Channel = ADCEvalBase.FIFOChannel.B;
            else
                Board.Channel = ADCEvalBase.FIFOChannel.A;

            return base.Capture(new SourceHeader((int)SourceID.ChannelA), headers);
        }

        /// <summary>
        /// Capture channel B data at half the length of each requested signal.
        /// </summary>
        /// <param name="source_header">Source Header.</param>
        /// <param name="signal_header_list">List of signal headers that the source should use.</param>
        /// <returns>List of captured signals.</returns>
        private IList _Capture_B(SourceHeader source_header, IList signal_header_list)
        {
            IList headers = new ArrayList();
            foreach (SignalHeader header in signal_header_list)
                headers.Add(new SignalHeader(header.Name, (int)CaptureKey.Ch_B_Data, header.Length / 2));

            if (Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
                Board.Channel = ADCEvalBase.FIFOChannel.A;
            else
                Board.Channel = ADCEvalBase.FIFOChannel.B;

            return base.Capture(new SourceHeader((int)SourceID.ChannelB), headers);
        }

        /// <summary>
        /// Load this object from an XML node.
        /// </summary>
        /// <param name="doc">The XML document containing the node.</param>
        /// <param name="node">The node that contains the object's settings.</param>
        /// <returns>True if no errors with the node. False if otherwise.</returns>
        public override bool LoadININode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            if (base.LoadININode(doc, node))
            {
                // The "ow" attribute is compared without regard to case. "18" and "18LSB" select
                // the same method, and unrecognised values fall back to 16-bit words.
                if (node.HasAttribute("ow"))
                {
                    String OW_ATTRIB = node.GetAttribute("ow").ToUpper();
                    if (OW_ATTRIB.Equals("18") || OW_ATTRIB.Equals("18LSB"))
                        _parse_method = ParseMethods._18BitLSB;
                    else if (OW_ATTRIB.Equals("18MSB"))
                        _parse_method = ParseMethods._18BitMSB;
                    else if (OW_ATTRIB.Equals("32"))
                        _parse_method = ParseMethods._32BitWords;
                    else
                        _parse_method = ParseMethods._16BitWords;
                }
                else
                    _parse_method = ParseMethods._16BitWords;

                if (node.HasAttribute("ch_rev"))
                    _ch_rev = Convert.ToBoolean(node.GetAttribute("ch_rev"));
                else
                    _ch_rev = false;

                if (node.HasAttribute("auto_write"))
                {
                    // "auto_write" is a comma-separated list of hexadecimal "address:data" pairs,
                    // such as "1A:0F". Malformed or out-of-range entries are skipped without
                    // notice. Entries are appended and never cleared, so loading the node again
                    // adds duplicates.
                    string[] registers = node.GetAttribute("auto_write").Split(new char[] { ',' });
                    for (int i = 0; i < registers.Length; i++)
                    {
                        try
                        {
                            string[] register = registers[i].Split(new char[] { ':' });
                            _auto_write.Add(new _Register(Convert.ToInt16(register[0], 16), Convert.ToByte(register[1], 16)));
                        }
                        catch (Exception) { }
                    }
                }

                return true;
            }
            else
                return false;
        }
        #endregion

        #region Fields/Enums/Structs/etc             
        ParseMethods _parse_method;
        bool _ch_rev;

        // Adds the ability to write registers after a FPGA config                      
        struct _Register
        {
            public short Address;
            public byte Data;

            public _Register(short address, byte data)
            {
                Address = address;
                Data = data;
            }
        } List<_Register> _auto_write;

        enum SourceID
        {
            /// <summary>
            /// Channel A Source
            /// </summary>
            ChannelA = 1,
            /// <summary>
            /// Channel B Source
            /// </summary>
            ChannelB = 2,
            /// <summary>
            /// Dual Channel Source (interleaving A and B).
            /// </summary>
            Dual = 3
        };

        enum CaptureKey
        {
            /// <summary>
            /// A Channel Data.
            /// </summary>
            Ch_A_Data = 0,
            /// <summary>
            /// B Channel Data.
            /// </summary>
            Ch_B_Data = 1,
            /// <summary>
            /// Signal output interleaved A and B (in that order).
            /// </summary>
            Interleaved_A_B = 2,
            /// <summary>
            /// Signal output interleaved B and A (in that order).
            /// </summary>
            Interleaved_B_A = 3
        };

        enum ParseMethods
        {
            /// <summary>
            /// Parse as 16 bit word.
            /// </summary>
            _16BitWords,
            /// <summary>
            /// Parse as 32 bit word.
            /// </summary>
            _32BitWords,
            /// <summary>
            /// Parse as 18 bit word LSB
            /// </summary>
            _18BitLSB,
            /// <summary>
            /// Parse as 18 bit word MSB
            /// </summary>
            _18BitMSB
        };

        /// <summary>
        /// Turns a CaptureKey boxed as an int into the display name that GetHeader uses.
        /// </summary>
        class _KeyFormatProvider : System.ICustomFormatter, IFormatProvider
        {
            #region ICustomFormatter Members

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                    throw new ArgumentNullException("arg");

                try
                {
                    // Unboxing a boxed int to CaptureKey works. Other types raise
                    // InvalidCastException, which becomes an ArgumentException. Undefined int
                    // values get the B, A name.
                    switch ((CaptureKey)arg)
                    {
                        case CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case CaptureKey.Interleaved_A_B:
                            return "Interleaved (A, B)";
                        default:
                            return "Interleaved (B, A)";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a StandardADC.CaptureKey enumeration.", "arg");
                }
            }

            #endregion

            #region IFormatProvider Members

            public object GetFormat(Type formatType)
            {
                // Only ICustomFormatter is served. Any other request gets null, so String.Format
                // falls back to default formatting.
                if (formatType.Equals(typeof(System.ICustomFormatter)))
                    return this;
                return null;
            }

            #endregion
        }
        #endregion
    }
}
