/*
 * Drives an interleaved, FPGA-captured converter board over SPI. It keeps an encode-rate choice
 * and a lane count that a settings control, scripts and XML can read and change. Those two values
 * stay in fields until a capture starts. OnStartCapture then programs the converter, optionally
 * the clock divider and clock multiplier, and then the FPGA from converter registers, before
 * handing over to the base capture. Each register access names one of three chip-select properties
 * fixed in the constructor, which picks the part it reaches.
 */
namespace RALDAREN.ADC.Device
{
    using RALDAREN.ADC.Device.Settings;
    using RALDAREN.Scripting;
    using RALDAREN.Signal.Capture;
    using DortaTor.Common;
    using HadBoardApi;
    using System;
    using System.Xml;

    /// <summary>
    /// Device state kept here is the encode and lane pair, the last pair used for multiplier
    /// register 14, and two flags that switch the divider and multiplier sequences on or off.
    /// </summary>
    public class AD9656 : ADCStandardFPGAInterleaved
    {
        /// <summary>
        /// Defaults are 125MSPS on 2 lanes until settings, a script or XML change them.
        /// </summary>
        private AD9656Control.EncodeType m_encode = AD9656Control.EncodeType._125MSPS;
        private AD9656Control.NumberOfLanesType m_number_of_lanes = AD9656Control.NumberOfLanesType._2Lanes;
        /// <summary>
        /// These hold the mode in force the last time multiplier register 14 was rewritten, so
        /// ProgramClockMultiplier can skip that write when nothing changed. They start at each
        /// enum's default value.
        /// </summary>
        private AD9656Control.EncodeType m_prev_encode;
        private AD9656Control.NumberOfLanesType m_prev_number_of_lanes;
        /// <summary>
        /// When true, OnStartCapture programs the clock divider or the clock multiplier
        /// respectively. The constructor sets both to true.
        /// </summary>
        private bool m_enable_clock_divider_controls;
        private bool m_enable_clock_multiplier_controls;

        /// <summary>
        /// Sets SPI framing, 13-bit register addresses, the memory sizes, the reference-clock flags
        /// and an equalization of 6, which ProgramFpga later writes to FPGA register 0x21. Chip
        /// select 1 reaches the converter, 2 the divider and 3 the multiplier.
        /// </summary>
        public AD9656(string name, int device_id, DeviceProgramMethod program_method) : base(name, device_id, program_method)
        {
            this.SpiParameters = new HadSpiParameters((short) 1, (short) 0, (short) 1);
            base.SpiAddressWidth = 13;
            base.BramSize = 0x40000;
            base.SramSize = 0x400000;
            base.IsAltRefClkControlEnabled = true;
            base.IsAltRefClkEnabled = false;
            base.EnableDataCaptureControls = true;
            base.GtxRtxEqualization = 6;
            this.EnableClockDividerControls = true;
            this.EnableClockMultiplierControls = true;
            this.DutChipSelect = ADCEvalBase.SPIChipSelect.CSB_1;
            this.ClockDividerChipSelect = ADCEvalBase.SPIChipSelect.CSB_2;
            this.ClockMultiplierChipSelect = ADCEvalBase.SPIChipSelect.CSB_3;
        }

