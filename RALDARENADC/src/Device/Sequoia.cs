/*
 * Sequoia models a device on an interleaved standard FPGA interface. It keeps three sync settings
 * that scripts, the settings control and XML can all read and write, and it writes them to the
 * FPGA before each capture. The constructor picks a sixteen-label or eight-label key formatter by
 * name, then seeds Headers with one header. OnStartCapture works out which die to read from by
 * checking each die's power-down state, and copies die and write-mode bits into FPGA register 32
 * and into clock-side device registers. SetCaptureMode and IsCaptureModeSupported limit capture to
 * one channel at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DortaTor.Common;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using System.Xml;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// Defines a Sequoia ADC (AD9625).
	/// </summary>
	public class Sequoia : ADCStandardFPGAInterleaved
	{
        #region Members
        /// <summary> Sets the type of SPI master for certain register writes/reads</summary>
        public enum SPIMaster
        {
            /// <summary>
            /// SelectSPIMaster writes these values straight into bit 3 of FPGA register 6.
            /// </summary>
            DUT = 0,                /// <summary> Selects the DUT SPI controller.</summary>
            CLK = 1                 /// <summary> Selects the CLK SPI controller.</summary>
        };

        /// <summary>
        /// These hold the sync state until OnStartCapture writes it to FPGA register 33. The enum
        /// fields start at their zero value and the flag starts false until a script, ApplySettings
        /// or FromXmlNode changes them.
        /// </summary>
        private SequoiaControl.SyncModeType m_sync_mode;
        private SequoiaControl.SyncPhaseType m_sync_phase;
        private bool m_sync_enable;

        /// <summary>
        /// Labels the sixteen data keys A through P as two banks of eight, A1–H1 and A2–H2. Any
        /// other value of the enum gets "Debug Data". The constructor uses it only when the device
        /// name is "AD9249".
        /// </summary>
        private class HexKeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            #region IFormatProvider Members
            public string Format(string format, Object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                {
                    throw new ArgumentNullException("arg");
                }
                try
                {
                    // A boxed int unboxes straight into this int-based enum, so plain integer keys
                    // format correctly. An argument of any other type throws InvalidCastException,
                    // which is rethrown below as ArgumentException.
                    ADCStandardFPGA.CaptureKey key = (ADCStandardFPGA.CaptureKey)arg;
                    switch (key)
                    {
                        case ADCStandardFPGA.CaptureKey.Ch_A_Data:
                            return "Ch. A1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_B_Data:
                            return "Ch. B1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_C_Data:
                            return "Ch. C1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_D_Data:
                            return "Ch. D1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_E_Data:
                            return "Ch. E1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_F_Data:
                            return "Ch. F1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_G_Data:
                            return "Ch. G1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_H_Data:
                            return "Ch. H1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_I_Data:
                            return "Ch. A2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_J_Data:
                            return "Ch. B2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_K_Data:
                            return "Ch. C2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_L_Data:
                            return "Ch. D2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_M_Data:
                            return "Ch. E2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_N_Data:
                            return "Ch. F2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_O_Data:
                            return "Ch. G2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_P_Data:
                            return "Ch. H2 Data";
                        default:
                            return "Debug Data";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a Sequoia.CaptureKey enumeration.", "arg");
                }
            }

            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                    return this;
                else
                    return null;
            }
            #endregion
        }

        /// <summary>
        /// Same scheme as HexKeyFormatProvider but only for keys A through H, split into A1–D1 and
        /// A2–D2. Every device name other than "AD9249" uses it.
        /// </summary>
        private class OctalKeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            #region IFormatProvider Members
            public string Format(string format, Object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                {
                    throw new ArgumentNullException("arg");
                }
                try
                {
                    ADCStandardFPGA.CaptureKey key = (ADCStandardFPGA.CaptureKey)arg;
                    switch (key)
                    {
                        case ADCStandardFPGA.CaptureKey.Ch_A_Data:
                            return "Ch. A1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_B_Data:
                            return "Ch. B1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_C_Data:
                            return "Ch. C1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_D_Data:
                            return "Ch. D1 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_E_Data:
                            return "Ch. A2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_F_Data:
                            return "Ch. B2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_G_Data:
                            return "Ch. C2 Data";
                        case ADCStandardFPGA.CaptureKey.Ch_H_Data:
                            return "Ch. D2 Data";
                        default:
                            return "Debug Data";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a Sequoia.CaptureKey enumeration.", "arg");
                }
            }

            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                    return this;
                else
                    return null;
            }
            #endregion
        }

        /// <summary>
        /// Exposed as int for scripting. The setter casts any int without checking that it is a
        /// defined enum value.
        /// </summary>
        public int SyncMode
        {
            [ScriptableAttribute(Name = "GetSyncMode", Description = "Gets the data capture sync mode.")]
            get { return (int)m_sync_mode; }
            [ScriptableAttribute(Name = "SetSyncMode", Description = "Sets the data capture sync mode.")]
            set { m_sync_mode = (SequoiaControl.SyncModeType)value; }
        }


        /// <summary>
        /// OnStartCapture writes this value into the [4, 2] field of FPGA register 33 when data
        /// capture controls are enabled.
        /// </summary>
        public int SyncPhase
        {
            [ScriptableAttribute(Name = "GetSyncPhase", Description = "Gets the data capture sync phase.")]
            get { return (int)m_sync_phase; }
            [ScriptableAttribute(Name = "SetSyncPhase", Description = "Sets the data capture sync phase.")]
            set { m_sync_phase = (SequoiaControl.SyncPhaseType)value; }
        }

        /// <summary>
        /// OnStartCapture writes this flag to bit 0 of FPGA register 33, as 1 for true and 0 for
        /// false.
        /// </summary>
        public bool SyncEnable
        {
            [ScriptableAttribute(Name = "GetSyncEnable", Description = "Gets sync value")]
            get { return m_sync_enable; }
            [ScriptableAttribute(Name = "SetSyncEnable", Description = "Enables/disables sync")]
            set { m_sync_enable = value; }
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Each branch sets the key formatter first. It then replaces any existing headers with a
        /// single header for the first key, so the default header carries the label of the chosen
        /// formatter.
        /// </summary>
        public Sequoia(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            SpiParameters = new HadBoardApi.HadSpiParameters(1, 0, 0);
            SpiAddressWidth = 13;
            BramSize = 262144;
            SramSize = 0;

            // The comparison is exact and case-sensitive. Any other spelling of the name falls to
            // the eight-label formatter.
            if (name == "AD9249")
            {
                this.KeyFormatter = new HexKeyFormatProvider();
                Headers.Clear();
                Headers.Add(GetHeader(GetKeys()[0]));
            }
            else
            {
                this.KeyFormatter = new OctalKeyFormatProvider();
                Headers.Clear();
                Headers.Add(GetHeader(GetKeys()[0]));
            }
        }

        public Sequoia(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI)
        {}

        /// <summary>
        /// A device ID of -1 with DeviceProgramMethod.None gives an instance with no hardware
        /// control.
        /// </summary>
        public Sequoia(string name) : this(name, -1, DeviceProgramMethod.None)
        {}

        #endregion
        #region Methods
        /// <summary>
        /// Each get builds a new SequoiaControl holding the current sync fields, with capture
        /// controls fixed to HADv6. It returns null when AllowSettings is false.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (AllowSettings)
                {
                    SequoiaControl settings = new SequoiaControl(IsInternal);
                    this.InitializeStandardSettings(settings);
                    
                    settings.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                    settings.SyncMode = this.m_sync_mode;
                    settings.SyncPhase = this.m_sync_phase;
                    settings.SyncEnable = this.m_sync_enable;
                    
                    return settings;
                }
                return null;
            }
        }

        /// <summary>
        /// Acts only when the argument is a SequoiaControl. Any other type, or null, does nothing
        /// at all: base.ApplySettings is not called either.
        /// </summary>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            SequoiaControl control = (settings_control as SequoiaControl);
                if (control != null) 
                {
                    base.ApplySettings(control);
                    this.m_sync_mode = control.SyncMode;
                    this.m_sync_phase = control.SyncPhase;
                    this.m_sync_enable = control.SyncEnable;
                }
        }

        /// <summary>
        /// Sync attributes are read only when the base load succeeds and IsInternal is true. Each
        /// one is optional, so a missing attribute leaves its field unchanged. Enum.Parse accepts
        /// names or numeric strings and throws on an unknown name. Convert.ToBoolean accepts "True"
        /// or "False" in any case and throws FormatException otherwise.
        /// </summary>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                if (IsInternal)
                {
                    if (node.HasAttribute("sync_mode"))
                    {
                        this.m_sync_mode = (SequoiaControl.SyncModeType)Enum.Parse(typeof(SequoiaControl.SyncModeType), node.GetAttribute("sync_mode"));
                    }
                    if (node.HasAttribute("sync_phase"))
                    {
                        this.m_sync_phase = (SequoiaControl.SyncPhaseType)Enum.Parse(typeof(SequoiaControl.SyncPhaseType), node.GetAttribute("sync_phase"));
                    }
                    if (node.HasAttribute("sync_enable"))
                    {
                        this.m_sync_enable = Convert.ToBoolean(node.GetAttribute("sync_enable"));
                    }
                }                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the enum names and "True" or "False". These are exactly the forms FromXmlNode
        /// parses back, so a save and load keeps the sync state.
        /// </summary>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                if (IsInternal)
                {
                    node.SetAttribute("sync_mode", m_sync_mode.ToString());
                    node.SetAttribute("sync_phase", m_sync_phase.ToString());
                    node.SetAttribute("sync_enable", m_sync_enable.ToString());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only single-channel capture is reported as supported, which matches the count check in
        /// SetCaptureMode.
        /// </summary>
        protected override bool IsCaptureModeSupported(ADCStandardFPGA.ChannelCount count)
        {
            return (ADCStandardFPGA.ChannelCount.Single == count);
        }

        /// <summary>
        /// Perform any IFilled actions before capture.
        /// </summary>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {            
            // Determine the DUT SPI port to use (depends on settings), and parse it out of the read
            ADCEvalBase.SPIChipSelect sel = ADCEvalBase.SPIChipSelect.CSB_1, sel2 = ADCEvalBase.SPIChipSelect.CSB_1;
            // Read-modify-write of FPGA register 32: only bits 0–2 are changed here, and the other
            // bits keep the value that was read.
            BitVector bfr = ReadFpgaRegister(32, 8);
            // if the FPGA is programmed with reduced channel count, check both die's PowerDown bit (there will be a MUX on the die)
            bool die1_pwrdn = this.GetDiePowerDown(ADCEvalBase.SPIChipSelect.CSB_1), die2_pwrdn = this.GetDiePowerDown(ADCEvalBase.SPIChipSelect.CSB_2);
            // Bit 2 is set if either die reports power-down. When die 1 is down, sel moves to
            // CSB_2, so registers 0x0B and 0x21 are read from die 2. For example, with die 1 down
            // and die 2 up, bit 2 becomes 1 and both reads use CSB_2.
            bfr[2] = (BitVector)(die1_pwrdn || die2_pwrdn);
            if (die1_pwrdn)
                sel = ADCEvalBase.SPIChipSelect.CSB_2;

            BitVector write_mode = ReadDeviceRegister(0x0B, sel);
            BitVector die_setup = ReadDeviceRegister(0x21, sel);

            bfr[0] = die_setup[1]; // DCO source
            // Bit 1 is cleared for "AD9249" and set for every other name, the same split the
            // formatter choice uses.
            if (Name == "AD9249")
                bfr[1] = (BitVector)0;
            else
                bfr[1] = (BitVector)1;
            WriteFpgaRegister(32, (byte)bfr, 8);

            // When data capture controls are off, register 33 is not touched and keeps whatever
            // value it had.
            if (EnableDataCaptureControls)
            {
                BitVector sync_settings = ReadFpgaRegister(33, 8);
                sync_settings[4, 2] = (BitVector)(int)this.m_sync_phase;
                sync_settings[1] = (BitVector)(int)this.m_sync_mode;
                // Convert.ToInt32 turns the bool into 1 or 0 for the enable bit.
                sync_settings[0] = (BitVector)Convert.ToInt32(this.m_sync_enable); ;
                WriteFpgaRegister(33, (byte)sync_settings, 8);
            }

            // Registers 0x15 and 0x1B are reached through the CLK master on sel2, which is never
            // reassigned and so is always CSB_1. The [2, 0] field of write_mode, read earlier from
            // the DUT die, is copied into both. The master is switched back to DUT before
            // base.OnStartCapture, so later register accesses do not stay routed to the clock
            // controller.
            SelectSPIMaster(SPIMaster.CLK);
            BitVector pa_bit_reg = ReadDeviceRegister(0x15, sel2);
            BitVector pa_bit_reg_control = ReadDeviceRegister(0x1B, sel2);
            pa_bit_reg[2, 0] = write_mode[2, 0];
            pa_bit_reg_control[2, 0] = write_mode[2, 0];
            WriteDeviceRegister(0x15, (byte)pa_bit_reg, sel2);
            WriteDeviceRegister(0x1B, (byte)pa_bit_reg_control, sel2);
            SelectSPIMaster(SPIMaster.DUT);
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Called when the capture mode needs to be set.
        /// </summary>
        /// <param name="filled">Channels to capture. Use the channel ID to determine which channel is being programmed.</param>
        protected override void SetCaptureMode(IList filled)
        {
            // Zero channels also throw, not only several. An element that is not an
            // ADCStandardFPGAInterleaved.Channel makes the cast below throw.
            if (1 != filled.Count)
                throw new ArgumentException(string.Format("Multiple channel capture is not supported: {0}.", filled.Count));
            // Determine the FPGA channel select read mode, default = single, sequential debug/data read.
            BitVector sfc = ReadFpgaRegister(32, 8);
            sfc[3] = (DortaTor.Common.BitVector)0;
            // Bit 3 of register 32 is set when the channel ID is above the last first-bank ID: 7
            // for "AD9249" and 3 otherwise. For example, on "AD9249" ID 9 sets the bit and ID 5
            // clears it, while on other names ID 4 already sets it.
            byte id = 3;
            if (Name == "AD9249")
                id = 7;
            if (((ADCStandardFPGAInterleaved.Channel)filled[0]).Id > id)
                sfc[3] = (DortaTor.Common.BitVector)1;
            WriteFpgaRegister(32, (byte)sfc, 8);
            base.SetCaptureMode(filled);
        }

        /// <summary>
        /// Reads register 8 on the given die. It reports power-down only when bit 1 is 0 and bit 0
        /// is 1; every other combination counts as powered up.
        /// </summary>
        private bool GetDiePowerDown(ADCEvalBase.SPIChipSelect cs)
        {
            BitVector pwrdn = ReadDeviceRegister(8, cs);
            if ((DortaTor.Common.BitVector)0 == pwrdn[1] && (DortaTor.Common.BitVector)1 == pwrdn[0])
                return true;
            return false;
        }

        /// <summary>
        /// Read-modify-write of bit 3 of FPGA register 6, keeping the other bits. DUT clears the
        /// bit and CLK sets it.
        /// </summary>
        private void SelectSPIMaster(SPIMaster m)
        {
            BitVector r = ReadFpgaRegister(6, 8);
            r[3] = (BitVector)(int)m;
            WriteFpgaRegister(6, (byte)r, 8);
        }
        #endregion
    }
}
