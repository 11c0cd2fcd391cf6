/*
 * Drives an ADC device that captures through an interleaved FPGA path. It holds a data format
 * mode, a system clock choice, a bus power-down flag and ping/pong sub-channel selections, and
 * exchanges them with a settings control and with XML attributes. When capture starts, it either
 * programs FPGA registers from those fields (board type C) or copies device registers into the
 * FPGA (other boards). It then reads device register 0x256 to pick an output mode. Capture sends
 * source ID 0xFFFF down a debug path that packs raw rise/fall words into debug words and filters
 * them by sub-channel. OnStartCapture must run before the test-data reader, because it resets the
 * channel index and count that the reader uses.
 */
using System.Collections.Generic;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using DortaTor.Common;
using System;
using System.IO;

namespace RALDAREN.ADC.Device
{
    public class Kanas2B : ADCStandardFPGAInterleaved
    {
        /// <summary>
        /// Output format of the debug words. It is set from bits 3:0 of device register 0x256 or
        /// from the first line of a test data file, and FormatData accepts only Mode1 and Mode2.
        /// </summary>
        public enum OutputModeType
        {
            Normal = 0,
            Mode1 = 1,
            Mode2  = 2
        }

        /// <summary>
        /// Backing fields for the scriptable int and bool properties below; SettingsControl,
        /// ApplySettings and the XML methods all read and write these fields directly.
        /// </summary>
        private Settings.Kanas2BControl.DataFormatModeType m_data_format_mode;
        private Settings.Kanas2BControl.SystemClockType m_system_clock;
        private bool m_bus_power_down;
        /// <summary>
        /// Selections are read by SelectSubChannel: 0 keeps every word, 4 keeps none, and 1, 2 and
        /// 3 keep only sub-channel IDs 0, 1 and 2; any other value keeps none.
        /// </summary>
        private int m_ping_selection;
        private int m_pong_selection;

        /// <summary>
        /// Gets or sets the output mode.
        /// </summary>
        /// <value>The output mode.</value>
        private OutputModeType OutputMode { get; set; }

        /// <summary>
        /// Initializes a new instance of the Kanas2B class defining name, id and programming method.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="device_id">Device ID.</param>
        /// <param name="program_method">Programming method.</param>
        public Kanas2B(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            // Defaults: Normal output, no kilopass fuse, and ping and pong both 0, so all
            // sub-channels are kept.
            OutputMode = OutputModeType.Normal;
            this.EnableKilopassFuse = false;
            this.PingSelection = 0;
            this.PongSelection = 0;

            // DualDDR is the default only when debug data or capture controls are on; FromXmlNode
            // likewise turns DualDDR back into SingleDDRRiseFall when HasDebugData is false.
            if ((this.HasDebugData == true) || (this.EnableDataCaptureControls == true))
            {
                this.m_data_format_mode = Settings.Kanas2BControl.DataFormatModeType.DualDDR;
            }
            else
            {
                this.m_data_format_mode = Settings.Kanas2BControl.DataFormatModeType.SingleDDRRiseFall;
            }
            
            this.m_system_clock = Kanas2BControl.SystemClockType.J3;
            this.m_bus_power_down = false;
        }

