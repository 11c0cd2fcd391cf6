using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DortaTor.Common;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using Convert = System.Convert;

namespace RALDAREN.ADC.Device
{
    /// <summary>The Cabrillo is an 4ch A/D converter systems connected to an AOC.</summary>
    /// <redmine>22247</redmine>
    public class Cabrillo : ADCStandardFPGAInterleaved
    {
        #region Class Members

        private const string _AD9671_NAME = "AD9671";
        private const Int32 _START_CODE_DEFAULT = 10098;

        private const Int32 _PROFILE_START = 0x0F00;
        private const Int32 _PROFILE_SIZE = 8;
        private const Int32 _PROFILE_M_OFFSET = 4;

        private bool _isJesd = false;
        private Int32 _numOfLanes, _lvdsWordWidth, _decimByp, _demodByp, _startCodeEnable,
            _startCode, _m, _m2x, _isScrambled, _jesd204kParameter, _decimatorLowFreq, _encodeHighFreq;
        #endregion

        #region Constructor(s)

        /// <summary>Create a Cabrillo object with program method user defined.</summary>
        /// <param name="name">The name of the 4ch A/D converter.</param>
        /// <param name="device_id">Device ID number for hardware.</param>
        /// <param name="program_method">DeviceProgramMethod to use for programming connected device.</param>
        /// <since>01/23/2014</since>
        public Cabrillo(String name, Int32 device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            #region Default Initializations

            UseOldZeroSettings = false;
            EncodeMeasureBypass = true;
            Encode = false;
            GtxRtxEqualization = 7;//Put value back to default

            #endregion

            // Added for D1 support (SPI only)
            EnableDataCaptureControls = true;
            SpiAddressWidth = 13;

            // Only the exact name "AD9671" enables JESD mode. It uses an interleaved capture
            // format, a 256 K BRAM, and chip select CSB_1; every other name uses a segmented
            // format.
            if (_AD9671_NAME.Equals(name))
            {
                _isJesd = true;
                EnableDebugLogging = false;
                DataCaptureFormat = CaptureFormat.Interleaved;
                BramSize = 256 * 1024;
                DutChipSelect = ADCEvalBase.SPIChipSelect.CSB_1;
            }
            else
            {
                DataCaptureFormat = CaptureFormat.Segmented;
            }
        }

