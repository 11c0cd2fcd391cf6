using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using RALDAREN.Math;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
/**************************************************************************************************
* @file      AD6641.cs
*
* @brief     File containing the ADC class for the AD6641.
**************************************************************************************************/
namespace RALDAREN.ADC.Device
{
    #region AD6641
    /**********************************************************************************************
    * @class   AD6641
    *
    * @brief   Class for the AD6641 component.
    *
    **********************************************************************************************/
    public class AD6641 : ADCBase
    {
        #region enumerations

        /******************************************************************************************
        * @enum  DutAddress
        *
        * @brief Addresses of the @a AD6641 registers that need to be manipulated for a data capture.
        *
        ******************************************************************************************/
        private enum DutAddress
        {
            /// <summary>
            /// Register addresses on the AD6641 itself. They are read back during capture so the
            /// FPGA can be set to match the device's own output configuration.
            /// </summary>
            FILL_CTRL     = 0x101,
            DUMP_CTRL     = 0x107,
            SPORT_CTRL    = 0x112
        }

        // Order must match file order in CHHPF file
        private enum CaptureKey
        {
            /// <summary>
            /// The integer value of each key is sent to the parser as the parse method, so values
            /// must stay in step with the parser's data ordering.
            /// </summary>
            Ch_A_Data
        }

        // Order must match ordinal order in RALDAREN.ADC.Device.Settings.AD6641Control.Format_Mode enum
        private enum FormatMode
        {
            /// <summary>
            /// These values are returned as the format mode. Normal SDR and every other output mode
            /// fall back to AD6641_FM_NORMAL, so only DebugDdr selects the debug parser format.
            /// </summary>
            AD6641_FM_NORMAL,
            AD6641_FM_DEBUG_DDR
        }

        // Order of sources in the CHHPF file
        private enum SourceID
        {
            /// <summary>
            /// Only one source exists, so every capture produces a single channel A signal.
            /// </summary>
            A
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
            * @method      Format 
            *
            * @brief       Formats Key field of SignalHeader according to enumeration.
            *
            * @param       (String) format
            * @param       (Object) arg Object to format, should be a CaptureKey enumeration.
            * @param       (IFormatProvider) formatProvider
            *
            **************************************************************************************/
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // A null argument is rejected here before the cast, which would otherwise fail
                // with a less specific exception.
                if (arg == null)
                    throw new ArgumentNullException("arg");

                try
                {
                    // The cast only checks that the argument is a boxed CaptureKey. Since there is
                    // a single key, the label below is fixed and the cast value is not otherwise
                    // used.
                    CaptureKey key = (CaptureKey)arg;

                    return "Ch. A Data";
                }
                catch (InvalidCastException)
                {
                    // A boxed value of any other type, including a plain int, ends up here.
                    throw new ArgumentException("Object to format must be a AD6641.CaptureKey enumeration.", "arg");
                }
            }

            /**************************************************************************************
            * @method      GetFormat 
            *
            * @brief       Returns instance of this format provider to be used for Format.
            *
            * @param       (Type) formatType
            *
            **************************************************************************************/
            public object GetFormat(Type formatType)
            {
                // Returning null for other format types lets string.Format fall back to default
                // formatting for them.
                return formatType.Equals(typeof(ICustomFormatter)) ? this : null;
            }
        }
        #endregion

        #region constructors

        /******************************************************************************************
        * @method      AD6641 
        *
        * @brief       Constructor for the AD6641 class.
        *
        * @param       (String) name Name of this ADC component.
        * @param       (Int32) device_id Device ID of this ADC component.
        * @param       (DeviceProgramMethod) program_method
        *
        **************************************************************************************/
        public AD6641(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.AD6641, program_method)
        {
            Name = name;
            // 100 times the Mega prefix gives a default clock of 100 MHz, assuming the SI helper
            // returns 1e6.
            ClockFrequency = 100 * SI.GetPrefixValue(SI.Prefixes.M_mega);

            SourceList.AddRange(new SourceHeader[] { new SourceHeader((int)SourceID.A) });

            KeyFormatter = new _KeyFormatProvider();

            // Add initial headers
            int[] keys = GetKeys();
            // keys[0] is 0 (Ch_A_Data), so the header list starts with one valid channel A header.
            Headers.Add(GetHeader(keys[0]));

            // These flags must be set before the setters below run. In particular, _SetFifoSelect
            // reads _allowFifoSelect, so that flag has to be assigned first.
            _allowDebug = false;
            _keepDataBitsOnly = false;
            _useExtendedRange = false;

            // FIFO selection is enabled only when the component name is exactly "AD80233". For any
            // other name, _SetFifoSelect forces FIFO A.
            _allowFifoSelect = (name == "AD80233");

            // The defaults here are normal SDR output over SPORT from FIFO A. FromXmlNode resets
            // to the same values before it parses a node.
            _SetOutputMode(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode.NormalSdr);
            _SetOutputPort(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort.Sport);
            _SetFifoSelect(RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect.A);
        }