        /// <summary>
        /// Initializes a new instance of the Kanas2B class defining name and id.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <param name="device_id">Device ID.</param>
        public Kanas2B(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Kanas2B class defining name.
        /// </summary>
        /// <param name="name">Device name.</param>
        public Kanas2B(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        /// <summary>
        /// Gets or sets the DataFormatMode.
        /// </summary>
        public int DataFormatMode
        {
            // Scripts see the enum as an int; the setter casts without a range check, so any
            // integer is stored as given.
            [Scriptable(Name = "GetDataFormatMode", Description = "Gets the data capture FPGA data format mode.")]
            get
            {
                return (int)m_data_format_mode;
            }

            [Scriptable(Name = "SetDataFormatMode", Description = "Sets the data capture FPGA data format mode.")]
            set
            {
                m_data_format_mode = (Settings.Kanas2BControl.DataFormatModeType)value;
            }
        }

        /// <summary>
        /// Gets or sets the SystemClock.
        /// </summary>
        public int SystemClock
        {
            // Same int-to-enum cast as DataFormatMode; OnStartCapture tests only for J3 when it
            // sets FPGA bit 2.
            [Scriptable(Name = "GetSystemClock", Description = "Gets the data capture FPGA system clock setting.")]
            get
            {
                return (int)m_system_clock;
            }

            [Scriptable(Name = "SetSystemClock", Description = "Sets the data capture FPGA system clock setting.")]
            set
            {
                m_system_clock = (Settings.Kanas2BControl.SystemClockType)value;
            }
        }

        /// <summary>
        /// Gets or sets the BusPowerDown.
        /// </summary>
        public bool BusPowerDown
        {
            [Scriptable(Name = "GetBusPowerDown", Description = "Gets the data capture FPGA bus power down setting.")]
            get
            {
                return m_bus_power_down;
            }

            [Scriptable(Name = "SetBusPowerDown", Description = "Sets the data capture FPGA bus power down setting.")]
            set
            {
                m_bus_power_down = value;
            }
        }

        /// <summary>
        /// Gets or sets the PingSelection.
        /// </summary>
        public int PingSelection
        {
            // Script names call these Ping/Pong "Filter"; the stored int goes straight to
            // SelectSubChannel for even (ping) words.
            [Scriptable(Name = "GetPingFilter", Description = "Gets the state of ping sub-channel filtering.")]
            get
            {
                return m_ping_selection;
            }

            [Scriptable(Name = "SetPingFilter", Description = "Sets the state of ping sub-channel filtering.")]
            set
            {
                m_ping_selection = value;
            }
        }

        /// <summary>
        /// Gets or sets the PongSelection.
        /// </summary>
        public int PongSelection
        {
            [Scriptable(Name = "GetPongFilter", Description = "Gets the state of pong sub-channel filtering.")]
            get
            {
                return m_pong_selection;
            }

            [Scriptable(Name = "SetPongFilter", Description = "Sets the state of pong sub-channel filtering.")]
            set
            {
                m_pong_selection = value;
            }
        }

        /// <summary>
        /// Per-capture state for ReadTestData: the count is the stride through interleaved file
        /// lines, and the index is the slot of the next source to read.
        /// </summary>
        private int DebugDataChannelIndex { get; set; }
        private int DebugDataChannelCount { get; set; }

        /// <summary>
        /// Gets the SettingsControl.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            // Builds a new Kanas2BControl on each get, as a snapshot of the current fields; edits
            // reach the device only through ApplySettings.
            get
            {
                // Returns null when settings are not allowed.
                if (this.AllowSettings)
                {
                    ADCEvalC eval_board = Board as ADCEvalC;
                    // Board type C is the fallback when Board is not an ADCEvalC.
                    ADCEvalBase.EvalBoardType eval_board_type = ADCEvalBase.EvalBoardType.C;
                    if (eval_board != null)
                    {
                        eval_board_type = eval_board.BoardType;
                    }

                    // The nested testFileControl initializer sets properties on the control's
                    // existing testFileControl object rather than assigning a new one. Ping and
                    // pong ints are cast to SelectionType here and cast back in ApplySettings.
                    return new Kanas2BControl(this.HasDebugData, this.IsInternal, eval_board_type)
                    {
                        testFileControl =
                        {
                            UseTestDataFile = this.UseTestDataFile,
                            ApplyTestDataFile = this.TestDataFile
                        },
                        EnableDataCaptureControls = this.EnableDataCaptureControls,
                        PingSelection = (Settings.Kanas2BControl.SelectionType)this.PingSelection,
                        PongSelection = (Settings.Kanas2BControl.SelectionType)this.PongSelection,
                        SystemClock = m_system_clock,
                        BusPowerDown = m_bus_power_down,
                        DataFormatMode = m_data_format_mode,
                        IsRampEnabled = this.IsRampEnabled,
                        IsTriggerEnabled = this.IsTriggerEnabled,
                        EnableKilopassFuse = this.EnableKilopassFuse,
                        SPIClockRate = (Kanas2BControl.SPIClockRateType)this.SPIClockRate
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Applies the settings.
        /// </summary>
        /// <param name="settings_control">The settings control.</param>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            // Reverse of SettingsControl; a control of any other type fails the cast and is
            // ignored.
            Settings.Kanas2BControl c = settings_control as Settings.Kanas2BControl;
            if (c != null)
            {
                this.UseTestDataFile = c.testFileControl.UseTestDataFile;
                this.TestDataFile = c.testFileControl.ApplyTestDataFile;
                this.EnableDataCaptureControls = c.EnableDataCaptureControls;
                this.EnableKilopassFuse = c.EnableKilopassFuse;
                this.PingSelection = (int)c.PingSelection;
                this.PongSelection = (int)c.PongSelection;
                this.m_system_clock = c.SystemClock;
                this.m_bus_power_down = c.BusPowerDown;
                this.m_data_format_mode = c.DataFormatMode;
                this.IsRampEnabled = c.IsRampEnabled;
                this.IsTriggerEnabled = c.IsTriggerEnabled;
                this.SPIClockRate = (int)c.SPIClockRate;
            }
        }

        /// <summary>
        /// Loads a data node from an ini file.
        /// </summary>
        /// <param name="doc">Ini document: may be null.</param>
        /// <param name="node">Document node</param>
        public override bool LoadININode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            // Adds nothing to the base load.
            return base.LoadININode(doc, node);
        }

        /// <summary>
        /// Loads the device from the XML node.
        /// </summary>
        /// <param name="doc">May be null.</param>
        /// <param name="node">Document node.</param>
        /// <returns>True if the device successfully loaded from the XML node.</returns>
        public override bool FromXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                // Kilopass and ping/pong attributes are read only for internal devices, matching
                // ToXmlNode, which writes them only then.
                if (this.IsInternal)
                {
                    if (node.HasAttribute("enable_kilopass_fuse"))
                    {
                        this.EnableKilopassFuse = Convert.ToBoolean(node.GetAttribute("enable_kilopass_fuse"));
                    }
                    if (node.HasAttribute("ping_selection"))
                    {
                        this.PingSelection = Convert.ToInt32(node.GetAttribute("ping_selection"));
                    }
                    if (node.HasAttribute("pong_selection"))
                    {
                        this.PongSelection = Convert.ToInt32(node.GetAttribute("pong_selection"));
                    }
                }
                if (node.HasAttribute("data_format_mode"))
                {
                    // Attribute text is the enum name that ToXmlNode writes with ToString;
                    // Enum.Parse throws on a name it does not know.
                    this.m_data_format_mode = (Settings.Kanas2BControl.DataFormatModeType)Enum.Parse(typeof(Settings.Kanas2Control.DataFormatModeType), node.GetAttribute("data_format_mode"));
                    // Same rule as the constructor: without debug data, DualDDR is replaced with
                    // SingleDDRRiseFall.
                    if (((this.HasDebugData == false) && (Settings.Kanas2BControl.DataFormatModeType.DualDDR == this.m_data_format_mode)))
                    {
                        this.m_data_format_mode = Settings.Kanas2BControl.DataFormatModeType.SingleDDRRiseFall;
                    }
                }
                if (node.HasAttribute("system_clock"))
                {
                    this.m_system_clock = (Settings.Kanas2BControl.SystemClockType)Enum.Parse(typeof(Settings.Kanas2Control.SystemClockType), node.GetAttribute("system_clock"));
                }
                // Convert.ToBoolean accepts the "True"/"False" text that ToXmlNode writes.
                if (node.HasAttribute("bus_power_down"))
                {
                    this.m_bus_power_down = Convert.ToBoolean(node.GetAttribute("bus_power_down"));
                }

                return base.FromXmlNode(doc, node);
            }

            return false;
        }

        /// <summary>
        /// Exports the device to an XML node.
        /// </summary>
        /// <param name="doc">Xml document.</param>
        /// <param name="node">Document node.</param>
        /// <returns>True if the node was created.</returns>
        public override bool ToXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                if (this.IsInternal)
                {
                    node.SetAttribute("enable_kilopass_fuse", this.EnableKilopassFuse.ToString());
                    node.SetAttribute("ping_selection", this.PingSelection.ToString());
                    node.SetAttribute("pong_selection", this.PongSelection.ToString());
                }
                // Enum fields are written as names, not numbers, so FromXmlNode's Enum.Parse can
                // read them back.
                node.SetAttribute("data_format_mode", m_data_format_mode.ToString());
                node.SetAttribute("system_clock", m_system_clock.ToString());
                node.SetAttribute("bus_power_down", m_bus_power_down.ToString());

                return base.ToXmlNode(doc, node);
            }

