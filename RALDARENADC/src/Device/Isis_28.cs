/*
 * Drives a JESD204B converter on an interleaved FPGA capture board. It keeps two DCO flags that
 * are set by scripts, settings controls or XML and are pushed to FPGA register 0x8 when a capture
 * starts. At capture start it first rejects mixed DDC and non-DDC channel lists. It then sets
 * DataSignalFormat from the device decimation register and copies the device JESD204B link
 * parameters into FPGA registers after validating them. DataSignalFormat must be set before that
 * validation, because IsLinkConfigurationSupported and GetFormat both read it. GetSampleFrequency
 * derives each channel's rate by decoding chip and per-channel DDC decimation registers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RALDAREN.ADC;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

using DortaTor.Common;
using System.Linq;
using System.IO;

namespace RALDAREN.ADC.Device
{
    public class Isis_28 : ADCStandardFPGAInterleaved
    {
        /// <summary>
        /// Stored only here. The value reaches hardware as bit 1 of FPGA register 0x8 at the next
        /// capture start.
        /// </summary>
        private bool m_powerDownDcoBus;
        /// <summary>
        /// Stored only here. The value reaches hardware as bit 0 of FPGA register 0x8 at the next
        /// capture start.
        /// </summary>
        private bool m_selectDcoB;

        #region Constructors

        /// <summary>
        /// Both memory sizes start at zero, and SDRAM capture is turned on. The DCO flags start
        /// false, so register 0x8 bits 0 and 1 are cleared at capture start unless they are
        /// changed.
        /// </summary>
        public Isis_28(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            BramSize = 0;
            SramSize = 0;

            PowerDownDcoBus = false;
            SelectDcoB = false;

            DriverOutputMode = ADCStandardFPGAInterleaved.OutputInterfaceMode.JESD204B;

            EnableDataCaptureControls = true;
            GtxRtxEqualization = 7;

            IsAltRefClkControlEnabled = true;
            IsAltRefClkEnabled = false;

            SDRAMCaptureEnable = true;

            FPGAErrorRegister = true;
        }

        public Isis_28(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI) { }

        public Isis_28(string name) : this(name, -1, DeviceProgramMethod.None) { }

        #endregion /* Constructors */

        #region Partner Methods

        public override ISettingsControl SettingsControl
        {
            get
            {
                // Returns null when settings are not allowed. Otherwise a fresh IsisControl is
                // built on each get, using the current output mode.
                if (AllowSettings)
                {
                    IsisControl settings = new IsisControl(IsInternal, DriverOutputMode);
                    InitializeStandardSettings(settings);

                    // ADS7V1 and ADS7V2 boards get the ADSv71 capture controls and never show GTX
                    // equalization. Any other board, or a null Board, gets HADv6, with
                    // equalization shown only in JESD204B mode.
                    if ((Board != null) && ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)))
                    {
                        settings.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                        settings.IsGtxRxEqualizationControlEnabled = false;
                    }
                    else
                    {
                        settings.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                        settings.IsGtxRxEqualizationControlEnabled = (DriverOutputMode == ADCStandardFPGAInterleaved.OutputInterfaceMode.JESD204B);
                    }

                    settings.IsSiliconRevEnabled = false;

                    // The current flag values are copied in so that the control opens showing what
                    // will be written at the next capture.
                    settings.PowerDownDcoBus = PowerDownDcoBus;
                    settings.SelectDcoB = SelectDcoB;

                   return settings;
                }
                else return null;
            }
        }

        public bool PowerDownDcoBus
        {
            // Setting the flag does not touch hardware. It only changes what OnStartCapture
            // writes.
            [Scriptable(Name = "SetPowerDownDcoBus", Description = "Sets the Power Down Dco Bus.")]
            set
            {
                m_powerDownDcoBus = value;
            }
            [Scriptable(Name = "GetPowerDownDcoBus", Description = "Gets the Power Down Dco Bus.")]
            get
            {
                return m_powerDownDcoBus;
            }
        }

        public bool SelectDcoB
        {
            [Scriptable(Name = "SetSelectDcoB", Description = "Sets the Select DCO B.")]
            set
            {
                m_selectDcoB = value;
            }
            [Scriptable(Name = "GetSelectDcoB", Description = "Gets the Select DCO B.")]
            get
            {
                return m_selectDcoB;
            }
        }

        public override void ApplySettings(ISettingsControl settings_control)
        {
            // Any control that is not an IsisControl is ignored completely, including the base
            // settings, because base.ApplySettings is only called inside the type check.
            IsisControl isissettings = settings_control as IsisControl;

            if (isissettings != null)
            {
                base.ApplySettings(isissettings);
                SelectDcoB = isissettings.SelectDcoB;
                PowerDownDcoBus = isissettings.PowerDownDcoBus;
            }
        }
        public override bool FromXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            // The DCO attributes are read only after the base load succeeds. A missing attribute
            // keeps the current value, and a value other than a boolean string makes
            // Convert.ToBoolean throw.
            if (base.FromXmlNode(doc, node))
            {
                if (node.HasAttribute("power_down_dco_bus")) PowerDownDcoBus = Convert.ToBoolean(node.GetAttribute("power_down_dco_bus"));
                if (node.HasAttribute("select_dco_b")) SelectDcoB = Convert.ToBoolean(node.GetAttribute("select_dco_b"));

                return true;
            }
            return false;
        }

        public override bool ToXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            // bool.ToString writes "True" or "False", which FromXmlNode reads back with
            // Convert.ToBoolean. The attributes are added only when the base save succeeds.
            if (base.ToXmlNode(doc, node))
            {
                node.SetAttribute("power_down_dco_bus", PowerDownDcoBus.ToString());
                node.SetAttribute("select_dco_b", SelectDcoB.ToString());
                return true;
            }
            return false;
        }

        public override RALDAREN.Signal.SignalHeader GetHeader(int key)
        {
            // Unlike the dual-channel handling elsewhere, every defined key here gets a fixed
            // 65536-sample header, and undefined keys return null.
            if (!Enum.IsDefined(typeof(CaptureKey), key)) return null;

            return new RALDAREN.Signal.SignalHeader(string.Format(KeyFormatter, "{0}", key), key, 65536);
        }

        #endregion /* Partner Methods */

        #region Partner Methods -- Setup & Support

        protected override RALDAREN.Signal.SignalFormat GetFormat(RALDAREN.Signal.SignalHeader header)
        {
            // Returns whatever format the last OnStartCapture chose, either RAW_INTERLEAVED_I or
            // RAW_INTERLEAVED_IQ, or the inherited value if that step was skipped because there
            // was no SPI control.
            return DataSignalFormat;
        }

        /// <summary>
        /// Divides the base rate by a decimation factor taken from the low nibble of 0x200 or
        /// 0x201, replaced for keys 16–19 by that channel's DDC ratio. For example, with a base
        /// rate of 1000 MHz and 0x201 code 9, the factor is 6, giving 166.67 MHz.
        /// </summary>
        protected override double GetSampleFrequency(RALDAREN.Signal.SignalHeader header)
        {
            double chipdecset = 1.0;
            // Code 6 in the low nibble of 0x200 fixes the factor at 4 and skips both the chip
            // decimation table and the per-channel DDC decoding.
            if (6 == (byte)ReadDeviceRegister(0x200, ADCEvalBase.SPIChipSelect.None)[3, 0])
            {
                chipdecset = 4.0;
            }
            else
            {
                bool invalidChipDecimationValue = false;
                BitVector chip_decimation = ReadDeviceRegister(0x201, ADCEvalBase.SPIChipSelect.None);

                // All sixteen nibble codes are listed, and the mapping is not in numeric order
                // (code 8 gives 3, code 4 gives 16). Code 5 is the only one that raises an
                // exception.
                switch ((byte)chip_decimation[3, 0])
                {
                    case 0:     chipdecset = 1.0; break;
                    case 1:     chipdecset = 2.0; break;
                    case 8:     chipdecset = 3.0; break;
                    case 2:     chipdecset = 4.0; break;
                    case 5:     invalidChipDecimationValue = true; break;
                    case 9:     chipdecset = 6.0; break;
                    case 3:     chipdecset = 8.0; break;
                    case 6:     chipdecset = 10.0; break;
                    case 10:    chipdecset = 12.0; break;
                    case 7:     chipdecset = 15.0; break;
                    case 4:     chipdecset = 16.0; break;
                    case 13:    chipdecset = 20.0; break;
                    case 11:    chipdecset = 24.0; break;
                    case 14:    chipdecset = 30.0; break;
                    case 15:    chipdecset = 40.0; break;
                    case 12:    chipdecset = 48.0; break;
                }

                if (invalidChipDecimationValue)
                {
                    throw new Exception("Invalid Chip Decimation Ratio set in the Register 0x0201.");
                }
                /* The register bit addresses are inverted from the MADS reference. The byte address and 
                    bit offsets are determined manually from PT18 Section 11.5.12 Page 93 */

                BitVector chsa = null;
                // Keys 16–19 read their channel's control byte at 0x310, 0x330, 0x350 or 0x370,
                // which are 0x20 apart. Any other key leaves chsa null and keeps the chip
                // decimation factor.
                switch (header.Key) {
                    case 16: chsa = ReadDeviceRegister(0x310,ADCEvalBase.SPIChipSelect.None); break;	 
                    case 17: chsa = ReadDeviceRegister(0x330,ADCEvalBase.SPIChipSelect.None); break;
                    case 18: chsa = ReadDeviceRegister(0x350,ADCEvalBase.SPIChipSelect.None); break;
                    case 19: chsa = ReadDeviceRegister(0x370,ADCEvalBase.SPIChipSelect.None); break;
                    default: chsa = null; break;
                }
                // For a DDC channel, the final factor is the channel ratio, halved by integer
                // division when complex-to-real is set. For example, code 5 (12) with bit 3 set
                // gives a factor of 6.
                if ((BitVector)null != chsa) // This is a "channel select" DDC interface
                {
                    int seconddecset = 1;
                    // Bit 3 of the channel byte selects complex-to-real, which halves the
                    // effective decimation applied to the sample rate.
                    bool complex_to_real = true == ((BitVector)1 == chsa[3]);
                    // Bits 2:0 map to ratios 2 through 24. Code 7 defers to the second selector
                    // byte through get_sec_ddc_sel.
                    switch ((byte)chsa[2,0]) {
                        case 3: seconddecset = 2; break;
                        case 0: seconddecset = 4; break;
                        case 4: seconddecset = 6; break;
                        case 1: seconddecset = 8; break;
                        case 5: seconddecset = 12; break;
                        case 2: seconddecset = 16; break;
                        case 6: seconddecset = 24; break;
                        case 7: seconddecset = get_sec_ddc_sel(header,complex_to_real); break; 
                    }
                    // A channel ratio smaller than the chip factor is rejected. For example, chip
                    // factor 8 with channel code 3 (ratio 2) throws. The channel name in the
                    // message is stripped of "Ch. " and " Data".
                    if (seconddecset < chipdecset)
                    {
                        String name = header.Name.ToString();
                        name = name.Replace("Ch. ", "");
                        name = name.Replace(" Data", "");

                        throw new Exception(string.Format("Chip decimation is set to {0}, and is inconsistent with the {1} decimation selection of {2}.", 1 << (byte)chip_decimation[2, 0], name, seconddecset));
                    }

                    /* Internal Frequency = Sampling_Rate(1x) / Chip_Decimation_Set */
                    chipdecset = seconddecset/(complex_to_real?2:1); 
                }
            }

            /* Output Frequency = Sampling_Rate / Chip_Decimation_Set */
            return base.GetSampleFrequency(header) / chipdecset;
        }

        #endregion /* Partner Methods */

        #region Partner Methods -- Data Capture

        protected override bool IsCaptureModeSupported(ADCStandardFPGA.ChannelCount c)
        {
            // Accepts any channel count whose enum value is at or below Quad.
            return (c <= ADCStandardFPGA.ChannelCount.Quad);
        }

        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            // The headers are copied into a list so they can be counted and passed on to
            // ConfigureSettingsJESD204B.
            List<SourceHeader> requested_captures = new List<SourceHeader>();

            foreach (SourceHeader header in e.Headers)
            {
               requested_captures.Add(header);
            }
            
            // A list must be all DDC or all non-DDC. An empty list gives a count of 0 and passes.
            int ddc_count = requested_captures.Count((source)=>IsDDCMode(source.SourceID));

            if((ddc_count>0)&&(ddc_count!=requested_captures.Count)){
                throw new System.IO.InvalidDataException("Cannot mix and match DDC and non-DDC channels");
            }
            
            /* Set Complex to Real bit for Isis_28 complex data */
            ADCEvalC board = Board as ADCEvalC;

            // Without an ADCEvalC board that allows SPI control, nothing is written and
            // DataSignalFormat keeps its previous value.
            if ((board != null) && (board.AllowSPIControl))
           {
                BitVector reg = ReadDeviceRegister(0x200, ADCEvalBase.SPIChipSelect.None);
                BitVector mem = new BitVector(8, 0);
                // Only codes 1–3 in the low nibble of 0x200 can set bit 7, and only when bit 5 is
                // 0. Every other code writes 0.
                switch ((byte)reg[3, 0])
                {
                    case 1: /* Decimate-by-2 - if bit 5 = 0 then CfC else CtR */
                    case 2: /* Decimate-by-4 - if bit 5 = 0 then CfC else CtR*/
                    case 3: /* Decimate-by-3 - if bit 5 = 0 then CfC else CtR*/
                        mem[7] = (BitVector)(((BitVector)1 == reg[5])?0:1);
                        break;
                    default:
                        mem[7] = (BitVector) 0;
                        break;
                }                
            
                /*
                * Always write, even if there is unused data in the frame with I and Q caps. Otherwise, 
                * setting "All Channels" can cause the "Complex to Real" setting to alternate at runtime.
                */
                if ((BitVector)0 == mem[7]){
                     // This choice determines the capture format and the complex-channel doubling
                     // in the link check, so it must happen before ConfigureSettingsJESD204B runs.
                     DataSignalFormat = SignalFormat.RAW_INTERLEAVED_I;
                }else{
                     DataSignalFormat = SignalFormat.RAW_INTERLEAVED_IQ;
                } 
                // The whole byte is written to FPGA register 0x3 on every capture, with bits 0–6
                // always zero.
                this.WriteFpgaRegister(0x3, mem, 8);

                /* Set power down and use dco_b flags. */
                BitVector mem2 = ReadFpgaRegister(0x8, 8);

                // Read-modify-write of FPGA register 0x8: only bits 1 (power down) and 0 (select
                // DCO B) change, and bits 2–7 keep their read values.
                mem2[1] = (PowerDownDcoBus) ? (BitVector)(1) : (BitVector)(0);
                mem2[0] = (SelectDcoB) ? (BitVector)(1) : (BitVector)(0);

                this.WriteFpgaRegister(0x8, mem2, 8);
            }

            // Called whatever the board is. It does its own board check, and it throws before
            // base.OnStartCapture if the link is invalid.
            ConfigureSettingsJESD204B(requested_captures);
            
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Mirrors the device JESD204B link settings into FPGA registers 32–36. It first throws if
        /// the device PLL is unlocked or the link does not suit the chosen headers, and in those
        /// cases nothing is written.
        /// </summary>
        protected void ConfigureSettingsJESD204B(List<RALDAREN.Signal.SourceHeader> headers)
        {

            ADCEvalC board = Board as ADCEvalC;

            if ((board != null) && (board.AllowSPIControl))
            {
                // Device registers read: 0x056F (bit 7 is the PLL lock), 0x058B, 0x058C, 0x058D,
                // 0x058E and 0x0590.
                BitVector pll_lock_reg = ReadDeviceRegister(0x056F, ADCEvalBase.SPIChipSelect.None);
                BitVector jesd204_settings = ReadDeviceRegister(0x058B, ADCEvalBase.SPIChipSelect.None);
                BitVector jesd204_F = ReadDeviceRegister(0x058C, ADCEvalBase.SPIChipSelect.None);
                BitVector jesd204_K = ReadDeviceRegister(0x058D, ADCEvalBase.SPIChipSelect.None);
                BitVector jesd204_N = ReadDeviceRegister(0x058E, ADCEvalBase.SPIChipSelect.None);
                BitVector jesd204_Np = ReadDeviceRegister(0x0590, ADCEvalBase.SPIChipSelect.None);

                BitVector jesd204_L = new BitVector(8, 0);
                BitVector jesd204_M = new BitVector(8, 0);
                BitVector jesd204_F_memory = new BitVector(8, 0);
                BitVector jesd204_K_memory = new BitVector(8, 0);
                BitVector jesd204_Np_memory = new BitVector(8, 0);
                
                // The byte for FPGA register 32 keeps bits 2:0 and bit 7 of 0x058B. The byte for
                // register 33 places bits 4:0 of 0x0590 in bits 7:3. The vectors for registers 34,
                // 35 and 36 take the values of 0x058E, 0x058C and 0x058D.
                jesd204_L[2,0] = jesd204_settings[2,0];
                jesd204_L[7] = jesd204_settings[7];
                jesd204_M[7,3] = jesd204_Np[4,0];
                jesd204_F_memory = jesd204_N;
                jesd204_K_memory = jesd204_F;
                jesd204_Np_memory = jesd204_K;
                
                // An unlocked PLL throws before any FPGA register is written.
                if (pll_lock_reg[7] == (BitVector)0)
                {
                    throw new System.IO.InvalidDataException("Cannot capture data because the DUT PLL is not locked.");
                }
                
                // Each register field holds its count minus one. For example, bits 2:0 of 0x058B
                // equal to 3 give L = 4, and 0x0590 bits 4:0 equal to 15 give NP = 16. M uses the
                // 0x058E byte and F uses the 0x058C byte.
                int L = (byte)jesd204_L[2, 0] + 1;
                int M = (byte)jesd204_F_memory + 1;
                int F = (byte)jesd204_K_memory + 1;
                int NP = (byte)jesd204_Np[4, 0] + 1;
                
                // The message reports Complex from DataSignalFormat, which OnStartCapture set just
                // before this call.
                if (!IsLinkConfigurationSupported(L, M, F, NP, headers)){
                    throw new System.IO.InvalidDataException(string.Format("Link parameters L = {0} M = {1} F = {2} Np = {3} Complex = {4} are not supported for the channels selected.", L, M, F, NP, DataSignalFormat == SignalFormat.RAW_INTERLEAVED_IQ));
                }

                // Each write is a whole 8-bit value, so any bits not copied above are written as
                // zero in registers 32 and 33.
                this.WriteFpgaRegister(32, jesd204_L, 8);
                this.WriteFpgaRegister(33, jesd204_M, 8);
                this.WriteFpgaRegister(34, jesd204_F_memory, 8);
                this.WriteFpgaRegister(35, jesd204_K_memory, 8);
                this.WriteFpgaRegister(36, jesd204_Np_memory, 8);
            }
        }
        
        /// <summary>
        /// Returns true only when the channel demand fits m and the (np, l, f) triple appears in
        /// the table below. Any combination not listed, including other np values, gives false.
        /// Because the method is virtual, derived devices can replace the table.
        /// </summary>
        protected virtual bool IsLinkConfigurationSupported(int l, int m, int f, int np, List<RALDAREN.Signal.SourceHeader> headers)
        {
            // Set when at least one header's SourceID is not in DDC mode according to IsDDCMode.
            bool isddcmode = headers.Count((source) => !IsDDCMode(source.SourceID)) != 0;
            bool iscomplex = DataSignalFormat == SignalFormat.RAW_INTERLEAVED_IQ;

            bool isHDL_RealDataLimited = false;
            // The header count is cast to byte, so counts above 255 wrap. Doubling for complex
            // data is also kept to 8 bits.
            byte M_actSet = (byte)headers.Count;

            // The non-short-circuit & is harmless here because both operands are plain bools.
            if(isddcmode&iscomplex){
                return false;       // complex mode not supported for ddc capture.
            }
            
            if(iscomplex){
                // For example, two complex channels need m of at least 4. If the demand exceeds m,
                // every branch is skipped and false is returned.
                M_actSet = (byte)(M_actSet*2); // double the number of data channels for complex captures.
            }

            /* Check if M are valid */
            if (M_actSet <= m)
            {   
                /********** IF Np=16 **********/
                if (np == 16)
                {
                    /* If L=1 */
                    if (l == 1)
                    {    
                        // With np 16 and l 1, the allowed f depends on mode: DDC allows 2 or 4,
                        // complex allows 4, 8 or 16, and real allows 2, 4 or 8. For example, one
                        // lane with two real channels and f = 4 passes.
                        if (isddcmode)
                        {
                            isHDL_RealDataLimited = ((f == 2) || (f == 4));
                        }
                        else if (iscomplex)
                        {
                            isHDL_RealDataLimited = ((f == 4) || (f == 8) || (f == 16));
                        }
                        else
                        {
                            isHDL_RealDataLimited = ((f == 2) || (f == 4) || (f == 8));
                        }
                    }
                    else if (l == 2)
                    {
                        if (isddcmode)
                        {
                            isHDL_RealDataLimited = ((f == 1) || (f == 2) || (f == 4));
                        }
                        else  if (iscomplex)
                        {
                            isHDL_RealDataLimited = ((f == 2) || (f == 4) || (f == 8));
                        }
                        else
                        {
                            isHDL_RealDataLimited = ((f == 1) || (f == 2) || (f == 4) || (f == 8));
                        }
                    }
                    else if ((l == 4) || (l == 8))
                    {
                        if (isddcmode)
                        {
                            isHDL_RealDataLimited = ((f == 1) || (f == 2));
                        }
                        else  if (iscomplex)
                        {
                            isHDL_RealDataLimited = ((f == 1) || (f == 2) || (f == 4));
                        }
                        else
                        {
                            isHDL_RealDataLimited = ((f == 1) || (f == 2) || (f == 4));
                        }
                    }
                }
                /********** IF Np=12 **********/
                else if (np == 12)
                {
                    /* If L=1 or 2 */
                    if ((l == 1) || (l == 2))
                    {
                        // For np 12, mode does not matter. The allowed f depends only on the lane
                        // count, and l values other than 1–4 are rejected.
                        isHDL_RealDataLimited = ((f == 3) || (f == 6));
                    }
                    /* If L=3 */
                    else if (l == 3)
                    {
                        isHDL_RealDataLimited = ((f == 1) || (f == 2));
                    }
                    /* If L=4 */
                    else if (l == 4)
                    {
                        isHDL_RealDataLimited = (f == 3);
                    }
                }
                /********** IF Np=8 **********/
                else if (np == 8)
                {
                    /* If L=1 */
                    if (l == 1)
                    {
                        // For np 8, only one, two or four lanes are accepted. Other lane counts
                        // keep the false default.
                        isHDL_RealDataLimited = ((f == 1) || (f == 2));
                    }
                    /* If L=2 or 4 */
                    else if ((l == 2) || (l == 4))
                    {
                        isHDL_RealDataLimited = ((f == 1) || (f == 2) || (f == 4));
                    }
                }               
            } 

            // The flag starts false, so every combination that is not matched by a branch is
            // rejected.
            return isHDL_RealDataLimited;
        }
        
        /// <summary>
        /// Decodes the secondary DDC ratio from the upper nibble of the byte just after the
        /// channel's control byte. It is reached only for code 7 in GetSampleFrequency, and returns
        /// 1 when the key or code is not recognised.
        /// </summary>
        private int get_sec_ddc_sel(RALDAREN.Signal.SignalHeader header,bool complex_to_real)
        {
            int value = 1;

            /* The register bit addresses are inverted from the MADS reference. The byte address and 
                bit offsets are determined manually from PT18 Section 11.5.12 Page 93 */
            BitVector ddc_sel = null;
            // Keys 16–19 read 0x311, 0x331, 0x351 and 0x371. Other keys return 1 without reading
            // anything.
            switch (header.Key) {
                case 16: ddc_sel = ReadDeviceRegister(0x311,ADCEvalBase.SPIChipSelect.None); break;	 
                case 17: ddc_sel = ReadDeviceRegister(0x331,ADCEvalBase.SPIChipSelect.None); break;
                case 18: ddc_sel = ReadDeviceRegister(0x351,ADCEvalBase.SPIChipSelect.None); break;
                case 19: ddc_sel = ReadDeviceRegister(0x371,ADCEvalBase.SPIChipSelect.None); break;
                default: ddc_sel = null; break;
            }
            if ((BitVector)null != ddc_sel) {
                bool invalid_ratio = false;
                // Codes 7, 2, 8, 3, 9, 4 and 0 give ratios 3, 10, 15, 20, 30, 40 and 48. Any other
                // code leaves the ratio at 1, which makes GetSampleFrequency reject the channel
                // unless the chip factor is 1.
                switch ((byte)ddc_sel[7,4]) {
                     // Codes 7, 8 and 9 (ratios 3, 15 and 30) are rejected for keys 18 and 19, or
                     // whenever complex-to-real is set. This keeps the later halving away from the
                     // odd ratios 3 and 15.
                     case 7: if((header.Key==18 || header.Key==19) | complex_to_real){ invalid_ratio=true; }
                             value = 3;  break;
                     case 2: value = 10; break;
                     case 8: if((header.Key==18 || header.Key==19) | complex_to_real){ invalid_ratio=true; }
                             value = 15; break; 
                     case 3: value = 20; break; 
                     case 9: if((header.Key==18 || header.Key==19) | complex_to_real){ invalid_ratio=true; }
                             value = 30; break;
                     case 4: value = 40; break; 
                     case 0: value = 48; break; 
               }
                // The exception is raised only after the ratio has been decoded, so a rejected
                // code never reaches the caller's rate calculation.
                if (invalid_ratio) {
                    String name = header.Name.ToString();
                    throw new Exception(string.Format("Invalid decimation ratio set on {0}.", name));
                }
            }
            return value;
        }

        #endregion /* Partner Methods -- Data Capture */
    }
}