        /******************************************************************************************
        * @method      AD6641 
        *
        * @brief       Constructor for the AD6641 class.
        *
        * @param       (String) name Name of this ADC component.
        * @param       (Int32) device_id Device ID of this ADC component.
        *
        * @details     Calls the other constructor with device programming method set to @a SPI.
        *
        **************************************************************************************/
        public AD6641(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }


        /******************************************************************************************
        * @method      AD6641 
        *
        * @brief       Constructor for the @a AD6641 class. Does not program the ADC.
        *
        ******************************************************************************************/
        public AD6641(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        #endregion

        #region properties

        /**************************************************************************************
        * @property    OutputMode 
        *
        * @brief       A property for setting and getting the output mode
        *              used by the AD6641
        *
        **************************************************************************************/
        public int OutputMode
        {
            [Scriptable(Name = "GetOutputMode", Description = "Gets the output mode of the AD6641 data capture.")]
            get
            {
                // The enum is exposed to scripts as an int, so scripts depend on the ordinal
                // values of DataOutputMode.
                return (int)_outputMode;
            }
            [Scriptable(Name = "SetOutputMode", Description = "Sets the output mode of the AD6641 data capture.")]
            set
            {
                // The int is cast straight to the enum and is not range-checked. An undefined
                // value is stored as is and behaves like a non-debug mode.
                _SetOutputMode((RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode)value);
            }
        }

        /**************************************************************************************
        * @property    OutputPort 
        *
        * @brief       A property for setting and getting the output port
        *              used by the AD6641
        *
        **************************************************************************************/
        public int OutputPort
        {
            [Scriptable(Name = "GetOutputPort", Description = "Gets the output port used by the AD6641 data capture.")]
            get
            {
                return (int)_outputPort;
            }
            [Scriptable(Name = "SetOutputPort", Description = "Sets the output port used by the AD6641 data capture.")]
            set
            {
                // The cast is unchecked. OnCapturing compares this value with the port decoded
                // from the device, so an undefined value always causes a mismatch exception.
                _SetOutputPort((RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort)value);
            }
        }

        /**************************************************************************************
        * @property    FifoSelect 
        *
        * @brief       A property for setting and getting which FIFO to use.
        *
        * Currently only the AD80233 evaluation board supports spigot B.
        *
        **************************************************************************************/
        public int FifoSelect
        {
            [Scriptable(Name = "GetFifoSelect", Description = "Gets the FIFO used by the AD6641 data capture.")]
            get
            {
                return (int)_fifoSelect;
            }
            [Scriptable(Name = "SetFifoSelect", Description = "Sets the FIFO used by the AD6641 data capture.")]
            set
            {
                // The value goes through _SetFifoSelect, so a script's choice is ignored unless
                // FIFO selection is allowed.
                _SetFifoSelect((RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect)value);
            }
        }

        #endregion

        #region methods

        /**************************************************************************************
        * @property    SettingsControl 
        *
        * @brief       This settings control will be displayed on the main panel of the ADC
        *              Evaluation Software under the analysis control panel.  
        *
        * @details     Creates an @a RALDAREN.ADC.Device.Settings.AD6641Control initialized from
        *              the member variable values and whether or not debug mode is allowed.
        *
        **************************************************************************************/
        public override ISettingsControl SettingsControl
        {
            get
            {
                // A new control is built on every access, so edits made in it take effect only
                // through ApplySettings.
                return new RALDAREN.ADC.Device.Settings.AD6641Control(_allowDebug)
                {
                    AllowFifoSelect = _allowFifoSelect,
                    OutputMode = _outputMode,
                    OutputPort = _outputPort,
                    FifoSelect = _fifoSelect,
                    KeepDataBitsOnly = _keepDataBitsOnly,
                    UseExtendedRange = _useExtendedRange
                };
            }
        }


        /**************************************************************************************
        * @method      GetParseMethod 
        *
        * @brief       Implementation of @a OVERRIDES ADCBase map
        *
        * @param       (SignalHeader) header The signal header to determine the parse method for.
        * @return      UInt32
        *
        * @details     Always return the source key.    
        *
        **************************************************************************************/
        protected override uint GetParseMethod(SignalHeader header)
        {
            // Return the header's key to tell the parser which type of data to parse
            return (uint)header.Key;
        }


        /**************************************************************************************
        * @method      GetFormatMode 
        *
        * @brief       Implementation of @a OVERRIDES ADCBase map
        *
        * @param       (SignalHeader) header The signal header to determine the format mode for.
        * @return      UInt32
        *
        **************************************************************************************/
        protected override uint GetFormatMode(SignalHeader header)
        {
            switch (_outputMode)
            {
                case Settings.AD6641Control.DataOutputMode.DebugDdr:
                    // Only DebugDdr maps to the debug format. This must agree with the resolution
                    // and alignment overrides, which also special-case only DebugDdr.
                    return (uint)FormatMode.AD6641_FM_DEBUG_DDR;
                default:
                    return (uint)FormatMode.AD6641_FM_NORMAL;
            }
        }


        /**************************************************************************************
        * @method      GetResolution 
        *
        * @brief       Implementation of @a OVERRIDES ADCBase map
        *
        * @param       (SignalHeader) header The signal header to determine the resolution for.
        * @return      UInt16
        *
        **************************************************************************************/
        protected override UInt16 GetResolution(SignalHeader header)
        {
            // NOTE:
            // Since we added support for output port selection, we need to check the key to insure
            // that the header corresponds to spigot data and not SPORT data.
            switch (header.Key)
            {
                // Only channel A data headers get device-specific widths. Any other key reports a
                // 1-bit resolution.
                case (int)CaptureKey.Ch_A_Data:
                    switch(_outputMode)
                    {
                        case RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode.DebugDdr:
                            // In DebugDdr with data bits kept, the width matches the mask used in
                            // Capture: 15 bits when the extended range is used and 12 bits when it
                            // is not. Otherwise the raw 23-bit debug word is reported.
                            if (_keepDataBitsOnly)
                                return _useExtendedRange ? (ushort)15 : (ushort)12;
                            else
                                return 23;
                        default:
                            return base.GetResolution(header);
                    }
                default:
                    // A key outside CaptureKey gets a resolution of 1 instead of throwing an
                    // exception.
                    return 1;
            }
        }


        /**************************************************************************************
        * @method      GetAlignment 
        *
        * @brief       Implementation of @a OVERRIDES ADCBase map
        *
        * @param       (SignalHeader) header The signal header to determine the alignment for.
        * @return      UInt16
        *
        **************************************************************************************/
        protected override UInt16 GetAlignment(SignalHeader header)
        {
            // NOTE:
            // Since we added support for output port selection, we need to check the key to insure
            // that the header corresponds to spigot data and not SPORT data.
            switch (header.Key)
            {
                case (int)CaptureKey.Ch_A_Data:
                    switch (_outputMode)
                    {
                        case RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode.DebugDdr:
                            // These values mirror GetResolution, so the kept data bits are treated
                            // as right-aligned after Capture shifts them down.
                            if (_keepDataBitsOnly)
                                return _useExtendedRange ? (ushort)15 : (ushort)12;
                            else
                                return 23;
                        default:
                            return base.GetAlignment(header);
                    }
                default:
                    // A key outside CaptureKey gets an alignment of 1, matching GetResolution.
                    return 1;
            }
        }


        /**************************************************************************************
        * @method      ApplySettings 
        *
        * @brief       Implementation of @a OVERRIDES ISettable map
        *
        * @param       (ISettingsControl) settings_control
        *
        **************************************************************************************/
        public override void ApplySettings(ISettingsControl settings_control)
        {
            // Save values to ADC component
            RALDAREN.ADC.Device.Settings.AD6641Control chou = settings_control as RALDAREN.ADC.Device.Settings.AD6641Control;
            // The as-cast yields null for any other control type, so this line would then throw a
            // NullReferenceException. The port and FIFO values go through the setters, which means
            // a FIFO choice is dropped when selection isn't allowed.
            _SetOutputMode(chou.OutputMode);
            _SetOutputPort(chou.OutputPort);
            _SetFifoSelect(chou.FifoSelect);
            _keepDataBitsOnly = chou.KeepDataBitsOnly;
            // Both of these flags only affect results while the output mode is DebugDdr.
            _useExtendedRange = chou.UseExtendedRange;
        }


        /**************************************************************************************
        * @method      CheckHeader 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SignalHeader) header SignalHeader object to check.
        * @return      Boolean
        *
        * @details     Checks if the key is valid, as defined by the CaptureKey enumeration.
        *
        **************************************************************************************/
        protected override bool CheckHeader(SignalHeader header)
        {
            // Enum.IsDefined on CaptureKey accepts only key 0.
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }


        /**************************************************************************************
        * @method      GetKeys 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (SourceHeader) source_header SourceHeader to get the keys for.
        * @return      Int32 array object
        *
        **************************************************************************************/
        protected override int[] GetKeys(SourceHeader source_header)
        {
            // The source header is ignored because the single source A always maps to key 0.
            return new int[] { 0 };
        }


        /**************************************************************************************
        * @method      GetKeys 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @return      Int32 array object
        *
        **************************************************************************************/
        public override int[] GetKeys()
        {
            // Return single key
            return new int[] { 0 };
        }


        /**************************************************************************************
        * @method      GetHeader 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (Int32) key The SignalHeader's key to use.
        * @return      SignalHeader object
        *
        **************************************************************************************/
        public override SignalHeader GetHeader(int key)
        {
            // Key 0 gets a header labelled by the custom formatter with signed 32-bit samples. Any
            // other key returns null, which callers must handle.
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
        * @param       (Int32) key
        * @return      Int32 array object
        *
        **************************************************************************************/
        public override int[] GetLengths(int key)
        {
            // The arguments 9 and 23 are passed to the shared length helper for every valid key.
            // An invalid key returns null.
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return DataCaptureBase.GetLengthArray(9, 23);
            else
                return null;
        }


        /**************************************************************************************
        * @method      OnCapturing 
        *
        * @brief       Implementation of @a OVERRIDES ADCChannelBase map
        *
        * @param       (CaptureEventArgs) e
        *
        **************************************************************************************/
        protected override void OnCapturing(CaptureEventArgs e)
        {
            // Only board type C needs FPGA configuration and uses FIFO B. All other boards capture
            // from FIFO A without touching any registers.
            if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                ADCEvalC board_c = (ADCEvalC)base.Board;

                // NOTE: Data captures from FIFO B always.
                //       For a spigot capture, we need to verify the FPGA register settings.

                if (board_c.AllowSPIControl)
                {
                    // Select chip.
                    board_c.Select(ADCEvalC.SPIChipSelect.CSB_1);

                    // Read registers from device.
                    byte ddr_col_val = Board.Read((short)DutAddress.DUMP_CTRL);
                    // All three registers are read while the device chip select is active. The
                    // FPGA chip select is chosen only afterwards, for the writes.
                    byte sampler_val = Board.Read((short)DutAddress.FILL_CTRL);
                    byte sport_val = Board.Read((short)DutAddress.SPORT_CTRL);

                    // Determine port selected on device.
                    RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort port;
                    // Bits 1:0 of DUMP_CTRL encode the port. 1 means parallel, 2 means SPORT, and
                    // both 0 and 3 are treated as SPI.
                    switch (ddr_col_val & 0x3)
                    {
                        case 0x1:
                            port = RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort.Parallel;
                            break;
                        case 0x2:
                            port = RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort.Sport;
                            break;
                        default:
                            port = RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort.Spi;
                            break;
                    }

                    // Checks to see if selected port matches that of the settings value passed to this class.
                    // If so, the code proceeds to configure the FPGA for spigot capture.
                    // Otherwise it throws an exception.
                    if (port == _outputPort)
                    {
                        // FPGA Config Reg 00 Map:
                        //
                        // Bit 3   : 0: DuMP B,             1: DuMP A
                        // Bit 2-1 : 0: SPI, 1: Spigot A/B, 2: SPORT, 3: Parallel
                        // Bit 0   : 0: NRM, 1: Debug Mode
                        byte b3 = _fifoSelect == RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect.A ? (byte)0x8 : (byte)0x0;
                        // Bit 5 of FILL_CTRL is shifted down to bit 2. For example, a value of
                        // 0x20 gives 0x04.
                        byte b2and3 = (byte)((sampler_val & 0x20) >> 3);
                        // Bit 1 is set only for the parallel port, so bits 2-1 combine the
                        // FILL_CTRL bit with this port flag.
                        byte b1 = _outputPort == RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort.Parallel ? (byte)0x2 : (byte)0x0;
                        // Bit 2 of DUMP_CTRL, the debug flag, becomes bit 0. For example, FIFO A
                        // with 0x20 read from FILL_CTRL, the parallel port and DUMP_CTRL 0x05 give
                        // 0x8|0x4|0x2|0x1 = 0x0F.
                        byte b0 = (byte)((ddr_col_val & 0x4) >> 2);
                        byte wr_sampler_val = (byte)(b3 | b2and3 | b1 | b0);

                        // FPGA Config Reg 01 Map:
                        //
                        // Bit 2-1 : 0: SPI, 1: Spigot A/B, 2: SPORT, 3:Parallel
                        // Bit 0   : 0: NRM, 1: Debug Mode
                        byte sott_val = (byte)((sport_val & 0x60) >> 5);

                        // The FPGA writes need the FPGA chip select. The device chip select is
                        // restored afterwards so that later device register access goes to the
                        // converter.
                        board_c.Select(ADCEvalC.SPIChipSelect.CS_FPGA);
                        board_c.Write(0x3, wr_sampler_val);
                        board_c.Write(0x4, sott_val);
                        board_c.Select(ADCEvalC.SPIChipSelect.CSB_1);
                    }
                    else
                    {
                        // This is raised when the port in the device register disagrees with the
                        // configured port, and the capture is aborted before any FIFO fill.
                        throw new ADCException(string.Format("Selected output port does not match value in register 0x{0:X3}, bits [1:0] of {1} memory map.", 0x107, Name));
                    }
                }

                // On board C, data is always read from FIFO B, whatever value was written to the
                // FPGA FIFO bit.
                base.Board.Channel = ADCEvalC.FIFOChannel.B;

                Fill();
            }
            else
            {
                base.Board.Channel = ADCEvalC.FIFOChannel.A;

                Fill();
            }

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

            // This post-processing applies only to DebugDdr with KeepDataBitsOnly. Every other
            // mode returns the raw base capture.
            if (_outputMode == Settings.AD6641Control.DataOutputMode.DebugDdr && _keepDataBitsOnly)
            {
                // This extracts the data field from the debug word. In extended range, (w >> 8) &
                // 0x7FFF gives 15 bits, and otherwise (w >> 10) & 0xFFF gives 12 bits. For
                // example, 0x3FFC00 >> 10 & 0xFFF gives 0xFFF.
                int word_offset = _useExtendedRange ? 8 : 10;
                int mask = _useExtendedRange ? 0x7FFF : 0xFFF;

                foreach (object o in captures)
                {
                    // The samples are changed in place. This assumes every capture is DigitalData
                    // backed by an int[]; any other shape throws an exception.
                    int[] capt = (int[])((DigitalData)o).Data;

                    for (int i = 0; i < capt.Length; ++i)
                    {
                        capt[i] = (capt[i] >> word_offset) & mask;
                    }
                }
            }

            // Return captured waveforms.
            return captures;
        }
        #endregion

        #region private methods

        /**************************************************************************************
        * @method      _SetOutputMode 
        *
        * @brief       Sets the AD6641 data output mode
        *
        * @param       (DataOutputMode) outputMode
        *
        **************************************************************************************/
        private void _SetOutputMode(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode outputMode)
        {
            _outputMode = outputMode;
        }


        /**************************************************************************************
        * @method      _SetOutputPort 
        *
        * @brief       Sets the AD6641 data output port
        *
        * @param       (DataOutputPort) outputPort
        *
        **************************************************************************************/
        private void _SetOutputPort(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort outputPort)
        {
            _outputPort = outputPort;
        }


        /**************************************************************************************
        * @method      _SetFifoSelect 
        *
        * @brief       Sets the AD6641 data capture FIFO
        *
        * @param       (DataFifoSelect) fifoSelect
        *
        **************************************************************************************/
        private void _SetFifoSelect(RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect fifoSelect)
        {
            // When FIFO selection is not allowed, every requested FIFO is replaced by A, so A is
            // the only value ever stored.
            if (_allowFifoSelect)
                _fifoSelect = fifoSelect;
            else
                _fifoSelect = RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect.A;
        }

        #endregion

        #region FROM/TO XML NODE

        /**************************************************************************************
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
        **************************************************************************************/
        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            if (base.LoadININode(doc, node))
            {
                // allow_debug is read only from the INI-derived node. When the attribute is absent
                // or the base load fails, debug-only settings stay disabled.
                if(node.HasAttribute("allow_debug"))
                    _allowDebug = Convert.ToBoolean(node.GetAttribute("allow_debug"));
                else
                    _allowDebug = false;

                return true;
            }
            else
            {
                _allowDebug = false;

                return false;
            }
        }