        /// <summary>
        /// Chains to the full constructor with SPI as the program method.
        /// </summary>
        public AD9656(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Name-only form, which uses device id -1 and no program method.
        /// </summary>
        public AD9656(string name) : this(name, -1, DeviceProgramMethod.None)
        {
        }

        /// <summary>
        /// The int is cast straight to the enum, so any integer is stored. A value that no member
        /// names matches no case in ProgramClockMultiplier, so the eight mode registers are not
        /// written.
        /// </summary>
        public int Encode
        {
            [Scriptable(Name="GetEncode", Description="Gets the Encode Rate.")]
            get
            {
                return (int) this.m_encode;
            }
            [Scriptable(Name="SetEncode", Description="Sets the Encode Rate.")]
            set
            {
                this.m_encode = (AD9656Control.EncodeType) value;
            }
        }

        /// <summary>
        /// Turning this off stops OnStartCapture from touching the divider. ApplySettings and
        /// FromXmlNode also set it.
        /// </summary>
        public bool EnableClockDividerControls
        {
            [Scriptable(Name="GetEnableClockDividerControls", Description="Gets the auto-configuration of clock divider controls.")]
            get
            {
                return this.m_enable_clock_divider_controls;
            }
            [Scriptable(Name="SetEnableClockDividerControls", Description="Sets the auto-configuration of clock divider controls.")]
            set
            {
                this.m_enable_clock_divider_controls = value;
            }
        }

        /// <summary>
        /// Turning this off stops OnStartCapture from touching the multiplier, including the
        /// register 14 and register 5 writes at its end.
        /// </summary>
        public bool EnableClockMultiplierControls
        {
            [Scriptable(Name="GetEnableClockMultiplierControls", Description="Gets the auto-configuration of clock multiplier controls.")]
            get
            {
                return this.m_enable_clock_multiplier_controls;
            }
            [Scriptable(Name="SetEnableClockMultiplierControls", Description="Sets the auto-configuration of clock multiplier controls.")]
            set
            {
                this.m_enable_clock_multiplier_controls = value;
            }
        }

        /// <summary>
        /// Uses the same int-to-enum cast as Encode. ProgramDut writes the lane register only for
        /// 1, 2 and 4 lanes.
        /// </summary>
        public int NumberOfLanes
        {
            [Scriptable(Name="GetNumberOfLanes", Description="Gets the Number of Lanes.")]
            get
            {
                return (int) this.m_number_of_lanes;
            }
            [Scriptable(Name="SetNumberOfLanes", Description="Sets the Number of Lanes.")]
            set
            {
                this.m_number_of_lanes = (AD9656Control.NumberOfLanesType) value;
            }
        }

        /// <summary>
        /// Builds a fresh control on every read, so edits made to it reach this device only through
        /// ApplySettings. Returns null when the base disallows settings.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (!base.AllowSettings)
                {
                    return null;
                }
                AD9656Control control = new AD9656Control(this.GetBoardType(), base.IsInternal);
                base.InitializeStandardSettings(control);
                // Only an ADS7V1 board gets the ADSv71 capture layout; a null board or any other
                // type gets HADv6. This reads Board.BoardType directly, while the control's
                // constructor gets its board type through GetBoardType.
                if ((base.Board != null) && (base.Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1))
                {
                    control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                }
                else
                {
                    control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                }
                // Seeds the control with the current mode and both flags so its display starts
                // from the device state.
                control.SetMode(this.m_encode, this.m_number_of_lanes);
                control.EnableClockDividerControls = this.EnableClockDividerControls;
                control.EnableClockMultiplierControls = this.EnableClockMultiplierControls;
                return control;
            }
        }

        /// <summary>
        /// The three chip selects are set only in the constructor and are used for every register
        /// access below.
        /// </summary>
        public ADCEvalBase.SPIChipSelect ClockDividerChipSelect { get; private set; }

        public ADCEvalBase.SPIChipSelect ClockMultiplierChipSelect { get; private set; }

        public ADCEvalBase.SPIChipSelect DutChipSelect { get; private set; }

