/*
 * Drives the Cheetah1 converter through a standard FPGA that has no external SRAM. OnStartCapture
 * selects the DUT over SPI and packs bits of DUT registers 0x063, 0x06E, 0x070, 0x0F8 and 0x06F
 * into FPGA registers. While doing so it sets FX2_mode, which captureBytesSize reads, and
 * m_wbt_mode, which GetFormat reads, so it must run before those are used. For internal use,
 * Capture gets a debug mode, either stored for test files or read from the DUT, and captures
 * directly or in buffered blocks. It then unpacks three-sample debug words into 32-bit values.
 * Settings travel from the fields into Cheetah1Control and back through ApplySettings, and the XML
 * methods persist debug_mode (internal only) and div_clk_by_5.
 */
namespace RALDAREN.ADC.Device
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Windows.Forms;

    using DortaTor.Common;
    using RALDAREN.Scripting;
    using RALDAREN.Signal;
    using RALDAREN.Signal.Capture;
    using RALDAREN.ADC.Device.Settings;

    /// <summary>
    /// The Cheetah1 customer ADC Device class.
    /// </summary>
    public class Cheetah1 : ADCStandardFPGA
    {
        #region Member variables.
        /// <summary>
        /// This stored debug mode is used only by the test-file capture path and by the settings
        /// control. Hardware captures read the mode from the DUT instead.
        /// </summary>
        private Cheetah1Control.DebugModeType m_debug_mode;
        /// <summary>
        /// This is rebuilt on every SelectDut call from m_enable_4_wired_spi.
        /// </summary>
        private HadBoardApi.HadSpiParameters m_spi_params;

        /// <summary>
        /// Set only by GetApplicationLayerMode and read by GetFormat. It starts as Off, so before
        /// the first OnStartCapture the format reported is TwosComplement.
        /// </summary>
        private WBTMode m_wbt_mode;
        private bool m_div_clk_by_5;
        /// <summary>
        /// Unlike the debug mode and the divide-by-5 flag, this flag is not written to or read from
        /// XML.
        /// </summary>
        private bool m_enable_4_wired_spi;
        #endregion

        #region Public Constructors and Destructor

        /// <summary>
        /// Device object constructor with name, deviceId, and programming method 
        /// </summary>
        /// <param name="name">device name</param>
        /// <param name="device_id">device id number</param>
        /// <param name="program_method">programming method</param>
        public Cheetah1(string name, int device_id, DeviceProgramMethod program_method) : base(name, device_id, program_method)
        {
            // Set cheetah1 specific variables
            this.BramSize = (1 << 18);
            // A zero SRAM size means any fallback to SramSize in Capture yields zero.
            this.SramSize = 0; // Does not have external RAM
            this.SDRAMSize = 0;
            this.GtxRtxEqualization = 7;
            this.EnableDataCaptureControls = true;
            this.FPGAErrorRegister = true;
        }

        /// <summary>
        /// Device object constructor with name and device Id
        /// </summary>
        /// <param name="name">device name</param>
        /// <param name="device_id">device id number</param>
        public Cheetah1(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Device object constructor with name
        /// </summary>
        /// <param name="name">device name</param>
        public Cheetah1(string name) : this(name, -1, DeviceProgramMethod.None) { }

        #endregion

        #region Public Properties

        /// <summary>
        /// Debug Mode Property
        /// </summary>
        public int DebugMode
        {
            // The integer is cast to the enum without a range check, so any value is stored as
            // given.
            [Scriptable(Name = "GetDebugMode", Description = "Gets the test data debug mode.")]
            get { return (int)this.m_debug_mode; }

            [Scriptable(Name = "SetDebugMode", Description = "Sets the test data debug mode.")]
            set { this.m_debug_mode = (Cheetah1Control.DebugModeType)value; }
        }


        /// <summary>
        /// Div clk by5 Property
        /// </summary>
        public bool DivClkBy5
        {
            [Scriptable(Name = "GetDivClkBy5", Description = "Gets the value of DIVCLK divide by 5.")]
            get { return this.m_div_clk_by_5; }

            [Scriptable(Name = "SetDivClkBy5", Description = "Sets the value of DIVCLK divide by 5.")]
            set { this.m_div_clk_by_5 = value; }
        }

        /// <summary>
        /// Enable spi wires Property
        /// </summary>
        public bool Enable4WiredSpi
        {
            [Scriptable(Name = "GetEnable4WiredSpi", Description = "Gets the value of Enable 4 wired SPI.")]
            get { return this.m_enable_4_wired_spi; }

            [Scriptable(Name = "SetEnable4WiredSpi", Description = "Sets the value of Enable 4 wired SPI.")]
            set { this.m_enable_4_wired_spi = value; }
        }

        /// <summary>
        /// fx2 mode flag
        /// </summary>
        public Boolean FX2_mode { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Defines the SettingsControl for Cheetah1 ADC FPGA.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (this.AllowSettings)
                {
                    var control = new Cheetah1Control(this.IsInternal);

                    InitializeStandardSettings(control);
                    // Only ADS7V1 boards get the ADSv71 capture controls. A null board or any
                    // other board type gets HADv6.
                    if (Board != null && Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1)
                        control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                    else
                        control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;

                    // The control starts from the device's current field values, which
                    // ApplySettings later copies back.
                    control.DebugMode = this.m_debug_mode;
                    control.DivClkBy5 = this.m_div_clk_by_5;
                    control.Enable4WiredSpi = this.m_enable_4_wired_spi;

                    return control;
                }

                return null;
            }
        }


        /// <summary>
        /// Returns this signal header
        /// </summary>
        /// <param name="key">valid CaptureKey value, see Cheetah1.CaptureKey enum for valid values</param>
        /// <returns>SignalHeader with the requested key</returns>
        public override SignalHeader GetHeader(int key)
        {
            // Same key rule as the AD9250 header, but with a size argument of 65536.
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 65536);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Applies the settings control
        /// </summary>
        /// <param name="settings_control">device settings control to apply to device</param>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            // A control that is not a Cheetah1Control is ignored entirely, including the base
            // settings.
            Cheetah1Control control = settings_control as Cheetah1Control;
            if (control != null)
            {
                // Base settings are applied first, then the three Cheetah1 fields.
                base.ApplySettings (control);
                DebugMode = (int)control.DebugMode;
                DivClkBy5 = control.DivClkBy5;
                Enable4WiredSpi = control.Enable4WiredSpi;
            }
        }

        /// <summary>
        /// Returns the format information for this device
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        protected override SignalFormat GetFormat(SignalHeader header)
        {
            // m_wbt_mode comes from the last OnStartCapture. Off gives two's complement, and
            // Single or Dual gives time-format data.
            if (m_wbt_mode == WBTMode.Off)
                return SignalFormat.TwosComplement;
            else
                return SignalFormat.Time;
        }


        /// <summary>
        /// Restores the settings of this device from xml.
        /// </summary>
        /// <param name="doc">The XML document</param>
        /// <param name="node">The XML element</param>
        /// <returns>True if it is successful</returns>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            // Cheetah1 attributes are read only if the base restore succeeds. debug_mode is
            // restored only for internal use, and Enum.Parse throws on a name that is not in
            // DebugModeType. Convert.ToBoolean throws unless the text is "True" or "False" in any
            // case.
            if (base.FromXmlNode(doc, node))
            {
                if (IsInternal)
                    if (node.HasAttribute("debug_mode"))
                        m_debug_mode = (Cheetah1Control.DebugModeType)Enum.Parse(typeof(Cheetah1Control.DebugModeType), node.GetAttribute("debug_mode"));
                if (node.HasAttribute("div_clk_by_5"))
                    m_div_clk_by_5 = Convert.ToBoolean(node.GetAttribute("div_clk_by_5"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the settings of this device in xml.
        /// </summary>
        /// <param name="doc">The XML document</param>
        /// <param name="node">The XML element</param>
        /// <returns>True if it is successful</returns>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            // This mirrors FromXmlNode: debug_mode is written only for internal use, and
            // div_clk_by_5 is written as "True" or "False".
            if (base.ToXmlNode(doc, node))
            {
                if (IsInternal)
                    node.SetAttribute("debug_mode", m_debug_mode.ToString());
                node.SetAttribute("div_clk_by_5", m_div_clk_by_5.ToString());
                return true;
            }
            return false;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Runs length / bufferSize separate base captures of bufferSize samples each, copying
        /// block i to offset i * bufferSize in dataIn. For example, 1,048,576 samples with a
        /// 262,144 buffer gives 4 blocks. The integer division drops any remainder, so with 1000
        /// and 300 the last 100 entries keep their earlier contents.
        /// </summary>
        private void GetBufferedData(SourceHeader sourceHeader, int length, long bufferSize, ref int[] dataIn)
        {
            for (int i = 0; i < length / bufferSize; i++)
            {
                SignalHeader header = new SignalHeader("SignalHeader", 0, (int)bufferSize);
                IList list = new System.Collections.ArrayList();
                list.Add(header);

                // read buffered ADC data
                (base.Capture(sourceHeader, list)[0] as DigitalData).DataArray.CopyTo(dataIn, i * bufferSize);
            }
        }

        /// <summary>
        /// Captures the Debug Mode capture word FPGA ADC data
        /// </summary>
        protected override IList Capture(SourceHeader sourceHeader, IList signalHeaders)
        {
            // Non-internal use skips debug-mode handling and returns the base capture unchanged.
            if (IsInternal)
            {
                Cheetah1Control.DebugModeType dbghdr = Cheetah1Control.DebugModeType.Mode0x00;
                int captSize = GetMaxCaptureSize(sourceHeader);
                int[] data1 = new int[captSize];
                int[] data;

                // Test files hold one decimal integer per line, with surrounding whitespace
                // trimmed. The same captSize truncation and zero fill apply as in the AD9250
                // reader, and the debug mode is taken from the stored setting, not the DUT.
                if (UseTestDataFile)
                {
                    dbghdr = m_debug_mode;
                    using (System.IO.StreamReader file = new System.IO.StreamReader(this.TestDataFile))
                    {
                        
                        string line;
                        int index = 0;
                        while ((line = file.ReadLine()) != null)
                        {
                            data1[index] = Convert.ToInt32(line.Trim());
                            
                            if (index + 1 == captSize)
                                break;
                            index++;
                        }
                    }
                    
                }
                else
                {
                    // Read the ADC DebugMode from the DUT Register
                    dbghdr = ReadDebugModeFromDut();

                    // The hardware path requires Board to be an ADCEvalC, because this direct cast
                    // throws otherwise.
                    ADCEvalC adcEval = (ADCEvalC)Board;

                    // Get the sram/bram size
                    long bram_size = GetBramSize() != 0 ? GetBramSize() : BramSize;
                    // The block size falls back to the BramSize property when the FPGA reports
                    // zero.
                    long ram_size = 0;
                    long sdram_size = 0;

                    // With external RAM in use, the SRAM size replaces the BRAM size, falling back
                    // to the SramSize property.
                    if (adcEval.UseRAM)
                    {
                        // External RAM used, set the new size
                        ram_size = GetSramSize();
                        bram_size = ram_size != 0 ? ram_size : SramSize;
                    }

                    // if the data is greater than the bram or SRAM size, use SDRAM instead
                    if (captSize > bram_size && adcEval.BoardType == ADCEvalBase.EvalBoardType.ADS7V1)
                    {
                        // Set the external SDRAM mode
                        sdram_size = initializeCaptureSDRAM(captSize);

                        // If the SDRAM size is not set up by the firmware, use the default value
                        bram_size = sdram_size != 0 ? sdram_size : bram_size;
                    }

                    else
                    {
                        // Every capture that does not move to SDRAM resets the SDRAM capture
                        // state.
                        resetSDRAMCapture();
                    }

                    // Equality also counts as buffered. For example, a captSize of 262,144 against
                    // a 262,144 block goes through GetBufferedData.
                    if (captSize >= bram_size)
                    {
                        // Buffered mode, restrict the block size to 1/2 the bram size if larger time-domain data is used.
                        foreach (SignalHeader header in signalHeaders)
                        {
                            // The block is halved at most once, when any header is time-format
                            // according to base.GetFormat (not this class's override).
                            if (SignalFormat.Time == base.GetFormat(header))
                            {
                                bram_size /= 2;
                                break;
                            }
                        }

                        // data1 keeps its captSize length, and the blocks are written into it in
                        // place.
                        GetBufferedData(sourceHeader, (int)captSize, bram_size, ref data1);

                        // Mode 0x00 needs no unpacking, so the buffered raw data is returned as
                        // is.
                        if (dbghdr == Cheetah1Control.DebugModeType.Mode0x00)
                        {
                            return GetDigitalData(sourceHeader, data1);
                        }
                    }
                    else
                    {
                        // For mode 0x00 the base result is returned with all of its headers. Debug
                        // modes below keep only the first header's array.
                        if (dbghdr == Cheetah1Control.DebugModeType.Mode0x00)
                        {
                            return base.Capture(sourceHeader, signalHeaders);
                        }

                        // Capture our data
                        data1 = (base.Capture(sourceHeader, signalHeaders)[0] as DigitalData).DataArray;
                    }
                }

                // Format captured data for export to the PC.
                data = FormatData(data1, dbghdr);
                
                // Return our signal data.
                return GetDigitalData(sourceHeader, data);
            }
            else
                return base.Capture(sourceHeader, signalHeaders);
        }


        /// <summary>
        /// Method to call before the capture data is acquired from the DUT.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // Holds the application-layer code derived from DUT register 0x063.
            int app_layer_mode;

            // In Manual/Configuration mode, to skip the settings
            ADCEvalC adcEval = Board as ADCEvalC;
            if ((adcEval != null) && (adcEval.AllowSPIControl == true))
            {
                // The DUT must be selected before the Board.Read calls below address it.
                SelectDut();

                // Read registers to match configuration of DUT
                BitVector dutReg0x063 = (BitVector)Board.Read(0x063);
                BitVector dutReg0x06E = (BitVector)Board.Read(0x06E);
                BitVector dutReg0x070 = (BitVector)Board.Read(0x070);
                BitVector dutReg0x0F8 = (BitVector)Board.Read(0x0F8);
                BitVector dutReg0x06F = (BitVector)Board.Read(0x06F);

                // Create variables to store converted value
                BitVector reg0x020 = new BitVector(8, (int)0);
                // Bits not copied from the DUT stay zero in these registers.
                BitVector reg0x024 = new BitVector(8, (int)0);
                BitVector reg0x025 = new BitVector(8, (int)0);

                // Add other control bits
                reg0x020[2, 0] = dutReg0x06E[2, 0];
                // FPGA register 0x020 takes bits 2 to 0 and bit 7 of DUT register 0x06E, and bits
                // 6 to 3 stay zero.
                reg0x020[7] = dutReg0x06E[7];
                // Besides returning the code, this call sets m_wbt_mode as a side effect.
                app_layer_mode = GetApplicationLayerMode(dutReg0x063); //for FX2 mode
                // The codes 0x00 to 0x20 all fit in bits 5 to 0. For example, 0x20 sets bit 5
                // only.
                reg0x025[5, 0] = (BitVector)app_layer_mode;
                // Only code 1, which comes from a 0x063 low nibble of 0x04, enables FX2 mode, and
                // captureBytesSize then scales by 1.6.
                if (app_layer_mode == 1) //check if FX2 mode
                    FX2_mode = true;
                else
                    FX2_mode = false;

                // Bit 7 of FPGA register 0x025 is set when either the user flag is on or bit 0 of
                // DUT register 0x0F8 is 1.
                reg0x025[7] = (m_div_clk_by_5 || Convert.ToBoolean(Convert.ToInt16(dutReg0x0F8[0]))) ? (BitVector)1 : (BitVector)0;

                // FPGA register 0x024 takes bits 4 to 0 of DUT register 0x070.
                reg0x024[4, 0] = dutReg0x070[4, 0];

                WriteFpgaRegister(0x020, (byte)reg0x020, 8);
                WriteFpgaRegister(0x024, (byte)reg0x024, 8);
                WriteFpgaRegister(0x025, (byte)reg0x025, 8);

                var boardType = adcEval.BoardType;
                // ADS7V1 boards get DUT register 0x06F copied into FPGA register 0x023 and no
                // equalization write. Other boards get equalization only when data capture
                // controls are enabled.
                if (boardType == ADCEvalBase.EvalBoardType.ADS7V1)
                {
                    // Write register 0x06F of DUT to the Cheetah1 FPGA register 0x023
                    BitVector reg0x023 = new BitVector(8, (int)0);
                    // The zero-initialised vector created above is replaced outright by the DUT
                    // value.
                    reg0x023 = dutReg0x06F;
                    WriteFpgaRegister(0x023, (byte)reg0x023, 8);
                }
                else if (EnableDataCaptureControls)
                {
                    // Set the GTX/RTX equalization
                    BitVector val = new BitVector(8, GtxRtxEqualization);
                    WriteFpgaRegister(0x021, (byte)val, 8);
                }

                // Here the base hook runs only on the SPI-control path, after all FPGA register
                // writes.
                base.OnStartCapture(e);

                // This is set after the base hook has run.
                adcEval.IsRamOverrideEnabled = true;
            }
        } // OnStartCapture ()

        /// <summary>
        /// The third SPI parameter is 1 when 4-wire SPI is enabled and 0 otherwise. The chip select
        /// depends on the board type.
        /// </summary>
        private void SelectDut()
        {
            if (m_enable_4_wired_spi)
            {
                m_spi_params = new HadBoardApi.HadSpiParameters(1, 0, (short)1);
            }
            else
            {
                m_spi_params = new HadBoardApi.HadSpiParameters(1, 0, (short)0);
            }

           
           Board.Select(GetChipSelect(Board.BoardType), m_spi_params); // Set Start Flag to DUT
        
        }

        /// <summary>
        /// Maps the low nibble of DUT register 0x063 to an application-layer code and sets
        /// m_wbt_mode to match. For example, 0x0C gives Dual and 0x08. Any unlisted nibble gives
        /// Off and 0x00.
        /// </summary>
        private int GetApplicationLayerMode(BitVector dutReg0x063)
        {
            int app_layer_mode = 0x02;

            switch ((int)dutReg0x063[3, 0])
            {
                case 0x04: // Single/Dual Channel Off
                    m_wbt_mode = WBTMode.Off;
                    app_layer_mode = 0x01; // 0x1 = AD9649 single-channel off mode in ApplicationLayer
                    break;
                case 0x08: // Constant Sample
                    m_wbt_mode = WBTMode.Single;
                    app_layer_mode = 0x02; // 0x2 = AD9649 Constant Sample Application Mode in ApplicationLayer
                    break;
                case 0x09: // Dual Tone
                    m_wbt_mode = WBTMode.Single;
                    app_layer_mode = 0x04; // 0x4 = AD9649 Dual Tone Application Mode in ApplicationLayer
                    break;
                case 0x0C: // Custom Pattern Dual
                    m_wbt_mode = WBTMode.Dual;
                    app_layer_mode = 0x08; // 0x08 = AD9649 Custom Pattern Dual Application Mode in ApplicationLayer
                    break;
                case 0x0E: // PN9 Dual 
                    m_wbt_mode = WBTMode.Dual;
                    app_layer_mode = 0x10; // 0x010 = AD9649 PN9 Dual Application Mode in ApplicationLayer
                    break;
                case 0x0D: // PN23 Dual
                    m_wbt_mode = WBTMode.Dual;
                    app_layer_mode = 0x20; // 0x20 = AD9649 PN23 Dual Application Mode in ApplicationLayer
                    break;
                default: // none of the above
                    m_wbt_mode = WBTMode.Off;
                    app_layer_mode = 0x00; // make sure it is in some invalid state
                    break;
            }

            return (app_layer_mode);
        }

        /// <summary>
        /// Reads DUT register 0x2BA and classifies it by range. For example, 0x33 gives Mode0x3X.
        /// Modes 0x4X and 0x5X also need DUT register 0x2E3 to be 0x0C or 0x0D, and throw
        /// otherwise. Values outside every range, such as 0x25 or 0x50, give Mode0x00, which means
        /// raw data.
        /// </summary>
        private Cheetah1Control.DebugModeType ReadDebugModeFromDut()
        {
            // Read DebugMode registers of DUT
            SelectDut();

            Cheetah1Control.DebugModeType dbghdr = Cheetah1Control.DebugModeType.Mode0x00;

            int adcd_regdata = (int)(BitVector)Board.Read(0x2BA);

            if (((adcd_regdata >= 0x21) && (adcd_regdata <= 0x24)))
            {
                dbghdr = Cheetah1Control.DebugModeType.Mode0x2X;
            }
            else if (((adcd_regdata >= 0x31) && (adcd_regdata <= 0x36)))
            {
                dbghdr = Cheetah1Control.DebugModeType.Mode0x3X;
            }
            else if (((adcd_regdata >= 0x41) && (adcd_regdata <= 0x44)))
            {
                // For 0x4X either 0x0C or 0x0D is accepted, and the mode does not depend on which.
                int reg_s53 = Board.Read(0x2E3);
                if (0x0C != reg_s53 && 0x0D != reg_s53)
                    throw new System.ArgumentException("DCAL Debug Mode register value must be 0xC or 0xD for Debug Modes 0x4X");
                dbghdr = Cheetah1Control.DebugModeType.Mode0x4X;
            }
            else if (((adcd_regdata >= 0x51) && (adcd_regdata <= 0x5F)))
            {
                int reg_s53 = Board.Read(0x2E3);
                // For 0x5X, the value of register 0x2E3 picks between the C and D variants, and
                // FormatMode5 handles both the same way.
                if (0x0C == reg_s53)
                    dbghdr = Cheetah1Control.DebugModeType.Mode0x5XC;
                else if (0x0D == reg_s53)
                    dbghdr = Cheetah1Control.DebugModeType.Mode0x5XD;
                else
                    throw new System.ArgumentException("DCAL Debug Mode register value must be 0xC or 0xD for Debug Modes 0x5X");
            }
            else if (((adcd_regdata >= 0x60) && (adcd_regdata <= 0x64)))
            {
                dbghdr = Cheetah1Control.DebugModeType.Mode0x6X;
            }
            else if (((adcd_regdata >= 0x70) && (adcd_regdata <= 0x74)))
            {
                dbghdr = Cheetah1Control.DebugModeType.Mode0x7X;
            }
            return dbghdr;
        }

        /// <summary>
        /// Modes 0x2X, 0x3X and 0x4X share the generic three-sample scan with different bit
        /// packers, and both 0x5X variants use their own scan. Modes 0x6X, 0x7X and 0x00 return the
        /// input unchanged.
        /// </summary>
        private int[] FormatData(int[] dataIn, Cheetah1Control.DebugModeType debugMode)
        {
            int[] data;
            switch (debugMode)
            {
                case Cheetah1Control.DebugModeType.Mode0x2X:
                    data = FormatDebugWord(dataIn, (s1, s2, s3) => FormatMode2(s1, s2, s3));
                    break;
                case Cheetah1Control.DebugModeType.Mode0x3X:
                    data = FormatDebugWord(dataIn, (s1, s2, s3) => FormatMode3(s1, s2, s3));
                    break;
                case Cheetah1Control.DebugModeType.Mode0x4X:
                    data = FormatDebugWord(dataIn, (s1, s2, s3) => FormatMode4(s1, s2, s3));
                    break;
                case Cheetah1Control.DebugModeType.Mode0x5XC:
                case Cheetah1Control.DebugModeType.Mode0x5XD:
                    data = FormatDebugWord5(dataIn, debugMode);
                    break;
                case Cheetah1Control.DebugModeType.Mode0x7X:
                    // Not currently supported
                    data = dataIn;
                    break;
                default:
                    data = dataIn;
                    break;
            };
            return data;
        }

        /// <summary>
        /// A marker is a sample with bit 15 set and bit 14 clear. The marker and the two samples
        /// after it are packed into one output. Samples after a completed triple are ignored until
        /// the next marker, and a marker inside a triple restarts it. Triples never overlap, so at
        /// most Length / 3 outputs fit. For example, 9 samples with markers at 0, 3 and 6 give 3
        /// words.
        /// </summary>
        private int[] FormatDebugWord(int[] dataIn, Func<int, int, int, int> format)
        {
            int result_count = 0;
            int[] dataOut = new int[dataIn.Length / 3];
            int debug_state = 0;
            bool debug_word = false;

            for (int i = 0; i < dataIn.Length; i++)
            {
                debug_word = (((dataIn[i] & 0x8000) != 0) && ((dataIn[i] & 0x4000) == 0));

                if ((debug_state != 0) || (debug_word))
                {
                    if (debug_word)
                    {
                        debug_state = 1;
                    }
                    else if (++debug_state == 3)
                    {
                        dataOut[result_count++] = format(dataIn[i - 2], dataIn[i - 1], dataIn[i]);
                    }
                }
            }

            // When no triple is found, every slot is filled with 0x55555555 instead of returning
            // an empty array.
            if (result_count == 0)
            {
                for (int j = 0; j < dataOut.Length; j++)
                {
                    dataOut[j] = 0x55555555;
                }
            }
            else if (result_count < dataOut.Length)
            {
                System.Array.Resize<int>(ref dataOut, result_count);
            }
            
            return dataOut;
        }

        /// <summary>
        /// Here any sample with bit 15 set can start a triple, but only if the sample two ahead has
        /// bit 15 clear. A word is emitted only when the middle sample has both bits 15 and 14 set.
        /// A marker within two samples of the end stops the scan.
        /// </summary>
        private int[] FormatDebugWord5(int[] dataIn, Cheetah1Control.DebugModeType debugMode)
        {
            int result_count = 0;
            int[] dataOut = new int[dataIn.Length / 3];
            int debug_state = 0;
            bool debug_word;

            for (int i = 0; i < dataIn.Length; i++)
            {
                debug_word = ((dataIn[i] & 0x8000) != 0);

                if ((debug_state != 0) || (debug_word))
                {
                    // While debug_state is 1, the middle sample of a triple is not treated as a
                    // new marker even though its bit 15 is set.
                    if ((debug_state != 1) && debug_word)
                    {
                        if ((i + 2) >= dataIn.Length)
                        {
                            break;
                        }

                        if ((dataIn[i + 2] & 0x8000) == 0)
                        {
                            debug_state = 1;
                        }
                    }
                    else if (++debug_state == 3)
                    { 
                        switch ((dataIn[i - 1] >> 14) & 0x03)
                        {
                            case 0x03: // Capture Pattern
                                dataOut[result_count++] = FormatMode5(dataIn[i - 2], dataIn[i - 1], dataIn[i], debugMode);
                                break;
                        }
                    }
                }
            }

            if (result_count == 0)
            {
                for (int j = 0; j < dataOut.Length; j++)
                {
                    dataOut[j] = 0x55555555;
                }
            }
            else if (result_count < dataOut.Length)
            {
                System.Array.Resize<int>(ref dataOut, result_count);
            }

            return dataOut;
        }

        /// <summary>
        /// The first sample is the marker itself. Its bits 13 to 6 go to bits 31 to 24, bit 5 to
        /// bit 11, and bits 4 to 0 stay in place. The second sample's bits 15 to 12 go to 23 to 20,
        /// bit 11 to bit 5, and bits 10 to 7 to 19 to 16. The third sample keeps bits 15 to 7.
        /// </summary>
        private int FormatMode2(int sample1, int sample2, int sample3)
        {
            // Bit order: T1_Ramp[0],T1_Ramp[1]
            sample1 = ((sample1 & 0x3FC0) << 18) |
                        ((sample1 & 0x0020) << 6) |
                        ((sample1 & 0x001F) << 0);

            sample2 = ((sample2 & 0xF000) << 8) |
                        ((sample2 & 0x0800) >> 6) |
                        ((sample2 & 0x0780) << 9);

            sample3 = sample3 & 0xFF80;

            return sample1 | sample2 | sample3;
        }

        /// <summary>
        /// Each term masks a sample, or for the two unmasked shifts takes all of it, and shifts it
        /// into place. All terms are ORed, so positions they share combine bitwise.
        /// </summary>
        private int FormatMode3(int sample1, int sample2, int sample3)
        {
            return (((sample1 & 0x0800) >> 11) | // D04[0]
                       ((sample1 & 0x0400) >> 9) | // D05[0]
                       ((sample1 & 0x0200) >> 7) | // D06[0]
                       ((sample1 & 0x0100) >> 5) | // D07[0]
                       ((sample1 & 0x0080) >> 3) | // D08[0]
                       ((sample1 & 0x0040) >> 1) | // D09[0]
                       ((sample1 & 0x0020) << 1) | // D10[0]
                       ((sample1 & 0x0010) << 3) | // D11[0]
                       ((sample2 & 0xF000) << 4) | // D12[7:0]
                       ((sample2 & 0x0F00) << 12) |// D04[7:0]
                       (sample2 << 5) |            // D05[7:0]
                       (sample2 << 2) |            // D08[7:0]
                       ((sample2 & 0x0020) << 13) | // D10[0] (Value LSBs 20-16)
                       ((sample2 & 0x0010) << 9) |  // D11[0]
                       ((sample3 & 0xF000) << 12) | // D12[7:0]
                       ((sample3 & 0x0F00) << 20) | // D04[7:0]
                       ((sample3 & 0x0080) << 7) |  // D07[0]
                       ((sample3 & 0x0040) << 4) |  // D08[0]
                       ((sample3 & 0x0020) << 10) | // D10[0] (Value LSBs 35-31)
                       ((sample3 & 0x0010) << 7));  // D11[0]
        }

        /// <summary>
        /// Bit 13 of the three samples lands in bits 29, 19 and 9 respectively.
        /// </summary>
        private int FormatMode4(int sample1, int sample2, int sample3)
        {
            return ((sample1 & 0x2000) << 16) | // Bit 0
                       ((sample2 & 0x2000) << 6) |  // Bit 1
                       ((sample3 & 0x2000) >> 4);   // Bit 2
        }

        /// <summary>
        /// The high half is built from the first sample's bits 14 to 4 (to 31 to 21) and the middle
        /// sample's bits 13 to 9 (to 20 to 16). The low half is built from the third sample's bits
        /// 14 to 4 (to 15 to 5) and the middle sample's bits 8 to 4 (to 4 to 0). The two halves
        /// never overlap, so the final OR merges them.
        /// </summary>
        private int FormatMode5(int sample1, int sample2, int sample3, Cheetah1Control.DebugModeType debugMode)
        {
            sample1 = ((sample1 & 0x7FF0) << 17) |
                        ((sample2 & 0x3E00) << 7);

            sample3 = ((sample3 & 0x7FF0) << 1) |
                        ((sample2 & 0x01F0) >> 4);

            if (debugMode == Cheetah1Control.DebugModeType.Mode0x5XC ||
                    debugMode == Cheetah1Control.DebugModeType.Mode0x5XD)
            {
                // For each half, bit 27 or bit 11 is inverted first, then its top bits are recoded
                // at positions 31 and 29, or 15 and 13.
                sample1 = RawConversion(sample1 ^ 0x08000000, new int[] { 27 + 4, 27 + 2 });
                sample3 = RawConversion(sample3 ^ 0x0800, new int[] { 11 + 4, 11 + 2 });
            }

            return sample1 | sample3;
        }

        /// <summary>
        /// For each position in order, bit pos becomes 1 when bits pos and pos-1 are equal and 0
        /// otherwise, and then bit pos-1 is inverted. For example, bits 15 and 14 of 1 and 0 become
        /// 0 and 1, and 1 and 1 become 1 and 0. Later positions see the results of earlier ones.
        /// </summary>
        private int RawConversion(int sample, int[] msbArray)
        {
            int i;
            foreach (int pos in msbArray)
            {
                i = sample & (1 << pos);
                int nextSampleBit = sample & (1 << (pos - 1));
                // if 2 msbs are different set current bit to 0, else set current bit to 1
                if ((nextSampleBit == 0 && i == 0) || (nextSampleBit != 0 && i != 0))
                {
                    sample = sample | (1 << pos);
                }
                else
                {
                    sample = sample & ~(1 << pos);
                }
                // change next bit
                sample = sample ^ (1 << (pos - 1));
            }
            return sample;
        }

        private void PrintDebugWord (int sample1, int sample2, int sample3, int debugWord)
        {
            const int cntSampleWidth = 16;

            BitVector debug_sample1 = new BitVector (cntSampleWidth, sample1);
            BitVector debug_sample2 = new BitVector (cntSampleWidth, sample2);
            BitVector debug_sample3 = new BitVector (cntSampleWidth, sample3);
            BitVector debug_word = new BitVector (cntSampleWidth * 2, debugWord);
        }

        /// <summary>
        /// Calculations specific to FPGA and SDRAM
        /// </summary>
        /// <param name="captureWords"></param> 
        /// <returns></returns>
        protected override Int64 captureBytesSize(Int64 captureWords)
        {
            // FX2_mode is set by OnStartCapture, so it must run before this. For example, 1000
            // words become 1600 and 1001 words become 1602, since the result is rounded up.
            if (FX2_mode)
            {
                captureWords = (Int64)System.Math.Ceiling(((float)captureWords) * 1.6);
            }
            else
            {
                captureWords = base.captureBytesSize(captureWords);
            }

            return captureWords;
        }
        #endregion
    }
}
