/*
 * Drives an ADC device that can emit engineering debug words as well as plain samples. Format
 * mode, system clock, bus power down and the ping and pong sub-channel filters live in fields that
 * the settings control, ApplySettings and the XML load and save methods copy back and forth.
 * OnStartCapture writes the first three into FPGA register 0x20 and reads the debug output mode
 * from device register 0x256. Capture then routes each source header: the 0xFFFF source is
 * unpacked and filtered into debug words, and other sources come from hardware or from a test data
 * file. OnStartCapture must run before the captures, because it resets the channel index and count
 * that ReadTestData uses to share file lines among headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using DortaTor.Common;
using System.IO;

namespace RALDAREN.ADC.Device
{
    public class Kanas2Eng : ADCStandardFPGA
    {
        /// <summary>
        /// Set by OnStartCapture from device register 0x256 bits 3:0, or by ReadTestData from the
        /// file's first line; FormatData accepts only Mode1 and Mode2.
        /// </summary>
        public enum OutputModeType
        {
            Normal = 0,
            Mode1 = 1,
            Mode2 = 2
        }

        #region Class Variables

        /// <summary>
        /// Capture sends this source ID to CaptureDebugSource instead of the plain sample path.
        /// </summary>
        private const int DebugSourceID = 0xFFFF;

        /// <summary>
        /// OnStartCapture writes this mode as bits 1:0 of FPGA register 0x20.
        /// </summary>
        private RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType m_data_format_mode;
        /// <summary>
        /// OnStartCapture sets bit 2 of FPGA register 0x20 only when this enum's underlying value
        /// is 0.
        /// </summary>
        private RALDAREN.ADC.Device.Settings.Kanas2BControl.SystemClockType m_system_clock;
        /// <summary>
        /// Written as bit 3 of FPGA register 0x20.
        /// </summary>
        private Boolean m_bus_power_down;
        /// <summary>
        /// Filter codes passed to SelectSubChannel for ping and pong words; kept as int so they
        /// round-trip through XML attributes and the settings control's SelectionType.
        /// </summary>
        private int ping_selection;
        private int pong_selection;

        #endregion

        #region Construction and Such

        public Kanas2Eng(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            // Starts as Normal, so CaptureDebugSource throws until a capture start or a test file
            // sets Mode1 or Mode2.
            this.OutputMode = Kanas2Eng.OutputModeType.Normal;

            this.EnableKilopassFuse = false;
            this.ping_selection = 0;
            this.pong_selection = 0;
            // The base constructor has already run here, so its values of HasDebugData and
            // EnableDataCaptureControls pick the starting format.
            if (HasDebugData || EnableDataCaptureControls)
            {
                m_data_format_mode = RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType.DualDDR;
            }
            else
            {
                m_data_format_mode = RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType.SingleDDRRiseFall;
            }
            m_system_clock = RALDAREN.ADC.Device.Settings.Kanas2BControl.SystemClockType.J3;
            m_bus_power_down = false;
        }

        public Kanas2Eng(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        public Kanas2Eng(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// C# enum casts accept any int, so the setter stores numbers that are not defined members
        /// too; SystemClock behaves the same way.
        /// </summary>
        public int DataFormatMode
        {
            [Scriptable(Name = "GetDataFormatMode", Description = "Gets the data capture FPGA data format mode.")]
            get { return (int)m_data_format_mode; }
            [Scriptable(Name = "SetDataFormatMode", Description = "Sets the data capture FPGA data format mode.")]
            set { this.m_data_format_mode = (RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType)value; }
        }

        public int SystemClock
        {
            [Scriptable(Name = "GetSystemClock", Description = "Gets the data capture FPGA system clock setting.")]
            get { return (int)m_system_clock; }
            [Scriptable(Name = "SetSystemClock", Description = "Sets the data capture FPGA system clock setting.")]
            set { this.m_system_clock = (RALDAREN.ADC.Device.Settings.Kanas2BControl.SystemClockType)value; }
        }

        public Boolean BusPowerDown
        {
            [Scriptable(Name = "GetBusPowerDown", Description = "Gets the data capture FPGA bus power down setting.")]
            get { return this.m_bus_power_down; }
            [Scriptable(Name = "SetBusPowerDown", Description = "Sets the data capture FPGA bus power down setting.")]
            set { this.m_bus_power_down = value; }
        }

        public int PingSelection
        {
            [Scriptable(Name = "GetPingFilter", Description = "Gets the state of ping sub-channel filtering.")]
            get { return ping_selection; }
            [Scriptable(Name = "SetPingFilter", Description = "Sets the state of ping sub-channel filtering.")]
            set { ping_selection = value; }
        }

        public int PongSelection
        {
            [Scriptable(Name = "GetPongFilter", Description = "Gets the state of pong sub-channel filtering.")]
            get { return pong_selection; }
            [Scriptable(Name = "SetPongFilter", Description = "Sets the state of pong sub-channel filtering.")]
            set { pong_selection = value; }
        }

        private Kanas2Eng.OutputModeType OutputMode
        {get; set;}

        /// <summary>
        /// Index into the data array for test data
        /// </summary>
        private int DebugDataChannelIndex
        { get; set; }

        /// <summary>
        /// Controls number of test data samples skipped when reading the test data file
        /// </summary>
        private int DebugDataChannelCount
        { get; set; }

        /// <summary>
        /// A new Kanas2BControl is built on every read from the current fields, and ApplySettings
        /// copies the same members back; when settings are not allowed the result is null.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if ((this.AllowSettings))
                {
                    return new RALDAREN.ADC.Device.Settings.Kanas2BControl(HasDebugData, IsInternal, ADCEvalBase.EvalBoardType.C)
                    {
                        testFileControl = { UseTestDataFile = this.UseTestDataFile, ApplyTestDataFile = this.TestDataFile }, 
                        EnableDataCaptureControls = this.EnableDataCaptureControls, 
                        PingSelection = (RALDAREN.ADC.Device.Settings.Kanas2BControl.SelectionType)ping_selection,
                        PongSelection = (RALDAREN.ADC.Device.Settings.Kanas2BControl.SelectionType)pong_selection, 
                        SystemClock = m_system_clock, 
                        BusPowerDown = m_bus_power_down, 
                        DataFormatMode = m_data_format_mode,
                        IsRampEnabled = IsRampEnabled,
                        IsTriggerEnabled = IsTriggerEnabled,
                        EnableKilopassFuse = this.EnableKilopassFuse,
                        SPIClockRate = (RALDAREN.ADC.Device.Settings.Kanas2BControl.SPIClockRateType)this.SPIClockRate
                    };
                }
                return null;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// A null control or one of another type is ignored, and every field keeps its value.
        /// </summary>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            Kanas2BControl ctrl = settings_control as Kanas2BControl;
            if (ctrl != null)
            {
                this.UseTestDataFile = ctrl.testFileControl.UseTestDataFile;
                this.TestDataFile = ctrl.testFileControl.ApplyTestDataFile;
                this.EnableDataCaptureControls = ctrl.EnableDataCaptureControls;
                this.EnableKilopassFuse = ctrl.EnableKilopassFuse;
                this.ping_selection = (int)ctrl.PingSelection;
                this.pong_selection = (int)ctrl.PongSelection;
                this.m_system_clock = ctrl.SystemClock;
                this.m_bus_power_down = ctrl.BusPowerDown;
                this.m_data_format_mode = ctrl.DataFormatMode;
                this.IsRampEnabled = ctrl.IsRampEnabled;
                this.IsTriggerEnabled = ctrl.IsTriggerEnabled;
                // The control's SPIClockRateType is stored by its number, the reverse of the cast
                // in SettingsControl.
                this.SPIClockRate = (int)ctrl.SPIClockRate;
            }
        }
        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            return base.LoadININode(doc, node);
        }

        /// <summary>
        /// A missing attribute leaves the field as it was, and the fuse and filter attributes are
        /// read only for internal devices. Convert.ToBoolean, Convert.ToInt32 and Enum.Parse throw
        /// on text they cannot parse, so a malformed attribute ends the load with an exception
        /// rather than a false result.
        /// </summary>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if ((base.FromXmlNode(doc, node)))
            {
                if (this.IsInternal)
                {
                    if (node.HasAttribute("enable_kilopass_fuse"))
                        this.EnableKilopassFuse = Convert.ToBoolean(node.GetAttribute("enable_kilopass_fuse"));
                    if (node.HasAttribute("ping_selection"))
                        this.ping_selection = Convert.ToInt32(node.GetAttribute("ping_selection"));
                    if (node.HasAttribute("pong_selection"))
                        this.pong_selection = Convert.ToInt32(node.GetAttribute("pong_selection"));
                }

                if (node.HasAttribute("data_format_mode"))
                {
                    // Enum.Parse reads the text as a member name of the Kanas2Control enum, or as
                    // a number, and the value is then cast to the Kanas2BControl enum by its
                    // number.
                    m_data_format_mode = (RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType)(Enum.Parse(typeof(RALDAREN.ADC.Device.Settings.Kanas2Control.DataFormatModeType), node.GetAttribute("data_format_mode")));

                    // Without debug data a stored DualDDR falls back to SingleDDRRiseFall, the
                    // constructor's fallback mode.
                    if (!this.HasDebugData)
                    {
                        if (RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType.DualDDR == m_data_format_mode)
                            m_data_format_mode = RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType.SingleDDRRiseFall;
                    }
                }

                if (node.HasAttribute("system_clock"))
                {
                    m_system_clock = (RALDAREN.ADC.Device.Settings.Kanas2BControl.SystemClockType)(Enum.Parse(typeof(RALDAREN.ADC.Device.Settings.Kanas2Control.SystemClockType), node.GetAttribute("system_clock")));
                }

                if (node.HasAttribute("bus_power_down"))
                {
                    m_bus_power_down = Convert.ToBoolean(node.GetAttribute("bus_power_down"));
                }

                return base.FromXmlNode(doc, node);
            }
            else
                return false;
        }

        /// <summary>
        /// Enums and bools are written with ToString, giving member names and True or False, which
        /// FromXmlNode parses back; the internal-only attributes match the ones FromXmlNode reads
        /// only for internal devices.
        /// </summary>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                if (this.IsInternal)
                {
                    node.SetAttribute("enable_kilopass_fuse", this.EnableKilopassFuse.ToString());
                    node.SetAttribute("ping_selection", this.ping_selection.ToString());
                    node.SetAttribute("pong_selection", this.pong_selection.ToString());
                }
                node.SetAttribute("data_format_mode", this.m_data_format_mode.ToString());
                node.SetAttribute("system_clock", this.m_system_clock.ToString());
                node.SetAttribute("bus_power_down", this.m_bus_power_down.ToString());

                return base.ToXmlNode(doc, node);
            }
            else
                return false;
        }

        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            // Reset channel index
            DebugDataChannelIndex = 0;
            // ReadTestData keeps one file line in every this many, so each header gets its own
            // interleaved share of the file.
            DebugDataChannelCount = e.Headers.Count;

            // Check if we are reading data values from the debug data file.
            if (UseTestDataFile)
            {
                // This return and the one for other boards skip the register setup and also
                // base.OnStartCapture.
                return;
            }

            ADCEvalC eval = Board as ADCEvalC;
            if (eval == null)
            {
                return;
            }

            // Register 0x20 byte: bit 3 is bus power down, bit 2 is set when the clock value is 0,
            // and bits 1:0 are the format. For example, bus power down on, clock value 0 and
            // DualSDR give 8 + 4 + 2 = 0x0E.
            BitVector b = new BitVector(8, 0);
            b[3] = (m_bus_power_down ? 1 : 0);
            b[2] = ((this.m_system_clock == 0) ? 1 : 0);

            switch (m_data_format_mode)
            {
                case RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType.DualDDR:
                    b[1] = 1; b[0] = 1;
                    break;
                case RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType.DualSDR:
                    b[1] = 1; b[0] = 0;
                    break;
                case RALDAREN.ADC.Device.Settings.Kanas2BControl.DataFormatModeType.SingleDDREvenOdd:
                    b[1] = 0; b[0] = 1;
                    break;
                // SingleDDRRiseFall and any undefined format value both give bits 1:0 = 00.
                default:
                    b[1] = 0; b[0] = 0;
                    break;
            }

            WriteFpgaRegister(0x20, b.Data, 8);
            eval.IsRamOverrideEnabled = true;

            // SPI address 0x256 has the engineering debug mode bits.
            switch ((byte)ReadDeviceRegister(0x256, ADCEvalBase.SPIChipSelect.None)[3, 0])
            {
                case 1: this.OutputMode = Kanas2Eng.OutputModeType.Mode1;
                    break;
                case 2: this.OutputMode = Kanas2Eng.OutputModeType.Mode2;
                    break;
                // Any code other than 1 or 2 gives Normal, and a following debug-source capture
                // then throws in FormatData.
                default: this.OutputMode = Kanas2Eng.OutputModeType.Normal;
                    break;
            }

            // The base start-of-capture work runs only after the register writes and the mode read
            // above.
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Returns debug data read from the test data file.
        /// </summary>
        /// <returns></returns>
        private int[] ReadTestData(SourceHeader sourceHeader)
        {
            // The buffer holds at most the source's maximum capture size.
            int maxCaptureSize = GetMaxCaptureSize(sourceHeader);
            int[] data = new int[maxCaptureSize];
            // The file is reopened and read from its start on each call, so the mode line is
            // parsed again for every header.
            using (StreamReader readMemory = new StreamReader(TestDataFile))
            {
                // The first line of the input file must specify the debug mode.
                string readLine = readMemory.ReadLine();
                // An empty file skips the mode check and leaves OutputMode unchanged; the loop
                // then finds no lines and an empty array is returned.
                if (readLine != null)
                {
                    if ("Mode1" == readLine)
                    {
                        this.OutputMode = Kanas2Eng.OutputModeType.Mode1;
                    }
                    else if ("Mode2" == readLine)
                    {
                        this.OutputMode = Kanas2Eng.OutputModeType.Mode2;
                    }
                    else if ("Normal" == readLine)
                    {
                        this.OutputMode = Kanas2Eng.OutputModeType.Normal;
                    }
                    else
                    {
                        throw new InvalidDataException("The first line of the data file must indicate the output format:"
                                                    + " Mode1, Mode2, or Normal.");
                    }
                }

                int channelIndex = this.DebugDataChannelIndex;
                int channelCount = this.DebugDataChannelCount;
                int dataIndex    = 0;

                // The loop counter counts file lines and keeps those matching this header's index,
                // so with 2 headers the first call keeps file lines 0, 2, 4 and the next call keeps lines 1, 3, 5.
                for (int i = 0;
                     (readLine = readMemory.ReadLine()) != null;
                     i++)
                {
                    if ((i % channelCount) == channelIndex)
                    {
                        // Each kept value is shifted left by two bits, so a line reading 100 is
                        // stored as 400; Convert.ToInt32 throws on a line that is not an integer.
                        data[dataIndex++] = Convert.ToInt32(readLine) << 2;
                        if (dataIndex == maxCaptureSize)
                        {
                            break;
                        }
                    }
                }

                // Shrink data to the size of the actual test vector
                if (dataIndex < data.Length)
                {
                    // A file shorter than the buffer gives a shorter array, not one padded with
                    // zeros.
                    Array.Resize(ref data, dataIndex);
                }
            }

            // Advancing the index makes the next header's call keep the next line of each group.
            this.DebugDataChannelIndex++;

            return data;
        }

        protected override IList Capture(SourceHeader sourceHeader, IList signalHeaderList)
        {
            // The debug source is checked first, so even with a test file its values go through
            // debug-word unpacking; other sources use file samples as they are.
            if (sourceHeader.SourceID == DebugSourceID)
            {
                return CaptureDebugSource(sourceHeader);
            }
            else if (UseTestDataFile)
            {
                int[] data = this.ReadTestData(sourceHeader);
                return GetDigitalData(sourceHeader, data);
            }
            else
            {
                return base.Capture(sourceHeader, signalHeaderList);
            }
        }

        protected override List<DigitalData> CaptureDebugSource(SourceHeader sourceHeader)
        {
            if (sourceHeader.SourceID != DebugSourceID)
            {
                return new List<DigitalData>();
            }

            int maxCaptureSize = GetMaxCaptureSize(sourceHeader);

            int[] returnInts = new int[maxCaptureSize];

            if (UseTestDataFile)
            {
                // File data is unpacked the same way as hardware data, with OutputMode taken from
                // the file's first line instead of the register.
                returnInts = this.ReadTestData(sourceHeader);
            }
            else
            {
                // Hardware debug words are read from source A's channel A data buffer, up to the
                // maximum capture size.
                returnInts = CaptureData(ADCStandardFPGA.SourceID.A, ADCStandardFPGA.CaptureKey.Ch_A_Data, maxCaptureSize);
            }

            int[] debugData = FormatData(returnInts);
            return GetDigitalData(sourceHeader, debugData);
        }
        
        private int[] FormatData(int[] dataIn)
        {
            int[] debugData;
            // Normal has no debug word layout, so only the two engineering modes pass.
            if (OutputMode == Kanas2Eng.OutputModeType.Mode1)
            {
                debugData = this.FormatDebugWord(dataIn, FormatMode1);
            }
            else if (OutputMode == Kanas2Eng.OutputModeType.Mode2)
            {
                debugData = this.FormatDebugWord(dataIn, FormatMode2);
            }
            else
            {
                throw new InvalidDataException("DUT Register 0x256[3:0] does not specify engineering debug mode.");
            }
            return debugData;
        }

        /// <summary>
        /// Packs a 24-bit word with no gaps: fall bit 15 to bit 23, rise bits 15:2 to bits 22:9,
        /// fall bits 14:13 to bits 8:7 and fall bits 8:2 to bits 6:0; rise bits 1:0 and fall bits
        /// 12:9 and 1:0 are dropped. For example, rise 0x0004 and fall 0x8000 give 0x800200.
        /// </summary>
        private int FormatMode1(int rise, int fall)
        {
            int word = ((rise & 0xfffc) << 7) |
                        ((fall & 0x8000) << 8) |
                        ((fall & 0x6000) >> 6) |
                        ((fall & 0x01fc) >> 2);

            return word;
        }

        /// <summary>
        /// The groups land at bits 21:17, 16:14, 13:11, 10:3 and 2:0, filling a 22-bit word. For
        /// example, rise 0x0008 and fall 0x0004 give (0x8 &lt;&lt; 8) | (0x4 &gt;&gt; 2) = 0x801.
        /// </summary>
        private int FormatMode2(int rise, int fall)
        {
            // Mode2 takes rise bits 15:11, 9:7 and 5:3 and fall bits 15:8 and 4:2,
            // moving each group to its own position in the word.
            int word = ((rise & 0xf800) << 6) |
                        ((rise & 0x0380) << 7) |
                        ((rise & 0x0038) << 8) |
                        ((fall & 0xE000) >> 5) |
                        ((fall & 0x1f00) >> 5) |
                        ((fall & 0x001c) >> 2);

            return word;
        }

        /// <summary>
        /// Input is read in groups of four, ping fall then ping rise, then pong fall then pong
        /// rise. Each group yields up to two words, each kept only when its sub-channel passes the
        /// ping or pong filter.
        /// </summary>
        private int[] FormatDebugWord(int[] inData, Func<int, int, int> format)
        {
            int newDataCount = 0;
            // There is one output slot per two inputs; with 8 inputs there are 4 slots, and the
            // loop runs for i = 0 and 2, using inputs 0 to 7.
            int[] outData = new int[inData.Length / 2];

            int j = 0;
            // A trailing partial group of fewer than four input samples is skipped.
            for (int i = 0; i + 1 < outData.Length; i += 2)
            {
                int ping_rise = inData[j + 1];
                int ping_fall = inData[j + 0];
                int ping_word = format(ping_rise, ping_fall);
                // The sub-channel ID is the low three bits of the fall sample, so IDs 3 to 7 pass
                // only with filter code 0.
                int cid0 = ping_fall & 0x7;
                if (SelectSubChannel(cid0, this.PingSelection))
                {
                    outData[newDataCount++] = ping_word;
                }

                int pong_rise = inData[j + 3];
                int pong_fall = inData[j + 2];
                int pong_word = format(pong_rise, pong_fall);
                int cid1 = pong_fall & 0x7;
                if (SelectSubChannel(cid1, this.PongSelection))
                {
                    outData[newDataCount++] = pong_word;
                }

                j += 4;
            }

            // If no debug words were selected, fill the output with a fixed pattern;
            // otherwise shrink it to the selected words.
            if (newDataCount == 0)
            {
                // The filler keeps the full slot count of half the input length, so filter code 4,
                // which rejects every word, still returns a full-length buffer.
                for (int i = 0; i < outData.Length; i++)
                {
                    outData[i] = 0x55555555;
                }
            }
            else if (newDataCount < outData.Length)
            {
                // Unused trailing slots are cut off so only selected words are returned.
                Array.Resize(ref outData, newDataCount);
            }

            return outData;
        }

        /// <summary>
        /// Code 0 keeps every sub-channel, codes 1, 2 and 3 keep sub-channels 0, 1 and 2, and code
        /// 4 or any other value keeps none.
        /// </summary>
        private bool SelectSubChannel(int cid, int selection)
        {
            if (selection == 0)
                return true;
            if (selection == 4)
                return false;

            if (selection == 1 && cid == 0)
                return true;
            if (selection == 2 && cid == 1)
                return true;
            if (selection == 3 && cid == 2)
                return true;

            return false;
        }
        #endregion
    }

}