        /// <summary>
        /// Copies the mode and both flags back from the control, then lets the base apply its own
        /// part. A control of any other type is ignored entirely, so base settings are not applied
        /// either.
        /// </summary>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            AD9656Control control = settings_control as AD9656Control;
            if (control != null)
            {
                this.m_encode = control.Encode;
                this.m_number_of_lanes = control.NumberOfLanes;
                this.EnableClockDividerControls = control.EnableClockDividerControls;
                this.EnableClockMultiplierControls = control.EnableClockMultiplierControls;
                base.ApplySettings(control);
            }
        }

        /// <summary>
        /// Reads the device attributes only when the base parse succeeds and the device is
        /// internal. An external device returns true after the base alone. Each attribute is
        /// optional, and a missing one keeps the current value.
        /// </summary>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                if (!base.IsInternal)
                {
                    return true;
                }
                if (node.HasAttribute("encode"))
                {
                    // Enum.Parse throws on a name that is not a member, and Convert.ToBoolean
                    // throws on text other than true or false. One bad attribute therefore ends
                    // the load after earlier fields were already changed.
                    this.m_encode = (AD9656Control.EncodeType) Enum.Parse(typeof(AD9656Control.EncodeType), node.GetAttribute("encode"));
                    // On a HADv6 board, a stored 100MSPS is loaded as 40MSPS. This includes having
                    // no ADCEvalC board at all, since GetBoardType then reports HADv6.
                    if ((this.m_encode == AD9656Control.EncodeType._100MSPS) && (this.GetBoardType() == ADCEvalBase.EvalBoardType.HADv6))
                    {
                        this.m_encode = AD9656Control.EncodeType._40MSPS;
                    }
                }
                if (node.HasAttribute("enableClockDividerControls"))
                {
                    this.EnableClockDividerControls = Convert.ToBoolean(node.GetAttribute("enableClockDividerControls"));
                }
                if (node.HasAttribute("enableClockMultiplierControls"))
                {
                    this.EnableClockMultiplierControls = Convert.ToBoolean(node.GetAttribute("enableClockMultiplierControls"));
                }
                if (node.HasAttribute("numberOfLanes"))
                {
                    this.m_number_of_lanes = (AD9656Control.NumberOfLanesType) Enum.Parse(typeof(AD9656Control.NumberOfLanesType), node.GetAttribute("numberOfLanes"));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes all four attributes whenever the base write succeeds, internal or not. Enum names
        /// and True or False text are used, so FromXmlNode can parse them back.
        /// </summary>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                node.SetAttribute("encode", this.m_encode.ToString());
                node.SetAttribute("enableClockDividerControls", this.EnableClockDividerControls.ToString());
                node.SetAttribute("enableClockMultiplierControls", this.EnableClockMultiplierControls.ToString());
                node.SetAttribute("numberOfLanes", this.m_number_of_lanes.ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// The divider copies bits from converter register 0x0B and the FPGA step copies converter
        /// registers 0x6E to 0x71, so the converter is programmed first. base.OnStartCapture runs
        /// only after all register setup.
        /// </summary>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // The converter is reprogrammed unless its output mode is "Disabled"; then its
            // registers keep their current values.
            if ((this.m_encode != AD9656Control.EncodeType.Disabled) && (this.m_number_of_lanes != AD9656Control.NumberOfLanesType.Disabled))
            {
                this.ProgramDut();
            }
            if (this.EnableClockDividerControls)
            {
                this.ProgramClockDivider();
            }
            if (this.EnableClockMultiplierControls)
            {
                this.ProgramClockMultiplier();
            }
            // The FPGA step needs an ADCEvalC board and data capture controls enabled. Otherwise
            // the FPGA registers keep whatever they held.
            ADCEvalC board = base.Board as ADCEvalC;
            if ((board != null) && base.EnableDataCaptureControls)
            {
                this.ProgramFpga();
            }
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Writes 0x94 to divider registers 0x25 and 0x2B. It then mirrors bits 2..0 of converter
        /// register 0x0B into bits 2..0 of divider registers 0x15 and 0x1B, leaving their other
        /// bits as read.
        /// </summary>
        private void ProgramClockDivider()
        {
            base.UpdateDeviceRegister(0x25, 0x94, this.ClockDividerChipSelect);
            base.UpdateDeviceRegister(0x2b, 0x94, this.ClockDividerChipSelect);
            BitVector converterReg0x0B = base.ReadDeviceRegister(0x0b, this.DutChipSelect);
            BitVector dividerReg0x15 = base.ReadDeviceRegister(0x15, this.ClockDividerChipSelect);
            BitVector dividerReg0x1B = base.ReadDeviceRegister(0x1b, this.ClockDividerChipSelect);
            // Read-modify-write example: if converter 0x0B reads 0x05 and divider 0x15 reads 0xF0,
            // then 0xF5 is written back to 0x15.
            dividerReg0x15[2, 0] = converterReg0x0B[2, 0];
            dividerReg0x1B[2, 0] = converterReg0x0B[2, 0];
            base.WriteDeviceRegister(0x15, (byte) dividerReg0x15, this.ClockDividerChipSelect);
            base.WriteDeviceRegister(0x1b, (byte) dividerReg0x1B, this.ClockDividerChipSelect);
        }

        /// <summary>
        /// Loads a fixed block of multiplier registers, then eight mode-dependent registers chosen
        /// by board, lanes and encode. It then rewrites register 14 when needed, and finally writes
        /// 1 to register 5, which the fixed block had set to 0.
        /// </summary>
        private void ProgramClockMultiplier()
        {
            base.UpdateDeviceRegister(0, 0x18, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(2, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(4, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(5, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(10, 0x1d, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(11, 0xb0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(12, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(13, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(15, 0x80, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x10, 0x80, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x11, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x12, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x17, 1, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x19, 0x20, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x1a, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x1b, 0x80, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x1c, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x1d, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x1f, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x21, 160, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x23, 0x80, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x24, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x25, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x27, 0x40, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(40, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x29, 0x20, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(50, 0xa1, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x34, 0x61, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x35, 0, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x38, 220, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x39, 0xff, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0xfe, 2, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0xff, 0, this.ClockMultiplierChipSelect);
            // Boards other than ADS7V1 pick a table by lane count, either 4 lanes or anything
            // else. ADS7V1 ignores lanes and uses the same values as the non-4-lane table. An
            // encode value with no case, such as Disabled, skips the eight-register write and
            // leaves those registers as they were.
            ADCEvalBase.EvalBoardType boardType = this.GetBoardType();
            if (boardType != ADCEvalBase.EvalBoardType.ADS7V1)
            {
                switch (this.m_number_of_lanes)
                {
                    case AD9656Control.NumberOfLanesType._4Lanes:
                        switch (this.m_encode)
                        {
                            case AD9656Control.EncodeType._40MSPS:
                                this.ProgramClockMultiplier(5, 0x4c, 1, 0xc0, 0x40, 6, 0xb2, 0x58);
                                break;

                            case AD9656Control.EncodeType._50MSPS:
                                this.ProgramClockMultiplier(4, 0x6c, 1, 0xc0, 0x20, 6, 0x90, 80);
                                break;

                            case AD9656Control.EncodeType._65MSPS:
                                this.ProgramClockMultiplier(3, 0x6c, 0, 0xc0, 160, 6, 0xfe, 0x6c);
                                break;

                            case AD9656Control.EncodeType._80MSPS:
                                this.ProgramClockMultiplier(2, 0xac, 0, 0xc0, 0x60, 6, 0xfe, 0x6c);
                                break;

                            case AD9656Control.EncodeType._90MSPS:
                                this.ProgramClockMultiplier(2, 0x8c, 1, 0, 0x20, 6, 0x90, 80);
                                break;

                            case AD9656Control.EncodeType._100MSPS:
                                this.ProgramClockMultiplier(2, 0x4c, 0, 0xc0, 0x40, 6, 0x76, 0x48);
                                break;

                            case AD9656Control.EncodeType._120MSPS:
                                this.ProgramClockMultiplier(3, 0x8c, 0, 0x80, 0x60, 10, 0x76, 0x48);
                                break;

                            // In the 4-lane table, 120MSPS and 125MSPS differ only in the values
                            // for registers 0x36 and 0x37.
                            case AD9656Control.EncodeType._125MSPS:
                                this.ProgramClockMultiplier(3, 0x8c, 0, 0x80, 0x60, 10, 0x90, 80);
                                break;
                        }
                        break;

                    default:
                        switch (this.m_encode)
                        {
                            case AD9656Control.EncodeType._40MSPS:
                                this.ProgramClockMultiplier(5, 0x4c, 0, 0xc0, 0x60, 6, 0xb2, 0x58);
                                break;

                            case AD9656Control.EncodeType._50MSPS:
                                this.ProgramClockMultiplier(4, 0x8c, 0, 0xc0, 0x40, 6, 0x76, 0x48);
                                break;

                            case AD9656Control.EncodeType._65MSPS:
                                this.ProgramClockMultiplier(3, 0x8c, 0, 0x80, 0x60, 6, 0x6e, 0x48);
                                break;

                            case AD9656Control.EncodeType._80MSPS:
                                this.ProgramClockMultiplier(2, 0xcc, 0, 0x40, 0xe0, 6, 0x8a, 80);
                                break;

                            case AD9656Control.EncodeType._90MSPS:
                                this.ProgramClockMultiplier(2, 0x8c, 0, 0x80, 0x20, 6, 0x90, 80);
                                break;

                            case AD9656Control.EncodeType._100MSPS:
                                this.ProgramClockMultiplier(2, 0x4c, 0, 0x40, 160, 6, 0x76, 0x48);
                                break;

                            case AD9656Control.EncodeType._120MSPS:
                                this.ProgramClockMultiplier(3, 0x8c, 0, 0x40, 0x60, 10, 0x90, 80);
                                break;

                            // Identical to the 120MSPS entry in this table.
                            case AD9656Control.EncodeType._125MSPS:
                                this.ProgramClockMultiplier(3, 0x8c, 0, 0x40, 0x60, 10, 0x90, 80);
                                break;
                        }
                        break;
                }
            }
            else
            {
                switch (this.m_encode)
                {
                    case AD9656Control.EncodeType._40MSPS:
                        this.ProgramClockMultiplier(5, 0x4c, 0, 0xc0, 0x60, 6, 0xb2, 0x58);
                        break;

                    case AD9656Control.EncodeType._50MSPS:
                        this.ProgramClockMultiplier(4, 0x8c, 0, 0xc0, 0x40, 6, 0x76, 0x48);
                        break;

                    case AD9656Control.EncodeType._65MSPS:
                        this.ProgramClockMultiplier(3, 0x8c, 0, 0x80, 0x60, 6, 0x6e, 0x48);
                        break;

                    case AD9656Control.EncodeType._80MSPS:
                        this.ProgramClockMultiplier(2, 0xcc, 0, 0x40, 0xe0, 6, 0x8a, 80);
                        break;

                    case AD9656Control.EncodeType._90MSPS:
                        this.ProgramClockMultiplier(2, 0x8c, 0, 0x80, 0x20, 6, 0x90, 80);
                        break;

                    case AD9656Control.EncodeType._100MSPS:
                        this.ProgramClockMultiplier(2, 0x4c, 0, 0x40, 160, 6, 0x76, 0x48);
                        break;

                    case AD9656Control.EncodeType._120MSPS:
                    // The two rates share one entry, matching the non-4-lane table for other
                    // boards.
                    case AD9656Control.EncodeType._125MSPS:
                        this.ProgramClockMultiplier(3, 0x8c, 0, 0x40, 0x60, 10, 0x90, 80);
                        break;
                }
            }
            // Register 14 is rewritten with 0xF4 only when the mode differs from the last one
            // written, or when register 14 does not read back 0x74. For example, a repeated
            // capture at the same mode that reads 0x74 skips the write. The previous-mode fields
            // are updated only inside this branch.
            if (((this.m_prev_encode != this.m_encode) || (this.m_prev_number_of_lanes != this.m_number_of_lanes)) || (base.ReadDeviceRegister(14, this.ClockMultiplierChipSelect) != (BitVector) 0x74))
            {
                base.WriteDeviceRegister(14, 0xf4, this.ClockMultiplierChipSelect);
                this.m_prev_encode = this.m_encode;
                this.m_prev_number_of_lanes = this.m_number_of_lanes;
            }
            // Runs on every call, after all the register writes above, whichever branch was taken.
            base.WriteDeviceRegister(5, 1, this.ClockMultiplierChipSelect);
        }

        /// <summary>
        /// Writes each argument to the register its parameter names, in the order listed. Register
        /// 0x14 is 20 decimal and 0x20 is 32.
        /// </summary>
        private void ProgramClockMultiplier(byte Reg0x13, byte Reg0x14, byte Reg0x15, byte Reg0x16, byte Reg0x18, byte Reg0x20, byte Reg0x36, byte Reg0x37)
        {
            base.UpdateDeviceRegister(0x13, Reg0x13, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(20, Reg0x14, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x15, Reg0x15, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x16, Reg0x16, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x18, Reg0x18, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x20, Reg0x20, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x36, Reg0x36, this.ClockMultiplierChipSelect);
            base.UpdateDeviceRegister(0x37, Reg0x37, this.ClockMultiplierChipSelect);
        }

        /// <summary>
        /// Writes 0x10 to converter register 0x82 (130) and 50 to 0x83, but only when 0x82 does not
        /// already read 0x10. Register 0x83 is never checked on its own.
        /// </summary>
        private void ProgramDut()
        {
            if (base.ReadDeviceRegister(130, this.DutChipSelect) != (BitVector) 0x10)
            {
                base.WriteDeviceRegister(130, 0x10, this.DutChipSelect);
                base.WriteDeviceRegister(0x83, 50, this.DutChipSelect);
            }
            // The lane count selects the value for converter register 0x5E: 0x41, 0x42 or 0x44 for
            // 1, 2 or 4 lanes. Any other lane value writes nothing.
            switch (this.m_number_of_lanes)
            {
                case AD9656Control.NumberOfLanesType._1Lane:
                    base.WriteDeviceRegister(0x5e, 0x41, this.DutChipSelect);
                    break;

                case AD9656Control.NumberOfLanesType._2Lanes:
                    base.WriteDeviceRegister(0x5e, 0x42, this.DutChipSelect);
                    break;

                case AD9656Control.NumberOfLanesType._4Lanes:
                    base.WriteDeviceRegister(0x5e, 0x44, this.DutChipSelect);
                    break;
            }
        }

        /// <summary>
        /// Copies converter register fields into FPGA registers 0x20, 0x21, 0x23, 0x24 and 0x25,
        /// each written with 8 as the third argument. The converter registers are read after
        /// ProgramDut, so they reflect its writes.
        /// </summary>
        private void ProgramFpga()
        {
            BitVector reg110 = base.ReadDeviceRegister(110, this.DutChipSelect);
            BitVector reg0x6F = base.ReadDeviceRegister(0x6f, this.DutChipSelect);
            BitVector reg0x70 = base.ReadDeviceRegister(0x70, this.DutChipSelect);
            BitVector reg0x71 = base.ReadDeviceRegister(0x71, this.DutChipSelect);
            // Each FPGA value starts at zero, so only the copied bits end up set. Register 0x21
            // instead takes the equalization value, which is 6 unless changed.
            BitVector fpgaReg0x20 = new BitVector(8, 0);
            BitVector fpgaReg0x21 = new BitVector(8, base.GtxRtxEqualization);
            BitVector fpgaReg0x24 = new BitVector(8, 0);
            BitVector fpgaReg0x25 = new BitVector(8, 0);
            // Example: converter register 110 (0x6E) reading 0xFF gives FPGA 0x20 = 0x83, with
            // only bit 7 and bits 1..0 kept. Likewise 0x70 reading 0xFF gives 0x24 = 0x1F, and
            // 0x71 reading 0xFF gives 0x25 = 0x03.
            fpgaReg0x20[7, 7] = reg110[7, 7];
            fpgaReg0x20[1, 0] = reg110[1, 0];
            fpgaReg0x24[4, 0] = reg0x70[4, 0];
            fpgaReg0x25[1, 0] = reg0x71[1, 0];
            this.WriteFpgaRegister(0x20, (byte) fpgaReg0x20, 8);
            this.WriteFpgaRegister(0x21, (byte) fpgaReg0x21, 8);
            // Converter register 0x6F is copied whole, with no masking.
            this.WriteFpgaRegister(0x23, (byte) reg0x6F, 8);
            this.WriteFpgaRegister(0x24, (byte) fpgaReg0x24, 8);
            this.WriteFpgaRegister(0x25, (byte) fpgaReg0x25, 8);
        }

        /// <summary>
        /// Falls back to HADv6 when Board is null or not an ADCEvalC. That fallback also steers
        /// FromXmlNode's 100MSPS substitution, the multiplier table choice and the control's board
        /// type.
        /// </summary>
        private ADCEvalBase.EvalBoardType GetBoardType()
        {
            ADCEvalBase.EvalBoardType boardType = ADCEvalBase.EvalBoardType.HADv6;
            ADCEvalC board = base.Board as ADCEvalC;
            if (board != null)
            {
                boardType = board.BoardType;
            }
            return boardType;
        }
    }
}