            return false;
        }

        /// <summary>
        /// Called when capturing starts.
        /// </summary>
        /// <param name="e">A CaptureListEventArgs specifying arguments.</param>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // Reset on every capture; the header count becomes the stride ReadTestData uses to
            // deal file lines to sources.
            this.DebugDataChannelIndex = 0;
            this.DebugDataChannelCount = e.Headers.Count;

            // With a test data file, no hardware is touched and base.OnStartCapture is not called;
            // the output mode then comes from the file's first line.
            if (UseTestDataFile)
            {
                return;
            }

            // Boards that are not ADCEvalC also return early, skipping register setup, the 0x256
            // read and the base call.
            ADCEvalC eval_board = Board as ADCEvalC;
            if (eval_board == null)
            {
                return;
            }

            if (eval_board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                // Builds an 8-bit value from zero: bit 3 is bus power down, bit 2 is set for clock
                // J3, and bits 1:0 encode the format (DualDDR 11, DualSDR 10, SingleDDREvenOdd 01,
                // anything else 00). Example: power down off, J3, DualSDR gives 0b0110 = 0x06 in
                // FPGA register 0x20.
                BitVector io_02_ad = new BitVector(8, 0);
                io_02_ad[3] = (BitVector)(this.m_bus_power_down ? 1 : 0);
                io_02_ad[2] = (BitVector)((this.m_system_clock == Kanas2BControl.SystemClockType.J3) ? 1 : 0);

                switch (this.m_data_format_mode)
                {
                    case Kanas2BControl.DataFormatModeType.DualDDR:
                        {
                            io_02_ad[1] = (BitVector)1;
                            io_02_ad[0] = (BitVector)1;
                            break;
                        }
                    case Kanas2BControl.DataFormatModeType.DualSDR:
                        {
                            io_02_ad[1] = (BitVector)1;
                            io_02_ad[0] = (BitVector)0;
                            break;
                        }
                    case Kanas2BControl.DataFormatModeType.SingleDDREvenOdd:
                        {
                            io_02_ad[1] = (BitVector)0;
                            io_02_ad[0] = (BitVector)1;
                            break;
                        }
                    default:
                        {
                            io_02_ad[1] = (BitVector)0;
                            io_02_ad[0] = (BitVector)0;
                            break;
                        }
                }
                this.WriteFpgaRegister(0x20, (byte)io_02_ad, 8);

                // RAM override is turned on only on this type C branch.
                eval_board.IsRamOverrideEnabled = true;
            }
            else
            {
                // Read-modify-write of FPGA register 0x06, so only bit 3 (kilopass fuse) changes
                // and the other bits are kept.
                BitVector fpga281_ad = ReadFpgaRegister(0x06, 8);
                fpga281_ad[3] = (BitVector)((this.EnableKilopassFuse == true) ? 1 : 0);
                WriteFpgaRegister(0x06, (byte)fpga281_ad, 8);

                // Copies device registers 0xAF, 0xB0, 0xB1 and 0xB2 into FPGA registers 0x20,
                // 0x23, 0x24 and 0x25, each cast to a byte.
                WriteFpgaRegister(0x20, (byte)ReadDeviceRegister(0xAF, ADCEvalBase.SPIChipSelect.None), 8);
                WriteFpgaRegister(0x23, (byte)ReadDeviceRegister(0xB0, ADCEvalBase.SPIChipSelect.None), 8);
                WriteFpgaRegister(0x24, (byte)ReadDeviceRegister(0xB1, ADCEvalBase.SPIChipSelect.None), 8);
                WriteFpgaRegister(0x25, (byte)ReadDeviceRegister(0xB2, ADCEvalBase.SPIChipSelect.None), 8);
            }

