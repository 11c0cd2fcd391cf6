/*
 * Defines the shared FPGA-side base for ADC evaluation devices. It builds each device's capture
 * keys and signal headers from its channel and DDC counts. It chooses a capture mode (Single, Dual
 * or multi-channel) from the requested lengths and the FIFO sizes of the board type, then programs
 * the FPGA input, output, mode and option registers before each source is read. Settings move
 * between the object, a settings control, XML attributes and scripting. FPGA error registers are
 * decoded into log entries or exceptions, and an I2C register sequence is run when the SDRAM clock
 * reading falls outside its window.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DortaTor.Common;

using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

using BaseBlockControls;

using CustomForms;

using HadBoardApi;

using sdpApi1.Peripherals;

namespace RALDAREN.ADC.Device {

    /// <summary>
    /// Standard implementation of the ADC for FPGA boardtype
    /// </summary>
    public abstract class ADCStandardFPGA : ADCBase {
        // Constants
        #region

        private const Int32 RAM_SIZE_KWORDS = 64 * 1024;                // Capture Memory SDRAM size in Kilo-words
        /// <summary>
        /// 2^32 words, the largest SDRAM size GetSDRAMSize can report. RAM_SIZE_KWORDS (65536)
        /// above is the granularity that initializeCaptureSDRAM rounds the requested capture size
        /// up to.
        /// </summary>
        private const Int64 RAM_SIZE_WORDS = 4294967296; // Capture memory SDRAM size in words

        /// <summary>
        /// ORed into the address on 16-bit FPGA register accesses and added to ErrorRegisters
        /// values in log messages. For example, 0x45 becomes 0x145, and Reg0x150's value 80 becomes
        /// 0x150.
        /// </summary>
        private const int FPGA_ADDRESS_OFFSET = 0x100;

        // HAD SDRAM clock frequency limits
        private const int SDRAM_CLOCK_FREQ_MIN = 10000;
        /// <summary>
        /// checkI2Cwrite compares the 16-bit value read from FPGA register 0x45 against this
        /// inclusive window [10000, 21000].
        /// </summary>
        private const int SDRAM_CLOCK_FREQ_MAX = 21000;

        /// <summary>
        /// Per-channel FIFO depths. Each halving of depth goes with a doubling of channels, so
        /// single 65536 = 2 × dual = 4 × quad = 8 × octal.
        /// </summary>
        private const int _SINGLE_FIFO_SIZE = 65536;
        private const int _DUAL_FIFO_SIZE = 32768;
        private const int _QUAD_FIFO_SIZE = 16384;
        private const int _OCTAL_FIFO_SIZE = 8192;
        /// <summary>
        /// HADv6 depths are four times the standard ones at every channel count. For example, HADv6
        /// octal is 32768 against 8192.
        /// </summary>
        private const int _HADV6_SINGLE_FIFO_SIZE = 262144;
        private const int _HADV6_DUAL_FIFO_SIZE = 131072;
        private const int _HADV6_QUAD_FIFO_SIZE = 65536;
        private const int _HADV6_OCTAL_FIFO_SIZE = 32768;
        /// <summary>
        /// SRAM depths: 4194304 (4M) words single and 2097152 (2M) dual.
        /// _SetDefaultCaptureParameters uses the dual figure as the dual limit when the board uses
        /// RAM.
        /// </summary>
        private const int _SINGLE_SRAM_SIZE = 4194304;
        private const int _DUAL_SRAM_SIZE = 2097152;
        #endregion
        // Enumerations
        #region
        public enum WBTMode {
            Off, Single, Dual
        }

        public enum DataType {
            Raw,
            Formatted,
            Interleaved
        }

        /// <summary>
        /// Its members' numeric values (0 to 3 in declaration order) are what GetParseMethod
        /// reports.
        /// </summary>
        protected enum ParseMethods {
            _16BitWords,
            _32BitWords,
            _18BitLSB,
            _18BitMSB
        }

        /// <summary>
        /// The values equal the channel counts. GetKeys uses them directly as key counts, and
        /// GetCaptureModeValue maps them to register codes 0 to 4.
        /// </summary>
        protected enum ChannelCount {
            Single = 1, Dual = 2, Quad = 4, Octal = 8, Hex = 16
        }

        public enum SerialScramblerType {
            Scrambled, Unscrambled
        }

        public enum SerialLaneCountType {
            One,
            Two,
            Four,
            Six,
            Eight,
        }

        // supported capture request key values
        protected enum CaptureKey {
            /// <summary>
            /// Declaration order is load-bearing. GetKeys takes the first N channel keys by
            /// position from Enum.GetValues, and GetDDCKeys adds an offset to Ch_DDC0_Data. Ch_A to
            /// Ch_P are therefore 0 to 15, DDC0 to DDC7 are 16 to 23, and Debug_Data is 26.
            /// </summary>
            Ch_A_Data,      // Channel A Data
            Ch_B_Data,      // Channel B Data
            Ch_C_Data,      // Channel C Data
            Ch_D_Data,      // Channel D Data
            Ch_E_Data,      // Channel E Data
            Ch_F_Data,      // Channel F Data
            Ch_G_Data,      // Channel G Data
            Ch_H_Data,      // Channel H Data
            Ch_I_Data,      // Channel I Data
            Ch_J_Data,      // Channel J Data
            Ch_K_Data,      // Channel K Data
            Ch_L_Data,      // Channel L Data
            Ch_M_Data,      // Channel M Data
            Ch_N_Data,      // Channel N Data
            Ch_O_Data,      // Channel O Data
            Ch_P_Data,      // Channel P Data
            Ch_DDC0_Data,   // DDC Cahnnel 0 Data
            Ch_DDC1_Data,   // DDC Cahnnel 1 Data
            Ch_DDC2_Data,   // DDC Cahnnel 2 Data
            Ch_DDC3_Data,   // DDC Cahnnel 3 Data
            Ch_DDC4_Data,   // DDC Cahnnel 4 Data
            Ch_DDC5_Data,   // DDC Cahnnel 5 Data
            Ch_DDC6_Data,   // DDC Cahnnel 6 Data
            Ch_DDC7_Data,   // DDC Cahnnel 7 Data
            Ch_A_Overrange, // Channel A Overrange
            Ch_B_Overrange, // Channel B Overrange
            Debug_Data,     // Debug Data
        }

        protected enum CaptureSize {
            _512 = 512,
            _1k = 1 * 1024,
            _2k = 2 * 1024,
            _4k = 4 * 1024,
            _8k = 8 * 1024,
            _16k = 16 * 1024,
            _32k = 32 * 1024,
            _64k = 64 * 1024,
            _128k = 128 * 1024,
            _256k = 256 * 1024,
            _512k = 512 * 1024,
            _1024k = 1024 * 1024,
            _2048k = 2048 * 1024,
            _4096k = 4096 * 1024,
            _8192k = 8192 * 1024,
        };

        /// <summary>
        /// Each value matches an id registered in the constructor's SourceList and maps to the
        /// CaptureKey with the same number in GetKeys(SourceHeader). 16 to 23 is the range
        /// IsDDCMode tests.
        /// </summary>
        protected enum SourceID {
            A = 0,
            B = 1,
            C = 2,
            D = 3,
            E = 4,
            F = 5,
            G = 6,
            H = 7,
            I = 8,
            J = 9,
            K = 10,
            L = 11,
            M = 12,
            N = 13,
            O = 14,
            P = 15,
            DDC0 = 16,
            DDC1 = 17,
            DDC2 = 18,
            DDC3 = 19,
            DDC4 = 20,
            DDC5 = 21,
            DDC6 = 22,
            DDC7 = 23,
            /// <summary>
            /// Debug sits far outside the channel range. Capture sends this id to
            /// CaptureDebugSource instead of the FIFO routing.
            /// </summary>
            Debug = 65535
        }

        /// <summary>
        /// Each value is a register offset without the 0x100 base. For example, 78 + 0x100 = 0x14E.
        /// Every member carries a Description attribute that getErrorRegisterDescription reads by
        /// index, so a new member needs one.
        /// </summary>
        public enum ErrorRegisters {
            [System.ComponentModel.Description("")]
            Reg0x14E = 78,

            [System.ComponentModel.Description("MGT 8B10B not-in-table error(s) detected in lane")]
            Reg0x150 = 80,

            [System.ComponentModel.Description("MGT 8B10B disparity error(s) detected in lane")]
            Reg0x151 = 81,

            [System.ComponentModel.Description("K character(s) detected in unexpected location(s) in lane")]
            Reg0x152 = 82,

            [System.ComponentModel.Description("Transciever total character count")]
            Reg0x160 = 96,

            [System.ComponentModel.Description("8B10B Not in table error count for transciever lane")]
            Reg0x170 = 112,

            [System.ComponentModel.Description("8B10B Disparity error count for transciever lane")]
            Reg0x180 = 128,
        }

        #endregion
        // Fields
        #region

        private ChannelCount _ch_count = ChannelCount.Single; // hiding internal channel count

        /// <summary>
        /// GetParseMethod returns this as a uint, so its numeric position in ParseMethods is the id
        /// reported.
        /// </summary>
        private ParseMethods _parse_method;             // parse method id

        /// <summary>
        /// Capture-length limits set by _SetDefaultCaptureParameters. A request longer than
        /// _dualSize forces Single mode, and one longer than _multiSize forces at least Dual mode.
        /// </summary>
        private int _dualSize;    // Dual channel fifo capture length
        private int _multiSize;   // Multi channel fifo capture length

        /// <summary>
        /// One source id per header of the current capture list, in order. _SetupDualChannelCapture
        /// looks one slot ahead of _source_index to pair sources.
        /// </summary>
        private byte[] _sources;       // array of active sources
        /// <summary>
        /// Advanced by Capture after each non-debug source is set up, and reset to 0 by
        /// OnStartCapture.
        /// </summary>
        private int _source_index;     // Index of current capture source in _sources

        /// <summary>
        /// The longest capture length across all signals in the current list. It is passed to Fill
        /// so every source is padded to the same depth.
        /// </summary>
        private int _maxLength;     // Memory size of largest signal

        private ADCStandardFPGAControl.SPIClockRateType m_spi_clock_rate; // DUT SPI clock rate

        private bool m_EnableDebugLogging;
        private bool m_EnableKilopassFuse;
        private bool m_IsAltRefClkEnabled;
        private bool m_IsRampEnabled;
        private bool m_IsTriggerEnabled;
        private bool m_UseTestDataFile;
        private string m_TestDataFile;
        private bool m_EnableDataCaptureControls;
        private int m_GtxRtxEqualization;
        #endregion

        /// <summary>
        /// Sets the defaults that LoadININode, FromXmlNode and ApplySettings may later override.
        /// The key list starts with the single-channel shape because _ch_count starts as Single and
        /// DDCCount and HasDebugData are still 0 and false.
        /// </summary>
        protected ADCStandardFPGA(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method) {
            Name = name;

            // 100e6 Hz, per the existing note.
            ClockFrequency = 100e6;  // Default the FPGA clock to 100MHz

            // Initialize Source List
            SourceList.AddRange(new[] {
                new SourceHeader(0),
                new SourceHeader(1),
                new SourceHeader(2),
                new SourceHeader(3),
                new SourceHeader(4),
                new SourceHeader(5),
                new SourceHeader(6),
                new SourceHeader(7),
                new SourceHeader(8),
                new SourceHeader(9),
                new SourceHeader(10),
                new SourceHeader(11),
                new SourceHeader(12),
                new SourceHeader(13),
                new SourceHeader(14),
                new SourceHeader(15),
                new SourceHeader(16),
                new SourceHeader(17),
                new SourceHeader(18),
                new SourceHeader(19),
                new SourceHeader(20),
                new SourceHeader(21),
                new SourceHeader(22),
                new SourceHeader(23),
                new SourceHeader((int) SourceID.Debug)
            });

            // GetHeader formats keys through this provider, so header names come from
            // _KeyFormatProvider.Format instead of the enum names.
            KeyFormatter = new _KeyFormatProvider();  // Assign a custom key formatter

            // Initialize Header List

            // Since signal header key must be unique we cannot copy the key list.
            var keys = GetKeys();
            // With the defaults above, GetKeys returns just Ch_A_Data (0), so one header is
            // registered.
            Headers.Add(GetHeader(keys[0]));

            OpModeID = OperationModeID.Normal;

            EnableDebugLogging = false;

            // Recomputed by _SetDefaultCaptureParameters at each capture start when the board is
            // an ADCEvalC.
            CaptureMode = ChannelCount.Single;

            BramSize = 0;

            SramSize = 0;

            SDRAMSize = 0;

            DataSignalFormat = SignalFormat.Unsigned;

            HasDebugData = false;

            AllowSettings = false;

            IsInternal = false;

            DDCCount = 0;

            IsRampEnabled = false;

            IsTriggerEnabled = false;

            IsAltRefClkControlEnabled = false;

            IsAltRefClkEnabled = false;

            SPIClockRate = 0;

            UseTestDataFile = false;

            TestDataFile = "";

            EnableDataCaptureControls = false;

            // Only a width of 15 changes behaviour: it sets the flag passed to Board.Select in the
            // device register methods. The default of 13 leaves that flag false.
            SpiAddressWidth = 13;

            SpiParameters = new HadSpiParameters(1, 0, 1);
        }

        /// <summary>
        /// Defaults to SPI programming of the device.
        /// </summary>
        protected ADCStandardFPGA(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI) {
        }

        /// <summary>
        /// A device id of -1 with no programming method.
        /// </summary>
        protected ADCStandardFPGA(string name)
            : this(name, -1, DeviceProgramMethod.None) {
        }

        #region Properties
        /// <summary>
        /// These three sizes are set to 0 here. GetBramSize, GetSramSize and GetSDRAMSize read the
        /// hardware values separately.
        /// </summary>
        public Int32 BramSize { get; set; }

        public Int32 SramSize { get; set; }

        public Int32 SDRAMSize { get; set; }

        // The format of captured data from the ADC.
        // Ensures SignalFormat mirrors on DefaultReadBinary.
        public SignalFormat DataSignalFormat { get; set; }

        /// <summary>
        /// Number of DDC keys appended after the channel keys in GetKeys. It is set from the
        /// DDCCount attribute in LoadININode.
        /// </summary>
        public int DDCCount { get; set; }

        /// <summary>
        /// Value indicating wheter the FpGA returns 64 bits of data in DF mode.
        /// </summary>
        public Boolean HasDebugData { get; private set; }

        /// <summary>
        /// When true, the Settings menu option will be opened when connecting, indicating
        /// to the user that there are custom settings to be configured.
        /// </summary>
        public Boolean AllowSettings { get; private set; }

        /// <summary>
        /// Value indicating wheter the ADC has three wire SDIO. Used to enable/disable
        /// controls in the UI.
        /// </summary>
        public Boolean IsInternal { get; private set; }

        /// <summary>
        /// Compared with 15 only, to pick the Board.Select flag for device register access.
        /// </summary>
        public uint SpiAddressWidth { get; set; }

        /// <summary>
        /// Gates both CheckStaticFPGAErrors and CheckDynamicErrors. When false, no FPGA error
        /// register is read.
        /// </summary>
        public bool FPGAErrorRegister { get; set; }

        #region Scriptable API Properties

        /// <summary>
        /// Scripting exposes each property here as a pair of commands, named in the Scriptable
        /// attributes, that read and write the backing field directly.
        /// </summary>
        public bool EnableDebugLogging {
            [RALDAREN.Scripting.ScriptableAttribute(
                Name = "GetEnableDebugLogging",
                Description = "Gets the state of debug message logging.")]
            get { return m_EnableDebugLogging; }
            [RALDAREN.Scripting.ScriptableAttribute(
                Name = "SetEnableDebugLogging",
                Description = "Sets the state of debug message logging.")]
            set { m_EnableDebugLogging = value; }
        }

        public bool EnableKilopassFuse {
            [RALDAREN.Scripting.ScriptableAttribute(
                Name = "GetEnableKilopassFuse",
                Description = "Gets the state of kilopass fusing.")]
            get { return m_EnableKilopassFuse; }
            [RALDAREN.Scripting.ScriptableAttribute(
                Name = "SetEnableKilopassFuse",
                Description = "Sets the state of kilopass fusing.")]
            set { m_EnableKilopassFuse = value; }
        }

        public bool IsAltRefClkEnabled {
            [ScriptableAttribute(Name = "GetIsAltRefClkEnabled",
                Description = "Gets whether the alternate reference clock is enabled in the FPGA.")]
            get { return m_IsAltRefClkEnabled; }
            [ScriptableAttribute(Name = "SetIsAltRefClkEnabled",
                Description = "Sets whether the alternate reference clock is enabled in the FPGA.")]
            set { m_IsAltRefClkEnabled = value; }
        }

        public bool IsRampEnabled {
            [RALDAREN.Scripting.ScriptableAttribute(Name = "GetIsRampEnabled", Description = "Gets whether the ramp generator is enabled in the FPGA.")]
            get { return m_IsRampEnabled; }
            [RALDAREN.Scripting.ScriptableAttribute(Name = "SetIsRampEnabled", Description = "Sets whether the ramp generator is enabled in the FPGA.")]
            set { m_IsRampEnabled = value; }
        }

        public bool IsTriggerEnabled {
            [RALDAREN.Scripting.ScriptableAttribute(Name = "GetIsTriggerEnabled", Description = "Gets whether the external trigger is enabled in the FPGA.")]
            get { return m_IsTriggerEnabled; }
            [RALDAREN.Scripting.ScriptableAttribute(Name = "SetIsTriggerEnabled", Description = "Sets whether the external trigger is enabled in the FPGA.")]
            set { m_IsTriggerEnabled = value; }
        }

        /// <summary>
        /// Stored as an ADCStandardFPGAControl.SPIClockRateType. The int cast does not check that
        /// the value names a member, and only Fast sets option bit 2 in WriteFpgaCaptureOptions.
        /// </summary>
        public int SPIClockRate {
            [RALDAREN.Scripting.ScriptableAttribute(Name = "GetSPIClockRate", Description = "Gets the DUT SPI clock rate.")]
            get { return (int) m_spi_clock_rate; }
            [RALDAREN.Scripting.ScriptableAttribute(Name = "SetSPIClockRate", Description = "Sets the DUT SPI clock rate.")]
            set { m_spi_clock_rate = (ADCStandardFPGAControl.SPIClockRateType) value; }
        }

        public bool UseTestDataFile {
            [RALDAREN.Scripting.ScriptableAttribute(Name = "GetUseTestDataFile", Description = "Gets the data capture setting enabling the test data file.")]
            get { return m_UseTestDataFile; }
            [RALDAREN.Scripting.ScriptableAttribute(Name = "SetUseTestDataFile", Description = "Enables/disables the data capture test data file.")]
            set { m_UseTestDataFile = value; }
        }

        public string TestDataFile {
            [RALDAREN.Scripting.ScriptableAttribute(Name = "GetTestDataFile", Description = "Gets the data capture test data file.")]
            get { return m_TestDataFile; }
            [RALDAREN.Scripting.ScriptableAttribute(Name = "SetTestDataFile", Description = "Sets the data capture test data file.")]
            set { m_TestDataFile = value; }
        }

        public bool EnableDataCaptureControls {
            [RALDAREN.Scripting.ScriptableAttribute(Name = "GetEnableDataCaptureControls", Description = "Gets the setting for enabling the data capture controls.")]
            get { return m_EnableDataCaptureControls; }
            [RALDAREN.Scripting.ScriptableAttribute(Name = "SetEnableDataCaptureControls", Description = "Enables/disables the data capture controls.")]
            set { m_EnableDataCaptureControls = value; }
        }

        
        /// <summary>
        /// Written as a whole byte to FPGA register 0x21 by WriteFpgaCaptureOptions, only on HADv6
        /// boards with data capture controls enabled.
        /// </summary>
        public int GtxRtxEqualization
        {
            [ScriptableAttribute(Name = "GetGtxRtxEqualization", Description = "Gets the GTX RX Equalization level.")]
            get { return m_GtxRtxEqualization; }
            [ScriptableAttribute(Name = "SetGtxRtxEqualization", Description = "Sets the GTX RX Equalization level.")]
            set { m_GtxRtxEqualization = value; }
        }
        #endregion

        /// <summary>
        /// Each read builds a new control, filled from the current properties. Changes reach the
        /// device only when ApplySettings is called with that control.
        /// </summary>
        public override ISettingsControl SettingsControl {
            get {
                DefaultADCStandardFPGAControl control = new DefaultADCStandardFPGAControl(IsInternal);
                // Copies the current settings onto the control before the board-specific
                // capture-control layout is chosen.
                InitializeStandardSettings(control);

                // Board types other than C, HADv6 and the two ADS7 types, or a null Board, leave
                // the control's default DataCaptureControls.
                if (Board != null) {
                    if (Board.BoardType == ADCEvalBase.EvalBoardType.C) {
                        control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5;
                    } else if (Board.BoardType == ADCEvalBase.EvalBoardType.HADv6) {
                        control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                    } else if (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2) {
                        control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                    }
                }

                return control;
            }
        }

        #endregion

        #region Internal Properties

        protected ChannelCount CaptureMode { get; set; }

        protected ChannelCount DeviceChannelCount {
            get { return _ch_count; }
            private set { _ch_count = value; }
        }

        protected HadSpiParameters SpiParameters { get; set; }

        protected bool IsAltRefClkControlEnabled { get; set; }

        #endregion

        #region Implementation of IScripting interface

        public override void ApplySettings(ISettingsControl settings_control) {
            // Expects an ADCStandardFPGAControl. The as-cast gives null for any other
            // ISettingsControl type.
            ADCStandardFPGAControl control = settings_control as ADCStandardFPGAControl;

            EnableDataCaptureControls = control.EnableDataCaptureControls;
            // The control and this class spell the property differently (GtxRxEqualization and
            // GtxRtxEqualization), but both hold the same value.
            GtxRtxEqualization = control.GtxRxEqualization;

            IsAltRefClkEnabled = control.IsAltRefClkEnabled;

            IsAltRefClkControlEnabled = control.IsAltRefClkControlEnabled;

            IsRampEnabled = control.IsRampEnabled;

            IsTriggerEnabled = control.IsTriggerEnabled;

            // The enum is stored as its int value, and the SPIClockRate setter casts it back.
            SPIClockRate = (int) control.SPIClockRate;

            UseTestDataFile = control.UseTestDataFile;

            TestDataFile = control.ApplyTestDataFile;
        }

        #endregion

        #region Data Capture Methods

        /// <summary>
        /// Layout is channel keys, then DDC keys, then Debug_Data when HasDebugData is true. For
        /// example, with Quad (4), DDCCount 2 and debug data, the keys are [0, 1, 2, 3, 16, 17,
        /// 26].
        /// </summary>
        public override int[] GetKeys() {
            // ChannelCount's value is the number of channel keys. For example, Octal gives 8.
            int length = (int) _ch_count + DDCCount;

            var capture_keys = (CaptureKey[]) Enum.GetValues(typeof(CaptureKey));
            int[] keys;

            if (HasDebugData) {
                keys = new int[length + 1];
                // The debug key always takes the last slot, after any DDC keys.
                keys[keys.Length - 1] = (int) CaptureKey.Debug_Data;
            } else {
                keys = new int[length];
            }

            if (DDCCount > 0) {
                // Virtual, so a subclass can return a different DDC key set. The loop below reads
                // only its first DDCCount entries.
                int[] dkeys = GetDDCKeys();

                for (int i = 0; i < DDCCount; i++) {
                    // DDC keys start right after the channel keys at index _ch_count.
                    keys[(int) _ch_count + i] = dkeys[i];
                }
            }

            for (int i = 0; i < length - DDCCount; i++) {
                // Positional lookup into CaptureKey's declared order. Channel i gets key i, which
                // holds for up to 16 channels.
                keys[i] = (int) capture_keys[i];
            }

            return keys;
        }

        /// <summary>
        /// Keys not defined in CaptureKey return null. Every valid key gets the octal FIFO depth:
        /// 8192, or 32768 when the board is an ADCEvalC of type HADv6.
        /// </summary>
        public override SignalHeader GetHeader(int key) {
            ADCEvalC board = Board as ADCEvalC;
            if (Enum.IsDefined(typeof(CaptureKey), key)) {
                var size = _OCTAL_FIFO_SIZE;

                // HADv6 has large buffer
                if (board != null && board.BoardType == ADCEvalBase.EvalBoardType.HADv6) {
                    size = _HADV6_OCTAL_FIFO_SIZE;
                }

                // The "{0}" format goes through KeyFormatter, which renders the key as a display
                // name such as "Ch. B Data".
                return new SignalHeader(String.Format(KeyFormatter, "{0}", key), key, size);
            }
            return null;
        }

        public override int[] GetLengths(int key) {
            if (Enum.IsDefined(typeof(CaptureKey), key)) {
                // The bounds 9 and 23 match the exponents of CaptureSize's smallest and largest
                // members (512 = 2^9, 8192k = 2^23).
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            return null;
        }

        /// <summary>
        /// Runs only when the base class accepts the node, and only attributes that are present
        /// overwrite current values. A non-boolean string makes Convert.ToBoolean throw, and the
        /// exception leaves earlier attributes already applied.
        /// </summary>
        public override Boolean FromXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node) {
            if (base.FromXmlNode(doc, node)) {
                if (node.HasAttribute("use_test_data_file")) {
                    UseTestDataFile = Convert.ToBoolean(node.GetAttribute("use_test_data_file"));
                }

                if (node.HasAttribute("test_data_file")) {
                    TestDataFile = node.GetAttribute("test_data_file");
                }

                if (node.HasAttribute("enable_data_capture_controls")) {
                    EnableDataCaptureControls = Convert.ToBoolean(node.GetAttribute("enable_data_capture_controls"));
                }

                // ToXmlNode writes this attribute as the integer, and Enum.Parse accepts numeric
                // strings as well as member names, so saved files round-trip.
                if (node.HasAttribute("spi_clock_rate")) {
                    SPIClockRate =
                        (int)
                            Enum.Parse(typeof(ADCStandardFPGAControl.SPIClockRateType),
                                node.GetAttribute("spi_clock_rate"));
                }

                if (node.HasAttribute("IsRampEnabled")) {
                    IsRampEnabled = Convert.ToBoolean(node.GetAttribute("IsRampEnabled"));
                }

                if (node.HasAttribute("IsTriggerEnabled")) {
                    IsTriggerEnabled = Convert.ToBoolean(node.GetAttribute("IsTriggerEnabled"));
                }

                if (node.HasAttribute("IsAltRefClkEnabled")) {
                    IsAltRefClkEnabled = Convert.ToBoolean(node.GetAttribute("IsAltRefClkEnabled"));
                }

                if (node.HasAttribute("gtx_rx_equalization")) {
                    GtxRtxEqualization = Convert.ToInt32(node.GetAttribute("gtx_rx_equalization"));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the settings attributes only when AllowSettings is true. Otherwise only the base
        /// class's content is saved.
        /// </summary>
        public override Boolean ToXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node) {
            if (base.ToXmlNode(doc, node)) {
                if (AllowSettings) {
                    // FromXmlNode does not read enable_kilopass_fuse back. LoadININode is where
                    // that attribute is read.
                    node.SetAttribute("enable_kilopass_fuse", EnableKilopassFuse.ToString());

                    node.SetAttribute("use_test_data_file", UseTestDataFile.ToString());

                    node.SetAttribute("test_data_file", TestDataFile.ToString());

                    node.SetAttribute("enable_data_capture_controls", EnableDataCaptureControls.ToString());

                    node.SetAttribute("spi_clock_rate", SPIClockRate.ToString());

                    node.SetAttribute("IsRampEnabled", IsRampEnabled.ToString());

                    node.SetAttribute("IsTriggerEnabled", IsTriggerEnabled.ToString());

                    node.SetAttribute("IsAltRefClkEnabled", IsAltRefClkEnabled.ToString());

                    node.SetAttribute("gtx_rx_equalization", GtxRtxEqualization.ToString());
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the fixed shape of the device: channel count, debug data, DDC count and UI flags.
        /// GetKeys depends on these, so they must be loaded before the key list is rebuilt.
        /// </summary>
        public override Boolean LoadININode(System.Xml.XmlDocument doc, System.Xml.XmlElement node) {
            if (base.LoadININode(doc, node)) {
                if (node.HasAttribute("ch_count")) {
                    // The integer is cast to ChannelCount without range checking. Values such as
                    // 1, 2, 4, 8 or 16 match members.
                    DeviceChannelCount = (ChannelCount) Convert.ToInt32(node.GetAttribute("ch_count"));
                }

                if (node.HasAttribute("hasDebugData")) {
                    HasDebugData = Convert.ToBoolean(node.GetAttribute("hasDebugData"));
                }

                if (node.HasAttribute("DDCCount")) {
                    DDCCount = Convert.ToInt32(node.GetAttribute("DDCCount"));
                }

                if (node.HasAttribute("allow_settings")) {
                    AllowSettings = Convert.ToBoolean(node.GetAttribute("allow_settings"));
                }

                if (node.HasAttribute("is_internal")) {
                    IsInternal = Convert.ToBoolean(node.GetAttribute("is_internal"));
                }

                if (node.HasAttribute("enable_kilopass_fuse")) {
                    EnableKilopassFuse = Convert.ToBoolean(node.GetAttribute("enable_kilopass_fuse"));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Ids 16 to 23 are SourceID.DDC0 to DDC7.
        /// </summary>
        protected Boolean IsDDCMode(Int32 channelId) {
            if (channelId >= 16 && channelId <= 23) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decodes the low nibble of FPGA register 0x4B into a buffer depth. For example, code 4
        /// gives 8M &gt;&gt; 4 = 524288, code 5 gives 1048576, code 8 gives 8388608, and codes 9 to
        /// 15 give 0.
        /// </summary>
        protected Int32 GetBramSize() 
        {
            int bramsize = 0;
            BitVector cfg_reg = ReadFpgaRegister(0x4B, 8);
            ADCEvalC board = Board as ADCEvalC;
            if (board != null && (board.BoardType == ADCEvalBase.EvalBoardType.C)) {
                // C boards skip the register value and are treated as code 1, which gives the
                // 65536 single FIFO depth.
                cfg_reg = 1;   //since C boards only have HSMC card; FIFO5
            }
            switch ((int) cfg_reg[3, 0]) {
                case 0:
                    bramsize = 0;
                    break;
                case 1: //HSMC card
                    bramsize = _SINGLE_FIFO_SIZE;
                    break;
                case 2:
                    bramsize = _HADV6_DUAL_FIFO_SIZE;
                    break;
                case 3:
                    bramsize = _HADV6_SINGLE_FIFO_SIZE;
                    break;
                case 4:
                    bramsize = (8 * 1024 * 1024) >> 4;
                    break;
                case 5:
                    bramsize = (8 * 1024 * 1024) >> 3;
                    break;
                case 6:
                    bramsize = _DUAL_SRAM_SIZE;
                    break;
                case 7:
                    bramsize = _SINGLE_SRAM_SIZE;
                    break;
                case 8:
                    bramsize = 8 * 1024 * 1024;
                    break;
                default:
                    break;
            }
            return bramsize;
        }

        /// <summary>
        /// Decodes bits 2:0 of FPGA register 0x4A. Codes 0 to 4 give 0, 2M, 4M, 8M and 16M words,
        /// and codes 5 to 7 give 0.
        /// </summary>
        protected Int32 GetSramSize() {
             long sramsize = 0;
             BitVector zbt_reg = new BitVector(8);
             zbt_reg = ReadFpgaRegister(0x04A, 8);
            switch ((int)zbt_reg[2,0]) {
                case 0:
                    sramsize = 0;
                    break;
                case 1:
                    sramsize = _DUAL_SRAM_SIZE;
                    break;
                case 2:
                    sramsize = _SINGLE_SRAM_SIZE;
                    break;
                case 3:
                    sramsize = 8 * 1024 * 1024;
                    break;
                case 4:
                    sramsize = 16 * 1024 * 1024;
                    break;
                default:
                    break;
            }

            return (int)sramsize;
        }

        /// <summary>
        /// Decodes bits 1:0 of FPGA register 0x4C into 0, 2^30, 2^31 or 2^32 words. The long cast
        /// on code 2 keeps 2 × 1024^3 from overflowing int arithmetic.
        /// </summary>
        protected long GetSDRAMSize() {
            long sdramSize = 0;
            BitVector sdram_reg = new BitVector(8);
            sdram_reg = ReadFpgaRegister(0x4C, 8);
            switch ((int)sdram_reg[1, 0]) {
                case 0:
                    sdramSize = 0;
                    break;
                case 1:
                    sdramSize = 1024 * 1024 * 1024;
                    break;
                case 2:
                    sdramSize = (long) 2 * 1024 * 1024 * 1024;
                    break;
                case 3:
                    sdramSize = RAM_SIZE_WORDS;
                    break;
                default:
                    break;
            }

            return sdramSize;
        }

        /// <summary>
        /// Pushes the current property values onto a control. It is the reverse of ApplySettings,
        /// except that ApplySettings reads ApplyTestDataFile into TestDataFile.
        /// </summary>
        protected void InitializeStandardSettings(ADCStandardFPGAControl control) {
            control.ApplyTestDataFile = TestDataFile;
            control.EnableDataCaptureControls = EnableDataCaptureControls;
            control.GtxRxEqualization = GtxRtxEqualization;
            control.IsAltRefClkEnabled = IsAltRefClkEnabled;
            control.IsAltRefClkControlEnabled = IsAltRefClkControlEnabled;
            control.IsRampEnabled = IsRampEnabled;
            control.IsTriggerEnabled = IsTriggerEnabled;
            control.SPIClockRate = (ADCStandardFPGAControl.SPIClockRateType) SPIClockRate;
            control.UseTestDataFile = UseTestDataFile;
        }

        protected override UInt32 GetParseMethod(SignalHeader header) {
            return (UInt32) _parse_method;
        }

        /// <summary>
        /// Accepts any header whose key is a CaptureKey value, including the overrange keys that
        /// GetKeys never produces.
        /// </summary>
        protected override Boolean CheckHeader(SignalHeader header) {
            return Enum.IsDefined(typeof (CaptureKey), header.Key);
        }

        /// <summary>
        /// Maps a source to its single capture key by matching number. Any id outside 0 to 23,
        /// including Debug (65535), falls to Debug_Data.
        /// </summary>
        protected override int[] GetKeys(SourceHeader source_header) {
            switch ((SourceID) source_header.SourceID) {
                case SourceID.A:
                    return new[] {(int) CaptureKey.Ch_A_Data};
                case SourceID.B:
                    return new[] {(int) CaptureKey.Ch_B_Data};
                case SourceID.C:
                    return new[] {(int) CaptureKey.Ch_C_Data};
                case SourceID.D:
                    return new[] {(int) CaptureKey.Ch_D_Data};
                case SourceID.E:
                    return new[] {(int) CaptureKey.Ch_E_Data};
                case SourceID.F:
                    return new[] {(int) CaptureKey.Ch_F_Data};
                case SourceID.G:
                    return new[] {(int) CaptureKey.Ch_G_Data};
                case SourceID.H:
                    return new[] {(int) CaptureKey.Ch_H_Data};
                case SourceID.I:
                    return new[] {(int) CaptureKey.Ch_I_Data};
                case SourceID.J:
                    return new[] {(int) CaptureKey.Ch_J_Data};
                case SourceID.K:
                    return new[] {(int) CaptureKey.Ch_K_Data};
                case SourceID.L:
                    return new[] {(int) CaptureKey.Ch_L_Data};
                case SourceID.M:
                    return new[] {(int) CaptureKey.Ch_M_Data};
                case SourceID.N:
                    return new[] {(int) CaptureKey.Ch_N_Data};
                case SourceID.O:
                    return new[] {(int) CaptureKey.Ch_O_Data};
                case SourceID.P:
                    return new[] {(int) CaptureKey.Ch_P_Data};
                case SourceID.DDC0:
                    return new[] {(int) CaptureKey.Ch_DDC0_Data};
                case SourceID.DDC1:
                    return new[] {(int) CaptureKey.Ch_DDC1_Data};
                case SourceID.DDC2:
                    return new[] {(int) CaptureKey.Ch_DDC2_Data};
                case SourceID.DDC3:
                    return new[] {(int) CaptureKey.Ch_DDC3_Data};
                case SourceID.DDC4:
                    return new[] {(int) CaptureKey.Ch_DDC4_Data};
                case SourceID.DDC5:
                    return new[] {(int) CaptureKey.Ch_DDC5_Data};
                case SourceID.DDC6:
                    return new[] {(int) CaptureKey.Ch_DDC6_Data};
                case SourceID.DDC7:
                    return new[] {(int) CaptureKey.Ch_DDC7_Data};
                default:
                    return new[] {(int) CaptureKey.Debug_Data};
            }
        }

        /// <summary>
        /// Returns null when DDCCount is 0. GetKeys only calls this when the count is positive.
        /// </summary>
        protected virtual int[] GetDDCKeys() {
            int[] keys = null;

            if (DDCCount > 0) {
                keys = new int[DDCCount];

                for (int i = 0; i < DDCCount; i++) {
                    // Consecutive keys starting at Ch_DDC0_Data (16). For example, DDCCount 3
                    // gives [16, 17, 18].
                    keys[i] = (int) CaptureKey.Ch_DDC0_Data + i;
                }
            }

            return keys;
        }

        /// <summary>
        /// Lets subclasses reach the base start-capture logic while bypassing this class's mode
        /// selection and FPGA setup.
        /// </summary>
        protected void RaiseOnStartCapture(CaptureListEventArgs e) {
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Runs once per capture list, before any source is captured. It resets the per-capture
        /// state, picks the capture mode from the longest requested signals, and writes the mode
        /// and option registers. Capture then relies on _sources, _maxLength and CaptureMode as set
        /// here.
        /// </summary>
        protected override void OnStartCapture(CaptureListEventArgs e) {
            ADCEvalC board = Board as ADCEvalC;

            if (board != null) {
                // The RAM override stays off for the whole capture. OnFinishCapture turns it back
                // on.
                board.IsRamOverrideEnabled = false;
                board.Channel = ADCEvalBase.FIFOChannel.B;
            }

            _sources = new byte[e.Headers.Count];

            _source_index = 0;

            _maxLength = 0;

            // Must come before the length loop, which can only downgrade the CaptureMode set here.
            _SetDefaultCaptureParameters();

            // For ADS7 boards, this may reprogram the clock over I2C before any FPGA capture
            // registers are written.
            checkI2Cwrite();

            // Figure out which sources have been involved in the capture and setup the capture paths as appropriate
            for (int i = 0; i < e.Headers.Count; i++) {
                // Each header is expected to be a SourceHeader. Its id is recorded in list order
                // for dual-mode pairing.
                SourceHeader header = e.Headers[i] as SourceHeader;

                _sources[i] = (byte) (header.SourceID);

                foreach (SignalHeader signalheader in header.SignalHeaders) {
                    int capture_length = GetCaptureLength(signalheader);

                    _maxLength = System.Math.Max(_maxLength, capture_length);

                    // Mode only moves toward fewer channels. Example on a non-HADv6 octal board
                    // (_dualSize 32768, _multiSize 8192): a length of 16384 gives Dual, 65536
                    // gives Single, and once Single the remaining signals cannot raise it back.
                    if (CaptureMode != ChannelCount.Single) {
                        if (capture_length > _dualSize) {
                            CaptureMode = ChannelCount.Single;
                        } else if (capture_length > _multiSize) {
                            CaptureMode = ChannelCount.Dual;
                        }
                    }
                }
            }

            // Setup capture mode.
            WriteFpgaCaptureMode();

            // Setup capture options
            WriteFpgaCaptureOptions();

            // Pad FIFO contents to mask bad FIFO capture of smaller data sets.
            if (CaptureMode == ChannelCount.Octal || CaptureMode == ChannelCount.Quad) {
                // Single and Dual modes do their own Fill inside the per-source setup, so only the
                // multi-channel modes fill here.
                Fill(_maxLength);
            }
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Re-enables the RAM override that OnStartCapture switched off, then finishes in the base
        /// class.
        /// </summary>
        protected override void OnFinishCapture(CaptureListEventArgs e) {
            ADCEvalC board = Board as ADCEvalC;
            if (board != null) {
                board.IsRamOverrideEnabled = true;
            }
            base.OnFinishCapture(e);
        }

        /// <summary>
        /// Called per source after OnStartCapture. SDPH1 boards go straight to the base capture
        /// with no FPGA routing.
        /// </summary>
        protected override IList Capture(SourceHeader source_header, IList signal_header_list) {
            if (Board.BoardType == ADCEvalBase.EvalBoardType.SDPH1) {
                return base.Capture(source_header, signal_header_list);
            }

            // Non-debug sources are routed through the FPGA according to the mode chosen in
            // OnStartCapture. The debug source uses CaptureDebugSource instead.
            if (source_header.SourceID != (int) SourceID.Debug) {
                // First, configure the board to be in the correct operation mode...
                if (CaptureMode == ChannelCount.Single) {
                    _SetupSingleChannelCapture(source_header);
                } else if (CaptureMode == ChannelCount.Dual) {
                    _SetupDualChannelCapture(source_header);
                } else {
                    _SetupMultiChannelCapture(source_header);
                }

                // Incremented after setup so _SetupDualChannelCapture sees this source's own
                // index, which decides whether it starts a new pair.
                _source_index++;

                // Check device for internal errors

                CheckStaticFPGAErrors();

                // Reached only if CheckStaticFPGAErrors did not throw. A static error aborts the
                // capture before any data is read.
                return base.Capture(source_header, signal_header_list);
            } else {
                IList debugData = CaptureDebugSource(source_header);
                return debugData;
            }

        }

        /// <summary>
        /// The default throws, so a device that reports HasDebugData must override this to capture
        /// the debug source.
        /// </summary>
        protected virtual List<DigitalData> CaptureDebugSource(SourceHeader sourceHeader) {
            throw new NotImplementedException(string.Format("Debug data capture not supported for {0}.", Name));
        }

        /// <summary>
        /// Read-modify-write of FPGA register 0x03. Only bits 3:0 take the mode code, and the upper
        /// bits keep their current value.
        /// </summary>
        protected virtual void WriteFpgaCaptureMode() {
                BitVector cm_reg = ReadFpgaRegister(0x03, 8);
                 cm_reg[3, 0] = GetCaptureModeValue();
                WriteFpgaRegister(0x03, (byte)cm_reg, 8);
        }

        protected virtual void WriteFpgaCaptureOptions() {
            // With no board nothing is written, and nothing is written unless
            // EnableDataCaptureControls is true.
            if (Board == null) { return; }

            if (EnableDataCaptureControls) {
                BitVector option = new BitVector(8);
                // Read-modify-write of register 0x06: bit 7 is the alternate reference clock, bit
                // 2 the SPI clock rate, bit 1 the trigger and bit 0 the ramp. The other bits are
                // written back unchanged.
                option = ReadFpgaRegister(0x06, 8);

                // Set the hsmc config booleans.
                if ((ADCEvalBase.EvalBoardType.HADv6 == Board.BoardType) ||
                    (ADCEvalBase.EvalBoardType.ADS7V1 == Board.BoardType) ||
                    (ADCEvalBase.EvalBoardType.ADS7V2 == Board.BoardType)) {
                    // Alt ref clock and control
                    if (IsAltRefClkControlEnabled) {
                        // Bit 7 is touched only when alternate reference clock control is enabled,
                        // so otherwise its current state is kept.
                        option[7] = (IsAltRefClkEnabled) ? 1 : 0;
                    }

                    // spi clock divider
                    option[(2)] = (m_spi_clock_rate == ADCStandardFPGAControl.SPIClockRateType.Fast)
                        ? 1
                        : 0;
                    

                }


                // external trigger
                option[1] = (IsTriggerEnabled) ? 1 : 0;

                // ramp generator
                option[0] = IsRampEnabled ? 1 : 0;

                // Written as a byte over the 8-bit FPGA path.
                WriteFpgaRegister(0x06, (byte) option, 8);

                // HADv6-specific settings
                if ((ADCEvalBase.EvalBoardType.HADv6 == Board.BoardType)) {
                    // GTX Rx Equalization
                    BitVector rxeq = new BitVector(8, GtxRtxEqualization);
                    // Only the low byte of GtxRtxEqualization reaches the register.
                    WriteFpgaRegister(0x21, (byte) rxeq, 8);
                }

              
            }
        }

        /// <summary>
        /// Size 16 goes through the HadBoard API at the offset address, and every other size uses
        /// the 8-bit chip-select path. With no board, a zero vector of the requested width is
        /// returned so callers see "no bits set".
        /// </summary>
        protected BitVector ReadFpgaRegister(short address, int size = 8) {
            if (Board == null) {
                return new BitVector(size, 0);
            }

            BitVector value;
            switch (size) {
                case 8:
                default:
                    // After the read, the chip select returns to DefaultChipSelect, whatever it
                    // was before the call.
                    var oldChipSelect = DefaultChipSelect();
                    Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                    value = Board.Read(address);
                    Board.Select(oldChipSelect);
                    break;
                case 16:
                    // For example, address 0x45 becomes 0x145 and Reg0x150's value 80 becomes
                    // 0x150.
                    ushort hsmcFullAddress = (ushort)(FPGA_ADDRESS_OFFSET | address);
                    HadBoard.SelectBoard((int)Board.DeviceIndex);
                    value = HadBoard.Board.FpgaSpiRead(hsmcFullAddress);
                    break;
            }
            // Logged only when EnableDebugLogging is true, because WriteDebug is called without
            // the override flag.
            WriteDebug(string.Format("ReadFpgaRegister Address 0x{0:X} Value 0x{1:X} Size {2}", address, value, size));
            return value;
        }

        /// <summary>
        /// Mirrors ReadFpgaRegister. On the 8-bit path only the low byte of data is sent, and a
        /// null Board makes the call do nothing.
        /// </summary>
        protected void WriteFpgaRegister(short address, ushort data, int size = 8) {
            if (Board == null) {
                return;
            }

            switch (size) {
                case 8:
                default:
                    var oldChipSelect = DefaultChipSelect();
                    Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                    Board.Write(address, (byte)data);
                    Board.Select(oldChipSelect);
                    break;
                case 16:
                    // The same 0x100 offset as reads, so 16-bit reads and writes to one address
                    // reach the same register.
                    ushort hsmcFullAddress = (ushort)(FPGA_ADDRESS_OFFSET | address);
                    HadBoard.SelectBoard((int)Board.DeviceIndex);
                    HadBoard.Board.FpgaSpiWrite(hsmcFullAddress, data);
                    break;
            }

            WriteDebug(string.Format("WriteFpgaRegister Address 0x{0:X} Data 0x{1:X} Size {2}", address, data, size));
        }

        protected BitVector ReadDeviceRegister(short address, ADCEvalBase.SPIChipSelect cs = ADCEvalBase.SPIChipSelect.None) {
            if (Board == null) {
                return new BitVector(8, 0);
            }

            // SPIChipSelect.None means "use the default", which is the board's chip select or,
            // failing that, the one for its board type.
            if (ADCEvalBase.SPIChipSelect.None == cs) {
                cs = DefaultChipSelect();
            }

            // set spi parameters per device settings
            Board.Select(cs, SpiParameters, SpiAddressWidth == 15);

            // read
            BitVector value = Board.Read(address);

            // Unlike WriteDeviceRegister, this leaves the device chip select and SPI parameters
            // active after the read.
            WriteDebug(string.Format("ReadDeviceRegister Address 0x{0:X} Value 0x{1:X} ChipSelect {2}", address, value, (int)cs));

            return value;
        }

        //These functions use readdeviceregister and writedeviceregister to conditionally write to ADC
        protected Boolean UpdateDeviceRegister(short address, byte value, ADCEvalBase.SPIChipSelect cs) {
            // Reads first and writes only on a mismatch. The return value tells whether a write
            // happened, and a matching value costs one read and no write.
            if (ReadDeviceRegister(address, cs) != value) {
                WriteDeviceRegister(address, value, cs);
                return true;
            }

            return false;
        }

        protected void WriteDeviceRegister(short address, byte data, ADCEvalBase.SPIChipSelect cs = ADCEvalBase.SPIChipSelect.None) {
            if (Board == null) {
                return;
            }

            // Taken before cs is resolved, so the default chip select is restored after the write
            // even when an explicit cs was passed.
            var defaultCs = DefaultChipSelect();

            if (ADCEvalBase.SPIChipSelect.None == cs) {
                cs = defaultCs;
            }

            // set spi parameters per device settings
            Board.Select(cs, SpiParameters, SpiAddressWidth == 15);

            // write
            Board.Write(address, data);

            Board.Select(defaultCs);

            WriteDebug(string.Format("WriteDeviceRegister Address 0x{0:X} Data 0x{1:X} ChipSelect {2}", address, data, (int)cs));
        }

        /// <summary>
        /// Register codes for WriteFpgaCaptureMode. Single → 0, Dual → 1, Quad → 2, Octal → 3, and
        /// anything else (Hex) → 4.
        /// </summary>
        protected Byte GetCaptureModeValue() {
            byte captureMode;
            switch (CaptureMode) {
                case ChannelCount.Single:
                    captureMode = 0;
                    break;
                case ChannelCount.Dual:
                    captureMode = 1;
                    break;
                case ChannelCount.Quad:
                    captureMode = 2;
                    break;
                case ChannelCount.Octal:
                    captureMode = 3;
                    break;
                default:
                    captureMode = 4;
                    break;
            }
            return captureMode;
        }

        /// <summary>
        /// The longest Length among the source's signal headers, or 0 when it has none.
        /// </summary>
        protected Int32 GetMaxCaptureSize(SourceHeader sourceHeader) {
            var capture_count = 0;
            foreach (SignalHeader signalheader in sourceHeader.SignalHeaders) {
                capture_count = System.Math.Max(capture_count, signalheader.Length);
            }
            return capture_count;
        }

        /// <summary>
        /// Every signal gets a prefix of the same data array, starting at index 0. Its length is
        /// the smaller of the array length and the header's Length, so with 1000 samples and
        /// headers of 512 and 2048, the signals get 512 and 1000 samples.
        /// </summary>
        protected List<DigitalData> GetDigitalData(SourceHeader sourceHeader, Int32[] data) {
            var digData = new List<DigitalData>();
            foreach (SignalHeader signalheader in sourceHeader.SignalHeaders) {
                var signalData = new int[System.Math.Min(data.Length, signalheader.Length)];
                Array.ConstrainedCopy(data, 0, signalData, 0, signalData.Length);
                var digSignal = new DigitalData(signalheader, signalData, GetFormat(signalheader), GetSampleFrequency(signalheader), GetResolution(signalheader), GetAlignment(signalheader));
                digData.Add(digSignal);
            }
            return digData;
        }

        /// <summary>
        /// Builds a one-signal source header and runs it through Capture, so the FPGA routing for
        /// the current mode applies and _source_index advances. The first result is expected to be
        /// DigitalData.
        /// </summary>
        protected int[] CaptureData(SourceID sourceID, CaptureKey captureKey, int length) {
            var dataheader = new SourceHeader((int) sourceID);
            var captureSignalHeader = new SignalHeader(string.Empty, (int) captureKey, length);
            dataheader.SignalHeaders = new List<SignalHeader>();
            dataheader.SignalHeaders.Add(captureSignalHeader);

            var captureData = Capture(dataheader, dataheader.SignalHeaders);

            return (captureData[0] as DigitalData).DataArray;
        }

        protected override Boolean checkReadReady() {
            // Bit 3 of FPGA register 0x4A is taken as the read-ready flag.
            return (bool) ReadFpgaRegister(0x04A, 8)[(3)];
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Does nothing unless Board is an ADCEvalC, in which case CaptureMode, _dualSize and
        /// _multiSize keep their previous values. Otherwise it starts from the device's channel
        /// count and the FIFO limits for its board type.
        /// </summary>
        private void _SetDefaultCaptureParameters() {
            ADCEvalC board = Board as ADCEvalC;

            if (board != null) {
                CaptureMode = _ch_count;
                if (board.BoardType != ADCEvalBase.EvalBoardType.HADv6) {
                    _dualSize = _DUAL_FIFO_SIZE;
                } else if (board.BoardType == ADCEvalBase.EvalBoardType.HADv6) {
                    _dualSize = _HADV6_DUAL_FIFO_SIZE;
                }

                // Octal devices use the octal depth as the multi-channel limit. All other channel
                // counts use the quad depth.
                if (_ch_count == ChannelCount.Octal) {
                    if (board.BoardType != ADCEvalBase.EvalBoardType.HADv6) {
                        _multiSize = _OCTAL_FIFO_SIZE;
                    } else if (board.BoardType == ADCEvalBase.EvalBoardType.HADv6) {
                        _multiSize = _HADV6_OCTAL_FIFO_SIZE;
                    }
                } else {
                    if (board.BoardType != ADCEvalBase.EvalBoardType.HADv6) {
                        _multiSize = _QUAD_FIFO_SIZE;
                    } else if (board.BoardType == ADCEvalBase.EvalBoardType.HADv6) {
                        _multiSize = _HADV6_QUAD_FIFO_SIZE;
                    }
                }

                // RAM capture starts in Dual with the 2M SRAM limit. A multi limit of 0 means any
                // positive length keeps the mode at Dual or lower.
                if (board.UseRAM) {
                    CaptureMode = ChannelCount.Dual;

                    _dualSize = _DUAL_SRAM_SIZE;

                    _multiSize = 0;
                }
            }
        }

        private void _SetupSingleChannelCapture(SourceHeader sourceHeader) {
            // Route input to output.

            // Because we are in single mode, we only use the A input reg
            _WriteFpgaSingleInputChannel((byte) sourceHeader.SourceID);

            // Because single mode support max 64k captures, we must first fill the fifo with data.
            // Data is transfered immediately
            Fill(_maxLength);

            // Single mode always reads out through FIFO channel A.
            _WriteFpgaOutputChannel((byte) ADCEvalBase.FIFOChannel.A);
        }

        private void _SetupDualChannelCapture(SourceHeader sourceHeader) {
            // Route input to output.
            var sourceId = (byte) sourceHeader.SourceID;
            // Even list positions start a new pair and odd positions are the second member. Only
            // the even one programs the inputs and fills, and the odd one just switches the
            // output.
            var otherSourceIndex = (byte) (_source_index % 2);
            // A Dual-channel device selects the output by source id. Other devices select by
            // position in the pair, 0 or 1. Example for a quad device with sources [2, 3, 0]:
            // index 0 writes inputs 0x32, fills, and outputs 0; index 1 outputs 1; index 2 has no
            // partner, so it routes input 0 alone, fills, and outputs 0.
            var sourceIndex = _ch_count == ChannelCount.Dual ? sourceId : otherSourceIndex;

            if (otherSourceIndex == 0) {
                if (_source_index + 1 < _sources.Length) {
                    var otherSourceId = _sources[_source_index + 1];
                    _WriteFpgaDualInputChannels(sourceId, otherSourceId);
                } else {
                    _WriteFpgaSingleInputChannel(sourceId);
                }

                // Because dual mode support max 128K captures, we must first fill the fifo with data.
                Fill(_maxLength);
            }

            _WriteFpgaOutputChannel((byte)(sourceIndex));
        }

        private void _SetupMultiChannelCapture(SourceHeader sourceHeader) {
            // Multi-channel modes route no inputs. Each source is read by pointing the output
            // register at its id.
            _WriteFpgaOutputChannel((byte) sourceHeader.SourceID);
        }

        private void _WriteFpgaDualInputChannels(Byte channel1, Byte channel2) {
            BitVector value = new BitVector(8);
            // The second channel goes in the high nibble and the first in the low nibble of
            // register 0x04. For example, channels 2 and 3 give 0x32.
            value[(7), (4)] = channel2;
            value[(3), (0)] = channel1;
            WriteFpgaRegister(0x04, (byte)value, 8);
        }

        private void _WriteFpgaSingleInputChannel(Byte channel) {
            // The whole byte goes to register 0x04, so the high nibble used by dual routing is
            // cleared.
            WriteFpgaRegister(0x04, channel, 8);
        }

        private void _WriteFpgaOutputChannel(Byte channel) {
            WriteFpgaRegister(0x05, channel, 8);
        }

        /// <summary>
        /// Prefers the board's configured chip select. When that is None, the board type's chip
        /// select is used. With no board the result is None.
        /// </summary>
        private ADCEvalBase.SPIChipSelect DefaultChipSelect() {
            if (Board == null) {
                return ADCEvalBase.SPIChipSelect.None;
            }

            ADCEvalBase.SPIChipSelect cs = Board.ChipSelect;

            if (ADCEvalBase.SPIChipSelect.None == cs) {
                cs = GetChipSelect(Board.BoardType);
            }

            return cs;
        }

        /// <summary>
        /// Enables SDRAM capture when SDRAM is present and programs the capture length, then
        /// returns the SDRAM size. With no SDRAM it disables SDRAM capture and returns 0.
        /// </summary>
        protected Int64 initializeCaptureSDRAM(Int64 captureSize) {
            long sdramSize = GetSDRAMSize();
            if (sdramSize != 0) {
                WriteFpgaRegister(0x42, 0x01, 8);
                IsSDRAMCaptureEnabled = true;

                Int64 numCaptureWords;
                // Requests of 2^32 words or more are written as 0.
                if (captureSize >= (RAM_SIZE_WORDS)) {
                    numCaptureWords = 0;
                } else {
                    // Rounds up to whole 65536-word blocks. For example, 100000 words gives
                    // (100000 + 65535) / 65536 = 2.
                    numCaptureWords = (captureSize + RAM_SIZE_KWORDS - 1) / RAM_SIZE_KWORDS; // round up to 64k
                }

                // Converted by the overridable captureBytesSize. With the default doubling, the 2
                // blocks above become 4.
                numCaptureWords = captureBytesSize(numCaptureWords);

                // Only the low 16 bits are written, through the 16-bit path at address 0x143.
                WriteFpgaRegister(0x43, (ushort)(numCaptureWords & 0xFFFF), 16);
            } else {
                resetSDRAMCapture();
            }

            return sdramSize;
        }

        protected void resetSDRAMCapture() {
            WriteFpgaRegister(0x42, 0x00, 8);
            IsSDRAMCaptureEnabled = false;
        }

        protected virtual Int64 captureBytesSize(Int64 captureWords) {
            // The default doubles the count. Subclasses may override it for another ratio.
            return captureWords * 2;
        }

        protected void WriteDebug(String msg, bool override_guard = false) {
            // override_guard forces the message out even when debug logging is off.
            if (EnableDebugLogging || override_guard) {
                UpdateLogData(new LogEventArgs(msg, StatusConstants.Normal));
            }
        }

        protected void WriteBusy(string msg) {
            UpdateLogData(new LogEventArgs(msg, StatusConstants.Busy));
        }

        protected void WriteError(string msg) {
            UpdateLogData(new LogEventArgs(msg, StatusConstants.Error));
        }

        protected void WriteNormal(string msg) {
            UpdateLogData(new LogEventArgs(msg, StatusConstants.Normal));
        }

        protected void WriteWarning(string msg) {
            UpdateLogData(new LogEventArgs(msg, StatusConstants.Warning));
        }

        /// <summary>
        /// Only when FPGAErrorRegister is set and the board is ADS7V1 or ADS7V2. Any nonzero value
        /// read from register offset 0x4E raises an ArgumentException naming the lowest set bit
        /// among bits 0 to 4.
        /// </summary>
        protected void CheckStaticFPGAErrors() {
            if (FPGAErrorRegister) {
                if (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2) {
                    BitVector value = new BitVector(8, 0);
                    // Read over the 8-bit path. The message below shows the address with the 0x100
                    // offset added (0x14E).
                    value = ReadFpgaRegister((byte)ErrorRegisters.Reg0x14E, 8);

                    if ((int)value != 0) {
                        int i;
                        // Finds the lowest set bit. If only bits 5 to 7 are set, i ends at 5 and
                        // the default message is used. For example, 0x08 reports the CGS failure,
                        // and 0x20 reports "Unexpected FPGA Error".
                        for (i = 0; i < 5; i++) {
                            if (value[i] == 1) {
                                break;
                            }
                        }
                        string msg = string.Format("[0x{0:X} 0x{1:X}]: ", (int)ErrorRegisters.Reg0x14E + FPGA_ADDRESS_OFFSET, value);

                        switch (i) {
                            case 0: msg += "MGT REFCLK missing or inactive"; break;
                            case 1: msg += "MGT Recovered clock missing or inactive"; break;
                            case 2: msg += "MGT Reciever Reset did not complete"; break;
                            case 3: msg += "JESD204 Code Group Synchronization (CGS) failure, K28.5 symbols not found"; break;
                            case 4: msg += "JESD204 Initial Lane Alignment Sequence(ILAS) failure, expected symbols not found"; break;
                            default: msg += "Unexpected FPGA Error"; break;
                        }

                        throw new System.ArgumentException(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Only when FPGAErrorRegister is set and the board is ADS7V1 or ADS7V2. Each
        /// ErrorRegisters member is visited in declared order; errors are logged and nothing is
        /// thrown. Reg0x14E is skipped here because CheckStaticFPGAErrors handles it.
        /// </summary>
        protected override void CheckDynamicErrors() {
            if (FPGAErrorRegister) {
                if (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2) {
                    BitVector config_reg = new BitVector(8, 0);
                    config_reg = ReadFpgaRegister(0x04A, 8);

                    // Check all error registers
                    foreach (ErrorRegisters erroReg in Enum.GetValues(typeof(ErrorRegisters))) {
                        switch (erroReg) {
                            case ErrorRegisters.Reg0x150:
                            case ErrorRegisters.Reg0x151:
                            case ErrorRegisters.Reg0x152:
                                // The 8B10B and K-character lane flags are checked only when bit 5
                                // of register 0x4A is set. The counters below are always read.
                                if (config_reg[5] == 1)
                                    checkCaptureErrors(erroReg);
                                break;
                            case ErrorRegisters.Reg0x160:
                            case ErrorRegisters.Reg0x170:
                            case ErrorRegisters.Reg0x180:

                                getErrorCount(erroReg);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a 16-bit lane bitmap and logs one error per set bit, naming the lane. For example,
        /// 0x0005 logs lanes 0 and 2.
        /// </summary>
        private void checkCaptureErrors(ErrorRegisters register) {
            BitVector value = new BitVector(16, 0);
            value = ReadFpgaRegister((byte)register, 16);

            if ((int)value != 0) {
                for (int i = 0; i < 16; i++) {
                    if (value[i] == 1) {
                        string msg = string.Format("[0x{0:X} 0x{1:X}]: ", (int)register + FPGA_ADDRESS_OFFSET, value) + getErrorRegisterDescription(register) + " " + (i).ToString();
                        UpdateLogData(new LogEventArgs(msg, StatusConstants.Error));
                    }
                }
            }

        }

        private void getErrorCount(ErrorRegisters register) {
            switch (register) {
                case ErrorRegisters.Reg0x160:
                    // The counter is 64 bits wide, read as four 16-bit registers.
                    UInt64 totalchar = getTotalCharacterCount(register, 64);

                    // Unsigned, so this skips only a zero count.
                    if (totalchar <= 0)
                        break;

                    string msg = string.Format("[0x{0:X} 0x{1:X}]: ", (int)ErrorRegisters.Reg0x160 + FPGA_ADDRESS_OFFSET, totalchar) + getErrorRegisterDescription(ErrorRegisters.Reg0x160) + " " + totalchar.ToString();
                    UpdateLogData(new LogEventArgs(msg, StatusConstants.Normal));

                    break;
                case ErrorRegisters.Reg0x170:
                case ErrorRegisters.Reg0x180:

                    // Both error counters are 16 separate per-lane registers.
                    getErrorCountLane(register, 16);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a 64-bit count from size / 16 consecutive registers, starting at Reg0x160 and
        /// reading from the highest address down. For size 64, offsets 0x63 down to 0x60 are read.
        /// If they return 0, 0, 1 and 2, the result is 0x0000_0000_0001_0002 = 65538.
        /// </summary>
        private UInt64 getTotalCharacterCount(ErrorRegisters register, int size) {
            UInt64 totalChar = 0;
            int bit_size = 16;
            int lane = size / bit_size;
            int transp_count_reg = (int)ErrorRegisters.Reg0x160 + lane - 1;

            for (int i = 0; i < lane; i++) {
                UInt64 count = (UInt64)ReadFpgaRegister((short)transp_count_reg, 16); // reads and assigns upper bits first to lower bits
                // Shifting before each OR puts the first-read (highest address) word into the top
                // 16 bits.
                totalChar = totalChar << 16; // adds upper bits first to lower bits
                totalChar |= count;
                transp_count_reg--;
            }

            return totalChar;
        }

        /// <summary>
        /// Lane i lives at the register's offset + i. Only lanes with a nonzero count are logged as
        /// warnings.
        /// </summary>
        private void getErrorCountLane(ErrorRegisters register, int lanes) {
            int address = (int)register;
            for (int i = 0; i < lanes; i++) {
                BitVector value = new BitVector(16, 0);
                value = ReadFpgaRegister((short)address, 16);


                if ((int)value > 0) {
                    string msg = string.Format("[0x{0:X} 0x{1:X}]: ", address + FPGA_ADDRESS_OFFSET, value) + getErrorRegisterDescription(register) + " " + i.ToString() + " " + value.ToString();
                    UpdateLogData(new LogEventArgs(msg, StatusConstants.Warning));
                }

                address++;
            }


        }

        private String getErrorRegisterDescription(ErrorRegisters register) {
            // Looks up the Description attribute on the enum field by reflection. Every member has
            // exactly one, so index 0 is present. Reg0x14E's description is empty.
            return ((System.ComponentModel.DescriptionAttribute[])((register.GetType()).GetField(register.ToString())).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false))[0].Description;
        }



        #region maxim i2c writes
        /// <summary>
        /// Opens I2C on connector SDPA, bus 0, at device address uiIC, writes the register byte,
        /// then reads one byte into uiVal. Any exception while opening or transferring returns
        /// false with uiVal left at 0.
        /// </summary>
        public static bool HADBfI2CRead(HadBoard board, byte uiIC, byte uiReg, out byte uiVal) {
            uiVal = 0;

            II2c i2cCom;
            try {
                i2cCom = board.SdpInterface.GetI2c(sdpApi1.Enum.SdpConnector.SDPA, 0, uiIC, 100, 50); // bus AO I2C
            } catch (Exception) {
                return false;
            }

            byte[] dataIn;

            try {
                // uiReg is written first, then a single byte is read.
                i2cCom.write(new byte[] { uiReg });
                i2cCom.read(1, out dataIn);
                uiVal = dataIn[0];
            } catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the register and value as one two-byte write to device uiIC. Returns false when
        /// the I2C handle cannot be obtained or the write throws.
        /// </summary>
        public static bool HADBfI2CWrite(HadBoard board, byte uiIC, byte uiReg, byte uiVal) {
            II2c i2cCom;
            try {
                i2cCom = board.SdpInterface.GetI2c(sdpApi1.Enum.SdpConnector.SDPA, 0, uiIC, 100, 50); // bus AO I2C
            } catch (Exception) {
                return false;
            }

            byte[] dataOut = new byte[2];
            dataOut[0] = uiReg;
            dataOut[1] = uiVal;

            try {
                i2cCom.write(dataOut);
            } catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each row is sent as (device address, register, value) by initializationI2CWrites, top to
        /// bottom. Order matters: the first row selects the bank the rest address, and the last two
        /// rows set the same register in turn.
        /// </summary>
        static int[,] i2c_writes = new int[,] {
        	{0x40, 0x40, 0x02}, // ; --Switch to Bank 1
			{0x40, 0x3D, 0x00}, //; --disable pd lderr
			{0x40, 0x11, 0x00}, //; --ddr PLL manual calibration
			{0x40, 0x18, 0x10}, //; --Update PLL setting
			{0x40, 0x19, 0x00}, //; --enable IOcalib
			{0x40, 0x1a, 0x03}, //; --Clock calibration mode change to use duty-cycle compensation instead IOCalib ref clock
			{0x40, 0x1b, 0xE8}, //; --Clock calibration mode change to use duty-cycle compensation instead IOCalib ref clock
			{0x40, 0x1c, 0x00}, //; --Clock calibration mode change to use duty-cycle compensation instead IOCalib ref clock
			{0x40, 0x1d, 0xD0}, //; --Clock calibration mode change to use duty-cycle compensation instead IOCalib ref clock
			{0x40, 0x22, 0x46}, //; --CKDEL to 2 clock cycle under LDON, tc1_tap change to 2, default tc1_tap is 7
			{0x40, 0x23, 0x46}, //; --CKDEL to 2 clock cycle under LDON, tc1_tap change to 2, default tc1_tap is 7
			{0x40, 0x25, 0xa2}, //; --Increase tc3_tap from default 11 to 13, and tc1_tap from default 14 to 15
			{0x40, 0x26, 0xca}, //; --Increase tc3_tap from default 11 to 13, and tc1_tap from default 14 to 15
			{0x40, 0x1f, 0x01}, //; --Disable Clock duty cycle compensation temporarily to avoid calibration range issue
			{0x40, 0x1f, 0x00}, //; --Enable Clock duty cycle compensation back after set other parameters in Bank1
		}; 
        #endregion
        /// <summary>
        /// ADS7 boards only. When SDRAM is present and the 16-bit reading at 0x145 is outside
        /// [10000, 21000], the I2C sequence is run. For example, a reading of 9000 triggers it and
        /// 15000 does not.
        /// </summary>
        protected void checkI2Cwrite() {
            if (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2) {
                BitVector value = new BitVector(8, 0);
                value = ReadFpgaRegister(0x45, 16);

                if (GetSDRAMSize() > 0) {
                    // Both bounds are exclusive triggers, so readings of exactly 10000 or 21000
                    // leave the clock alone.
                    if ((value < SDRAM_CLOCK_FREQ_MIN) || (value > SDRAM_CLOCK_FREQ_MAX)) {
                        initializeI2C();

                        // Give PLL enough time to lock
                        System.Threading.Thread.Sleep(15);
                    }
                }

            }
        }

        void initializeI2C() {
            // Uses the shared HadBoard.Board instance, not this device's Board property.
            HadBoard board = HadBoard.Board;
            initializationI2CWrites(board);
        }

        void initializationI2CWrites(HadBoard board) {
            // A single preliminary write goes to a separate device address before the table rows
            // are sent.
            if (!HADBfI2CWrite(board, 0x070, 0x0C, 0x0C)) {
                throw new ArgumentException("Unable to initialize board: I2C write failed");
            }

            // Stops at the first failed write and throws. Rows after the failure are not sent.
            for (int i = 0; i < i2c_writes.GetLength(0); i++) {
                if (!HADBfI2CWrite(board, (byte)i2c_writes[i, 0], (byte)i2c_writes[i, 1], (byte)i2c_writes[i, 2])) {
                    throw new ArgumentException("Unable to initialize board: I2C write failed");
                }
            }
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Turns CaptureKey values into display names for GetHeader's String.Format call, by acting
        /// as both the format provider and the custom formatter.
        /// </summary>
        private class _KeyFormatProvider : ICustomFormatter, IFormatProvider {
            #region ICustomFormatter Members

            /// <summary>
            /// Formats a key named using CaptureKey enumeration.
            /// </summary>
            public string Format(string format, object arg, IFormatProvider formatProvider) {
                // A boxed int key, as passed by GetHeader, unboxes to CaptureKey directly. A boxed
                // value of any other type causes InvalidCastException, which is rethrown as
                // ArgumentException.
                if (arg == null) {
                    throw new ArgumentNullException("arg");
                }

                try {
                    switch ((CaptureKey)arg) {
                        case CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case CaptureKey.Ch_C_Data:
                            return "Ch. C Data";
                        case CaptureKey.Ch_D_Data:
                            return "Ch. D Data";
                        case CaptureKey.Ch_E_Data:
                            return "Ch. E Data";
                        case CaptureKey.Ch_F_Data:
                            return "Ch. F Data";
                        case CaptureKey.Ch_G_Data:
                            return "Ch. G Data";
                        case CaptureKey.Ch_H_Data:
                            return "Ch. H Data";
                        case CaptureKey.Ch_I_Data:
                            return "Ch. I Data";
                        case CaptureKey.Ch_J_Data:
                            return "Ch. J Data";
                        case CaptureKey.Ch_K_Data:
                            return "Ch. K Data";
                        case CaptureKey.Ch_L_Data:
                            return "Ch. L Data";
                        case CaptureKey.Ch_M_Data:
                            return "Ch. M Data";
                        case CaptureKey.Ch_N_Data:
                            return "Ch. N Data";
                        case CaptureKey.Ch_O_Data:
                            return "Ch. O Data";
                        case CaptureKey.Ch_P_Data:
                            return "Ch. P Data";
                        case CaptureKey.Ch_DDC0_Data:
                            return "Ch. DDC0 Data";
                        case CaptureKey.Ch_DDC1_Data:
                            return "Ch. DDC1 Data";
                        case CaptureKey.Ch_DDC2_Data:
                            return "Ch. DDC2 Data";
                        case CaptureKey.Ch_DDC3_Data:
                            return "Ch. DDC3 Data";
                        case CaptureKey.Ch_DDC4_Data:
                            return "Ch. DDC4 Data";
                        case CaptureKey.Ch_DDC5_Data:
                            return "Ch. DDC5 Data";
                        case CaptureKey.Ch_DDC6_Data:
                            return "Ch. DDC6 Data";
                        case CaptureKey.Ch_DDC7_Data:
                            return "Ch. DDC7 Data";
                        // The overrange keys (24, 25), Debug_Data and any number outside the enum
                        // are all named "Debug Data".
                        default:
                            return "Debug Data";
                    }
                } catch (InvalidCastException) {
                    throw new ArgumentException("Object to format must be a ADCStandardFPGA.CaptureKey enumeration.", "arg");
                }
            }
            #endregion

            #region IFormatProvider Members

            public object GetFormat(Type formatType) {
                // Determine whether custom formatting object is requested.
                if (formatType.Equals(typeof(ICustomFormatter))) {
                    // Returning itself for ICustomFormatter is what makes String.Format call
                    // Format above. Any other format type gets null and default formatting.
                    return this;
                }
                return null;
            }

            #endregion
        }

        #endregion
    }
}
