/*
 * Describes a video and serial-port capture device with two sources. Source 1 exposes keys 0 to 2
 * and source 2 exposes keys 3 to 6, and the CaptureKey enum defines both key sets and their
 * display names. For a capture, Capture asks the base class for one raw block sized for every
 * requested channel. It then slices each channel out of that block by de-interleaving. OnCapturing
 * fills the board FIFO before the base capture flow runs.
 */
namespace RALDAREN.ADC.Device
{
    using RALDAREN.Signal.Capture;
    using DortaTor.Common;
    using System;
    using System.Collections;

    public class ADV7602 : ADCBase
    {
        public ADV7602(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            this.Name = name;
            // 100 scaled by the mega prefix, so the clock is 100 MHz.
            this.ClockFrequency = 100.0 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);
            // Source 1 carries video (Red, Green, Blue) and source 2 the serial port words.
            this.SourceList.AddRange(new RALDAREN.Signal.SourceHeader[] { new RALDAREN.Signal.SourceHeader(1), new RALDAREN.Signal.SourceHeader(2) });
            this.KeyFormatter = new _KeyFormatProvider();
            // GetKeys lists keys in enum order, so keys[0] is Red, and only that header is added
            // at construction.
            int[] keys = this.GetKeys();
            this.Headers.Add(this.GetHeader(keys[0]));
        }
        public ADV7602(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI) { }
        public ADV7602(string name)
            : this(name, -1, DeviceProgramMethod.None) { }

