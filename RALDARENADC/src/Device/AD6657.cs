using System;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using RALDAREN.Math;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
/**************************************************************************************************
* @file      AD6657.cs
*
* @brief     The ADC class for the AD6657.
* @details   File containing the ADC class for the AD6657.
**************************************************************************************************/
namespace RALDAREN.ADC.Device
{
    #region AD6657
    /**********************************************************************************************
    * @class   AD6657
    *
    * @brief   Class for the AD6657 component.
    *
    * @details The ADC class for the AD6657 is designed for data capture
    *          by selecting the desired channel to capture in the FPGA when output mode is set
    *          to normal.
    *
    **********************************************************************************************/
    public class AD6657 : ADCBase
    {
        #region enumerations

        // Order must match file order in CHHPF file
        private enum CaptureKey
        {
            /// <summary>
            /// Each value is both the signal key and the index of a channel source.
            /// GetKeys(SourceHeader) relies on A through D mapping to 0 through 3.
            /// </summary>
            Ch_A_Data,
            Ch_B_Data,
            Ch_C_Data,
            Ch_D_Data
        }

        // Order must match file order in CHHPF file
        private enum ParseMethods
        {
            /// <summary>
            /// There is a single parse method, so every header uses value 0.
            /// </summary>
            Data,
        }

        // Order of sources in the CHHPF file
        private enum SourceID
        {
            /// <summary>
            /// These source IDs are written byte by byte to the FPGA channel select register during
            /// a normal-mode capture.
            /// </summary>
            A,
            B,
            C,
            D
        }

        #endregion

        #region struct

        /******************************************************************************************
        * @class _KeyFormatProvider
        *
        * @brief Provides a custom formatter for the Key field of a SignalHeader object.
        *
        ******************************************************************************************/
        private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            /**************************************************************************************
            * @method  Format
            *
            * @brief   Formats Key field of SignalHeader according to enumeration.
            *
            * @param   (Object) arg Object to format, should be a CaptureKey enumeration.
            * @param   (IFormatProvider) formatProvider
            * @return  String
            *
            **************************************************************************************/
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                    throw new ArgumentNullException("arg");

                try
                {
                    // A boxed CaptureKey outside the defined names falls through to the "Ch. D
                    // Data" label.
                    CaptureKey key = (CaptureKey)arg;

                    switch (key)
                    {
                        case CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case CaptureKey.Ch_C_Data:
                            return "Ch. C Data";
                        default:
                            return "Ch. D Data";
                    }
                }
                catch (InvalidCastException)
                {
                    // A boxed value of any type other than CaptureKey, including a plain int, ends
                    // up here.
                    throw new ArgumentException("Object to format must be a AD6657.CaptureKey enumeration.", "arg");
                }
            }

