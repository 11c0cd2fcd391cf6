using System;
using System.Collections;
using System.Collections.Generic;
using DortaTor.Common;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Signal.Analysis;
using RALDAREN.Forms;
using RALDAREN.Scripting;
using RALDAREN.Math;
using RALDAREN.ADC.Device.Settings;

namespace RALDAREN.ADC.Device
{
    /// <summary> Defines an overrange ADC (i.e. LTC2387-18) </summary>
    public class OverrangeADC : ADCBase
    {
        #region Source/Capture Enums
        /// <summary>
        /// Source IDs start at 1; the two values are cast to int for the SourceHeader entries added
        /// in the constructor.
        /// </summary>
        private enum SourceID : int
        {
            /// <summary> Source ID for channel A.</summary>
            ChannelA = 1,
            /// <summary> Source ID for channel B.</summary>
            ChannelB = 2
        }

        /// <summary>
        /// Values run 0 to 3 in declaration order, and GetKeys() returns them in that order, so
        /// keys[0] is always Ch_A_Data.
        /// </summary>
        private enum CaptureKey : int
        {
            /// <summary> Capture key/channel A data.</summary>
            Ch_A_Data,
            /// <summary> Capture key/channel B data.</summary>
            Ch_B_Data,
            /// <summary> Capture key/channel A overrange.</summary>
            Ch_A_Overrange,
            /// <summary> Capture key/channel B overrange.</summary>
            Ch_B_Overrange
        }

        /// <summary>
        /// Only one parse method exists, so GetParseMethod returns it for every header.
        /// </summary>
        private enum ParseMethods : int
        {
            _16BitWords = 0
        }

        /// <summary>
        /// Maps CaptureKey values to display names used as signal header names.
        /// </summary>
        private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            #region IFormatProvider Members
            /// <summary>
            /// Any value other than the first three keys falls to the default branch, so an
            /// undefined integer that casts without error is labelled as channel B overrange.
            /// </summary>
            public string Format(string format, Object arg, IFormatProvider formatProvider) 
            {
                // Boxed ints that are not CaptureKey fail the unboxing cast and are rethrown as
                // ArgumentException.
                if (arg == null) {
                    throw new ArgumentNullException("arg");
                }
                try
                {
                    OverrangeADC.CaptureKey key = (OverrangeADC.CaptureKey)arg;
                    switch (key)
                    {
                        case OverrangeADC.CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case OverrangeADC.CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case OverrangeADC.CaptureKey.Ch_A_Overrange:
                            return "Ch. A Overrange";
                        default:
                            return "Ch. B Overrange";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a OverrangeADC.CaptureKey enumeration.", "arg");
                }
            }

            /// <summary>
            /// Returns itself only for ICustomFormatter, so string.Format uses Format above and
            /// ignores this provider for anything else.
            /// </summary>
            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                    return this;
                else
                    return null;
            }
            #endregion
        }
        #endregion
        #region Fields
        /// <summary>
        /// Set per capture in OnStartCapture and read in Capture; it stays false unless the board
        /// is type C and an overrange key was requested.
        /// </summary>
        private bool _parse_overrange = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes new instance of OverrangeADC class.
        /// </summary>
        /// <param name="name">Name of device.</param>
        /// <param name="device_id">Device Id.</param>
        public OverrangeADC(string name, int device_id, DeviceProgramMethod program_method)
            : base((int)device_id, ParserDeviceID.Default, program_method)
		{
            Name = name;
            // 100 MHz, from the mega prefix times 100.0.
            ClockFrequency = Math.SI.GetPrefixValue(Math.SI.Prefixes.M_mega) * 100.0;

            this.SourceList.AddRange(new SourceHeader[] {
				new SourceHeader((int)SourceID.ChannelA),
				new SourceHeader((int)SourceID.ChannelB)
			});

            // Change from default key formatter to a custom key formatter.
            this.KeyFormatter = new _KeyFormatProvider();

            // keys[0] is Ch_A_Data, so a new device starts with one channel A data header.
            int[] keys = this.GetKeys();
            Headers.Add(GetHeader(keys[0]));
            _parse_overrange = false;
		}

		/// <summary>
		/// Initializes new instance of OverrangeADC class.
		/// </summary>
		/// <param name="name">Name of device.</param>
		/// <param name="device_id">Device ID.</param>
		public OverrangeADC(string name, int device_id)
            : this(name, (int)device_id, DeviceProgramMethod.SPI)
		{}

