/*
 * Drives a quad-channel converter (channels A to D plus two DDC pairs, AB and CD) on an FPGA
 * capture board, building on the standard interleaved FPGA driver. Two DCO flags pass between the
 * device, its settings control and XML attributes, and are written to the FPGA before each
 * capture. OnStartCapture checks the channel mix, reads chip registers to choose real or complex
 * format, writes the DCO bits, and copies the JESD204B link parameters from the chip into FPGA
 * registers, in that order, before the base capture starts. Capture either reads a test CSV file
 * or repacks 18-bit bus data. GetSampleFrequency divides the base rate by decimation read from
 * chip registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using RALDAREN.ADC;
using RALDAREN.ADC.Device.Settings;
using DortaTor.Common;

using RALDAREN.Signal;
using System.IO;

using RALDAREN.Scripting;

namespace RALDAREN.ADC.Device
{
    public class IsisQuad : ADCStandardFPGAInterleaved 
    {
        #region Public Attributes
        /// <summary>
        /// Written to bit 1 of FPGA register 8 in OnStartCapture and persisted as the
        /// "power_down_dco_bus" XML attribute; both accessors are exposed to scripting.
        /// </summary>
        public bool PowerDownDcoBus
        {
            [ScriptableAttribute(Name = "GetPowerDownDcoBus", Description = "Gets the Power Down Dco Bus.")]
            get;
            [ScriptableAttribute(Name = "SetPowerDownDcoBus", Description = "Sets the Power Down Dco Bus.")]
            set;
        }
        /// <summary>
        /// Written to bit 0 of FPGA register 8 in OnStartCapture and persisted as the
        /// "select_dco_b" XML attribute.
        /// </summary>
        public bool SelectDcoB
        {
            [ScriptableAttribute(Name = "GetSelectDcoB", Description = "Gets the Select DCO B.")]
            get;
            [ScriptableAttribute(Name = "SetSelectDcoB", Description = "Sets the Select DCO B.")]
            set;
        }
		#endregion Public Attributes
		
        #region Constructor
		
        /// <summary>
        /// Only the first key returned by GetKeys gets a header at construction time; the remaining
        /// fields take fixed starting values that settings or XML can later overwrite.
        /// </summary>
        public IsisQuad(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            // Must be set before GetHeader runs, because GetHeader builds the header name through
            // String.Format with this formatter.
            KeyFormatter = new _KeyFormatProvider();
            var keys = GetKeys();
			var header = this.GetHeader(keys[0]);
			Headers.Add(header);
			/* Set base ADC data members as needed. */
			BramSize = 0;
			SramSize = 0;
			PowerDownDcoBus = false;
			SelectDcoB = false;
			// OnStartCapture throws for any mode other than JESD204B, so this default is the only
			// mode a capture accepts.
			DriverOutputMode = OutputInterfaceMode.JESD204B;
			EnableDataCaptureControls = true;
			GtxRtxEqualization = 7;
			IsAltRefClkControlEnabled = true;
			IsAltRefClkEnabled = false;
			SDRAMCaptureEnable = true;
			FPGAErrorRegister = true;
        }
        /// <summary>
        /// Defaults the program method to SPI.
        /// </summary>
        public IsisQuad(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }
        /// <summary>
        /// Uses device id -1 and no program method.
        /// </summary>
        public IsisQuad(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }
        #endregion /* Constructors */
		
        #region Public Members
        /// <summary>
        /// A new IsisControl is built on every read, so changes made to it reach the device only
        /// through ApplySettings; null is returned when AllowSettings is false.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (AllowSettings)
                {
                    IsisControl dev_control = new IsisControl(IsInternal, DriverOutputMode);
                    InitializeStandardSettings(dev_control);

                    // ADS7 V1/V2 boards get the ADSv71 capture controls with GTX equalization
                    // disabled; any other board, or no board, gets HADv6, with equalization
                    // enabled only in JESD204B mode.
                    if ((Board != null) && ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)))
                    {
                        dev_control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                        dev_control.IsGtxRxEqualizationControlEnabled = false;
                    }
                    else
                    {
                        dev_control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                        dev_control.IsGtxRxEqualizationControlEnabled = (DriverOutputMode == OutputInterfaceMode.JESD204B);
                    }

                    // Copies the current DCO flags so the control opens showing the device's
                    // values.
                    dev_control.PowerDownDcoBus = PowerDownDcoBus;
                    dev_control.SelectDcoB = SelectDcoB;

                    return dev_control;

                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Settings of any other control type are ignored entirely; the base ApplySettings is not
        /// called for them either.
        /// </summary>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            IsisControl dev_control = settings_control as IsisControl;

            if (dev_control != null)
            {
                base.ApplySettings(dev_control);
                SelectDcoB = dev_control.SelectDcoB;
                PowerDownDcoBus = dev_control.PowerDownDcoBus;
            }
        }

        /// <summary>
        /// The DCO attributes are read only when the base load succeeds. A missing attribute leaves
        /// the current value. Convert.ToBoolean accepts "True"/"False" in any case and throws
        /// FormatException on other text.
        /// </summary>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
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
            else
            {
                return false;
            }
        }

        /// <summary>
        /// bool.ToString writes "True" or "False", which FromXmlNode reads back. Nothing is written
        /// when the base save fails.
        /// </summary>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                node.SetAttribute("power_down_dco_bus", PowerDownDcoBus.ToString());
                node.SetAttribute("select_dco_b", SelectDcoB.ToString());
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when DDCCount is zero or less. Half the keys start at 16 for pair AB and
        /// half start at 20 for pair CD. For example, DDCCount 8 gives 16,17,18,19,20,21,22,23, and
        /// DDCCount 4 gives 16,17,20,21.
        /// </summary>
        protected override int[] GetDDCKeys()
        {
            int[] keys = null;

            if (DDCCount > 0)
            {
                keys = new int[DDCCount];
                int ddcPerPair = DDCCount / 2;
                int index = 0;

                /* Pair AB DDC keys first, then pair CD. */
                for (int i = 0; i < ddcPerPair; i++)
                {
                    keys[index] = 16 + i;
                    index++;
                }
                for (int i = 0; i < ddcPerPair; i++)
                {
                    keys[index] = 20 + i;
                    index++;
                }
            }

            return keys;
        }

		/// <summary>
		/// Gets a source header for the desired channel to capture.
		/// </summary>
		/// <param name="key">A value from the CaptureKey enumeration.</param>
		/// <returns>A SignalHeader class initialized to the specified key's attributes.</returns>
        public override SignalHeader GetHeader(int key)
        {
            // Keys not defined in CaptureKey produce null. The name comes from the key formatter,
            // so key 16 yields "Pair AB DDC0 Data".
            if (Enum.IsDefined(typeof(ADCStandardFPGA.CaptureKey), key))
            {
                return new SignalHeader(String.Format(KeyFormatter, "{0}", key), key, 65536);
            }
            else
            {
                return null;
            }
        }

		/// <summary>
		/// Capture data from a device.
		/// </summary>
		/// <param name="sourceHeader">The source header containing all the information about the data being captured.</param>
		/// <param name="signalHeaders">A list of signal headers to capture.</param>
		/// <returns>A list of captured signal objects.</returns>
        protected override System.Collections.IList Capture(SourceHeader sourceHeader, System.Collections.IList signalHeaders)
        {
			/* Check for one-shot test data simulation. */
            if (true == IsInternal && UseTestDataFile)
            {
                // Test data replaces the hardware capture only when the device is internal and
                // UseTestDataFile is set.
                return ReadTestDataFile(sourceHeader);
            }
			
			/* Base capture from the FPGA. */
            System.Collections.IList capture = base.Capture(sourceHeader, signalHeaders);

			/* Aggregate the capture data, as need be. */
            if (DataBusWidth == BusWidth.BusWidth_18)
            {
                // Half of the enum's integer value. If that value is 18, each word of a pair
                // carries 9 bits of one sample.
                int busWidthPart = ((int)DataBusWidth) / 2; // The number of bits per channel, as capture by the HSRL.
                int mask = 0;
                // Only the first captured signal is repacked. Words are consumed in pairs, so the
                // buffer is half the length of the data.
                int[] data = (capture[0] as RALDAREN.Signal.DigitalData).DataArray;
                int[] buffer = new int[data.Length / 2]; // Buffer to hold the collapsed data.

                if ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2))
                {
                    int bufferIndex = 0;

                    for (int i = 0; i < data.Length; i += 2)
                    {
                        // On ADS7 boards each part sits at the top of a 16-bit word and is shifted
                        // down by 16 minus the part width. The odd word forms the high half. With
                        // a part width of 9: (data[i+1]>>7)<<9 | data[i]>>7.
                        buffer[bufferIndex++] = ((data[i + 1] >> (16 - busWidthPart)) << busWidthPart) | (data[i] >> (16 - busWidthPart));
                    }
                }
                else
                {
                    // Builds a mask of busWidthPart low bits; a width of 9 gives 0x1FF.
                    for (int i = 0; i < busWidthPart; ++i)
                    {
                        mask = (mask << 1) | 1;
                    }

                    int bufferIndex = 0;

                    for (int i = 0; i < data.Length; i += 2)
                    {
                        // On other boards the parts sit in the low bits, and the even word forms
                        // the high half, the opposite of the ADS7 order.
                        buffer[bufferIndex++] = ((data[i] & mask) << busWidthPart) | (data[i + 1] & mask);
                    }
                }

                // The repacked buffer replaces the whole base capture result with a single
                // DigitalData.
                capture = GetDigitalData(sourceHeader, buffer);
            }

            return capture;
        }

        /// <summary>
        /// Runs only on ADCEvalC boards that allow SPI control; otherwise the FPGA link registers
        /// are left as they are. It throws before any FPGA write if the PLL is not locked or the
        /// link parameters fail IsLinkConfigurationSupported.
        /// </summary>
        protected void ConfigureSettingsJESD204B(List<SourceHeader> headers)
        {
            /* Determine if the converter is operating in complex mode. */
            Boolean complex = true; // All Isis products support complex output.
            // complex is always true, so every FPGA link register is 16 bits wide and the
            // upper-byte copy below always runs.
            int regWidth = (complex == true ? 16 : 8);
            ADCEvalC adicBoard = Board as ADCEvalC;

            if ((adicBoard != null) && adicBoard.AllowSPIControl)
            {
                /* Get the settings. */
                BitVector pllstat31_24 = ReadDeviceRegister(1391);

                /* Fixed (for complex implmentation (second half of each block ignored with notes in datasheet) */
                BitVector syncase_h = ReadDeviceRegister(1419);
                // Registers 1419 to 1424 are read once. Per the note below, every lane is assumed
                // to share this one configuration.
                BitVector chansel_h = ReadDeviceRegister(1420);
                BitVector nphsel_h = ReadDeviceRegister(1421);
                BitVector frmsel_h = ReadDeviceRegister(1422);
                BitVector mf1_h = ReadDeviceRegister(1424);
    
                BitVector jesdM1_7_0 = new BitVector(regWidth);
                BitVector jesdL1_7_0 = new BitVector(regWidth);
                BitVector jesdS1_7_0 = new BitVector(regWidth);
                BitVector jesdF1_7_0 = new BitVector(regWidth);
                BitVector jesdK1_7_0 = new BitVector(regWidth);

                // Bits 4..0 of register 1419 give the M1 field and bit 7 gives SYNCME. NP comes
                // from bits 4..0 of register 1424 and K1 from bits 4..0 of register 1421.
                BitVector M1_4_0 = syncase_h[4,0];
                BitVector SYNCME = syncase_h[7];
                BitVector NP = mf1_h[4,0];
                BitVector F1_7_0 = frmsel_h;
                BitVector L1_7_0 = chansel_h;
                BitVector K1_4_0 = nphsel_h[4,0];

                /* NOTE: This driver implementation assumes all lanes are using the same config (1419 == 1420 ... 1418 == 1423).
                The second 8-bits can be ignored since it is a redundant implementation per datasheet.
                */
                jesdM1_7_0[4,0] = M1_4_0;
                jesdM1_7_0[7] = SYNCME;
                // NP is placed in bits 7..3 of the S register, not its low bits.
                jesdS1_7_0[7,3] = NP;
                jesdF1_7_0[7,0] = F1_7_0;
                jesdL1_7_0[7,0] = L1_7_0;
                jesdK1_7_0[4,0] = K1_4_0;

                /* If complex data, dual lane HSR mode */
                if (complex == true)
                {
                    // Repeats the same fields in the upper byte, so both bytes of each 16-bit FPGA
                    // register carry identical values.
                    jesdM1_7_0[12,8] = M1_4_0;
                    jesdM1_7_0[15] = SYNCME;
                    jesdS1_7_0[15,11] = NP;
                    jesdF1_7_0[15,8] = F1_7_0;
                    jesdL1_7_0[15,8] = L1_7_0;
                    jesdK1_7_0[12,8] = K1_4_0;
                }

                /* check if link is up */
                if (pllstat31_24[7] == 0) throw new InvalidDataException("Cannot capture data because the DUT PLL is not locked.");

                /* Check if we can support the settings */
                int l = (byte)M1_4_0 + 1;
                int m = (byte)F1_7_0 + 1;
                int f = (byte)L1_7_0 + 1;

                if (!IsLinkConfigurationSupported(l, m, f, headers))
                {
                    // The Complex value in the message comes from DataSignalFormat, which
                    // OnStartCapture sets, rather than from the local complex flag.
                    throw new InvalidDataException(string.Format("Link parameters L = {0} M = {1} F = {2} Complex = {3} are not supported for the channels selected.", l, m, f, (DataSignalFormat == SignalFormat.Complex)));
                }
                
                // write the link parameters to the FPGA registers
                WriteFpgaRegister(32, (ushort)jesdM1_7_0, regWidth);
                WriteFpgaRegister(33, (ushort)jesdS1_7_0, regWidth);
                WriteFpgaRegister(34, (ushort)jesdF1_7_0, regWidth);
                WriteFpgaRegister(35, (ushort)jesdL1_7_0, regWidth);
                WriteFpgaRegister(36, (ushort)jesdK1_7_0, regWidth);
            }
        }

        /// <summary>
        /// Every header gets the single device-wide format that OnStartCapture set, whatever its
        /// key.
        /// </summary>
        protected override SignalFormat GetFormat(SignalHeader header)
        {
            return this.DataSignalFormat;
        }

        /// <summary>
        /// Returns the base rate divided by a total decimation. A low nibble of 6 in chip register
        /// 512 fixes the decimation at 4. Otherwise the chip decimation comes from register 513,
        /// and DDC keys may replace it with the DDC's own rate.
        /// </summary>
        protected override double GetSampleFrequency(SignalHeader header)
        {
            double totalDecimation = 1;
            BitVector muxConfigVal = ReadDeviceRegister(512);
            if ((byte)muxConfigVal[3, 0] == 6)
            {
                totalDecimation = 4;
            }
            else
            {
                BitVector decCtrlVal = ReadDeviceRegister(513);
                // Register 9 selects the register page or core. Its value is saved here so it can
                // be restored after each paged read.
                BitVector prevWritePage = ReadDeviceRegister(9);
                BitVector statusVal = null;

                // Get the chip decimation rate
                totalDecimation = 1 << (byte)decCtrlVal[2, 0];

                // Get the decimation setting from the FPGA for the channel
                switch (header.Key)
                {
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC0_Data:
                        // DDC0 to DDC3 are read on page 1 and DDC4 to DDC7 on page 2. Within a
                        // page the status register steps by 32 (784, 816, 848, 880). The page is
                        // restored right away so later register accesses see the previous
                        // selection.
                        WriteDeviceRegister(9, 1);
                        statusVal = ReadDeviceRegister(784);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC1_Data:
                        WriteDeviceRegister(9, 1);
                        statusVal = ReadDeviceRegister(816);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC2_Data:
                        WriteDeviceRegister(9, 1);
                        statusVal = ReadDeviceRegister(848);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC3_Data:
                        WriteDeviceRegister(9, 1);
                        statusVal = ReadDeviceRegister(880);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC4_Data:
                        WriteDeviceRegister(9, 2);
                        statusVal = ReadDeviceRegister(784);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC5_Data:
                        WriteDeviceRegister(9, 2);
                        statusVal = ReadDeviceRegister(816);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC6_Data:
                        WriteDeviceRegister(9, 2);
                        statusVal = ReadDeviceRegister(848);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    case (int)ADCStandardFPGA.CaptureKey.Ch_DDC7_Data:
                        WriteDeviceRegister(9, 2);
                        statusVal = ReadDeviceRegister(880);
                        WriteDeviceRegister(9, (byte)prevWritePage);
                        break;
                    default:
                        // Non-DDC keys keep the chip decimation.
                        statusVal = null;
                        break;
                }

            
                // Include DDC decimation in the total
                if (statusVal != null)
                {
                    int ddcDec = 1;
                    // Bit 3 of the status register marks complex output, which halves the
                    // effective decimation.
                    bool cplx = ((BitVector)1 == statusVal[3]);
                    // Maps the 2-bit field to a decimation: 3 gives 2, 0 gives 4, 1 gives 8 and 2
                    // gives 16.
                    switch ((byte)statusVal[1, 0])
                    {
                        case 3:
                            ddcDec = 2;
                            break;
                        case 0:
                            ddcDec = 4;
                            break;
                        case 1:
                            ddcDec = 8;
                            break;
                        case 2:
                            ddcDec = 16;
                            break;
                    }

                    // A DDC decimating less than the chip is rejected. For example, chip 8 with
                    // DDC 4 throws. The channel label strips "Ch. " and " Data" from the header
                    // name, so "Pair AB DDC0 Data" becomes "Pair AB DDC0".
                    if (ddcDec < totalDecimation)
                    {
                        var chan = header.Name.ToString();
                        chan = chan.Replace("Ch. ","").Replace(" Data","");
                        throw new System.Exception(string.Format("Chip decimation is set to {0}, and is inconsistent with the {1} decimation selection of {2}.", (1 << (byte)decCtrlVal[2, 0]), chan, ddcDec));
                    }
                    // The DDC rate replaces the chip rate rather than multiplying with it. For
                    // example, a field of 1 with complex output gives 8/2 = 4, so the frequency is
                    // the base rate divided by 4.
                    totalDecimation = (double)ddcDec / (cplx ? 2 : 1);
                }
            }

            return base.GetSampleFrequency(header) / totalDecimation;
        }

        /// <summary>
        /// Accepts any channel count whose integer value is 8 or less.
        /// </summary>
        protected override bool IsCaptureModeSupported(ADCStandardFPGA.ChannelCount c)
        {
            // Check to see if the number of capture channels is supported
            if ((int)c > 8) return false;
            else return true;
        }

        /// <summary>
        /// hsr is true when any header is not in DDC mode, and HSR with complex format is rejected
        /// at once. As a result, the complex tables below are reached only for DDC captures. m must
        /// be 1, 2, 4 or 8, and l must be 1 or 2; anything else returns false. For example, l=2,
        /// m=4, f=2 is accepted for real DDC data.
        /// </summary>
        protected bool IsLinkConfigurationSupported(int l, int m, int f, List<SourceHeader> headers)
        {
            bool supported = false;

            bool hsr = headers.Count(source => IsDDCMode(source.SourceID) == false) > 0;
            bool cplx = this.DataSignalFormat == SignalFormat.Complex;

            if (hsr && cplx)
            {
                return false;
            }

            if ((m == 1) || (m == 2) || (m == 4) || (m == 8))
            {
                if (l == 1)
                {
                    if (hsr)
                    {
                        supported = ((f == 2) || (f == 4));
                    }
                    else
                    {
                        if (cplx)
                        {
                            supported = ((f == 4) || (f == 8) || (f == 16));
                        }
                        else
                        {
                            supported = ((f == 2) || (f == 4) || (f == 8));
                        }
                    }
                }
                else if (l == 2)
                {
                    if (hsr)
                    {
                        supported = ((f == 1) || (f == 2) || (f == 4));
                    }
                    else
                    {
                        if (cplx)
                        {
                            supported = ((f == 2) || (f == 4) || (f == 8));
                        }
                        else
                        {
                            supported = ((f == 1) || (f == 2) || (f == 4) || (f == 8));
                        }
                    }
                }
            }

            return supported;
        }

        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            // Copies the event's headers into a typed list so LINQ can count DDC sources.
            List<SourceHeader> headers = new List<SourceHeader>();

            foreach (SourceHeader header in e.Headers)
            {
                headers.Add(header);
            }

            // Either all sources are DDC or none are. For example, two DDC headers plus one
            // channel header gives a count of 2 out of 3, which throws.
            int count = headers.Count(source => IsDDCMode(source.SourceID));
            if ((count != 0) && (count != headers.Count))
            {
                throw new InvalidDataException("Cannot mix and match DDC and non-DDC channels");
            }

            ADCEvalC adicBoard = Board as ADCEvalC;

            if ((adicBoard != null) && adicBoard.AllowSPIControl)
            {
                // Zero in register 9 throws. Any value other than 3 only warns that a single core
                // is selected.
                BitVector Page = ReadDeviceRegister(9);
                if (Page == (BitVector)0)
                {
                    throw new System.IO.InvalidDataException(string.Format("Invalid Core selection state in register 0x09: {0}.", Page));
                }
                if (Page != (BitVector)3)
                {
                    WriteWarning("One Core Selected in register 0x09");
                }

                // Update the data format based on the data that is being passed
                BitVector chipConfig = ReadDeviceRegister(512);
                BitVector complexEnable = new BitVector(8);

                // Complex output is chosen only when the low nibble of register 512 is 1, 2 or 3
                // and bit 5 is clear. Every other configuration is treated as real. Without SPI
                // control, DataSignalFormat keeps its previous value.
                switch ((byte)chipConfig[3, 0])
                {
                    case 0x01:
                    case 0x02:
                    case 0x03:
                        complexEnable[7] = (BitVector)((chipConfig[5] == 1) ? 0 : 1);
                        break;
                    default:
                        complexEnable[7] = 0;
                        break;
                }

                if (complexEnable[7] == 0)
                {
                    DataSignalFormat = SignalFormat.Real;
                }
                else
                {
                    DataSignalFormat = SignalFormat.Complex;
                }

                /* And update the output mode for the interface on the FPGA. */
                WriteFpgaRegister(3, (byte)complexEnable, 8);

                /* Second, set the DCO mode . */
                BitVector reg7 = ReadFpgaRegister(8, 8);

                reg7[1] = (PowerDownDcoBus) ? 1U : 0U;
                reg7[0] = (SelectDcoB) ? 1U : 0U;

                WriteFpgaRegister(8, (byte)reg7, 8);
            }

            // Runs after DataSignalFormat is set, because the link check reads it.
            if (DriverOutputMode == OutputInterfaceMode.JESD204B)
            {
                ConfigureSettingsJESD204B(headers);
            }
            else
            {
                throw new System.IO.InvalidDataException(string.Format("Unhandled Driver output mode {0}", DriverOutputMode));
            }
			
			/* Now call up the base. */
			base.OnStartCapture(e);
        }

        /// <summary>
        /// Used as the IFormatProvider in String.Format. GetFormat returns this object for
        /// ICustomFormatter, so String.Format routes each argument to Format, which ignores the
        /// format string.
        /// </summary>
        private class _KeyFormatProvider : ICustomFormatter, System.IFormatProvider
        {
            #region ICustomFormatter Members

            public string Format(string format, object arg, System.IFormatProvider formatProvider)
            {
                if (arg == null)
                {
                    throw new ArgumentNullException("arg");
                }

                try
                {
                    // A boxed int with the enum's underlying type unboxes to CaptureKey. Any other
                    // boxed type throws InvalidCastException, which becomes ArgumentException.
                    // DDC4 to DDC7 are labelled as pair CD DDC0 to DDC3, and undefined values give
                    // "Debug Data".
                    switch ((ADCStandardFPGA.CaptureKey)arg)
                    {
                        case ADCStandardFPGA.CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case ADCStandardFPGA.CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case ADCStandardFPGA.CaptureKey.Ch_C_Data:
                            return "Ch. C Data";
                        case ADCStandardFPGA.CaptureKey.Ch_D_Data:
                            return "Ch. D Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC0_Data:
                            return "Pair AB DDC0 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC1_Data:
                            return "Pair AB DDC1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC2_Data:
                            return "Pair AB DDC2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC3_Data:
                            return "Pair AB DDC3 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC4_Data:
                            return "Pair CD DDC0 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC5_Data:
                            return "Pair CD DDC1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC6_Data:
                            return "Pair CD DDC2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_DDC7_Data:
                            return "Pair CD DDC3 Data";
                        default:
                            return "Debug Data";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a IsisQuad.CaptureKey enumeration.", "arg");
                }
            }

            #endregion

            #region IFormatProvider Members

            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                {
                    return this;
                }
                else
                {
                    return null;
                }
            }

            #endregion
        }

        /// <summary>
        /// Reads a CSV file of two integer columns. Lines containing "adc" are skipped as headers.
        /// Every other line needs at least two comma-separated integers, otherwise Convert or the
        /// index throws.
        /// </summary>
        private List<DigitalData> ReadTestDataFile(SourceHeader sourceHeader)
        {
            int maxCaptureSize = GetMaxCaptureSize(sourceHeader);
            int[] tempArray = new int[maxCaptureSize * 2];
            List<int> rawADC_A = new List<int>();
            List<int> rawADC_B = new List<int>();

            /* Read the data from the specified file. */
            using (StreamReader file = new StreamReader(TestDataFile))
            {
                int i = 0;

                while (!file.EndOfStream)
                {

                    string ADC_Data = file.ReadLine();

                    
                    if (ADC_Data.Contains("adc") == false)
                    {
                        // i counts values, two per line, so at most maxCaptureSize lines are kept
                        // and the rest of the file is ignored.
                        if (i + 2 > maxCaptureSize * 2)
                        {
                            break;
                        }
                        string[] result = ADC_Data.Split(',');

                        tempArray[i] = Convert.ToInt32(result[0]);
                        rawADC_A.Add(tempArray[i]);

                        tempArray[i + 1] = Convert.ToInt32(result[1]);
                        rawADC_B.Add(tempArray[i + 1]);

                        i += 2;
                    }
                }
            }

            int[] buffer;

            /* Determine which channel data to use. */
            if (1 == sourceHeader.SourceID)
            {
                buffer = rawADC_B.ToArray();
            }
            else
            {
                buffer = rawADC_A.ToArray();
            }

            /* Return the data object of the specified trace. */
            return GetDigitalData(sourceHeader, buffer);
        }
        #endregion
    }
}
