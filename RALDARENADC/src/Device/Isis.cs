using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DortaTor.Common;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.ADC.Device.Settings;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// A standard server-FPGA based interleaved ADC part
	/// </summary>
	public class Isis : ADCStandardFPGAInterleaved
	{
        /// <summary> 
        /// Enum for the type of silicon that was used to build the DUT 
        /// </summary>
        public enum Silicon : uint
        {
            /// <summary> Revision 1 </summary>
            Rev1 = 1,
            /// <summary> Revision 2 </summary>
            Rev2 = 2,
        }
        /// <summary>
        /// Create an ADC driver instance
        /// </summary>
        /// <param name="name">The name of this ADC</param>
        /// <param name="device_id">SSM FPGA Device ID</param>
        /// <param name="program_method">Valid program method for this device</param>
        public Isis(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {	
			BramSize = 262144;
			SramSize = 0;

            PowerDownDcoBus = false;
            SelectDcoB = false;

            SiliconRevision = Silicon.Rev2;

            // These parts use an 18-bit parallel bus, which Capture later unpacks from word pairs.
            // All other names use JESD204B.
            if (Name == "AD9684" || Name == "AD80302" || Name == "AD6679")
            {
                DataBusWidth = BusWidth.BusWidth_18;
                DriverOutputMode = OutputInterfaceMode.Parallel;
                EnableDataCaptureControls = false;
                IsAltRefClkControlEnabled = false;
            }
            else
            {
                DriverOutputMode = OutputInterfaceMode.JESD204B;
                EnableDataCaptureControls = true;
                GtxRtxEqualization = 7;
                IsAltRefClkControlEnabled = true;
                IsAltRefClkEnabled = false;
            }

            // AD9234 is the only part without SDRAM capture and the FPGA error register.
            if (Name != "AD9234")
            {
                SDRAMCaptureEnable = true;
                FPGAErrorRegister = true;
            }
        }

        /// <summary>
        /// Create an ADC driver instance
        /// </summary>
        /// <param name="name">The name of this ADC</param>
        /// <param name="device_id">SSM FPGA Device ID</param>
        public Isis(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Create an ADC driver instance when the the FPGA is not to be used
        /// </summary>
        /// <param name="name">The name of this ADC</param>
        public Isis(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }
        #region Settings
        /// <summary>
        /// Get a standard ADC settings form
        /// </summary>
        /// <returns> ADC standard settings control </returns>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (AllowSettings)
                {
                    IsisControl settings_control = new IsisControl(IsInternal, DriverOutputMode);
                    InitializeStandardSettings(settings_control);

                    // Legacy boards turn off the GTX equalization control. On other boards it is
                    // shown only for JESD204B.
                    if (null != Board && (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2))
                    {
                        // Isis must be capturing with legacy clock distribution boards
                        settings_control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                        settings_control.IsGtxRxEqualizationControlEnabled = false;
                    }
                    else
                    {
                        // Otherwise Isis must be capturing with a HSC-ADC-EVALC
                        settings_control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                        settings_control.IsGtxRxEqualizationControlEnabled = (DriverOutputMode == OutputInterfaceMode.JESD204B);
                    }
                    settings_control.SiliconRevision = this.SiliconRevision;
                    settings_control.PowerDownDcoBus = this.PowerDownDcoBus;
                    settings_control.SelectDcoB = this.SelectDcoB;
                    return settings_control;
                }
                return null;
            }
        }
        /// <summary>
        /// Get/Set the chip silicon revision used with this device.
        /// </summary>
        public int SiliconRevisionScriptable
        {
            [Scriptable(Name = "GetSiliconRevision", Description = "Gets the Silicon Revision currently set.")]
            get
            {
                return (int)SiliconRevision;
            }
            [Scriptable(Name = "SetSiliconRevision", Description = "Sets the Silicon Revision.")]
            set
            {
                // The integer is checked against the enum so that scripts cannot store an
                // undefined revision. Only 1 and 2 are accepted.
                if (!Enum.IsDefined(typeof(Silicon), (Silicon)value))
                {
                    throw new InvalidDataException(String.Format("Silicon revision value {0} is invalid", value));
                }
                this.SiliconRevision = (Silicon)value;
            }
        }
        /// <summary>
        /// Get/Set the value of Power Down Dco Bus.
        /// </summary>
        public bool PowerDownDcoBus { [Scriptable(Name = "GetPowerDownDcoBus", Description = "Gets the Power Down Dco Bus.")]get; [Scriptable(Name = "SetPowerDownDcoBus", Description = "Sets the Power Down Dco Bus.")]set; }
        /// <summary>
        /// Get/Set the value of Select DCO B.
        /// </summary>
        public bool SelectDcoB { [Scriptable(Name = "GetSelectDcoB", Description = "Gets the Select DCO B.")]get; [Scriptable(Name = "SetSelectDcoB", Description = "Sets the Select DCO B.")]set; }
        /// <summary>
        /// Get/Set the chip silicon revision used with this device.
        /// </summary>
        private Silicon SiliconRevision { get; set; }
        /// <summary>
        /// Apply the new settings 
        /// </summary>
        /// <param name="settings_control">Specific implementation of the settings object</param>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            IsisControl isis_control = settings_control as IsisControl;
            // Settings of any other control type are ignored entirely, including the base
            // settings.
            if (isis_control != null)
            {
                base.ApplySettings(isis_control);
                this.SiliconRevision = isis_control.SiliconRevision;
                this.SelectDcoB = isis_control.SelectDcoB;
                this.PowerDownDcoBus = isis_control.PowerDownDcoBus;
            }
        }
        #endregion

        #region Persistence
        /// <summary>
        /// Initialize settings from an XML node 
        /// </summary>
        /// <param name="doc"> XML document</param>
        /// <param name="node">XML element to read</param>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            // The DCO attributes are optional, and when they are absent the current values are
            // kept. Convert.ToBoolean accepts "True" and "False" as written by ToXmlNode.
            if (base.FromXmlNode(doc, node))
            {
                if (node.HasAttribute("power_down_dco_bus"))
                {
                    PowerDownDcoBus = Convert.ToBoolean(node.GetAttribute("power_down_dco_bus"));
                }
                if (node.HasAttribute("select_dco_b"))
                {
                    SelectDcoB = Convert.ToBoolean(node.GetAttribute("select_dco_b"));
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Save device to an XML node
        /// </summary>
        /// <param name="doc">XML document</param>
        /// <param name="node">XML element to save</param>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                node.SetAttribute("power_down_dco_bus", PowerDownDcoBus.ToString());
                node.SetAttribute("select_dco_b", SelectDcoB.ToString());
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Get a signal header for the given key
        /// </summary>
        /// <param name="key">Data key</param>
        /// <returns>A populated signal header</returns>
        public override SignalHeader GetHeader(int key)
        {
            if (Enum.IsDefined(typeof(ADCStandardFPGA.CaptureKey), key))
            {
                // Only defined capture keys get a header, each with a length of 65536. Any other
                // key returns null.
                return new SignalHeader(String.Format(KeyFormatter, "{0}", key), key, 65536);
            }
            else
            {
                return null;
            }
        }

        #region Data Capture
        /// <summary>
        /// Figure out what the data signal format is for this device
        /// </summary>
        /// <param name="header">The header for this channel</param>
        /// <returns>The signal format to be used with this channel</returns>
        protected override SignalFormat GetFormat(SignalHeader header)
        {
            return DataSignalFormat;
        }

        /// <summary>
        /// What is the effective sampling frequency of this channel
        /// </summary>
        /// <param name="header">The header for this channel</param>
        /// <returns>The sampling frequency after decimation</returns>
        protected override double GetSampleFrequency(SignalHeader header)
        {
            double chip_decimation = 1.0;

            BitVector general_register_0x200 = ReadDeviceRegister(0x0200, ADCEvalBase.SPIChipSelect.None);

            // When the mode field reads 6, decimation is fixed at 4 and the per-DDC registers are
            // not read.
            if ((byte)general_register_0x200[3, 0] == 0x6)
            {
                chip_decimation = 4.0;
            }
            else
            {
                BitVector general_register_0x201 = ReadDeviceRegister(0x0201, ADCEvalBase.SPIChipSelect.None);

                // The low three bits hold the chip decimation as a power of two. For example, a
                // value of 2 gives 1 << 2 = 4.
                chip_decimation = (1 << (byte)general_register_0x201[2, 0]);

                BitVector ddc_control_register = null;

                // Only DDC keys have a control register. For any other key, the chip decimation
                // from 0x201 applies as it is.
                switch (header.Key)
                {
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC0_Data:
                        ddc_control_register = ReadDeviceRegister(0x310, ADCEvalBase.SPIChipSelect.None);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC1_Data:
                        ddc_control_register = ReadDeviceRegister(0x330, ADCEvalBase.SPIChipSelect.None);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC2_Data:
                        ddc_control_register = ReadDeviceRegister(0x350, ADCEvalBase.SPIChipSelect.None);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC3_Data:
                        ddc_control_register = ReadDeviceRegister(0x370, ADCEvalBase.SPIChipSelect.None);
                        break;
                    default:
                        ddc_control_register = null;
                        break;
                }

                if (null != ddc_control_register)
                {
                    int ddc_decimation = 1;
                    bool dual_band = ((BitVector)1 == ddc_control_register[3]);

                    // The 2-bit field does not map to the ratio in ascending order: 3 means 2, 0
                    // means 4, 1 means 8 and 2 means 16.
                    switch ((byte)ddc_control_register[1, 0])
                    {
                        case 0x3:
                            ddc_decimation = 2;
                            break;
                        case 0x0:
                            ddc_decimation = 4;
                            break;
                        case 0x1:
                            ddc_decimation = 8;
                            break;
                        case 0x2:
                            ddc_decimation = 16;
                            break;
                    }

                    // A DDC ratio lower than the chip-wide decimation cannot be served, so the
                    // capture stops instead of reporting a wrong sample rate.
                    if (ddc_decimation < chip_decimation)
                    {
                        string channel = header.Name.ToString();
                        channel = channel.Replace("Ch. ", "").Replace(" Data", "");

                        throw new Exception(
                            String.Format("Chip decimation is set to {0}, and is inconsistent with the {1} decimation selection of {2}.",
                                1 << (byte)general_register_0x201[2, 0], channel, ddc_decimation));
                    }

                    // The DDC setting replaces the chip decimation rather than multiplying with
                    // it. Dual band halves the effective decimation; for example, a DDC ratio of 8
                    // in dual band gives 4.
                    chip_decimation = ddc_decimation / (dual_band ? 2.0 : 1.0);
                }
            }

            return base.GetSampleFrequency(header) / chip_decimation;
        }

        /// <summary>
        /// Do the actual data capture for the list of channels and a captured board as required
        /// </summary>
        /// <param name="sourceHeader">Information about this capture</param>
        /// <param name="signalHeaders">A list of headers for the requested signals</param>
        /// <returns>The captured data</returns>
        protected override IList Capture(SourceHeader sourceHeader, IList signalHeaders)
        {
            if (IsInternal && UseTestDataFile)
            {
                return ReadTestDataFile(sourceHeader);
            }
            else
            {
                IList headers = base.Capture(sourceHeader, signalHeaders);

                if (DataBusWidth == BusWidth.BusWidth_18)
                {
                    // Here 18 / 2 = 9 bits per half. Each 18-bit sample arrives split across two
                    // words, so the data must hold an even number of words, or the reads at i + 1
                    // go out of range.
                    int width = (int)DataBusWidth / 2;
                    int mask = 0;
                    int[] data = (headers[0] as DigitalData).DataArray;
                    int[] new_data = new int[data.Length / 2];

                    if (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)
                    {
                        // This must be a legacy FPGA
                        int j = 0;
                        for (int i = 0; i < data.Length; i += 2)
                        {
                            // Legacy boards pack each sample's halves into the upper 9 bits of two
                            // consecutive words. The second word gives the high half and the first
                            // gives the low half. Each 16-bit word is shifted right by 7 to drop
                            // the unused low bits. The output therefore holds half as many samples
                            // as there are words.
                            new_data[j++] = (((data[i + 1] >> (16 - width)) << width) | (data[i] >> (16 - width)));
                        }
                    }
                    else
                    {
                        // This must be an HSC-ADC-EVALC
                        for (int i = 0; i < width; i++)
                            mask = (mask << 1) | 0x1;

                        int j = 0;
                        for (int i = 0; i < data.Length; i += 2)
                        {
                            // On this board each half sits in the low 9 bits of its word. The
                            // first word of each pair gives the high half, which is the reverse of
                            // the legacy order. For example, 0x1FF and 0x001 combine to (0x1FF <<
                            // 9) | 0x001 = 0x3FE01.
                            new_data[j++] = ((mask & data[i]) << width) | (mask & data[i + 1]);
                        }
                    }
                    headers = GetDigitalData(sourceHeader, new_data);
                }
                return headers;
            }
        }

        /// <summary>
        /// Is the requested capture mode supported by this variant of Isis
        /// </summary>
        /// <param name="channels">The requested channel count</param>
        /// <returns>True when the channel count is supported</returns>
        protected override bool IsCaptureModeSupported(ADCStandardFPGA.ChannelCount channels)
        {
            // Isis only supports 4 (one pair of) channels
            return (4 >= (int)channels);
        }

        /// <summary>
        /// Allow the data grabber to do any initial setup before starting capture, this includes SPI after the FPGA is programmed.
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            List<SourceHeader> headers = new List<SourceHeader>();
            foreach (SourceHeader header in e.Headers)
            {
                headers.Add(header);
            }

            int ddc_mode_count = headers.Count(source => IsDDCMode(source.SourceID));

            // All requested channels must be DDC or all non-DDC. The FPGA trigger bit and the
            // signal format below are set once for the whole capture.
            if (ddc_mode_count != 0 && ddc_mode_count != headers.Count)
            {
                throw new InvalidDataException("Cannot mix and match DDC and non-DDC channels");
            }

            // Register setup runs only on an ADCEvalC board with SPI control allowed. Otherwise
            // the format keeps its previous value.
            if (null != Board && Board is ADCEvalC && ((ADCEvalC)Board).AllowSPIControl)
            {
                BitVector chip_general_0x06 = ReadDeviceRegister(0x06, ADCEvalBase.SPIChipSelect.None);
                BitVector chip_general_0x200 = ReadDeviceRegister(0x0200, ADCEvalBase.SPIChipSelect.None);
                BitVector fpga_general_0x203 = new BitVector(8, 0x00); // 7  DDC Mode Trig Upper Bit, 6:3  Reserved bits (default 0) 2:0  Bus Size [1:0] Use 2 bits even if part uses 1 bit

                // On real hardware the revision is taken from chip register 0x06 and overrides any
                // saved setting. Unknown codes keep the current value.
                if (!IsInternal)
                {
                    switch ((byte)chip_general_0x06[3, 0])
                    {
                        case 0x0:
                        case 0x1:
                            SiliconRevision = Silicon.Rev1;
                            break;
                        case 0x2:
                            SiliconRevision = Silicon.Rev2;
                            break;
                        default:
                            break;
                    }
                }

                // Bit 7 of FPGA register 0x03 selects complex data. Rev1 derives it from the
                // requested channels, while Rev2 derives it from the chip's own mode and bit 5.
                // GetSampleFrequency and IsLinkConfigurationSupported depend on DataSignalFormat
                // being set here first.
                switch (SiliconRevision)
                {
                    case Silicon.Rev1:
                        fpga_general_0x203[7] = (BitVector)(ddc_mode_count == 0 ? 0 : 1);
                        break;
                    case Silicon.Rev2:
                        switch ((byte)chip_general_0x200[3, 0])
                        {
                            case 0x1:
                            case 0x2:
                            case 0x3:
                                fpga_general_0x203[7] = (BitVector)(chip_general_0x200[5] == (BitVector)1 ? 0 : 1);
                                break;
                            default:
                                fpga_general_0x203[7] = (BitVector)0;
                                break;
                        }
                        break;
                    default:
                        throw new InvalidDataException(String.Format("Unhandled Silicon Revision {0}.", (int)SiliconRevision));
                }

                if (fpga_general_0x203[7] == (BitVector)0)
                {
                    DataSignalFormat = SignalFormat.Real;
                }
                else
                {
                    DataSignalFormat = SignalFormat.Complex;
                }
                // This write rebuilds the whole register from zero, so the bus size bits 2:0 and
                // the other bits are written as 0. ConfigureSettingsLVDS later reads this register
                // back before setting bit 6, so it must run after this write.
                WriteFpgaRegister(0x03, (byte)fpga_general_0x203, 8);

                // Clock Configuration - DCO Power Down and DCO Bank Select
                BitVector fpga_general_0x08 = ReadFpgaRegister(0x08, 8);
                // Bit 1 powers down the DCO bus and bit 0 selects DCO B. The other bits of FPGA
                // register 0x08 are preserved.
                fpga_general_0x08[1] = (BitVector)(PowerDownDcoBus ? 1 : 0);
                fpga_general_0x08[0] = (BitVector)(SelectDcoB ? 1 : 0);
                WriteFpgaRegister(0x08, (byte)fpga_general_0x08, 8);
            }

            // Configure ADC settings
            if (OutputInterfaceMode.Parallel == DriverOutputMode)
            {
                ConfigureSettingsLVDS(headers);
            }
            else if (OutputInterfaceMode.JESD204B == DriverOutputMode)
            {
                ConfigureSettingsJESD204B(headers);
            }
            else
            {
                throw new InvalidDataException(String.Format("Unhandled Driver output mode {0}", DriverOutputMode));
            }

            // The base start runs last so that it sees the FPGA registers and the format chosen
            // above.
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Specific handler when the DriverOutputMode is JESD204B
        /// </summary>
        /// <param name="headers"> A copy of the list of requested headers contained in the event data</param>
        protected void ConfigureSettingsJESD204B(List<SourceHeader> headers)
        {
            if (null != Board && Board is ADCEvalC && ((ADCEvalC)Board).AllowSPIControl)
            {
                BitVector reg_1391 = ReadDeviceRegister(0x0000056F, ADCEvalBase.SPIChipSelect.None);
                BitVector reg_1419 = ReadDeviceRegister(0x0000058B, ADCEvalBase.SPIChipSelect.None);
                BitVector reg_1420 = ReadDeviceRegister(0x0000058C, ADCEvalBase.SPIChipSelect.None);
                BitVector reg_1421 = ReadDeviceRegister(0x0000058D, ADCEvalBase.SPIChipSelect.None);
                BitVector reg_1422 = ReadDeviceRegister(0x0000058E, ADCEvalBase.SPIChipSelect.None);

                BitVector reg14 = new BitVector(8, 0x00);
                BitVector L = new BitVector(8, 0x00);
                BitVector M = new BitVector(8, 0x00);
                BitVector F = new BitVector(8, 0x00);

                L[2, 0] = reg_1419[2, 0];
                L[7] = reg_1419[7];

                M = reg_1422;
                F = reg_1420;
                reg14 = reg_1421;

                // Check that PLL lock indicator = true
                if (reg_1391[7] == (BitVector)0)
                {
                    throw new InvalidDataException("Cannot capture data because the DUT PLL is not locked.");
                }

                // The chip stores L, M and F minus one, so a raw value of 1 means 2. Only bits 2:0
                // of L count here, while bit 7 is still copied into the FPGA write.
                int L1 = (byte)L[2, 0] + 1;
                int M1 = (byte)M + 1;
                int F1 = (byte)F + 1;

                if (!IsLinkConfigurationSupported(L1, M1, F1, headers))
                {
                    throw new InvalidDataException(string.Format("Link parameters L = {0} M = {1} F = {2} Complex = {3} are not supported for the channels selected.",
                        L1, M1, F1, DataSignalFormat == SignalFormat.Complex));
                }

                // The raw minus-one register values are passed to the FPGA, not L1, M1 and F1.
                WriteFpgaRegister(0x20, (byte)L, 8);
                WriteFpgaRegister(0x22, (byte)M, 8);
                WriteFpgaRegister(0x23, (byte)F, 8);
                WriteFpgaRegister(0x24, (byte)reg14, 8);
            }
        }

        protected virtual bool IsLinkConfigurationSupported(int l, int m, int f, List<SourceHeader> headers)
        {
            // The mode is "normal" if any header is non-DDC. OnStartCapture has already ensured
            // that the headers are not mixed.
            bool normal_mode = (headers.Count(source => !IsDDCMode(source.SourceID)) != 0);
            bool complex_mode = (DataSignalFormat == SignalFormat.Complex);

            bool supported = false;

            int requested_number_data_channels = (byte)headers.Count;

            // Non-DDC channels cannot be captured in complex mode
            if (normal_mode && complex_mode)
            {
                return false;
            }

            // Multiply by 2 when in complex mode
            if (complex_mode)
            {
                requested_number_data_channels *= 2;
            }

            // In the event the requested data channels exceed the supported number, ignore any results above
            // and return false
            if (requested_number_data_channels <= m)
            {
                if (1 == l)
                {
                    if (normal_mode)
                    {
                        supported = (2 == f || 4 == f);
                    }
                    else if (complex_mode)
                    {
                        supported = (4 == f || 8 == f || 16 == f);
                    }
                    else
                    {
                        supported = (2 == f || 4 == f || 8 == f);
                    }
                }
                else if (2 == l)
                {
                    if (normal_mode)
                    {
                        supported = (1 == f || 2 == f);
                    }
                    else if (complex_mode)
                    {
                        supported = (2 == f || 4 == f || 8 == f);
                    }
                    else
                    {
                        supported = (1 == f || 2 == f || 4 == f);
                    }
                }
                else if (4 == l || (8 == l && ("AD9691" == Name || "AD9689" == Name || "AD9208" == Name)))
                {
                    if (normal_mode)
                    {
                        supported = (1 == f || 2 == f);
                    }
                    else if (complex_mode)
                    {
                        supported = (1 == f || 2 == f || 4 == f);
                    }
                    else
                    {
                        supported = (1 == f || 2 == f);
                    }
                }
            }
            return supported;
        }

        /// <summary>
        /// Specific handler when the DriverOutputMode is LVDS or Parallel.
        /// </summary>
        /// <param name="headers"> A copy of the list of requested headers</param>
        private void ConfigureSettingsLVDS(List<SourceHeader> headers)
        {
            if (null != Board && Board is ADCEvalC && ((ADCEvalC)Board).AllowSPIControl)
            {
                // update FPGA with output mode of B4, B2, or B1 mode
                BitVector reg1384 = ReadDeviceRegister(0x00000568, ADCEvalBase.SPIChipSelect.None);
                BitVector fpga_general_0x30 = new BitVector(8, 0x00);
                // Bit 2 of the chip register selects which layout holds the mode and bus-size
                // bits. The FPGA bus field gets 2^n - 1; for example, n = 2 gives 3.
                if ((BitVector)1 == reg1384[2])
                {
                    fpga_general_0x30[4] = reg1384[2]; // 4  Output Mode Flag [1 - Mux Mode, 0 - Parallel Mode]
                    fpga_general_0x30[2, 0] = (BitVector)((1 << (byte)reg1384[1, 0]) - 1); // 2:0  Flag to show number of bits in a bus [Shifted value (1:4) = Total Bus Size]
                }
                else
                {
                    fpga_general_0x30[3] = reg1384[1]; // 3  Output Mode Flag [1 - Mux Mode, 0 - Parallel Mode]
                    fpga_general_0x30[2, 0] = (BitVector)((1 << (byte)reg1384[0]) - 1); // 2:0  Flag to show number of bits in a bus [Shifted value (1:4) = Total Bus Size]
                }
                WriteFpgaRegister(0x30, (byte)fpga_general_0x30, 8);

                // update FPGA with DCO format: DDR or SDR
                BitVector reg1377 = ReadDeviceRegister(0x00000561, ADCEvalBase.SPIChipSelect.None);
                BitVector fpga_general_0x03 = ReadFpgaRegister(0x03, 8);
                // The DDR/SDR bit from bit 7 of the chip register is copied into bit 6 of FPGA
                // register 0x03. The other bits of that register are preserved by
                // read-modify-write.
                fpga_general_0x03[6] = reg1377[7];
                WriteFpgaRegister(0x03, (byte)fpga_general_0x03, 8);
            }
        }
        /// <summary>
        /// Read the capture data from the data file instead of the driver.
        /// </summary>
        /// <param name="sourceHeader">The source header for this capture</param>
        /// <returns>The data of the requested channel</returns>
        private List<DigitalData> ReadTestDataFile(SourceHeader sourceHeader)
        {
            int channel_data_length = GetMaxCaptureSize(sourceHeader);
            // The columns are interleaved in this array, but only the per-column lists are
            // returned.
            int[] new_data = new int[2 * channel_data_length];
            List<int> channelA_list = new List<int>();
            List<int> channelB_list = new List<int>();

            using (StreamReader input_data_file = new StreamReader(TestDataFile))
            {
                int counter = 0;
                while (!input_data_file.EndOfStream)
                {
                    string line = input_data_file.ReadLine();
                    // Lines containing "adc" are skipped as headers. Every other line must have at
                    // least two comma-separated integers, or the conversion throws.
                    if (!line.Contains("adc"))
                    {
                        // The file is read only until 2 × capture size values are stored. Any
                        // extra lines are ignored.
                        if (counter + 2 > (2 * channel_data_length))
                        {
                            break;
                        }
                        else
                        {
                            string[] delimiter = line.Split(',');
                            new_data[counter] = Convert.ToInt32(delimiter[0]);  //Splits and converts the value in the first column
                            channelA_list.Add(new_data[counter]);
                            new_data[counter + 1] = Convert.ToInt32(delimiter[1]);  //Splits and converts the value in the second column
                            channelB_list.Add(new_data[counter + 1]);
                            counter = counter + 2;
                        }
                    }
                }
            }

            int[] output_array;
            // The source ID picks the column: ID 1 gets the second column, and any other ID gets
            // the first.
            if (sourceHeader.SourceID == 1)
                output_array = channelB_list.ToArray();
            else
                output_array = channelA_list.ToArray();

            return GetDigitalData(sourceHeader, output_array);
        }
        #endregion
    }
}