		/// <summary>
		/// Initializes new instance of OverrangeADC class with invalid board id o indicate no control.
		/// </summary>
		/// <param name="name">Name of device.</param>
		public OverrangeADC(string name) : this(name, -1, DeviceProgramMethod.None)
		{ }
		#endregion

		#region Methods
		/// <summary>
        /// Get the parse method by source ID.
        /// </summary>
        /// <param name="header">Original signal header.</param>
        /// <returns>The parse method.</returns>
        protected override uint GetParseMethod(SignalHeader header)
        {
            return (uint)ParseMethods._16BitWords;
        }
        /// <summary>
        /// Get the data resolution.
        /// </summary>
        /// <param name="header">CaptureKey signal header.</param>
        /// <returns>The data resolution.</returns>
        protected override ushort GetResolution(SignalHeader header)
        {
            // Overrange signals are one-bit flags, so resolution and alignment are 1 instead of
            // the base values.
            CaptureKey key = (CaptureKey)header.Key;
            if ((key == OverrangeADC.CaptureKey.Ch_A_Overrange) || (key == OverrangeADC.CaptureKey.Ch_B_Overrange))            
                return 1;            
            return base.GetResolution(header);
        }

        /// <summary>
        /// Get the data alignment.
        /// </summary>
        /// <param name="header">CaptureKey signal header.</param>
        /// <returns>The data alignment.</returns>
        protected override ushort GetAlignment(SignalHeader header)
        {
            CaptureKey key = (CaptureKey)header.Key;
            if ((key == OverrangeADC.CaptureKey.Ch_A_Overrange) || (key == OverrangeADC.CaptureKey.Ch_B_Overrange))            
                return 1;            
            return base.GetAlignment(header);
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Gets a value indicationg whether the signal header contains a valid capture key.
        /// </summary>
        /// <param name="header">Signal header to check.</param>
        /// <returns>True if valid, false otherwise.</returns>
        protected override bool CheckHeader(SignalHeader header)
        {
            // Rejects any key outside 0 to 3.
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }
        /// <summary>
        /// Gets the valid capture keys by source. 
        /// </summary>
        /// <param name="source_header">Source header that contains the source ID.</param>
        /// <returns>Array of valid capture keys.</returns>
        protected override int[] GetKeys(SourceHeader source_header)
        {
            // Any source ID other than ChannelA is treated as channel B.
            SourceID id = (SourceID)source_header.SourceID;
            if (id == SourceID.ChannelA)
                return new int[] { (int)CaptureKey.Ch_A_Data, (int)CaptureKey.Ch_A_Overrange };
            return new int[] { (int)CaptureKey.Ch_B_Data, (int)CaptureKey.Ch_B_Overrange };
        }
        /// <summary>
        /// Gets an array of all possible keys.
        /// </summary>
        /// <returns>Array of capture keys.</returns>
        public override int[] GetKeys()
        {
            // use reflection to pull the capture keys from the CaptureKey enumeration.
            CaptureKey[] ckeys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
            int[] keys = new int[ckeys.Length];
            for (int i = 0; i < ckeys.Length; i++)
                keys[i] = (int)ckeys[i];
            return keys;
        }
        /// <summary>
        /// Gets a header with the specified capture key.
        /// </summary>
        /// <param name="key">Enumeration to retrieve.</param>
        /// <returns>Signal header with valid capture key.</returns>
        public override SignalHeader GetHeader(int key)
        {
            // Every defined key gets a default length of 0x4000 samples; undefined keys give null.
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return new SignalHeader(
                    string.Format(KeyFormatter, "{0}", key),
                    key, 0x4000);
            return null;
        }
        /// <summary>
        /// Gets a capture length from valid key.
        /// </summary>
        /// <param name="key">Capture key.</param>
        /// <returns>Array of capture lengths.</returns>
        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // The same length array is offered for every defined key.
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            return null;
        }
        /// <summary>
        /// Perform any IFilled actions before capture.
        /// </summary>
        /// <param name="e">Capture list event arguments.</param>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            ADCEvalBase.FIFOChannel channel = ADCEvalBase.FIFOChannel.None;
            _parse_overrange = false;