            // Takes bits 3:0 of device register 0x256: 1 gives Mode1, 2 gives Mode2, and every
            // other value gives Normal, which makes a later debug capture throw in FormatData.
            switch ((byte)ReadDeviceRegister(0x256, ADCEvalBase.SPIChipSelect.None)[3, 0])
            {
                case 1:
                    OutputMode = OutputModeType.Mode1;
                    break;
                case 2:
                    OutputMode = OutputModeType.Mode2;
                    break;
                default:
                    OutputMode = OutputModeType.Normal;
                    break;
            }

            // The base runs last, after the FPGA registers and output mode are set.
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Returns up to GetMaxCaptureSize values for the current source from the test data file,
        /// reopening the file on each call. An empty file leaves the mode unchanged and returns an
        /// empty array.
        /// </summary>
        private int[] ReadTestData(SourceHeader sourceHeader)
        {
            int length = base.GetMaxCaptureSize(sourceHeader);

            int[] dataIn = new int[length];

            using (StreamReader sr = new StreamReader(this.TestDataFile))
            {
                string line;
                // The first line must name the output mode; any other text throws
                // InvalidDataException before data is read.
                if ((line = sr.ReadLine()) != null)
                {
                    if ("Mode1" == line)
                    {
                        OutputMode = OutputModeType.Mode1;
                    }
                    else if ("Mode2" == line)
                    {
                        OutputMode = OutputModeType.Mode2;
                    }
                    else if ("Normal" == line)
                    {
                        OutputMode = OutputModeType.Normal;
                    }
                    else
                    {
                        throw new System.IO.InvalidDataException(
                            "The first line of the data file must indicate the output format:" +
                            " Mode1, Mode2, or Normal.");
                    }
                }

                int m = this.DebugDataChannelIndex;
                int n = this.DebugDataChannelCount;

                int j = 0;
                // k counts data lines from 0, so source m takes the lines where k % n equals m.
                // With n = 2, source 0 takes data lines 1, 3, 5 and source 1 takes lines 2, 4, 6.
                for (int k = 0; (line = sr.ReadLine()) != null; k++)
                {
                    if (k % n == m)
                    {
                        // Each value is shifted left by 2, so the low two bits are zero; for
                        // example "5" becomes 20. The format masks shift right by 2 to read it
                        // back.
                        dataIn[j++] = (Convert.ToInt32(line) << 2);
                        if (j == length)
                        {
                            break;
                        }
                    }
                }
                // Trims the array when the file runs out before the capture length is reached.
                if (j < dataIn.Length)
                {
                    Array.Resize(ref dataIn, j);
                }
            }
            // Advances the slot so the next source read during this capture takes the next
            // interleaved line.
            this.DebugDataChannelIndex++;

            return dataIn;
        }