        /**************************************************************************************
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
        **************************************************************************************/
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            // Defaults are restored before parsing so that attributes missing from the node do not
            // keep values from an earlier load.
            _SetOutputMode(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode.NormalSdr);
            _SetOutputPort(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort.Sport);
            _SetFifoSelect(RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect.A);

            if (base.FromXmlNode(doc, node))
            {
                // The debug settings are read only when the INI allowed debug. Otherwise
                // output_mode stays NormalSdr even if the node contains the attribute.
                if (_allowDebug)
                {
                    // Enum.Parse throws an exception on a name it doesn't recognise, and
                    // Convert.ToBoolean throws on text other than true or false.
                    if(node.HasAttribute("output_mode"))
                        _SetOutputMode((RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode)Enum.Parse(typeof(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode), node.GetAttribute("output_mode")));

                    if (node.HasAttribute("keepDataBitsOnly"))
                        _keepDataBitsOnly = Convert.ToBoolean(node.GetAttribute("keepDataBitsOnly"));

                    if(node.HasAttribute("useExtendedRange"))
                        _useExtendedRange = Convert.ToBoolean(node.GetAttribute("useExtendedRange"));
                }

                // The port and FIFO are always read. The FIFO value still passes through
                // _SetFifoSelect, so it is ignored unless selection is allowed.
                if (node.HasAttribute("outputPort"))
                    _SetOutputPort((RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort)Enum.Parse(typeof(RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort), node.GetAttribute("outputPort")));

                if (node.HasAttribute("fifoSelect"))
                    _SetFifoSelect((RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect)Enum.Parse(typeof(RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect), node.GetAttribute("fifoSelect")));

                return true;
            }

            return false;
        }


        /**************************************************************************************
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
        **************************************************************************************/
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                // The debug attributes are written only when debug is allowed, which mirrors the
                // condition used when reading them back.
                if (_allowDebug)
                {
                    node.SetAttribute("output_mode", _outputMode.ToString());
                    node.SetAttribute("keepDataBitsOnly", _keepDataBitsOnly.ToString());
                    node.SetAttribute("useExtendedRange", _useExtendedRange.ToString());
                }

                node.SetAttribute("outputPort", _outputPort.ToString());
                node.SetAttribute("fifoSelect", _fifoSelect.ToString());

                return true;
            }

            return false;
        }
        #endregion

        #region fields
        bool _allowDebug;
        bool _allowFifoSelect;
        RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputMode _outputMode;
        RALDAREN.ADC.Device.Settings.AD6641Control.DataOutputPort _outputPort;
        RALDAREN.ADC.Device.Settings.AD6641Control.DataFifoSelect _fifoSelect;
        bool _keepDataBitsOnly;
        bool _useExtendedRange;
        #endregion
    }
    #endregion
}
