/*
 * Kanas2 is an ADC device built on ADCStandardFPGA. It holds data-capture settings and moves them
 * between a settings control, XML attributes and scriptable properties. Those settings are exposed
 * and serialized only after LoadININode has read allow_settings as true. When the device ID is
 * 0xBD, ConfirmConnection checks grade bits read from the chip instead of using the base check. At
 * capture, OnStartCapture writes the format, clock and power-down choices to FPGA register 0x20.
 * CaptureDebugSource then reads raw value pairs from hardware or a test XML file, and FormatData
 * repacks them by output mode, dropping words whose sub-channel fails the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using RALDAREN.Signal.Capture;
using RALDAREN.Signal;
using RALDAREN.Scripting;

using HadBoardApi;
using RALDAREN.ADC.Device.Settings;

using DortaTor.Common;

namespace RALDAREN.ADC.Device
{
    public class Kanas2 : ADCStandardFPGA
    {
        /// <summary>
        /// ConfirmConnection runs the grade check only when DeviceID equals this value; any other
        /// ID uses the base check.
        /// </summary>
        private const int AD6671DeviceID = 0xBD;

        /// <summary>
        /// Stays false until LoadININode reads a true allow_settings attribute. It gates
        /// SettingsControl, FromXmlNode and ToXmlNode.
        /// </summary>
        private bool m_allow_settings = false;
        private Kanas2Control.OutputModeType m_output_mode;
        private Kanas2Control.SubChannelFilterType m_sub_channel_filter;
        private bool m_use_test_data_file;
        private string m_test_data_file;
        private bool m_enable_data_capture_controls;
        private Kanas2Control.DataFormatModeType m_data_format_mode;
        private Kanas2Control.SystemClockType m_system_clock;
        private bool m_bus_power_down;
        /// <summary>
        /// Parsed as hex from the grade_value attribute and compared against field [5,4] of
        /// register 2. It is 0 when the attribute is absent or the base load fails.
        /// </summary>
        private byte m_grade_value;

        public Kanas2(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            InitializeProperties();
        }
        public Kanas2(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }
        public Kanas2(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        /// <summary>
        /// Resets every capture setting to its default. FromXmlNode calls it first, so an attribute
        /// missing from the XML reverts to the default rather than keeping the previous value.
        /// </summary>
        private void InitializeProperties()
        {
            m_output_mode = Kanas2Control.OutputModeType.Mode0;
            m_sub_channel_filter = Kanas2Control.SubChannelFilterType.Off;
            m_use_test_data_file = false;
            m_test_data_file = "";
            // True only for names starting with "AD6671". Because the next test also checks it,
            // such a device defaults to DualDDR even without debug data.
            m_enable_data_capture_controls = IsDualDDRDevice();
            if (this.HasDebugData || m_enable_data_capture_controls)
            {
                m_data_format_mode = Kanas2Control.DataFormatModeType.DualDDR;
            }
            else
            {
                m_data_format_mode = Kanas2Control.DataFormatModeType.SingleDDRRiseFall;
            }
            m_system_clock = Kanas2Control.SystemClockType.J3;
            m_bus_power_down = false;
        }


        /// <summary>
        /// Each scriptable property exposes an enum as an int. The setter casts without a range
        /// check, so any integer is stored as is.
        /// </summary>
        public int OutputMode
        {
            [Scriptable(Name = "GetOutputMode", Description = "Gets the data capture output mode.")]
            get { return (int)m_output_mode; }
            [Scriptable(Name = "SetOutputMode", Description = "Sets the data capture output mode.")]
            set { m_output_mode = (Kanas2Control.OutputModeType) value; }
        }
        public int SubChannelFilter
        {
            [Scriptable(Name = "GetSubChannelFilter", Description = "Gets the Sub-channel filter data capture setting.")]
            get { return (int)m_sub_channel_filter; }
            [Scriptable(Name = "SetSubChannelFilter", Description = "Sets the data capture Sub-channel filter.")]
            set { m_sub_channel_filter = (Kanas2Control.SubChannelFilterType)value; }
        }
        public bool UseTestDataFile
        {
            [Scriptable(Name = "GetUseTestDataFile", Description = "Gets the data capture setting enabling the test data file.")]
            get { return m_use_test_data_file; }
            [Scriptable(Name = "SetUseTestDataFile", Description = "Enables/disables the data capture test data file.")]
            set { m_use_test_data_file = value; }
        }
        public string TestDataFile
        {
            [Scriptable(Name = "GetTestDataFile", Description = "Gets the data capture test data file.")]
            get { return m_test_data_file; }
            [Scriptable(Name = "SetTestDataFile", Description = "Sets the data capture test data file.")]
            set { m_test_data_file = value; }
        }
        public bool EnableDataCaptureControls
        {
            [Scriptable(Name = "GetEnableDataCaptureControls", Description = "Gets the setting for enabling the data capture controls.")]
            get { return m_enable_data_capture_controls; }
            [Scriptable(Name = "SetEnableDataCaptureControls", Description = "Enables/disables the data capture controls.")]
            set { m_enable_data_capture_controls = value; }
        }
        public int DataFormatMode
        {
            [Scriptable(Name = "GetDataFormatMode", Description = "Gets the data capture FPGA data format mode.")]
            get { return (int)m_data_format_mode; }
            [Scriptable(Name = "SetDataFormatMode", Description = "Sets the data capture FPGA data format mode.")]
            set { m_data_format_mode = (Kanas2Control.DataFormatModeType)value; }
        }
        public int SystemClock
        {
            [Scriptable(Name = "GetSystemClock", Description = "Gets the data capture FPGA system clock setting.")]
            get { return (int)m_system_clock; }
            [Scriptable(Name = "SetSystemClock", Description = "Sets the data capture FPGA system clock setting.")]
            set { m_system_clock = (Kanas2Control.SystemClockType)value; }
        }
        public bool BusPowerDown
        {
            [Scriptable(Name = "GetBusPowerDown", Description = "Gets the data capture FPGA bus power down setting.")]
            get { return m_bus_power_down; }
            [Scriptable(Name = "SetBusPowerDown", Description = "Sets the data capture FPGA bus power down setting.")]
            set { m_bus_power_down = value; }
        }


        /// <summary>
        /// Builds a new Kanas2Control on every get, filled from the current fields, or returns null
        /// when settings are not allowed. Edits made on the control reach this device only through
        /// ApplySettings.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (m_allow_settings)
                {
                    Kanas2Control control = new Kanas2Control(this.HasDebugData);
                    this.InitializeStandardSettings(control);

                    control.OutputMode = m_output_mode;
                    control.SubChannelFilter = m_sub_channel_filter;
                    control.UseTestDataFile = m_use_test_data_file;
                    control.TestDataFile = m_test_data_file;
                    control.EnableDataCaptureControls = m_enable_data_capture_controls;
                    control.DataFormatMode = m_data_format_mode;
                    control.SystemClock = m_system_clock;
                    control.BusPowerDown = m_bus_power_down;

                    return control;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Input that is not a Kanas2Control is ignored entirely, and the base settings are not
        /// applied either. The file path is taken from ApplyTestDataFile, not from the TestDataFile
        /// property that the getter fills.
        /// </summary>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            Kanas2Control control = settings_control as Kanas2Control;
            if (control != null)
            {
                base.ApplySettings(control);

                m_output_mode = control.OutputMode;
                m_sub_channel_filter = control.SubChannelFilter;
                m_use_test_data_file = control.UseTestDataFile;
                m_test_data_file = control.ApplyTestDataFile;
                m_enable_data_capture_controls = control.EnableDataCaptureControls;
                m_data_format_mode = control.DataFormatMode;
                m_system_clock = control.SystemClock;
                m_bus_power_down = control.BusPowerDown;
            }
        }

        /// <summary>
        /// Both attributes are read only when the base load succeeds. Otherwise allow_settings
        /// becomes false and the grade becomes 0, so a failed load also disables settings.
        /// </summary>
        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            bool ret_value = base.LoadININode(doc, node);

            if (ret_value && node.HasAttribute("allow_settings"))
            {
                m_allow_settings = Convert.ToBoolean(node.GetAttribute("allow_settings"));
            }
            else
            {
                m_allow_settings = false;
            }

            if (ret_value && node.HasAttribute("grade_value"))
            {
                // Base 16: an attribute of "2" gives 2, and "1F" gives 31.
                m_grade_value = Convert.ToByte(node.GetAttribute("grade_value"), 16);
            }
            else
            {
                m_grade_value = 0;
            }
            return ret_value;
        }

        /// <summary>
        /// Enum.Parse and Convert.ToBoolean throw on values they cannot parse. Nothing is read
        /// unless the base succeeded and allow_settings was set.
        /// </summary>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            InitializeProperties();

            bool ret_value = base.FromXmlNode(doc, node);

            if (ret_value && m_allow_settings)
            {
                // The output mode, sub-channel filter and test-file attributes are read only when
                // debug data is present, matching what ToXmlNode writes.
                if (this.HasDebugData)
                {
                    if (node.HasAttribute("output_mode"))
                    {
                        m_output_mode = (Kanas2Control.OutputModeType)Enum.Parse(typeof(Kanas2Control.OutputModeType), node.GetAttribute("output_mode"));
                    }
                    if (node.HasAttribute("sub_channel_filter"))
                    {
                        m_sub_channel_filter = (Kanas2Control.SubChannelFilterType)Enum.Parse(typeof(Kanas2Control.SubChannelFilterType), node.GetAttribute("sub_channel_filter"));
                    }
                    if (node.HasAttribute("use_test_data_file"))
                    {
                        m_use_test_data_file = Convert.ToBoolean(node.GetAttribute("use_test_data_file"));
                    }
                    if (node.HasAttribute("test_data_file"))
                    {
                        m_test_data_file = node.GetAttribute("test_data_file");
                    }
                }
                if (node.HasAttribute("enable_data_capture_controls"))
                {
                    m_enable_data_capture_controls = Convert.ToBoolean(node.GetAttribute("enable_data_capture_controls"));
                }
                if (node.HasAttribute("data_format_mode"))
                {
                    m_data_format_mode = (Kanas2Control.DataFormatModeType)Enum.Parse(typeof(Kanas2Control.DataFormatModeType), node.GetAttribute("data_format_mode"));
                    // Without debug data, DualDDR from XML is demoted to SingleDDRRiseFall.
                    if (!this.HasDebugData && (Kanas2Control.DataFormatModeType.DualDDR == m_data_format_mode))
                    {
                        m_data_format_mode = Kanas2Control.DataFormatModeType.SingleDDRRiseFall;
                    }
                }
                if (node.HasAttribute("system_clock"))
                {
                    m_system_clock = (Kanas2Control.SystemClockType)Enum.Parse(typeof(Kanas2Control.SystemClockType), node.GetAttribute("system_clock"));
                }
                if (node.HasAttribute("bus_power_down"))
                {
                    m_bus_power_down = Convert.ToBoolean(node.GetAttribute("bus_power_down"));
                }
            }
            return ret_value;
        }

        /// <summary>
        /// Writes the attribute names that FromXmlNode reads. Enum names come from ToString, so
        /// Enum.Parse can read them back.
        /// </summary>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            bool ret_value = base.ToXmlNode(doc, node);

            if (ret_value && m_allow_settings)
            {
                if (this.HasDebugData)
                {
                    node.SetAttribute("output_mode", m_output_mode.ToString());
                    node.SetAttribute("sub_channel_filter", m_sub_channel_filter.ToString());
                    node.SetAttribute("use_test_data_file", m_use_test_data_file.ToString());
                    node.SetAttribute("test_data_file", m_test_data_file.ToString());
                }
                node.SetAttribute("enable_data_capture_controls", m_enable_data_capture_controls.ToString());
                node.SetAttribute("data_format_mode", m_data_format_mode.ToString());
                node.SetAttribute("system_clock", m_system_clock.ToString());
                node.SetAttribute("bus_power_down", m_bus_power_down.ToString());
            }
            return ret_value;
        }


        /// <summary>
        /// Decides the default data-capture-control and data-format settings from the device name
        /// alone.
        /// </summary>
        private bool IsDualDDRDevice()
        {
            return this.Name.StartsWith("AD6671");
        }

        /// <summary>
        /// Check Kanas2's (AD6671) grade version
        /// </summary>
        /// <param name="board">The evaluation board the device is on.</param>
        /// <returns>True if the grade bits read from register 2 match the configured grade value</returns>
        public override bool ConfirmConnection(ADCEvalBase board)
        {
            bool ret_value = false;
            // Selects the chip, reads register 2 into a one-byte BitVector, and succeeds when
            // field [5,4] equals the configured grade value.
            if (DeviceID == AD6671DeviceID)
            {
                board.Select(this.GetChipSelect(board.BoardType));

                BitVector read_return = new BitVector(new byte[] { board.Read(2) });

                if ((byte)read_return[5, 4] == m_grade_value) { ret_value = true; }
            }
            else
            {
                ret_value = base.ConfirmConnection(board);
            }
            return ret_value;
        }



        /// <summary>
        /// Both overrides return the base value unchanged.
        /// </summary>
        protected override ushort GetAlignment(SignalHeader header)
        {
            ushort alignment = base.GetAlignment(header);
            return alignment;
        }
        protected override ushort GetResolution(SignalHeader header)
        {
            ushort resolution = base.GetResolution(header);
            return resolution;
        }

        /// <summary>
        /// Maps the filter setting to a one-hot channel id: Channel0 accepts 1, Channel1 accepts 2
        /// and Channel2 accepts 4. Off and unlisted values accept everything. For example, with
        /// Channel1, cid 2 passes and cid 3 is rejected.
        /// </summary>
        private bool FilterSubChannel(int cid)
        {
            bool isValid = false;
            switch (m_sub_channel_filter)
            {
                case Kanas2Control.SubChannelFilterType.Off:
                default:
                    isValid = true;
                    break;
                case Kanas2Control.SubChannelFilterType.Channel0:
                    isValid = (1 == cid);
                    break;
                case Kanas2Control.SubChannelFilterType.Channel1:
                    isValid = (2 == cid);
                    break;
                case Kanas2Control.SubChannelFilterType.Channel2:
                    isValid = (4 == cid);
                    break;
            }
            return isValid;
        }
        /// <summary>
        /// Reads the input as (rise, fall) pairs, each shifted right 2 bits, and yields at most
        /// half as many words; an odd trailing element is ignored. By default the word is (r
        /// &lt;&lt; 14) | f and the cid is the low three bits of f. Example: the pair {0x14, 0x0C}
        /// gives r=5 and f=3, so word=0x14003 and cid=3.
        /// </summary>
        private int[] FormatDebugWord(int[] inData, Func<int, int, int> format = null, Func<int, int> filter = null)
        {
            int outIdx = 0;
            int[] outData = new int[inData.Length / 2];

            int inIdx = 0;
            for (int n = 0; n < outData.Length; n++)
            {
                int r = inData[inIdx] >> 2;
                int f = inData[inIdx + 1] >> 2;

                int word = (null != format) ? format(r, f) : ((r << 14) | f);
                int cid = (null != filter) ? filter(word) : (f & 0x7);
                if (this.FilterSubChannel(cid))
                {
                    outData[outIdx++] = word;
                }
                inIdx += 2;
            }
            // When no word passes the filter, the full-length array is filled with 0x55555555
            // instead of being returned empty. Otherwise it is trimmed to the accepted count.
            if (0 == outIdx)
            {
                for (int n = 0; n < outData.Length; n++)
                {
                    outData[n] = 0x55555555;
                }
            }
            else if (outIdx < outData.Length)
            {
                Array.Resize(ref outData, outIdx);
            }
            return outData;
        }
        /// <summary>
        /// Places rise from bit 13 upward, moves bit 13 of fall to bit 27, and keeps fall's low 13
        /// bits. Example: rise=1 and fall=0x2001 give 0x2000 | 0x8000000 | 1 = 0x8002001.
        /// </summary>
        private int FormatMode0(int rise, int fall)
        {
            return (rise << 13) | ((fall & 0x2000) << 14) | (fall & 0x1FFF);
        }
        /// <summary>
        /// Uses the same packing as Mode0.
        /// </summary>
        private int FormatMode2(int rise, int fall)
        {
            return FormatMode0(rise, fall);
        }
        /// <summary>
        /// Derives the cid from the composed word. Bit 14 gives 1, then bit 15 gives 2, and
        /// anything else gives 4, so bit 14 wins when both are set. With the default packing, bit
        /// 14 is the lowest bit of r.
        /// </summary>
        private int FilterMode3(int word)
        {
            if (0 != (word & 0x4000)) { return 1; }
            if (0 != (word & 0x8000)) { return 2; }
            return 4;
        }
        /// <summary>
        /// Consumes groups of four inputs and emits two words per group; a trailing group shorter
        /// than four is ignored. When either cid in a group fails the filter, the two output slots
        /// stay zero rather than being removed, unlike FormatDebugWord.
        /// </summary>
        private int[] FormatMode10(int[] dataIn)
        {
            int[] dataOut = new int[(dataIn.Length / 4) * 2];
            for (int outIdx = 0, inIdx = 0; outIdx < dataOut.Length; outIdx += 2, inIdx += 4)
            {
                int sub_a = dataIn[inIdx] >> 2;
                int cid_a = (dataIn[inIdx + 1] >> 2) & 0x07;
                int sub_b = dataIn[inIdx + 2] >> 2;
                int word_b = dataIn[inIdx + 3] >> 2;
                int cid_b = word_b & 0x07;

                if (this.FilterSubChannel(cid_a) && this.FilterSubChannel(cid_b))
                {
                    // First word: sub_b shifted up 14, plus bits 13:12 and 2:0 of word_b (mask
                    // 0x3007).
                    dataOut[outIdx + 0] = (sub_b << 14) | (word_b & 0x3007);
                    // Second word: bits 11:6 of word_b shifted up 16, sub_a shifted up 8, and
                    // cid_a in the low bits.
                    dataOut[outIdx + 1] = ((word_b & 0xFC0) << 16) | (sub_a << 8) | (cid_a);
                }
            }
            return dataOut;
        }
        /// <summary>
        /// Mode0 and Mode2 use custom packing with the default cid. Mode3 uses the default packing
        /// with the FilterMode3 cid. Mode10 has its own layout, and any other mode uses both
        /// defaults.
        /// </summary>
        private int[] FormatData(int[] dataIn)
        {
            int[] dataOut;
            switch (this.m_output_mode)
            {
                case Kanas2Control.OutputModeType.Mode0:
                    dataOut = this.FormatDebugWord(dataIn, this.FormatMode0);
                    break;
                case Kanas2Control.OutputModeType.Mode2:
                    dataOut = this.FormatDebugWord(dataIn, this.FormatMode2);
                    break;
                case Kanas2Control.OutputModeType.Mode3:
                    dataOut = this.FormatDebugWord(dataIn, null, this.FilterMode3);
                    break;
                case Kanas2Control.OutputModeType.Mode10:
                    dataOut = this.FormatMode10(dataIn);
                    break;
                default:
                    dataOut = this.FormatDebugWord(dataIn, null, null);
                    break;
            }
            return dataOut;
        }
        /// <summary>
        /// Serves only source ID 0xFFFF; any other source gets an empty list. The raw buffer is
        /// maxSize long, and it is formatted and then wrapped as digital data.
        /// </summary>
        protected override List<DigitalData> CaptureDebugSource(SourceHeader sourceHeader)
        {
            if (0xFFFF != sourceHeader.SourceID)
            {
                return new List<DigitalData>();
            }
            int maxSize = this.GetMaxCaptureSize(sourceHeader);
            int[] rawData = new int[maxSize];

            if (this.m_use_test_data_file)
            {
                int idx = 0;
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(this.m_test_data_file);
                foreach (XmlNode node in xdoc.DocumentElement.ChildNodes)
                {
                    if (XmlNodeType.Element == node.NodeType)
                    {
                        // Each element supplies two values, from attributes A and B, each parsed
                        // in base 2. Entries not filled by the file stay zero.
                        rawData[idx++] = (int)BitVector.Parse(((XmlElement)node).GetAttribute("A"), 2);
                        rawData[idx++] = (int)BitVector.Parse(((XmlElement)node).GetAttribute("B"), 2);
                        // The check runs after each pair is written, so reading continues only
                        // while both idx and idx+1 are inside the buffer. Example: with maxSize 5,
                        // reading stops after two elements and entry 4 stays zero.
                        if (idx + 1 >= maxSize)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // The hardware capture result replaces the preallocated buffer.
                rawData = this.CaptureData(SourceID.A, CaptureKey.Ch_A_Data, maxSize);
            }
            int[] captureData = this.FormatData(rawData);
            return this.GetDigitalData(sourceHeader, captureData);
        }

        /// <summary>
        /// When the controls are enabled, builds an 8-bit register value. Bit 3 is bus power-down,
        /// bit 2 is set for the J3 clock, and bits 1:0 are the format: DualDDR 11, DualSDR 10,
        /// SingleDDREvenOdd 01, anything else 00. Example: J3 with DualDDR and no power-down writes
        /// 0x07. This register is written before the base capture starts.
        /// </summary>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            if (this.m_enable_data_capture_controls)
            {
                BitVector value = new BitVector(8, 0);
                value[3] = this.m_bus_power_down ? 1 : 0;
                value[2] = (Kanas2Control.SystemClockType.J3 == this.m_system_clock) ? 1 : 0;
                switch (this.m_data_format_mode)
                {
                    case Kanas2Control.DataFormatModeType.DualDDR:
                        value[1] = 1; value[0] = 1;
                        break;
                    case Kanas2Control.DataFormatModeType.DualSDR:
                        value[1] = 1; value[0] = 0;
                        break;
                    case Kanas2Control.DataFormatModeType.SingleDDREvenOdd:
                        value[1] = 0; value[0] = 1;
                        break;
                    default:
                        value[1] = 0; value[0] = 0;
                        break;
                }
                this.WriteFpgaRegister(0x20, (byte)value, 8);
            }
            base.OnStartCapture(e);
            (this.Board as ADCEvalC).IsRamOverrideEnabled = true;
        }
    }
}