        /// <summary>
        /// Captures the specified source header.
        /// </summary>
        /// <param name="sourceHeader">The source header.</param>
        /// <param name="signalHeaderList">The signal header list.</param>
        /// <returns>An IList of captured data.</returns>
        protected override System.Collections.IList Capture(SourceHeader sourceHeader, System.Collections.IList signalHeaderList)
        {
            // ID 0xFFFF selects the debug path; other sources take raw test-file values
            // unformatted or go to the base capture.
            if (sourceHeader.SourceID == 0xFFFF)
            {
                return this.CaptureDebugSource(sourceHeader);
            }

            if (this.UseTestDataFile == true)
            {
                int[] dataIn = ReadTestData(sourceHeader);
                return GetDigitalData(sourceHeader, dataIn);
            }

            return base.Capture(sourceHeader, signalHeaderList);
        }

        /// <summary>
        /// Captures debug source.
        /// </summary>
        /// <param name="sourceHeader">The source header.</param>
        /// <returns>Captured data.</returns>
        protected override List<DigitalData> CaptureDebugSource(SourceHeader sourceHeader)
        {
            // Any other source ID yields an empty list.
            if (sourceHeader.SourceID != 0xFFFF)
            {
                return new List<DigitalData>();
            }

            // The length requested here becomes the sample count for the hardware read; the
            // initial buffer is replaced in both branches.
            int length = this.GetMaxCaptureSize(sourceHeader);
            int[] dataIn = new int[length];

            if (this.UseTestDataFile == true)
            {
                dataIn = ReadTestData(sourceHeader);
            }
            else
            {
                dataIn = CaptureData(SourceID.A, CaptureKey.Ch_A_Data, length);
            }

            // Packing roughly halves the count: each group of four raw words gives at most two
            // debug words.
            int[] formattedData = FormatData(dataIn);

            return GetDigitalData(sourceHeader, formattedData);
        }

        /// <summary>
        /// Chooses the packing function from OutputMode; Normal has none and throws, even when the
        /// mode came from a test file.
        /// </summary>
        private int[] FormatData(int[] dataIn)
        {
            switch (OutputMode)
            {
                case OutputModeType.Mode1:
                    return FormatDebugWord(dataIn, FormatMode1);

                case OutputModeType.Mode2:
                    return FormatDebugWord(dataIn, FormatMode2);

                default:
                    throw new InvalidDataException("DUT Register 0x256[3:0] does not specify engineering debug mode.");
            }
        }