        protected override uint GetParseMethod(RALDAREN.Signal.SignalHeader header)
        {
            // Every header gets 0, the value of ParseMethods._16BitWords, whatever its key.
            return 0;
        }
        protected override bool CheckHeader(RALDAREN.Signal.SignalHeader header)
        {
            // Only keys 0 through 6 pass.
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }
        protected override int[] GetKeys(RALDAREN.Signal.SourceHeader source_header)
        {
            SourceID id = (SourceID)source_header.SourceID;
            // Any source ID other than Video, including undefined ones, gets the serial port keys.
            if (id == SourceID.Video)
            {
                return new int[] { 0, 1, 2 };
            }
            return new int[] { 3, 4, 5, 6 };
        }
        public override int[] GetKeys()
        {
            // The result follows the enum's declaration order, giving 0 to 6.
            CaptureKey[] values = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
            int[] outputs = new int[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                outputs[i] = (int)values[i];
            }
            return outputs;
        }
        public override RALDAREN.Signal.SignalHeader GetHeader(int key)
        {
            if (!Enum.IsDefined(typeof(CaptureKey), key))
            {
                // An undefined key returns null rather than throwing, so callers must check.
                return null;
            }
            // Each header defaults to 0x4000 samples, named through _KeyFormatProvider.
            return new RALDAREN.Signal.SignalHeader(string.Format(this.KeyFormatter, "{0}", new object[] { key }), key, 0x4000);
        }
        public override int[] GetLengths(int key)
        {
            if (!Enum.IsDefined(typeof(CaptureKey), key))
            {
                return null;
            }
            // Every defined key shares the same length list.
            return RALDAREN.Signal.Capture.DataCaptureBase.GetLengthArray(9, 0x17);
        }
        protected override void OnCapturing(CaptureEventArgs e)
        {
            // Channel B is selected before Fill, and both run before the base handler.
            this.Board.Channel = ADCEvalBase.FIFOChannel.B;
            this.Fill();
            base.OnCapturing(e);
        }
        protected override IList Capture(RALDAREN.Signal.SourceHeader source_header, IList signal_header_list)
        {
            // Video keeps 3 channels of 4-word runs from key 0; the serial port keeps 4 one-word
            // channels from key 3.
            int length;
            int interleave;
            int pos;
            // Any source ID other than 1 takes the serial port layout.
            if (source_header.SourceID == 1)
            {
                length = 4;
                interleave = 3;
                pos = 0;
            }
            else
            {
                length = 1;
                interleave = 4;
                pos = 3;
            }
            int block_size = interleave * length;
            IList data_sets = new ArrayList();

            if (signal_header_list.Count > 0)
            {
                IList temp_headers = new ArrayList();
                // This combined header starts at length 0 and grows to the largest need. Example:
                // Red at 1000 and Blue at 2000 give 6000.
                RALDAREN.Signal.SignalHeader header = new RALDAREN.Signal.SignalHeader("", 0, 0);
                foreach (RALDAREN.Signal.SignalHeader sh in signal_header_list)
                {
                    // A single raw capture is sized for the longest requested channel times the
                    // interleave factor.
                    header.Length = System.Math.Max(header.Length, sh.Length * interleave);
                }
                temp_headers.Add(header);
                // The base capture sees only the combined header, not the caller's list.
                IList source_data_sets = base.Capture(source_header, temp_headers);
                // Channels are extracted only when the base capture yields exactly one data set;
                // otherwise an empty list is returned.
                if (source_data_sets.Count == 1)
                {
                    int[] source_data = (int[])((RALDAREN.Signal.DigitalData)source_data_sets[0]).Data;
                    foreach (RALDAREN.Signal.SignalHeader sh in signal_header_list)
                    {
                        // Example: Green (key 1) in video starts at word (1 - 0) * 4 = 4 of each
                        // 12-word block.
                        int offset = (sh.Key - pos) * length;
                        int[] channel_data = new int[sh.Length];
                        // Example: SPORT_47_32 (key 5) gets offset (5 - 3) * 1 = 2 within each
                        // 4-word block, taking runs of 1 word.
                        RALDAREN.Signal.Analysis.adianalysis.DeInterleave(ref channel_data[0], sh.Length, ref source_data[0], header.Length, offset, block_size, length);
                        data_sets.Add(this.CreateData(sh, channel_data, this.GetFormat(sh), this.GetSampleFrequency(sh), this.GetResolution(sh), this.GetAlignment(sh)));
                    }
                }
            }
            return data_sets;
        }
        private enum CaptureKey
        {
            /// <summary>
            /// The declaration order fixes each key's integer value, and Capture subtracts pos from
            /// it to find the word offset.
            /// </summary>
            Red,
            Green,
            Blue,
            SPORT_15_0,
            SPORT_31_16,
            SPORT_47_32,
            SPORT_63_48
        }
        private enum ParseMethods
        {
            _16BitWords,
            _32BitWords
        }
        private enum SourceID
        {
            /// <summary>
            /// These match the SourceHeader IDs added in the constructor.
            /// </summary>
            Video = 1,
            SPORT = 2
        }


        private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // A null argument throws before any cast is tried.
                if (arg == null)
                {
                    throw new ArgumentNullException("arg");
                }
                try
                {
                    // A boxed int unboxes to CaptureKey because int is its underlying type, so
                    // GetHeader's integer keys format here. Other boxed types throw
                    // InvalidCastException, which is rethrown below as ArgumentException.
                    switch ((CaptureKey)arg)
                    {
                        case CaptureKey.Red:
                            return "Red Data";

                        case CaptureKey.Green:
                            return "Green Data";

                        case CaptureKey.Blue:
                            return "Blue Data";

                        case CaptureKey.SPORT_15_0:
                            return "SPORT[15:0] Data";

                        case CaptureKey.SPORT_31_16:
                            return "SPORT[31:16] Data";

                        case CaptureKey.SPORT_47_32:
                            return "SPORT[47:32] Data";
                    }
                    // Any value not matched above, including undefined integers, formats as the
                    // last serial port word.
                    return "SPORT[63:48] Data";
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a ADV7602.CaptureKey enumeration.", "arg");
                }
            }
            public object GetFormat(Type formatType)
            {
                // Returning itself only for ICustomFormatter makes string.Format send each
                // argument to Format above. Any other requested type gets null.
                if (formatType.Equals(typeof(ICustomFormatter))) return this;
                return null;
            }
        }
    }
}
