using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using HadBoardApi;
using RALDAREN;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Math;
using RALDAREN.Scripting;
using RALDAREN.Forms;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Specifies a encapsulation of the AD9644 analog to digital converter.
    /// </summary>
    public class AD9644 : ADCBase
    {
        #region Enumerations

        #region CaptureKeys

        /// <summary>
        /// Specifies the capture keys of the AD9644 analog to digital converter.
        /// </summary>
        enum CaptureKey : int
        {
            /// <summary>
            /// Specifies the ADC channel A data.
            /// </summary>
            Ch_A_Data = 0,
            /// <summary>
            /// Specifies the ADC channel B data.
            /// </summary>
            Ch_B_Data = 1
        }

        #endregion

        #region ParseMethods

        /// <summary>
        /// Specifies the parse methods of the AD9644 analog to digital converter.
        /// </summary>
        enum ParseMethods : int
        {
            Data = 0
        }

        #endregion

        #region SourceID

        /// <summary>
        /// Specifies the ADC source identifiers of the AD9644 analog to digital converter.
        /// </summary>
        enum SourceID : int
        {
            /// <summary>
            /// Specifies the ADC channel A.
            /// </summary>
            A = 0,
            /// <summary>
            /// Specifies the ADC channel B.
            /// </summary>
            B = 1
        }

        #endregion

        #endregion

        #region Instance Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AD9644"/> class with the specified name, device ID and
        /// device programming method.
        /// </summary>
        /// <param name="name">Specifies the name of the analog to digital converter. This value
        /// is required by <see cref="Scanner"/> and <see cref="ScanParseBase"/> to differentiate
        /// <see cref="Util.ISignalHeader"/> instances.</param>
        /// <param name="device_id">Specifies the device ID of the data converter.</param>
        /// <param name="program_method">Specifies the method of programming the data converter.</param>
        public AD9644(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.AD9644, program_method)
        {
            this.Name = name;
            this.ClockFrequency = 100 * SI.GetPrefixValue(SI.Prefixes.M_mega);

            base.SourceList.AddRange(new SourceHeader[]
            {
                new SourceHeader((int)SourceID.A),
                new SourceHeader((int)SourceID.B)
            });

            base.KeyFormatter = new _KeyFormatProvider();

            int[] captureKeys = this.GetKeys();
            base.Headers.Add(this.GetHeader(captureKeys[0]));

            this._allow_settings = false;
            this._output_mode = AD9644Control.DataOutputMode.Normal;
            this._enable_debug = false;
            this._do_ch_sel = true;
            this._use_rand_num = false;
            this._rand_scalar = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AD9644"/> class with the specified parameters.
        /// </summary>
        /// <param name="name">Specifies the name of the data converter.</param>
        /// <param name="device_id">Specifies the device ID of the data converter.</param>
        public AD9644(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AD9644"/> class with the specified name.
        /// </summary>
        /// <param name="name">Specifies the name of the data converter.</param>
        public AD9644(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        #endregion

        /// <summary>
        /// Gets whether the <see cref="AD9644"/> instance is configurable.
        /// </summary>
        public override bool Configurable
        {
            get
            {
                return (this.Board != null && this.Board.BoardType == ADCEvalBase.EvalBoardType.C_GX && File.Exists(this.FPGAFile));
            }
        }

        /// <summary>
        /// Gets or sets the output mode of the <see cref="AD9644"/> instance.
        /// </summary>
        public int OutputMode
        {
            [Scriptable(Name = "GetOutputMode", Description = "Gets the output mode of the AD9644 data capture.")]
            get
            {
                return (int)this._output_mode;
            }

            [Scriptable(Name = "SetOutputMode", Description = "Sets the output mode of the AD9644 data capture.")]
            set
            {
                this._output_mode = (AD9644Control.DataOutputMode)value;
            }
        }

        /// <summary>
        /// Gets or sets whether all bits are enabled for debug in the test modes.
        /// </summary>
        public bool DebugEnabled
        {
            [Scriptable(Name = "GetDebugEnabled", Description = "Gets whether all bits are enabled for debug in the test modes.")]
            get
            {
                return this._enable_debug;
            }

            [Scriptable(Name = "SetDebugEnabled", Description = "Sets whether all bits are enabled for debug in the test modes.")]
            set
            {
                this._enable_debug = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the AD9644 capture routine selects the channel in normal output mode.
        /// </summary>
        public bool DoChannelSelect
        {
            [Scriptable(Name = "GetDoChannelSelect", Description = "Gets whether the AD9644 capture routine selects the channel in normal output mode.")]
            get
            {
                return this._do_ch_sel;
            }

            [Scriptable(Name = "SetDoChannelSelect", Description = "Sets whether the AD9644 capture routine selects the channel in normal output mode.")]
            set
            {
                this._do_ch_sel = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the AD9644 capture routine adds a random number in test mode 2.
        /// </summary>
        public bool UseRandomNumber
        {
            [Scriptable(Name = "GetUseRandomNumber", Description = "Gets whether the AD9644 capture routine adds a random number in test mode 2.")]
            get
            {
                return this._use_rand_num;
            }

            [Scriptable(Name = "SetUseRandomNumber", Description = "Sets whether the AD9644 capture routine adds a random number in test mode 2.")]
            set
            {
                this._use_rand_num = value;
            }
        }

        /// <summary>
        /// Gets or sets the random number scalar used in test mode 2.
        /// </summary>
        public double RandomScalar
        {
            [Scriptable(Name = "GetRandomScalar", Description = "Gets the random number scalar used in test mode 2.")]
            get
            {
                return this._rand_scalar;
            }

            [Scriptable(Name = "SetRandomScalar", Description = "Sets the random number scalar used in test mode 2.")]
            set
            {
                this._rand_scalar = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="ISettingsControl"/> of the <see cref="AD9644"/> instance.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (this._allow_settings)
                {
                    return new AD9644Control()
                    {
                        OutputMode = this._output_mode,
                        EnableDebug = this._enable_debug,
                        DoChannelSelect = this._do_ch_sel,
                        UseRandomNumber = this._use_rand_num,
                        RandomScalar = this._rand_scalar
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the parse method of the specified <see cref="SignalHeader"/>.
        /// </summary>
        /// <param name="header">The <see cref="SignalHeader"/> to search for its parse method.</param>
        protected override uint GetParseMethod(SignalHeader header)
        {
            return 0;
        }

        /// <summary>
        /// Gets the format mode of the specified <see cref="SignalHeader"/>.
        /// </summary>
        /// <param name="header">The <see cref="SignalHeader"/> to search for its format mode.</param>
        protected override uint GetFormatMode(SignalHeader header)
        {
            // The low bits carry the output mode and bit 3 is set only when debug is enabled in a
            // test mode, so Normal never gets the debug flag; for example TestMode2 with debug
            // gives (uint)TestMode2 | 8.
            return (uint)this._output_mode | (this._enable_debug && (this._output_mode != AD9644Control.DataOutputMode.Normal) ? (uint)8 : (uint)0);
        }

        /// <summary>
        /// Gets the bit resolution of the specified <see cref="SignalHeader"/>.
        /// </summary>
        /// <param name="header">The <see cref="SignalHeader"/> to search for its bit resolution.</param>
        protected override ushort GetResolution(SignalHeader header)
        {
            // In the test modes the resolution depends on the debug flag (26 bits with debug,
            // otherwise 15 or 17), while Normal output falls back to the base resolution.
            switch (this._output_mode)
            {
                case AD9644Control.DataOutputMode.TestMode1:
                    return (ushort)((!this._enable_debug) ? 15 : 26);
                case AD9644Control.DataOutputMode.TestMode2:
                    return (ushort)((!this._enable_debug) ? 17 : 26);
                case AD9644Control.DataOutputMode.TestMode3:
                    return (ushort)((!this._enable_debug) ? 15 : 26);
                case AD9644Control.DataOutputMode.TestMode4:
                    return (ushort)((!this._enable_debug) ? 15 : 26);
                default:
                    return base.GetResolution(header);
            }
        }

        /// <summary>
        /// Gets the alignment of the specified <see cref="SignalHeader"/>.
        /// </summary>
        /// <param name="header">The <see cref="SignalHeader"/> to search for its alignment.</param>
        protected override ushort GetAlignment(SignalHeader header)
        {
            // Every test mode uses an alignment of 17 without debug and 26 with it, so the
            // alignment can differ from the resolution returned for the same mode.
            switch (this._output_mode)
            {
                case AD9644Control.DataOutputMode.TestMode1:
                    return (ushort)((!this._enable_debug) ? 17 : 26);
                case AD9644Control.DataOutputMode.TestMode2:
                    return (ushort)((!this._enable_debug) ? 17 : 26);
                case AD9644Control.DataOutputMode.TestMode3:
                    return (ushort)((!this._enable_debug) ? 17 : 26);
                case AD9644Control.DataOutputMode.TestMode4:
                    return (ushort)((!this._enable_debug) ? 17 : 26);
                default:
                    return base.GetAlignment(header);
            }
        }

        /// <summary>
        /// Applies the specified settings to the current instance.
        /// </summary>
        /// <param name="settings_control">The settings control to apply to the current instance.</param>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            // The cast uses "as", so a control of another type gives null here and the next line
            // throws NullReferenceException.
            AD9644Control reg_control = settings_control as AD9644Control;
            this._output_mode = reg_control.OutputMode;
            this._enable_debug = reg_control.EnableDebug;
            this._do_ch_sel = reg_control.DoChannelSelect;
            this._use_rand_num = reg_control.UseRandomNumber;
            this._rand_scalar = reg_control.RandomScalar;
        }

        /// <summary>
        /// Checks if the specified <see cref="SignalHeader"/> is valid for this instance.
        /// </summary>
        /// <param name="header">The <see cref="SignalHeader"/> to search for validity.</param>
        protected override bool CheckHeader(SignalHeader header)
        {
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }

        /// <summary>
        /// Gets an array of capture keys that apply to the specified <see cref="SourceHeader"/>.
        /// </summary>
        /// <param name="source_header">The specified <see cref="SourceHeader"/>.</param>
        protected override int[] GetKeys(SourceHeader source_header)
        {
            return ((SourceID)source_header.SourceID == SourceID.A) ? new int[1] { (int)CaptureKey.Ch_A_Data } : new int[1] { (int)CaptureKey.Ch_B_Data };
        }

        /// <summary>
        /// Gets an array of capture keys.
        /// </summary>
        public override int[] GetKeys()
        {
            CaptureKey[] keys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));

            int[] capture_keys = new int[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                capture_keys[i] = (int)keys[i];
            }

            return capture_keys;
        }

        /// <summary>
        /// Returns a <see cref="SignalHeader"/> that corresponds to the specified key.
        /// </summary>
        /// <param name="key">The specified key.</param>
        public override SignalHeader GetHeader(int key)
        {
            // Every header gets a default length of 0x4000 (16384) samples, and an undefined key
            // gives null instead of throwing.
            return (Enum.IsDefined(typeof(CaptureKey), key)) ? new SignalHeader(string.Format(base.KeyFormatter, "{0}", key), key, 0x4000) : null;
        }

        /// <summary>
        /// Returns a list of valid lengths for the specified key.
        /// </summary>
        /// <param name="key">The specified key.</param>
        public override int[] GetLengths(int key)
        {
            // The length array is built from the arguments 9 and 23 (0x17), and an undefined key
            // gives null.
            return (Enum.IsDefined(typeof(CaptureKey), key)) ? DataCaptureBase.GetLengthArray(0x00000009, 0x00000017) : null;
        }

        /// <summary>
        /// Occurs at the very start of capture initialization.
        /// </summary>
        /// <param name="e">A <see cref="CaptureListEventArgs"/> that contains event data.</param>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // The source bytes are recorded in header order, and OnCapturing reads them back one
            // capture at a time through _source_index, so that order has to match the capture
            // order.
            this._sources = new byte[e.Headers.Count];
            this._source_index = 0;
            for (int i = 0; i < e.Headers.Count; i++)
            {
                // Each header in the list is expected to be a SourceHeader; any other type makes
                // this line throw NullReferenceException.
                this._sources[i] = (byte)(e.Headers[i] as SourceHeader).SourceID;
            }

            base.OnStartCapture(e);
        }

        /// <summary>
        /// Occurs when capture samples are about to be taken.
        /// </summary>
        /// <param name="e">A <see cref="CaptureEventArgs"/> that contains event data.</param>
        protected override void OnCapturing(CaptureEventArgs e)
        {
            switch (this.Board.BoardType)
            {
                case ADCEvalBase.EvalBoardType.C:
                case ADCEvalBase.EvalBoardType.C_GX:
                    {
                        ADCEvalC board = (ADCEvalC)this.Board;
                        // The C and C_GX boards always read FIFO channel B, and the source is
                        // selected through the FPGA instead.
                        board.Channel = ADCEvalC.FIFOChannel.B;
                        
                        // The channel is written only in Normal output mode with channel select
                        // on, and the index advances on every capture whether or not it is
                        // written.
                        if (this._output_mode == AD9644Control.DataOutputMode.Normal && this._do_ch_sel)
                        {
                            byte source = this._sources[this._source_index];
                            board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                            // FPGA register 0 receives the source ID byte, and the chip select
                            // then goes back to the ADC so that later SPI traffic reaches the
                            // converter.
                            board.Write((short) 0x0000, source);
                            board.Select(GetChipSelect(board.BoardType));
                        }
                        this.Fill();
                        break;
                    }
                default:
                    {
                        this.Board.Channel = (e.Header.SourceID == (int)SourceID.A) ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B;
                        // This assignment overwrites the one just above, so on other board types
                        // channel A is always the one in use.
                        this.Board.Channel = ADCEvalBase.FIFOChannel.A;
                        this.Fill();
                        break;
                    }
            }

            // The index counts captures since OnStartCapture; if there are more captures than
            // headers, the next Normal-mode channel select goes past the end of _sources.
            this._source_index++;

            base.OnCapturing(e);
        }

        /// <summary>
        /// Captures and generates a <see cref="IList"/> that contains the specified <see cref="SignalHeader"/> instances.
        /// </summary>
        /// <param name="source_header">The <see cref="SourceHeader"/> to apply to the <see cref="DigitalData"/> signals.</param>
        /// <param name="signal_header_list">The <see cref="SignalHeader"/> that specifies the signals to produce.</param>
        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            IList signal_list = base.Capture(source_header, signal_header_list);

            // Optionally add a random number in test mode 2
            if (this._output_mode == AD9644Control.DataOutputMode.TestMode1 || this._output_mode == AD9644Control.DataOutputMode.TestMode2)
            {
                if (this._enable_debug == false && this._use_rand_num)
                {
                    // Each sample gains a rounded value in [0, _rand_scalar]; with a scalar of 1
                    // that is 0 or 1. The samples are changed in place through the int[] cast, so
                    // Data must hold an int array.
                    Random rand_num = new Random();
                    foreach (DigitalData data in signal_list)
                    {
                        int[] data_arr = (int[])data.Data;
                        for (int i = 0; i < data_arr.Length; i++)
                        {
                            data_arr[i] += (int)System.Math.Round((rand_num.NextDouble() * this._rand_scalar));
                        }
                    }
                }
            }

            return signal_list;
        }

        /// <summary>
        /// Loads settings into the current instance from the specified arguments.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        /// <returns>
        /// False if an error occurs.
        /// </returns>
        public override bool LoadININode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            if (base.LoadININode(doc, node))
            {
                if (node.HasAttribute("allow_settings"))
                {
                    // The allow_settings attribute controls both whether a settings panel is
                    // offered and whether FromXmlNode and ToXmlNode handle the mode attributes.
                    this._allow_settings = Convert.ToBoolean(node.GetAttribute("allow_settings"));
                }
                else
                {
                    this._allow_settings = false;
                }

                return true;
            }

            // A base load that fails turns settings off, so no earlier value carries over.
            this._allow_settings = false;

            return false;
        }

        /// <summary>
        /// Loads settings into the current instance from the specified <see cref="System.Xml.XmlElement"/> instance.
        /// </summary>
        /// <param name="doc">The <see cref="System.Xml.XmlDocument"/> that contains the node to load into the current instance.</param>
        /// <param name="node">The node to load into the current instance.</param>
        /// <returns>
        /// False if an error occurs.
        /// </returns>
        public override bool FromXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            // Defaults are set before loading so that attributes missing from the node, or a node
            // loaded with settings off, leave a known state and not whatever was there before.
            this._output_mode = AD9644Control.DataOutputMode.Normal;
            this._enable_debug = false;
            this._do_ch_sel = true;
            this._use_rand_num = false;
            this._rand_scalar = 1;

            if (base.FromXmlNode(doc, node))
            {
                // The mode attributes are read only when settings are allowed, which matches
                // ToXmlNode writing them only under the same condition.
                if (this._allow_settings)
                {
                    if (node.HasAttribute("output_mode"))
                    {
                        // Enum.Parse takes the name written by ToString in ToXmlNode, and an
                        // unknown name throws ArgumentException.
                        this._output_mode = (AD9644Control.DataOutputMode)Enum.Parse(typeof(AD9644Control.DataOutputMode), node.GetAttribute("output_mode"));
                    }

                    if (node.HasAttribute("enable_debug"))
                    {
                        this._enable_debug = Convert.ToBoolean(node.GetAttribute("enable_debug"));
                    }

                    if (node.HasAttribute("do_ch_sel"))
                    {
                        this._do_ch_sel = Convert.ToBoolean(node.GetAttribute("do_ch_sel"));
                    }

                    if (node.HasAttribute("use_rand_num"))
                    {
                        this._use_rand_num = Convert.ToBoolean(node.GetAttribute("use_rand_num"));
                    }

                    if (node.HasAttribute("rand_scalar"))
                    {
                        this._rand_scalar = Convert.ToDouble(node.GetAttribute("rand_scalar"));
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Populates the specified <see cref="System.Xml.XmlElement"/> instance with the data of the current instance.
        /// </summary>
        /// <param name="doc">The <see cref="System.Xml.XmlDocument"/> that contains the node to load into the current instance.</param>
        /// <param name="node">The node to populate with the data of the current instance.</param>
        /// <returns>
        /// False if an error occurs.
        /// </returns>
        public override bool ToXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                if (this._allow_settings)
                {
                    node.SetAttribute("output_mode", this._output_mode.ToString());
                    node.SetAttribute("enable_debug", this._enable_debug.ToString());
                    node.SetAttribute("do_ch_sel", this._do_ch_sel.ToString());
                    node.SetAttribute("use_rand_num", this._use_rand_num.ToString());
                    node.SetAttribute("rand_scalar", this._rand_scalar.ToString());
                }

                return true;
            }

            return false;
        }

        #endregion

        #region Instance Fields

        /// <summary>
        /// Specifies the sources of the current capture.
        /// </summary>
        byte[] _sources;

        /// <summary>
        /// Specifies the source index during capture.
        /// </summary>
        int _source_index;

        /// <summary>
        /// The allow settings flag.
        /// </summary>
        bool _allow_settings;

        /// <summary>
        /// The enable debug flag.
        /// </summary>
        bool _enable_debug;

        /// <summary>
        /// The do channel select flag.
        /// </summary>
        bool _do_ch_sel;

        /// <summary>
        /// The use random number flag.
        /// </summary>
        bool _use_rand_num;

        /// <summary>
        /// The random number scaler.
        /// </summary>
        double _rand_scalar;

        /// <summary>
        /// The output mode.
        /// </summary>
        AD9644Control.DataOutputMode _output_mode;

        #endregion

        #region Nested Types

        #region _KeyFormatProvider

        class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            #region Instance Methods

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                {
                    throw new ArgumentNullException("arg");
                }
                else
                {
                    try
                    {
                        // Unboxing an int as CaptureKey succeeds, so both the plain int keys from
                        // GetHeader and enum values format here; any key other than Ch_A_Data is
                        // shown as Ch. B Data.
                        CaptureKey key = (CaptureKey)arg;
                        return (key == CaptureKey.Ch_A_Data) ? "Ch. A Data" : "Ch. B Data";
                    }
                    catch (InvalidCastException)
                    {
                        throw new ArgumentException("Object to format must be a AD9644.CaptureKey enumeration.", "arg");
                    }
                }
            }

            public object GetFormat(Type formatType)
            {
                // Returning this only for ICustomFormatter makes string.Format send each argument
                // to Format above.
                return (formatType.Equals(typeof(ICustomFormatter))) ? this : null;
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
