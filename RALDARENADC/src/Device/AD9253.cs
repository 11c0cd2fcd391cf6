/*
 * Models a four-channel ADC on top of ADCBase. Sources A to D each map to one capture key and one
 * labelled signal header. The output mode decides how a capture runs. In Normal mode each source
 * is read on its own, after its FPGA channel is selected on board type C. In any other mode an
 * adjacent pair of channels (A/B or C/D) is captured and merged into 28-bit words. OnStartCapture
 * prepares every capture by choosing FIFO channel B, reading the sample format on board type C to
 * set the resolution, and filling to the longest requested signal; the output mode is exposed
 * through settings and XML only when the INI node enables debugging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Scripting;
using RALDAREN.ADC.Device.Settings;

namespace RALDAREN.ADC.Device
{
    public class AD9253 : ADCBase
    {
        /// <summary>
        /// Key values 0 to 3 are the only keys that CheckHeader, GetHeader and GetLengths accept;
        /// the formatter turns them into the "Ch. X Data" labels.
        /// </summary>
        private enum CaptureKey : int
        {
            Ch_A_Data = 0,
            Ch_B_Data = 1,
            Ch_C_Data = 2,
            Ch_D_Data = 3
        }

        /// <summary>
        /// The numeric value of the selected member is what GetParseMethod hands to the base
        /// parser; this class only ever assigns _16BitWords.
        /// </summary>
        private enum ParseMethods : int
        {
            _16BitWords = 0,
            _32BitWords = 1,
            _18BitLSB = 2
        }

        /// <summary>
        /// These values 0 to 3 are also the FPGA channel numbers that _SetupChannel writes, so A
        /// selects channel 0 and D selects channel 3.
        /// </summary>
        private enum SourceID : int
        {
            A = 0,
            B = 1,
            C = 2,
            D = 3
        }

        private ParseMethods _parse_method;
        /// <summary>
        /// Bit resolution reported outside raw mode. It starts at 16 and is refreshed from the chip
        /// on board type C at every capture start; other board types keep the last value.
        /// </summary>
        private ushort _resolution;

        //Debug members
        private bool _allow_debug;

        /// <summary>
        /// Chooses the capture path in Capture. RawData also switches GetResolution and
        /// GetAlignment to 28 bits.
        /// </summary>
        private Settings.AD9253Control.DataOutputMode _output_mode;

        #region Constructors
        public AD9253(string name, Int32 device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            this.Name = name;
            // The clock is 100 times the value the SI helper returns for the mega prefix.
            this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);
            this.SourceList.AddRange(new SourceHeader[]
				{
					new SourceHeader((int)SourceID.A),
					new SourceHeader((int)SourceID.B),
					new SourceHeader((int)SourceID.C),
					new SourceHeader((int)SourceID.D)
				});
            this.KeyFormatter = new _KeyFormatProvider();
            //Let's default the capture signals
            int[] keys = this.GetKeys();
            // Only channels A and B are selected by default; C and D stay available through
            // GetKeys and GetHeader.
            base.Headers.Add(GetHeader(keys[0]));
            base.Headers.Add(GetHeader(keys[1]));
            //setup default parse mode
            _parse_method = ParseMethods._16BitWords;
            _resolution = 16;
            this.OpModeID = OperationModeID.Normal;
            this._output_mode = Settings.AD9253Control.DataOutputMode.Normal;
            //setup debug usage
            _allow_debug = false;
        }

        public AD9253(string name, Int32 device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        { }

        public AD9253(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }
        #endregion
        
        /// <summary>
        /// Supplies the display names used as signal header labels when GetHeader calls
        /// string.Format with this provider and a key.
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
                    // string.Format passes the key as a boxed int, which unboxes directly into
                    // this int-based enum; an argument of any other type raises
                    // InvalidCastException, which is rethrown as ArgumentException.
                    AD9253.CaptureKey key = (AD9253.CaptureKey)arg;
                    switch (key)
                    {
                        case AD9253.CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case AD9253.CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case AD9253.CaptureKey.Ch_C_Data:
                            return "Ch. C Data";
                        // Any int outside 0 to 2 lands here, so an undefined value such as 9 would
                        // still read "Ch. D Data"; GetHeader filters undefined keys before
                        // formatting.
                        default:
                            return "Ch. D Data";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a AD9253.CaptureKey enumeration.", "arg");
                }
            }
            public object GetFormat(Type formatType)
            {
                // string.Format asks for an ICustomFormatter, gets this object back, and then
                // calls Format for each argument; any other requested type yields null.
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

        #region Public properties
        public int OutputMode
        {
            [Scriptable(Name = "GetOutputMode", Description = "Gets the output mode of the AD9253 data capture.")]
            get
            {
                return (int)this._output_mode;
            }
            [Scriptable(Name = "SetOutputMode", Description = "Sets the output mode of the AD9253 data capture.")]
            set
            {
                // The int is cast straight to the enum with no range check, so a script value with
                // no matching member is stored as is.
                this._output_mode = (AD9253Control.DataOutputMode)value;
            }
        }

        public override ISettingsControl SettingsControl
        {
            get
            {
                // With debugging disabled no settings control is offered, so callers see null and
                // the output mode cannot be edited through the settings UI.
                if (this._allow_debug)
                {
                    return new AD9253Control() { OutputMode = this._output_mode };
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        public override void ApplySettings(ISettingsControl settings_control)
        {
            AD9253Control control = settings_control as AD9253Control;
            // Only the output mode is copied from the control; the new mode takes effect on the
            // next Capture call.
            this._output_mode = control.OutputMode;
        }
 
        #region Private methods
        /// <summary>
        /// In raw mode the merged words hold 16 upper bits plus 12 lower bits, so 28 is reported
        /// regardless of _resolution.
        /// </summary>
        protected override UInt16 GetResolution(SignalHeader header)
        {
            //we need to check that the output mode is the raw data mode...
            if (this._output_mode == AD9253Control.DataOutputMode.RawData)
            {
                return 28;
            }
            return this._resolution;
        }

        protected override UInt16 GetAlignment(SignalHeader header)
        {
            // Alignment follows the same rule: 28 bits for merged raw words, otherwise 16-bit
            // words.
            if (this._output_mode == AD9253Control.DataOutputMode.RawData)
            {
                return 28;
            }
            return 16;
        }

        protected override uint GetParseMethod(SignalHeader header)
        {
            return (uint)_parse_method;
        }

		protected override bool CheckHeader(SignalHeader header)
		{
			// A header is accepted only when its key is one of the four CaptureKey values.
			return Enum.IsDefined(typeof(CaptureKey), header.Key);
		}

        protected override int[] GetKeys(SourceHeader source_header)
        {
            // Each source yields exactly one key; an unknown source ID falls through to the D key.
            switch ((SourceID)source_header.SourceID)
            {
                case SourceID.A:
                    return new int[] { (int)CaptureKey.Ch_A_Data };
                case SourceID.B:
                    return new int[] { (int)CaptureKey.Ch_B_Data };
                case SourceID.C:
                    return new int[] { (int)CaptureKey.Ch_C_Data };
                case SourceID.D:
                default:
                    return new int[] { (int)CaptureKey.Ch_D_Data };
            }
        }

		public override int[] GetKeys()
		{
			// Enum.GetValues returns the keys in ascending value order, so the constructor's
			// keys[0] and keys[1] are A and B.
			CaptureKey[] keys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
			int[] ikeys = new int[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				ikeys[i] = (int)keys[i];
			}
			return ikeys;
		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
                // Every header starts at 16384 samples, labelled through KeyFormatter; undefined
                // keys give null.
                return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 16384);
			}
			return null;
		}

        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // Every defined key offers the same length choices from GetLengthArray(9, 23);
                // undefined keys give null.
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            return null;
        }

        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // The FIFO channel is set to B before anything else, and every source is then read
            // through that FIFO.
            this.Board.Channel = ADCEvalBase.FIFOChannel.B;
            //initialize the resolution based on the output
            this._SetupResolution();
            //fix max length
            this.Fill(this._GetMaxLength(e));
            base.OnStartCapture(e);
        }
        #endregion

        private int _GetMaxLength(CaptureListEventArgs e)
        {
            // Scans every signal header of every requested source and returns 0 when there are
            // none.
            int max_length = 0;
            foreach (SourceHeader header in e.Headers)
            {
                foreach (SignalHeader sig_header in header.SignalHeaders)
                {
                    max_length = System.Math.Max(max_length, sig_header.Length);
                }
            }
            return max_length;
        }

        private void _SetupResolution()
        {
            // Only board type C reads the format from the chip; other boards keep the current
            // _resolution.
            if (this.Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                byte fmt;
                this.Board.Select(this.GetChipSelect(this.Board.BoardType));
                fmt = this.Board.Read(0x21);
                // The low two bits of register 0x21 pick the width: 0 gives 16, 1 gives 14, 2
                // gives 12 and 3 gives 10. For example, a read of 0x06 has low bits 2 and so gives
                // 12 bits.
                switch (fmt & 0x3)
                {
                    case 3:
                        this._resolution = 10;
                        break;
                    case 2:
                        this._resolution = 12;
                        break;
                    case 1:
                        this._resolution = 14;
                        break;
                    default:
                        this._resolution = 16;
                        break;
                }
                //now set the FPGA ...
                this.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                // The same format byte is mirrored into FPGA register 0x01, written twice in a
                // row.
                this.Board.Write(0x01, fmt);
                this.Board.Write(0x01, fmt);
                // Reselecting the ADC chip select leaves later register reads and writes aimed at
                // the converter, not the FPGA.
                this.Board.Select(this.GetChipSelect(this.Board.BoardType));
            }
        }

        private void _SetupChannel(int sourceID)
        {
            // Only board type C has the FPGA channel register; on other boards this method does
            // nothing.
            if (this.Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                byte channel = 0;
                switch ((SourceID)sourceID)
                {
                    case SourceID.A:
                        channel = 0;
                        break;
                    case SourceID.B:
                        channel = 1;
                        break;
                    case SourceID.C:
                        channel = 2;
                        break;
                    case SourceID.D:
                    default:
                        channel = 3;
                        break;
                }
                this.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                // The channel number goes into FPGA register 0x02, written twice, before the chip
                // select is handed back to the ADC.
                this.Board.Write(0x02, channel);
                this.Board.Write(0x02, channel);
                this.Board.Select(this.GetChipSelect(this.Board.BoardType));
            }
        }

        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            //This is the base capture which simply returns the expected captured result.
            if (this._output_mode == AD9253Control.DataOutputMode.Normal)
            {
                // Normal mode routes the requested source to the FPGA and lets the base class
                // capture it unchanged.
                this._SetupChannel(source_header.SourceID);
                return base.Capture(source_header, signal_header_list);
            }
            else
            {
                //we need to capture both the lower and the upper data buses.
                SourceHeader msb_header, lsb_header;
                DigitalData ldata;
                List<SignalHeader> lheaders = new List<SignalHeader>();
                List<SignalHeader> uheaders = new List<SignalHeader>();
                List<DigitalData> dataheaders = new List<DigitalData>();
                // Channels are paired: A and B form one raw word with B as the upper part, and C
                // and D form another with D as the upper part. Requesting either member of a pair
                // gives the same merged data.
                switch ((SourceID)source_header.SourceID)
                {
                    case SourceID.A:
                    case SourceID.B:
                        lsb_header = new SourceHeader((int)SourceID.A);
                        msb_header = new SourceHeader((int)SourceID.B);
                        //extract the appropriate headers...
                        uheaders.Add(this.GetHeader((int)CaptureKey.Ch_B_Data));
                        lheaders.Add(this.GetHeader((int)CaptureKey.Ch_A_Data));
                        break;
                    case SourceID.C:
                    case SourceID.D:
                        lsb_header = new SourceHeader((int)SourceID.C);
                        msb_header = new SourceHeader((int)SourceID.D);
                        //extract the appropriate headers...
                        uheaders.Add(this.GetHeader((int)CaptureKey.Ch_D_Data));
                        lheaders.Add(this.GetHeader((int)CaptureKey.Ch_C_Data));
                        break;
                    default:
                        // Reached only for a source ID outside 0 to 3; such a source is captured
                        // without any channel setup.
                        return base.Capture(source_header, signal_header_list);
                }
                //we need to switch the channel...
                this._SetupChannel(msb_header.SourceID);
                // The upper-half source is captured first into ldata, which feeds high below. Both
                // sub-captures use headers from GetHeader, so they request the same length.
                ldata = base.Capture(msb_header, uheaders)[0] as DigitalData;
                
                this._SetupChannel(lsb_header.SourceID);
                // The channel is switched to the lower-half source before its capture; udata feeds
                // low.
                DigitalData udata = base.Capture(lsb_header, lheaders)[0] as DigitalData;
                int[] high = (int[])ldata.Data;
                int[] low = (int[])udata.Data;
                // The merged array takes the length of the upper-half capture.
                int[] combined = new int[high.Length];
                
                for (int i = 0; i < combined.Length; i++)
                {
                    // The upper 16 bits move up by 12 and the lower word drops its 4 least
                    // significant bits. For example, high 0x0001 and low 0xABC0 give 0x1000 |
                    // 0x0ABC = 0x1ABC.
                    combined[i] = (high[i] << 12) | (low[i] >> 4);
                }
                //make headers for the requested list...
                foreach (SignalHeader header in signal_header_list)
                {
                    // Every requested header gets the same merged samples, truncated to its
                    // length; any extra positions stay zero.
                    int[] data = new int[header.Length];
                    Array.ConstrainedCopy(combined, 0, data, 0, System.Math.Min(combined.Length, data.Length));
                    // In raw mode, resolution and alignment resolve to 28 here; in any other
                    // non-Normal mode they come from _resolution and 16.
                    DigitalData digData = new DigitalData(header, data, SignalFormat.TwosComplement,
                        this.GetSampleFrequency(header), this.GetResolution(header), this.GetAlignment(header));
                    dataheaders.Add(digData);
                }
                return dataheaders;
            }
        }

        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            if (base.LoadININode(doc, node))
            {
                //we need to check for the debug attribute
                if (node.HasAttribute("allow_debug"))
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                    // FormatException for other text.
                    this._allow_debug = Convert.ToBoolean(node.GetAttribute("allow_debug"));
                }
                else
                {
                    this._allow_debug = false;
                }
                return true;
            }
            // When the base load fails, debugging is forced off as well.
            this._allow_debug = false;
            return false;
        }

        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                // output_mode is read only when debugging was enabled by LoadININode beforehand.
                // Enum.Parse takes a member name or number and throws on an unknown name.
                if (this._allow_debug && node.HasAttribute("output_mode"))
                {
                    this._output_mode = (AD9253Control.DataOutputMode)Enum.Parse(typeof(AD9253Control.DataOutputMode),
                        node.GetAttribute("output_mode"));
                }
                return true;
            }
            return false;
        }

        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                if (this._allow_debug)
                {
                    // The mode is written by name, which Enum.Parse in FromXmlNode reads back.
                    node.SetAttribute("output_mode", this._output_mode.ToString());
                }
                return true;
            }
            return false;
        }
    }
}