        /// <summary>Create a Cabrillo object, assigning the backing variables to their defaults.</summary>
        /// <param name="name">The name of the 4ch A/D converter.</param>
        /// <param name="device_id">Device ID number for hardware.</param>
        /// <since>01/23/2014</since>
        public Cabrillo(String name, Int32 device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>Create a Cabrillo object, assigning the backing variables to their defaults.</summary>
        /// <param name="name">The name of the 4ch A/D converter.</param>
        /// <since>01/23/2014</since>
        public Cabrillo(String name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        #endregion

        #region Properties

        ///<summary>Gets whether old zero settings used.</summary>
        public bool UseOldZeroSettings
        {
            [Scriptable(Name = "GetUseOldZeroSettings", Description = "Gets whether old zero settings are used in the FPGA.")]
            get;
            [Scriptable(Name = "SetUseOldZeroSettings", Description = "Sets whether old zero settings are used in the FPGA.")]
            set;
        }

        ///<summary>Gets whether Encode Measure Bypass is used.</summary>
        public bool EncodeMeasureBypass
        {
            [Scriptable(Name = "GetEncodeMeasureBypass", Description = "Gets whether Encode Measure Bypass is used in the FPGA.")]
            get;
            [Scriptable(Name = "SetEncodeMeasureBypass", Description = "Sets whether Encode Measure Bypass is used in the FPGA.")]
            set;
        }

        ///<summary>Gets whether Encode &gt; 62.5MHz.</summary>
        public bool Encode
        {
            [Scriptable(Name = "GetEncode", Description = "Gets whether Encode > 62.5MHz in the FPGA.")]
            get;
            [Scriptable(Name = "SetEncode", Description = "Sets whether  Encode > 62.5MHz in the FPGA.")]
            set;
        }

        /// <summary>The SPI chip select that the hardware is using to talk to the board.</summary>
        public ADCEvalBase.SPIChipSelect DutChipSelect { get; private set; }

        /// <summary>Gets an instance for the Settings Control of this type of board.</summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                // A new control is built on each get, so its fields reflect the current values
                // only at that moment.
                CabrilloControl sc = new CabrilloControl(IsInternal);

                InitializeStandardSettings(sc);
                if (_isJesd)
                {
                    // FMC boards in JESD mode expose the output-mode selector instead of the
                    // encode checkboxes. The board name test must match the one used in
                    // ApplySettings and the XML methods so that the same fields round-trip.
                    if (Board != null && Board.Name.Contains("FMC"))
                    {
                        sc.IsZeroSettingsVisible = false;
                        sc.IsEncodeMeasureBypassVisible = false;
                        sc.IsEncodeVisible = false;

                        sc.IsOutputModeVisible = true;
                        sc.SetMode(m_encode, m_lanes, m_data_mode, m_decimator);
                    }
                    else
                    {
                        sc.IsZeroSettingsVisible = false;
                        sc.IsEncodeVisible = true;
                        sc.IsEncodeMeasureBypassVisible = true;
                        sc.IsOutputModeVisible = false;
                        sc.EncodeMeasureBypass = EncodeMeasureBypass;
                        sc.Encode = Encode;
                    }
                    sc.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                }
                else
                {
                    sc.UseOldZeroSettings = UseOldZeroSettings;
                    sc.IsEncodeMeasureBypassVisible = false;
                    sc.IsEncodeVisible = false;
                    sc.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5;
                }

                return sc;
            }
        }
        #endregion

        #region Methods