            // On board type C the FIFO channels are swapped: source A reads FIFO B and source B
            // reads FIFO A. Capture applies the same mapping, so both must change together.
            if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                foreach (SourceHeader sh in e.Headers)
                {
                    // Once one overrange key is found, later sources skip the scan but still add
                    // their FIFO channel.
                    if (!_parse_overrange)
                    {
                        foreach (SignalHeader sig_header in sh.SignalHeaders)
                        {
                            if ((sig_header.Key == (int)CaptureKey.Ch_A_Overrange) || (sig_header.Key == (int)CaptureKey.Ch_B_Overrange))
                            {
                                _parse_overrange = true;
                                break;
                            }
                        }
                    }

                    if (sh.SourceID == (int)SourceID.ChannelA)
                        channel |= ADCEvalBase.FIFOChannel.B;
                    else
                        channel |= ADCEvalBase.FIFOChannel.A;
                }

                Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                // FPGA register 0x00 gets 1 when overrange parsing is on, otherwise 0. The chip
                // select is restored to the device afterwards so later SPI writes reach the ADC.
                Board.Write((short)0x00, (byte)(_parse_overrange ? 0x01 : 0x00)); // setup FIFO channel parsing
                Board.Select(GetChipSelect(Board.BoardType));
            }
            else
            {
                foreach (SourceHeader sh in e.Headers)
                {
                    if (sh.SourceID == (int)SourceID.ChannelA)
                        channel |= ADCEvalBase.FIFOChannel.A;
                    else
                        channel |= ADCEvalBase.FIFOChannel.B;
                }
            }
            // Board.Channel holds every FIFO in use; Capture then narrows it to one FIFO per
            // source.
            Board.Channel = channel;
            // Fill must run before base.OnStartCapture so the FPGA can be reset before devices are
            // configured and captures start.
            Fill(); /// call this here (before Capture) so FPGA can be reset (if necessary) before any devices are configured and captures are done.
            base.OnStartCapture(e);
        }
        /// <summary>
        /// Captures a signal by source. Called by EvaluationHarness.
        /// </summary>
        /// <param name="source_header">Source header to capture</param>
        /// <param name="signal_header_list">List of signals to caputre.</param>
        /// <returns>List of signal headers</returns>
        protected override System.Collections.IList Capture(SourceHeader source_header, System.Collections.IList signal_header_list)
        {
            SourceID source = (SourceID)source_header.SourceID;

            if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                if (source == SourceID.ChannelA) // select which FIFO to read.
                    Board.Channel = ADCEvalBase.FIFOChannel.B;
                else
                    Board.Channel = ADCEvalBase.FIFOChannel.A;
            }
            else
            {
                if (source == SourceID.ChannelA) // select which FIFO to read.
                    Board.Channel = ADCEvalBase.FIFOChannel.A;
                else
                    Board.Channel = ADCEvalBase.FIFOChannel.B;
            }            

            // With overrange parsing on, the FIFO holds data and overrange words interleaved, so
            // one combined read is made and then split.
            if (_parse_overrange)
            {
                IList dataList = new ArrayList();
                if (signal_header_list.Count > 0)
                {           
                    // replace signal header list with proper list to capture data from FIFO
                    IList signal_headers = new ArrayList();
                    // The combined read is twice the longest requested signal, since data and flag
                    // words alternate. Example: 4096 data plus 4096 flags needs 8192 words.
                    SignalHeader sh = new SignalHeader("", 0, 0);
                    foreach (SignalHeader new_sh in signal_header_list)
                    {
						// bug 2659, for this to work, SampleCount is assumed to be 1. 
                        sh.Length = System.Math.Max(sh.Length, new_sh.Length * 2);
                    }
                    signal_headers.Add(sh);
                    IList read_list = base.Capture(source_header, signal_headers);
                    // If the read does not return exactly one block, an empty list is returned.
                    if (read_list.Count == 1)
                    {
                        int[] read_data = (int[])(read_list[0] as DigitalData).Data;
                        foreach (SignalHeader new_sh in signal_header_list)
                        {   // split data inot two blocks
                            int[] data;
                            int deinter_offset;                            
                            // Data keys take the even words (offset 0) and overrange keys take the
                            // odd words (offset 1), with stride 2.
                            if ((new_sh.Key == (int)CaptureKey.Ch_A_Data) || (new_sh.Key == (int)CaptureKey.Ch_B_Data))
                                deinter_offset = 0;
                            else
                                deinter_offset = 1;
                            data = new int[new_sh.Length];
                            adianalysis.DeInterleave(ref data[0], new_sh.Length, ref read_data[0], sh.Length, deinter_offset, 2, 1);
                            dataList.Add(base.CreateData(new_sh, data, GetFormat(new_sh), GetSampleFrequency(new_sh), GetResolution(new_sh), GetAlignment(new_sh)));
                        }
                    }
                }
                // Empty when no signals were requested.
                return dataList;
            }
            else
                return base.Capture(source_header, signal_header_list);
        }
        #endregion
    }
}