        /// <summary>
        /// Builds a 24-bit word: rise bits 15:2 go to bits 22:9, fall bit 15 to bit 23, fall bits
        /// 14:13 to bits 8:7, and fall bits 8:2 to bits 6:0. Example: rise 0x0004, fall 0 gives
        /// 0x200.
        /// </summary>
        private int FormatMode1(int rise, int fall)
        {
            return ((rise & 0xFFFC) << 7) |
                   ((fall & 0x8000) << 8) |
                   ((fall & 0x6000) >> 6) |
                   ((fall & 0x01FC) >> 2);
        }

        /// <summary>
        /// Builds a 22-bit word with no gaps: rise bits 15:11 go to 21:17, 9:7 to 16:14 and 5:3 to
        /// 13:11, and fall bits 15:13 go to 10:8, 12:8 to 7:3 and 4:2 to 2:0. Example: rise 0x0008,
        /// fall 0 gives 0x0800.
        /// </summary>
        private int FormatMode2(int rise, int fall)
        {
            return ((rise & 0xF800) << 6) |
                   ((rise & 0x0380) << 7) |
                   ((rise & 0x0038) << 8) |
                   ((fall & 0xE000) >> 5) |
                   ((fall & 0x1F00) >> 5) |
                   ((fall & 0x001C) >> 2);
        }

        /// <summary>
        /// Reads input in groups of four: [k] even rise, [k+1] odd rise, [k+2] even fall, [k+3] odd
        /// fall. Output room is half the input, and a trailing group of fewer than four words is
        /// dropped. Example: 8 inputs give 2 groups, so up to 4 outputs.
        /// </summary>
        private int[] FormatDebugWord(int[] inData, Func<int, int, int> format)
        {
            int j = 0;
            int[] outData = new int[inData.Length / 2];

            for (int i = 0, k = 0; i < outData.Length && k + 3 < inData.Length; i += 2, k += 4)
            {
                int even_rise = inData[k + 0];
                int even_fall = inData[k + 2];
                int even_formatted = format(even_rise, even_fall);
                // The sub-channel ID is the low three bits of the raw fall word, taken before
                // packing.
                int even_cid = even_fall & 0x7;

                // Even words are filtered by PingSelection and odd words by PongSelection.
                if (SelectSubChannel(even_cid, PingSelection))
                {
                    outData[j++] = even_formatted;
                }

                int odd_rise = inData[k + 1];
                int odd_fall = inData[k + 3];
                int odd_formatted = format(odd_rise, odd_fall);
                int odd_cid = odd_fall & 0x7;

                if (SelectSubChannel(odd_cid, PongSelection))
                {
                    outData[j++] = odd_formatted;
                }
            }

            // When nothing passes the filter, the whole buffer is filled with 0x55555555 instead
            // of returning an empty array.
            if (0 == j)
            {
                for (int i = 0; i < outData.Length; i += 1)
                {
                    outData[i] = 0x55555555;
                }
            }
            else if (j < outData.Length)
            {
                // Trims the output to the words that were kept.
                Array.Resize(ref outData, j);
            }

            return outData;
        }

        /// <summary>
        /// Example: selection 2 keeps cid 1 and drops cid 0. Selection 0 keeps everything whatever
        /// the cid; negative values or values above 4 keep nothing.
        /// </summary>
        private bool SelectSubChannel(int cid, int selection)
        {
            if (selection == 0)
            {
                return true;
            }

            if (selection == 4)
            {
                return false;
            }

            if (selection == 1 && cid == 0)
            {
                return true;
            }

            if (selection == 2 && cid == 1)
            {
                return true;
            }

            if (selection == 3 && cid == 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The widths match the packers: 24 bits for Mode1 and 22 otherwise, with 16-bit rise and
        /// fall inputs.
        /// </summary>
        private void PrintDebugWord(int rise, int fall, int word)
        {
            int subChannelCountBits;

            if (OutputMode == OutputModeType.Mode1)
            {
                subChannelCountBits = 24;
            }
            else
            {
                subChannelCountBits = 22;
            }

            BitVector left = new BitVector(16, rise);
            BitVector right = new BitVector(16, fall);
            BitVector join = new BitVector(subChannelCountBits, word);
        }
    }
}