        /// <summary>Captures data from the board. The returned object is the computer's representation
        /// of the data and differs from board type to board type so code should expect to have
        /// to change this to types or values to the user's expectations.</summary>
        /// <param name="sourceHeader">Contains all information of the waveform to be captured such as
        /// frequency, number of samples, etc.</param>
        /// <returns>The computer's representation of the captured waveform</returns>
        protected override IList Capture(SourceHeader sourceHeader, IList signalHeaders)
        {
            var count = GetMaxCaptureSize(sourceHeader);
            var captureData = new Int32[count];
            if (UseTestDataFile)
            {
                // In test-file mode, the file must hold one integer per line. Reading stops after
                // count values, and any entries not filled by a shorter file stay 0. A non-numeric
                // line throws FormatException.
                using (StreamReader sr = new StreamReader(TestDataFile))
                {
                    String line;
                    Int32 i = 0;
                    while ((line = sr.ReadLine()) != null)
                    {
                        captureData[i] = Convert.ToInt32(line.Trim());
                        if (i + 1 == count)
                        {
                            break;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
            else
            {
                // The hardware capture is taken from the first element of the base result as raw
                // ints, then reshaped by GetDigitalData like the test data.
                captureData = (base.Capture(sourceHeader, signalHeaders)[0] as DigitalData).DataArray;
            }
            
            return GetDigitalData(sourceHeader, captureData);
        }


        /// <summary>This method applies all the setting needed to get the board ready for capturing data.</summary>
        /// <param name="settings_control">The settings control that contains all the parameters necessary
        /// to apply the correct settings to the board and FPGA.</param>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            #region Copy constructor

            CabrilloControl control = settings_control as CabrilloControl;
            if (control != null)
            {
                if (!_isJesd)
                {
                    UseOldZeroSettings = control.UseOldZeroSettings;
                }
                else
                {
                    // For FMC boards, applying settings also sets the clock frequency immediately
                    // from the chosen encode rate.
                    if (Board != null && Board.Name.Contains("FMC"))
                    {
                        m_encode = control.EncodeVal;
                        m_lanes = control.NumberOfLanes;
                        m_data_mode = control.DataMode;
                        m_decimator = control.DecimatorType;
                        _outputModeIndex = control.OutputModeIndex;
                        setClockFrequency(m_encode);
                    }
                    else
                    {
                        EncodeMeasureBypass = control.EncodeMeasureBypass;
                        Encode = control.Encode;
                    }
                }

                // The base settings are applied only when the control is a CabrilloControl; any
                // other control type is ignored.
                base.ApplySettings(control);
            }
            #endregion
        }

        #region Override Methods

        /// <summary>Gets the format of the signal.</summary>
        /// <param name="header">The SignalHeader of the signal to be examined.</param>
        /// <returns>An enum of the SignalFormat bearing the signal's format.</returns>
        protected override SignalFormat GetFormat(SignalHeader header)
        {
            // Demodulator not bypassed (_demodByp 0) means complex output; the value is only
            // current after a capture has read device parameters.
            if (_demodByp == 0)
                return SignalFormat.Complex;
            else
                return SignalFormat.Real;
        }

        /// <summary>Calculates the sample frequency out of the already recorded data on the FPGA from a capture.</summary>
        /// <param name="header">The SignalHeader of the signal being examined.</param>
        /// <returns>The calculated sample frequency of the captured data.</returns>
        protected override double GetSampleFrequency(SignalHeader header)
        {
            // Sample rate is ClockFrequency / (duty * (M + 1)), where duty is 2 when M2X is
            // nonzero. For example, 80 MHz with M = 3 and M2X set gives 80 / (2 * 4) = 10 MHz.
            Int32 duty = _m2x > 0 ? 2 : 1,
                branch = _m + 1;
           
            return ClockFrequency / (duty * branch);
        }

        /// <summary>Gets whether a capture mode is supported or not.</summary>
        /// <param name="count">The ChannelCount to be examined.</param>
        /// <returns>True if the capture mode is supported, or false if not.</returns>
        protected override bool IsCaptureModeSupported(ADCStandardFPGA.ChannelCount count)
        {
            #region Complex Demod Examination

            // Complex demodulated data can only be captured as a single channel; other channel
            // counts are refused before the base check.
            if ((_demodByp == 0) && (count != ADCStandardFPGA.ChannelCount.Single))
                return false;

            #endregion
          
            return base.IsCaptureModeSupported(count);
        }

        /// <summary>Performs tasks necessary to start the capture of data. It eventually uses the triggers and
        /// writes all the registers to demand the capture of data.</summary>
        /// <param name="eventArgs">Contains all the parameters necessary to perform the functions
        /// required to perform the capture.</param>
        protected override void OnStartCapture(CaptureListEventArgs eventArgs)
        {
            SelectHadSpiParameters();

            ADCEvalC b = Board as ADCEvalC;
            if (b != null && b.AllowSPIControl)
            {
                // reg67 starts as zero so that bit 6 is unset and the JESD wait loop runs at least
                // once.
                BitVector reg67 = new BitVector(8), reg64 = new BitVector(8);
               
                #region Encode for 125msps

                if (_isJesd)
                {
                    if (Board.Name.Contains("FMC"))
                    {
                        ProgramClockMultiplier();
                        BitVector b5 = new BitVector(8);
                        b5[3] = 1;
                        b5[4] = _encodeHighFreq;
                        b5[5] = _decimatorLowFreq;
                        // Bit 3 is set constantly, and bits 4 and 5 carry the frequency flags
                        // chosen by ProgramClockMultiplier, which must run first.
                        WriteFpgaRegister(0x06, (byte)b5);
                    }
                    else
                    {
                        _WriteEncodeMeasureBypass();
                    }
                    reg64[2] = 1;
                    WriteFpgaRegister(0x40, (byte)reg64);
                }

                #endregion

                #region JESD Checks

                try
                {
                    Stopwatch stopwatch = new Stopwatch();

                    stopwatch.Start();
                    // The loop condition checks _isJesd first, so non-JESD boards skip polling
                    // entirely and fall through to parameter writes.
                    while (_isJesd && reg67[6] != 1)
	                {
                        reg67 = ReadFpgaRegister(0x4B);
                        Thread.Sleep(200);

                        // Poll the decimator-ready flag (FPGA reg 0x4B bit 6) every 200 ms; after
                        // 60 s the TimeoutException is rethrown as InvalidDataException so callers
                        // see a capture failure. Only JESD boards enter the loop, since reg67
                        // starts at zero.
                        if (stopwatch.ElapsedMilliseconds > 60000	) // 60sec
                            throw new TimeoutException();
                    }
                }
                catch (TimeoutException)
                {
                    throw new InvalidDataException("Timeout while awaiting the \"D1 Decimator Ready Flag\" in the FPGA.");
                }

                #endregion

                #region WriteFPGA Parameters

                // Device parameters must be read before any of the writes below, because every
                // write helper uses the fields filled in here; the helpers also rely on this call
                // order.
                _ReadDeviceParameters();
                _WriteFpgaCaptureFormat();
                _WriteJESD204k();
                _WriteFpgaStartCode();
                _WriteFpgaStartCodeEnable();

                #endregion
            }

            base.OnStartCapture(eventArgs);
        }

        #endregion

        #region Helper Methods

        private void SelectHadSpiParameters()
        {
            if (Board != null)
            {
                if (Board.Name.Contains("FMC"))
                {
                    SpiParameters = 
                        new HadBoardApi.HadSpiParameters(
                            0x1, //prescaler
                            0x0, //first, 0x0 = MSB, 0x1 = LSB
                            0x0); //latch, 0x0 = falling, 0x1 = rising
                }
                else
                {
                    SpiParameters = 
                        new HadBoardApi.HadSpiParameters(
                            0x1, //prescaler
                            0x0, //first, 0x0 = MSB, 0x1 = LSB
                            0x1); //latch, 0x0 = falling, 0x1 = rising
                }
            }
        }

        private void _ReadDeviceParameters()
        {
            BitVector r101 = ReadDeviceRegister(0x10C),
                          r188 = ReadDeviceRegister(0x188),
                          r18B = ReadDeviceRegister(0x18B),
                          r18C = ReadDeviceRegister(0x18C),
                          r113 = ReadDeviceRegister(0x113);

            if (_isJesd)
            {
                if (!Board.Name.Contains("FMC"))
                {
                    // labout b8, we have to use the device parameters to fix "r113" for the fpga
                    BitVector r26 = ReadFpgaRegister(0x4B);
                    // On non-FMC JESD boards the M2X field of device reg 0x113 is overwritten from
                    // FPGA reg 0x4B bit 7 and written back, so _m2x below reflects the patched
                    // value, not the one first read.
                    r113[3, 2] = r26[7];
                    Board.Write(0x113, (byte)r113);
                }

                BitVector r150 = ReadDeviceRegister(0x150),
                          r152 = ReadDeviceRegister(0x152);

                _numOfLanes = (Int32)r150[1, 0];
                _isScrambled = (Int32)r150[7];
                _jesd204kParameter = (Int32)r152[4, 0];
                _startCodeEnable = (Int32)r188[4];
            }
            else
            {
                BitVector r21 = ReadDeviceRegister(0x21);
                _numOfLanes = (Int32)r21[5, 4];
                _lvdsWordWidth = (Int32)r21[1, 0];
                _startCodeEnable = (Int32)r188[0];
            }

            _m2x = (Int32)r113[3, 2];
            _decimByp = (Int32)r113[1];
            _demodByp = (Int32)r113[0];

            BitVector startCode = new BitVector(16);
            startCode[15, 8] = r18B;
            startCode[7, 0] = r18C;
            _startCode = (Int32)startCode;

            // With the decimator active, M comes from the selected profile: profile index is reg
            // 0x10C bits 4:0, each profile is 8 bytes from 0x0F00, and M is byte 4 bits 7:3. For
            // example, profile 3 reads 8 bytes at 0x0F18 and uses the byte at 0x0F1C.
            if (_decimByp == 0)
            {
                var profile = (Int32)r101[4, 0];
                var address = _PROFILE_START + (_PROFILE_SIZE * profile);
                BitVector temp = Board.Read((short)address, _PROFILE_SIZE)[_PROFILE_M_OFFSET];
                _m = (Int32)temp[7, 3];
            }
            else
            {
                // Decimator bypassed means M is forced to 0, so GetSampleFrequency divides only by
                // the duty factor.
                _m = 0;
            }
        }

        private Int32 _TranslateChPerLane()
        {
            #region Reg(0x20) Channles per lane (1-4), enumeration

            Int32 ret;
            if (_isJesd)
            {
                // The JESD lane field maps 0 and 1 to themselves and 16 to 2; every other value,
                // including 2 and 3, maps to 3. A 2-bit read from reg 0x150 can never equal 16, so
                // that case is never taken from the shown reads.
                switch (_numOfLanes)
                {
                    case 0:
                        ret = 0; /*1chpl*/
                        break;
                    case 1:
                        ret = 1; /*2chpl*/
                        break;
                    case 16:
                        ret = 2;
                        break;
                    default:
                        ret = 3;
                        break;
                }
            }
            else
            {
                ret = _numOfLanes;
            }

            return ret;
            #endregion
        }

        private void _WriteFpgaCaptureFormat()
        {
            BitVector cFormat = new BitVector(8);

            if (_isJesd)
            {
                cFormat[1, 0] = _TranslateChPerLane();
                cFormat[7] = _isScrambled;
                WriteFpgaRegister(0x20, (byte)cFormat);
            }
            else
            {
                cFormat[7, 3] = _m;
                cFormat[2, 1] = _TranslateChPerLane();
                cFormat[0] = _demodByp;
                WriteFpgaRegister(0x20, (byte)cFormat);
            }
        }

        private void _WriteJESD204k()
        {
            BitVector jesd_204k = new BitVector(8);

            if (_isJesd)
            {
                jesd_204k[4, 0] = _jesd204kParameter;
                WriteFpgaRegister(0x24, (byte)jesd_204k);
            }
        }

        private void _WriteFpgaStartCode()
        {
            BitVector code = new BitVector(16, _startCode);
            if (_isJesd)
            {
                BitVector r154 = ReadDeviceRegister(0x154);
                // For JESD the low (15 - reg 0x154[3:0]) bits of the start code are cleared. For
                // example, a field value of 11 gives trim 4, clearing bits 3:0; a field value of
                // 15 or more leaves the code unchanged.
                Int32 trim = 15 - (Int32)r154[3, 0];
                if (trim > 0)
                {
                    code[trim - 1, 0] = 0;
                }
                WriteFpgaRegister(0x26, (byte)code[15, 8]);///< Start code, bits[15:8] //1chpl
                WriteFpgaRegister(0x27, (byte)code[7, 0]);///< Start code, bits[7:0] //1chpl
            }
            else
            {
                WriteFpgaRegister(0x21, (byte)code[15, 8]); ///< Start code, bits[15:8]
                WriteFpgaRegister(0x22, (byte)code[7, 0]); ///< Start code, bits[7:0]
            }


        }

        private void _WriteFpgaStartCodeEnable()
        {
            BitVector r23 = new BitVector(8);

            if (_isJesd)
            {
                r23[7] = 1;
                // The FPGA flag is the inverse of the device's start-code-enable bit: it is
                // written as 0 when the device bit is 1.
                r23[6] = (byte)(_startCodeEnable == 1 ? 0 : 1);
                // M takes 5 bits here (bits 5:1), which matches the 5-bit field read from the
                // profile byte.
                r23[5, 1] = _m;
                r23[0] = _demodByp;
                WriteFpgaRegister(0x25, (byte)r23);
            }
            else
            {
                r23[4] = (uint)(UseOldZeroSettings ? 1 : 0);
                r23[3] = (byte)(_startCodeEnable == 1 ? 0 : 1);
                // Bit 2 is set whenever the start code differs from the default of 10098.
                r23[2] = (byte)(_startCode == _START_CODE_DEFAULT ? 0 : 1);
                r23[1, 0] = _lvdsWordWidth;

                WriteFpgaRegister(0x23, (byte)r23); ///< CS Reg
            }
        }

        private void _WriteEncodeMeasureBypass()
        {
            BitVector CDCEinput = new BitVector(8);
            CDCEinput[3] = (uint)(EncodeMeasureBypass ? 1 : 0);
            CDCEinput[4] = (uint)(Encode ? 1 : 0);
            WriteFpgaRegister(0x06, (byte)CDCEinput); ///< SELECT Encode Measure Bypass
        }

        #endregion

        #region Serialization (XML)

        /// <summary>Builds up the configuration from the XmlNode</summary>
        /// <param name="doc">The XmlDocument</param>
        /// <param name="node">The XmlNode</param>
        /// <returns>True if configured</returns>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            Boolean retVal = false;
            if (base.FromXmlNode(doc, node))
            {
                // The attributes that are read depend on _isJesd and the board name at load time,
                // so a file saved under a different board configuration silently keeps the
                // defaults. Enum.Parse throws on an unknown name.
                if (!_isJesd)
                {
                    if (node.HasAttribute("UseOldZeroSettings"))
                        UseOldZeroSettings = Convert.ToBoolean(node.GetAttribute("UseOldZeroSettings"));
                }
                else
                {
                    if (Board != null && Board.Name.Contains("FMC"))
                    {
                        if (node.HasAttribute("encode"))
                            m_encode = (CabrilloControl.EncodeType)Enum.Parse(typeof(CabrilloControl.EncodeType), node.GetAttribute("encode"));

                        if (node.HasAttribute("numberOfLanes"))
                            m_lanes = (CabrilloControl.NumberOfLanesType)Enum.Parse(typeof(CabrilloControl.NumberOfLanesType), node.GetAttribute("numberOfLanes"));

                        if (node.HasAttribute("dataMode"))
                            m_data_mode = (CabrilloControl.DataModeType)Enum.Parse(typeof(CabrilloControl.DataModeType), node.GetAttribute("dataMode"));

                        if (node.HasAttribute("rfDecimator"))
                            m_decimator = (CabrilloControl.RFDecimatorType)Enum.Parse(typeof(CabrilloControl.RFDecimatorType), node.GetAttribute("rfDecimator"));
                    }
                    else
                    {
                        if (node.HasAttribute("EncodeMeasureBypass"))
                            EncodeMeasureBypass = Convert.ToBoolean(node.GetAttribute("EncodeMeasureBypass"));

                        if (node.HasAttribute("Encode"))
                            Encode = Convert.ToBoolean(node.GetAttribute("Encode"));
                    }
                }

                retVal = true;
            }//end if

            return retVal;

        }//end FromXmlNode

        /// <summary>Transfers the configuration to the XmlNode</summary>
        /// <param name="doc">The XmlDocument</param>
        /// <param name="node">The XmlNode</param>
        /// <returns>True if configured</returns>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            Boolean retVal = false;
            if (base.ToXmlNode(doc, node))
            {
                if (!_isJesd)
                {
                    node.SetAttribute("UseOldZeroSettings", UseOldZeroSettings.ToString());
                }
                else
                {
                    if (Board != null && Board.Name.Contains("FMC"))
                    {
                        node.SetAttribute("encode", m_encode.ToString());
                        node.SetAttribute("numberOfLanes", m_lanes.ToString());
                        node.SetAttribute("dataMode", m_data_mode.ToString());
                        node.SetAttribute("rfDecimator", m_decimator.ToString());
                    }
                    else
                    {
                        node.SetAttribute("EncodeMeasureBypass", EncodeMeasureBypass.ToString());
                        node.SetAttribute("Encode", Encode.ToString());
                    }
                }
                retVal = true;
            }//end if

            return retVal;

        }//end ToXmlNode

        #endregion

        // Support for AD9671
        #region Clock Multiplier Programming

        private void ProgramClockMultiplier()
        {
            // Each output mode index selects a set of clock-multiplier register values plus the
            // FPGA reg 0x06 frequency flags. Any unlisted index, including 0, programs nothing and
            // keeps the previous flags.
            switch (_outputModeIndex)
            {
                default:
                    break;
                case 1: //First 40 MSPS
                case 3:
                case 4:
                case 6:
                    WriteDebug("Program Multiplier 40 MSPS Decimator OFF");
                    ProgramClockMultiplier(0x05, 0x4C, 0x00, 0xC0, 0x60, 6);  //Decimator off
                    _encodeHighFreq = 0;
                    _decimatorLowFreq = 0;
                    break;
                case 2:
                case 5:
                    WriteDebug("Program Multiplier 40 MSPS Decimator ON");
                    // This is the only mode with the decimator-low-frequency flag set, and it is
                    // written to FPGA reg 0x06 bit 5.
                    ProgramClockMultiplier(0x05, 0x4C, 0x01, 0xC0, 0x40, 6);
                    _encodeHighFreq = 0;
                    _decimatorLowFreq = 1;
                    break;
                case 7: //First 65 MSPS
                case 9:
                case 11:
                    WriteDebug("Program Multiplier 65 MSPS Decimator 0FF");
                    ProgramClockMultiplier(0x03, 0x8C, 0x00, 0x80, 0x60, 6);  //Decimator off
                    _encodeHighFreq = 1;
                    _decimatorLowFreq = 0;
                    break;
                case 8:
                case 10:
                    WriteDebug("Program Multiplier 65 MSPS Decimator ON");
                    ProgramClockMultiplier(0x03, 0x6C, 0x00, 0xC0, 0x60, 6);
                    _encodeHighFreq = 1;
                    _decimatorLowFreq = 0;
                    break;
                case 12:
                case 13:
                case 14:
                    WriteDebug("Program Multiplier 80 MSPS");
                    ProgramClockMultiplier(0x02, 0xAC, 0x00, 0xC0, 0x60, 6);
                    _encodeHighFreq = 1;
                    _decimatorLowFreq = 0;
                    break;
                case 15:
                case 16:
                case 17:
                    WriteDebug("Program Multiplier 125 MSPS");
                    ProgramClockMultiplier(0x03, 0x8C, 0x00, 0x80, 0x60, 0x0A);
                    _encodeHighFreq = 1;
                    _decimatorLowFreq = 0;
                    break;
            }
        }

        #endregion

        private void ProgramClockMultiplier(byte Reg0x13, byte Reg0x14, byte Reg0x15, byte Reg0x16, byte Reg0x18, byte Reg0x20)
        {
            // Write 0x0 to the Reg 0x7[1] pin register
            WriteFpgaRegister(0x07, 0x02);

            // Disable SDIO Pull down
            UpdateDeviceRegister(0x000, 0x18, DutChipSelect);

            // Program the CDCE90026 
            UpdateDeviceRegister(0x0A, 0x1D, DutChipSelect);
            UpdateDeviceRegister(0x0B, 0xB0, DutChipSelect);
            UpdateDeviceRegister(0x12, 0x00, DutChipSelect);
            UpdateDeviceRegister(0x1F, 0x00, DutChipSelect);

            // Program the CDCE90026 Config Regs 1:3
            UpdateDeviceRegister(0x21, 0xA0, DutChipSelect);
            UpdateDeviceRegister(0x29, 0x20, DutChipSelect);
            UpdateDeviceRegister(0x32, 0xA1, DutChipSelect);
            UpdateDeviceRegister(0x34, 0x60, DutChipSelect);

            // Change Values of Config Regs 1:3
            UpdateDeviceRegister(0x13, Reg0x13, DutChipSelect);
            UpdateDeviceRegister(0x14, Reg0x14, DutChipSelect);
            UpdateDeviceRegister(0x15, Reg0x15, DutChipSelect);
            UpdateDeviceRegister(0x16, Reg0x16, DutChipSelect);
            UpdateDeviceRegister(0x18, Reg0x18, DutChipSelect);
            UpdateDeviceRegister(0x20, Reg0x20, DutChipSelect);

            /// Set Decimator Low Frequency Mode, and check to see if there has been a change in the lane count.  If there has, then execute the LMFC load.
            /// Only needs to load once, but has to be loaded after the LMFC settings have been loaded. 
            if ((_outputModeIndex != _lastOutputModeIndex)||(ReadDeviceRegister(0xE, DutChipSelect) != 0x74))
            {
                WriteDeviceRegister(0xE, 0xF4, DutChipSelect);
                // This is recorded only after the load is written, so a mode change that throws
                // before this point is retried on the next capture.
                _lastOutputModeIndex = _outputModeIndex;
            }

            ///Set program bit
            UpdateDeviceRegister(0x005, 0x01, DutChipSelect);

            // Write Reg 0x7[1] pin register back to decimator output
            WriteFpgaRegister(0x07, 0x00);
        }

        private ADCEvalBase.EvalBoardType GetBoardType()
        {
            // HADv6 is returned when the board is absent or is not an ADCEvalC.
            ADCEvalBase.EvalBoardType boardType = ADCEvalBase.EvalBoardType.HADv6;

            ADCEvalC evalc = Board as ADCEvalC;
            if (evalc != null)
            {
                boardType = evalc.BoardType;
            }

            return boardType;
        }

        private void setClockFrequency(CabrilloControl.EncodeType encode)
        {
            switch (encode)
            {               
                case CabrilloControl.EncodeType._40MSPS:
                    _encodeClockFreq = 40;
                    break;
                case CabrilloControl.EncodeType._65MSPS:
                    _encodeClockFreq = 65;
                    break;
                case CabrilloControl.EncodeType._80MSPS:
                    _encodeClockFreq = 80;
                    break;
                case CabrilloControl.EncodeType._125MSPS:
                    _encodeClockFreq = 125;
                    break;
            }

            // The frequency is converted to Hz through the MHz unit constant. For example, 65
            // becomes 65 * MHz. An encode value without a case keeps the previous
            // _encodeClockFreq.
            Int32 updateval = (_encodeClockFreq * Convert.ToInt32(DotNETRoutines.Constants.FreqUnits.MHz));
            RequestUpdateClockFrequency(new FrequencyEventArgs(updateval));
        }

        #endregion

        #region Private Members

        private int _encodeClockFreq = 40;
        private int _outputModeIndex = 1;
        private int _lastOutputModeIndex = -1;
        private CabrilloControl.EncodeType m_encode = CabrilloControl.EncodeType._40MSPS;
        private CabrilloControl.NumberOfLanesType m_lanes = CabrilloControl.NumberOfLanesType._2Lanes;
        private CabrilloControl.DataModeType m_data_mode = CabrilloControl.DataModeType._Real;
        private CabrilloControl.RFDecimatorType m_decimator = CabrilloControl.RFDecimatorType._OFF;

        #endregion
    }
}