            /**************************************************************************************
            * @method  GetFormat
            *
            * @brief   Returns instance of this format provider to be used for Format.
            *
            * @param   (Type) formatType ICustomFormatter
            * @return  ICustomFormatter
            *
            **************************************************************************************/
            public object GetFormat(Type formatType)
            {
                return formatType.Equals(typeof(ICustomFormatter)) ? this : null;
            }
        }
        #endregion

        #region constructors

        /******************************************************************************************
        * @method  AD6657
        *
        * @brief   Constructor for the AD6657 class.
        *
        * @param   (String) name The name of this ADC board.
        * @param   (Int32) device_id The device id of this ADC board.
        * @param   (DeviceProgramMethod) program_method
        *
        ******************************************************************************************/
        public AD6657(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.AD6657, program_method)
        {
            Name = name;
            // The default clock is 100 MHz, assuming the SI helper returns 1e6 for Mega.
            ClockFrequency = 100 * SI.GetPrefixValue(SI.Prefixes.M_mega);

            SourceList.AddRange(new SourceHeader[]{ new SourceHeader((int)SourceID.A), new SourceHeader((int)SourceID.B),
                                                    new SourceHeader((int)SourceID.C), new SourceHeader((int)SourceID.D)});

            KeyFormatter = new _KeyFormatProvider();

            // Add initial headers
            int[] keys = GetKeys();
            // The initial header is key 0, channel A.
            Headers.Add(GetHeader(keys[0]));

            // Allow settings
            _allow_settings = false;

            // Default to not use the options
            _isOutputModeEnabled = false;
            // Normal output mode matters here because FPGA channel selection in OnCapturing
            // happens only in this mode.
            _output_mode = Settings.AD6657Control.DataOutputMode.Normal;

            // Until user defines the INI properties and enables the output mode and specific features
            // we will "force" the AD6657 into a mode that automatically selects the channel from
            // the ADC Evaluation Software GUI.
            _do_ch_sel = true;
            _isSyncCaptureEnabled = false;
            _use_rand_num = false;
            // A scalar of 1.0 means added values are rounded from the range 0 to 1, so each is 0
            // or 1.
            _rand_scalar = 1.0;
        }


        /******************************************************************************************
        * @method  AD6657
        *
        * @brief   Constructor for the AD6657 class.
        *
        * @param   (String) name The name of this ADC board.
        * @param   (Int32) device_id The device id of this ADC board.
        *
        ******************************************************************************************/
        public AD6657(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }


        /******************************************************************************************
        * @method  AD6657
        *
        * @brief   Constructor for the AD6657 class. Does not program the ADC.
        *
        * @param   (String) name The name of this ADC board.
        *
        ******************************************************************************************/
        public AD6657(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        #endregion

        #region properties

        /**************************************************************************************
        * @property    OutputMode 
        *
        * @brief       Specifies the output mode to configure the IC.
        *
        **************************************************************************************/
        public int OutputMode
        {
            [Scriptable(Name = "GetOutputMode", Description = "Gets the output mode of the AD6657 data capture.")]
            get
            {
                return (int)_output_mode;
            }
            [Scriptable(Name = "SetOutputMode", Description = "Sets the output mode of the AD6657 data capture.")]
            set
            {
                // The int is cast unchecked, and its value is returned directly as the parser
                // format mode.
                _output_mode = (RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode)value;
            }
        }

        /**************************************************************************************
        * @property    DoChannelSelect 
        *
        * @brief       Specifies if the capture board is used to capture the channel.  If false
        *              then it is assumed that external logic is used to select the channel.
        *
        **************************************************************************************/
        public bool DoChannelSelect
        {
            [Scriptable(Name = "GetDoChannelSelect", Description = "Gets whether the AD6657 capture routine selects the channel in normal output mode.")]
            get
            {
                return _do_ch_sel;
            }
            [Scriptable(Name = "SetDoChannelSelect", Description = "Sets whether the AD6657 capture routine selects the channel in normal output mode.")]
            set
            {
                // This only has an effect in Normal output mode on board type C.
                _do_ch_sel = value;
            }
        }

        /**************************************************************************************
        * @property    IsSyncCaptureEnabled 
        *
        * @brief       Specifies if the capture board is used to capture the channels
        *              synchronously.
        *
        **************************************************************************************/
        public bool IsSyncCaptureEnabled
        {
            [Scriptable(Name = "GetIsSyncCaptureEnabled", Description = "Gets whether the AD6657 capture routine captures synchronous channel data in normal output mode.")]
            get
            {
                return _isSyncCaptureEnabled;
            }
            [Scriptable(Name = "SetIsSyncCaptureEnabled", Description = "Sets whether the AD6657 capture routine captures synchronous channel data in normal output mode.")]
            set
            {
                // This changes both the FPGA register used, 0x5 instead of 0x3, and when FIFO
                // fills happen. Avoid toggling it between OnStartCapture and OnCapturing.
                _isSyncCaptureEnabled = value;
            }
        }

        /**************************************************************************************
        * @property    UseRandomNumber 
        *
        * @brief       Specifies if random numbers are added to test mode 2 data.  If false
        *              then the data is left alone.
        *
        **************************************************************************************/
        public bool UseRandomNumber
        {
            [Scriptable(Name = "GetUseRandomNumber", Description = "Gets whether the AD6657 capture routine adds a random number in test mode 2.")]
            get
            {
                return _use_rand_num;
            }
            [Scriptable(Name = "SetUseRandomNumber", Description = "Sets whether the AD6657 capture routine adds a random number in test mode 2.")]
            set
            {
                // Random values are added only in TestMode2.
                _use_rand_num = value;
            }
        }

        /**************************************************************************************
        * @property    RandomScalar 
        *
        * @brief       Gets and sets the random number scalar to use when the random number
        *              option has been selected.
        *
        **************************************************************************************/
        public double RandomScalar
        {
            [Scriptable(Name = "GetRandomScalar", Description = "Gets the random number scalar used in test mode 2.")]
            get
            {
                return _rand_scalar;
            }
            [Scriptable(Name = "SetRandomScalar", Description = "Sets the random number scalar used in test mode 2.")]
            set
            {
                // Negative or non-integral scalars are allowed. Each added value is rounded from
                // rand in [0,1) times the scalar.
                _rand_scalar = value;
            }
        }

        #endregion

        #region methods

        /**************************************************************************************
        * @method  SettingsControl
        *
        * @brief   This settings control will be displayed on the main panel of the ADC
        *          Evaluation Software under the analysis control panel.
        *
        **************************************************************************************/
        public override ISettingsControl SettingsControl
        {
            get
            {
                // Without allow_settings from the INI, no settings panel is offered and the value
                // is null.
                if (_allow_settings)
                {
                    return new RALDAREN.ADC.Device.Settings.AD6657Control()
                    {
                        IsOutputModeEnabled = _isOutputModeEnabled,
                        OutputMode = _output_mode,
                        DoChannelSelect = _do_ch_sel,
                        IsSyncCaptureEnabled = _isSyncCaptureEnabled,
                        UseRandomNumber = _use_rand_num,
                        RandomScalar = _rand_scalar
                    };
                }

                return null;
            }
        }


        /**************************************************************************************
        * @method      GetParseMethod 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SignalHeader) header The signal header to determine the parse method for.
        * @return      UInt32
        *
        * @details     Always return the data key.    
        *
        **************************************************************************************/
        protected override uint GetParseMethod(SignalHeader header)
        {
            return (uint)ParseMethods.Data;
        }


        /**************************************************************************************
        * @method      GetFormatMode 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SignalHeader) header The signal header to determine the format mode for.
        * @return      UInt32
        *
        **************************************************************************************/
        protected override uint GetFormatMode(SignalHeader header)
        {
            // The output mode's ordinal is passed to the parser directly, so the DataOutputMode
            // ordering must match the parser's format modes.
            return (uint)_output_mode;
        }

        /**************************************************************************************
        * @method      GetResolution 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SignalHeader) header The signal header to determine the resolution for.
        * @return      UInt16
        *
        **************************************************************************************/
        protected override UInt16 GetResolution(SignalHeader header)
        {
            switch(_output_mode)
            {
                case RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode.TestMode1:
                    // In TestMode1 the resolution is 15 bits but the alignment is 17, so the data
                    // is taken as sitting two bits above the LSB.
                    return (UInt16)15;
                case RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode.TestMode2:
                    return (UInt16)17;
                case RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode.Debug:
                    return (UInt16)22;
                default:
                    return base.GetResolution(header);
            }
        }

        /**************************************************************************************
        * @method      GetAlignment 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SignalHeader) header The signal header to determine the alignment for.
        * @return      UInt16
        *
        **************************************************************************************/
        protected override UInt16 GetAlignment(SignalHeader header)
        {
            switch(_output_mode)
            {
                case RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode.TestMode1:
                    return (UInt16)17;
                case RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode.TestMode2:
                    return (UInt16)17;
                case RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode.Debug:
                    return (UInt16)22;
                default:
                    return base.GetAlignment(header);
            }
        }


        /**************************************************************************************
        * @method      ApplySettings 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (ISettingsControl) settings_control
        *
        **************************************************************************************/
        public override void ApplySettings(ISettingsControl settings_control)
        {
            RALDAREN.ADC.Device.Settings.AD6657Control chou = settings_control as RALDAREN.ADC.Device.Settings.AD6657Control;

            // A control of the wrong type leaves chou null, which throws here. IsOutputModeEnabled
            // is not copied back.
            _output_mode = chou.OutputMode;
            _do_ch_sel = chou.DoChannelSelect;
            _isSyncCaptureEnabled = chou.IsSyncCaptureEnabled;
            _use_rand_num = chou.UseRandomNumber;
            _rand_scalar = chou.RandomScalar;
        }


        /**************************************************************************************
        * @method      CheckHeader 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SignalHeader) header SignalHeader object to check.
        * @return      Boolean
        *
        *              Checks if the key is valid, as defined by the CaptureKey enumeration.
        *
        **************************************************************************************/
        protected override bool CheckHeader(SignalHeader header)
        {
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }


        /**************************************************************************************
        * @method      GetKeys 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SourceHeader) source_header Source to get the keys for.
        * @return      Int32 array object
        *
        **************************************************************************************/
        protected override int[] GetKeys(SourceHeader source_header)
        {
            // Any source ID other than A, B or C maps to key 3 (channel D).
            switch ((SourceID)source_header.SourceID)
            {
                case SourceID.A:
                    return new int[] { 0 };
                case SourceID.B:
                    return new int[] { 1 };
                case SourceID.C:
                    return new int[] { 2 };
                default:
                    return new int[] { 3 };
            }
        }


        /**************************************************************************************
        * @method      GetKeys 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        **************************************************************************************/
        public override int[] GetKeys()
        {
            // Get FPGA capture keys
            Array values = Enum.GetValues(typeof(CaptureKey));
            // The keys are built from all CaptureKey values, so adding a channel to the enum adds
            // a header automatically.
            int[] keys = new int[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                keys[i] = (int)values.GetValue(i);
            }

            return keys;
        }


        /**************************************************************************************
        * @method      GetHeader 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (int) key Key value of SignalHeader.
        * @return      SignalHeader
        *
        **************************************************************************************/
        public override SignalHeader GetHeader(int key)
        {
            // Valid keys produce headers of 16K samples. An invalid key returns null.
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return new SignalHeader(string.Format(KeyFormatter, "{0}", key), key, 1 << 14);
            else
                return null;
        }


        /**************************************************************************************
        * @method      GetLengths 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (int) key Key value of SignalHeader.
        * @return      int[]
        *
        **************************************************************************************/
        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return DataCaptureBase.GetLengthArray(9, 23);
            else 
                return null;
        }


        /**************************************************************************************
        * @method      OnStartCapture 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       CaptureListEventArgs e
        *
        **************************************************************************************/
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // This records each requested source ID in order. OnCapturing uses one entry per
            // capture, so the number of captures must not exceed the number of headers.
            _sources = new byte[e.Headers.Count];
            // The index is reset for every capture list. It is advanced once per OnCapturing call.
            _source_index = 0;

            for (int i = 0; i < e.Headers.Count; i++)
            {
                // This assumes every header is a SourceHeader whose SourceID fits in a byte. Any
                // other header type makes the as-cast null.
                _sources[i] = (byte)(e.Headers[i] as SourceHeader).SourceID;
            }

            // If synchronous capture is enabled throw away initial data capture.
            if (_isSyncCaptureEnabled)
            {
                // In sync mode a single fill is done up front and the first data is thrown away.
                // OnCapturing then does no further fills, so every channel reads from the same
                // fill.
                Fill();
            }

            // Call base class implementation
            base.OnStartCapture(e);
        }


        /**************************************************************************************
        * @method      OnCapturing 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       CaptureEventArgs e
        *
        * @details     The AD6657 FPGA driver dumps all the data from the AD6657 within one FIFO;
        *              FIFO B contains all the samples.
        *
        *              NOTE: In normal output mode with channel selection enabled, the FPGA
        *              register is changed so that it selects the proper channel.
        *
        ***************************************************************************************/
        protected override void OnCapturing(CaptureEventArgs e)
        {
            if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                ADCEvalC board_c = (ADCEvalC)base.Board;
                // All AD6657 samples come through FIFO B on this board.
                board_c.Channel = ADCEvalC.FIFOChannel.B;

                if ((int)_output_mode == (int)RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode.Normal)
                {
                    if (_do_ch_sel)
                    {
                        // Set register address
                        byte reg_addr = (_isSyncCaptureEnabled == true) ? (byte)0x5 : (byte)0x3;
                        // This writes the source ID of the current capture. For example, a list of
                        // C then A sends 2 and then 0.
                        byte reg_value = _sources[_source_index];

                        board_c.Select(ADCEvalC.SPIChipSelect.CS_FPGA);
                        board_c.Write(reg_addr, reg_value);

                        // Restore SPI chip select after we've configured the FPGA board
                        board_c.Select(GetChipSelect(board_c.BoardType));
                    }
                }
            }
            else
            {
                Board.Channel = ADCEvalBase.FIFOChannel.A;
            }

            // Without sync capture, each channel is filled separately after its select has been
            // written, so the write must come before this fill.
            if(!_isSyncCaptureEnabled)
                Fill();

            // The index advances on every board type, including ones that never read _sources.
            _source_index++;

            // Call base class implementation.
            base.OnCapturing(e);
        }


        /**************************************************************************************
        * @method      Capture 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SourceHeader) source_header Source to associate the SignalHeaders with.
        * @param       (IList) signal_header_list List of SignalHeader objects.
        * @return      SignalList object
        *
        **************************************************************************************/
        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            // Capture waveforms with base method.
            IList captures = base.Capture(source_header, signal_header_list);

            // Do clean up of captured data based on current mode and parameters.
            if (_output_mode == Settings.AD6657Control.DataOutputMode.TestMode2 && _use_rand_num)
            {
                // A new generator is created for each capture. Because it is time-seeded, calls
                // made in quick succession can repeat the same sequence.
                System.Random rand = new System.Random();

                foreach (object o in captures)
                {
                    int[] capt = (int[])((DigitalData)o).Data;

                    for (int i = 0; i < capt.Length; ++i)
                    {
                        // Add output from random number generator (defaults to 0-1)
                        capt[i] += (int)System.Math.Round(rand.NextDouble() * _rand_scalar);
                    }
                }
            }

            // Return captured waveforms.
            return captures;
        }
        #endregion

        #region FROM/TO XML NODE

        /******************************************************************************************
        * @method      LoadININode 
        *
        * @brief       Implementation of @a OVERRIDES ISaveable map
        *
        * @param       (XmlDocument) doc XML Document.
        * @param       (XmlElement) node ADC XML node.
        * @return      Boolean
        *
        * @details     Loads the XML node created when INI file is loaded and adds new values
        *              to it.
        *
        ******************************************************************************************/
        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            if (base.LoadININode(doc, node))
            {
                if (node.HasAttribute("allow_settings"))
                {
                    _allow_settings = Convert.ToBoolean(node.GetAttribute("allow_settings"));
                    // isOutputModeEnabled is read only when allow_settings is present. If it is
                    // then absent, it defaults to false.
                    _isOutputModeEnabled = node.HasAttribute("isOutputModeEnabled") &&
                                           Convert.ToBoolean(node.GetAttribute("isOutputModeEnabled"));
                }
                else
                {
                    _allow_settings = false;
                    _isOutputModeEnabled = false;
                }

                return true;
            }
            else
            {
                _allow_settings = false;
                _isOutputModeEnabled = false;

                return false;
            }
        }


        /******************************************************************************************
        * @method      FromXmlNode 
        *
        * @brief       Implementation of @a OVERRIDES ISaveable map
        *
        * @param       (XmlDocument) doc XML Document.
        * @param       (XmlElement) node ADC XML node.
        * @return      Boolean
        *
        * @details     Parses this class's XML node.
        *
        ******************************************************************************************/
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            // Defaults are restored before parsing. _isSyncCaptureEnabled is not reset here, so it
            // keeps its previous value when the attribute is missing.
            _output_mode = Settings.AD6657Control.DataOutputMode.Normal;
            _do_ch_sel = true;
            _use_rand_num = false;
            _rand_scalar = 1.0;

            if (base.FromXmlNode(doc, node))
            {
                // Read the allow settings field and then read the extra fields
                if (_allow_settings)
                {
                    if (node.HasAttribute("isSyncCaptureEnabled"))
                        _isSyncCaptureEnabled = Convert.ToBoolean(node.GetAttribute("isSyncCaptureEnabled"));

                    // Allow the user to control these fields
                    if (_isOutputModeEnabled)
                    {
                        if (node.HasAttribute("output_mode"))
                            _output_mode = (Settings.AD6657Control.DataOutputMode)
                                           Enum.Parse(typeof(Settings.AD6657Control.DataOutputMode), node.GetAttribute("output_mode"));

                        if (node.HasAttribute("do_ch_sel"))
                            _do_ch_sel = Convert.ToBoolean(node.GetAttribute("do_ch_sel"));

                        if (node.HasAttribute("use_rand_num"))
                            _use_rand_num = Convert.ToBoolean(node.GetAttribute("use_rand_num"));

                        if (node.HasAttribute("rand_scalar"))
                            _rand_scalar = Convert.ToDouble(node.GetAttribute("rand_scalar"));
                    }
                }

                return true;
            }

            // Something bad happened.
            return false;
        }


        /******************************************************************************************
        * @method      ToXmlNode 
        *
        * @brief       Implementation of @a OVERRIDES ISaveable map
        *
        * @param       (XmlDocument) doc XML Document.
        * @param       (XmlElement) node ADC XML node.
        * @return      Boolean
        *
        * @details     Writes this class's values to the XML node.
        *
        ******************************************************************************************/
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            // Serialize base class, then add additional data
            if (base.ToXmlNode(doc, node))
            {
                if (_allow_settings)
                {
                    node.SetAttribute("isSyncCaptureEnabled", _isSyncCaptureEnabled.ToString());

                    if (_isOutputModeEnabled)
                    {
                        node.SetAttribute("output_mode", _output_mode.ToString());
                        node.SetAttribute("do_ch_sel", _do_ch_sel.ToString());
                        node.SetAttribute("use_rand_num", _use_rand_num.ToString());
                        node.SetAttribute("rand_scalar", _rand_scalar.ToString());
                    }
                }

                return true;
            }

            // Something bad happened.
            return false;
        }
        #endregion

        #region fields
        byte[] _sources;
        int _source_index;
        bool _allow_settings;
        bool _isOutputModeEnabled;
        bool _do_ch_sel;
        bool _isSyncCaptureEnabled;
        bool _use_rand_num;
        double _rand_scalar;
        RALDAREN.ADC.Device.Settings.AD6657Control.DataOutputMode _output_mode;
        #endregion
    }
    #endregion
}
