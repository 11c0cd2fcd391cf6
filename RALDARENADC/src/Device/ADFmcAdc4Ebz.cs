using System;
using RALDAREN.ADC.Device.Settings;
using DotNETRoutines;

namespace RALDAREN.ADC.Device
{
	using System.Threading;
	using System.IO;
	using System.Xml;

	using HadBoardApi;

	using DortaTor.Common;

	using RALDAREN.Math;
	using RALDAREN.Scripting;
	using RALDAREN.Signal;
	using RALDAREN.Signal.Capture;

	/// <summary>
	/// ADFmcAdc4Ebz based class.
	/// </summary>
	public class ADFmcAdc4Ebz : ADCStandardFPGAInterleaved
	{
		private Settings.ADFmcAdc4EbzControl.AmplifierGainType m_amp_a_gain;
		private Settings.ADFmcAdc4EbzControl.AmplifierGainType m_amp_b_gain;
		private Settings.ADFmcAdc4EbzControl.AmplifierGainType m_amp_c_gain;
		private Settings.ADFmcAdc4EbzControl.AmplifierGainType m_amp_d_gain;
		private bool m_enable_clock_generator_controls;
		private bool m_enable_adc_jesd_controls;
		private ADFmcAdc4EbzControl.Mode m_mode = new ADFmcAdc4EbzControl.Mode(
			ADFmcAdc4EbzControl.EncodeType._700MSPS,
			ADFmcAdc4EbzControl.NpFactorType._8Bit,
			ADFmcAdc4EbzControl.InputBufferCurrentType._1x);

		/// <summary>
		/// Create a new ADFmcAdc4Ebz instance with default ADFmcAdc4Ebz configurations.
		/// </summary>
		/// <param name="name">The device name.</param>
        /// <param name="device_id">The device ID.</param>
        /// <param name="program_method">The instrument program method.</param>
		public ADFmcAdc4Ebz(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
		{
			// Setup controls	
			SpiParameters = new HadSpiParameters( 1, (short)0, (short)0 );
			// SPI addresses on these parts use 15 bits, which covers the register addresses used
			// here, up to 0x594.
			SpiAddressWidth = 15;
            IsAltRefClkControlEnabled = true;
			IsAltRefClkEnabled = false;
			EnableDataCaptureControls = true;
            // Both auto-configuration flags start enabled, so a new instance programs the clock
            // generator and converters on every capture until turned off.
            EnableClockGeneratorControls = true;
			EnableAdcJesdControls = true;
            // Chip selects CSB_1 to CSB_7 assign the two converters, clock generator and four
            // amplifiers; every register access below goes through one of these properties.
            Adc1ChipSelect = ADCEvalBase.SPIChipSelect.CSB_1;
            Adc2ChipSelect = ADCEvalBase.SPIChipSelect.CSB_2;
            ClkGenChipSelect = ADCEvalBase.SPIChipSelect.CSB_3;
            AmpAChipSelect = ADCEvalBase.SPIChipSelect.CSB_4;
            AmpBChipSelect = ADCEvalBase.SPIChipSelect.CSB_5;
            AmpCChipSelect = ADCEvalBase.SPIChipSelect.CSB_6;
            AmpDChipSelect = ADCEvalBase.SPIChipSelect.CSB_7;
		}

        /// <summary>
        /// Create a new ADFmcAdc4Ebz instance with default ADFmcAdc4Ebz configurations.
        /// </summary>
        /// <param name="name">The device name.</param>
        /// <param name="device_id">The device ID.</param>
        public ADFmcAdc4Ebz(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
            // Don't do anything here.
        }

        /// <summary>
        /// Create a new ADFmcAdc4Ebz instance with default ADFmcAdc4Ebz configurations.
        /// </summary>
        /// <param name="name">The device name.</param>
        public ADFmcAdc4Ebz(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
            // Don't do anything here.
        }

		/// <summary>
		/// The amplifier A gain setting of the ADFmcAdc4EbzControl.
		/// </summary>
		public int AmpAGain
		{
			// Scripts reach these accessors under the names given here, and the value is cast
			// straight to AmplifierGainType without range checking.
			[Scriptable(Name = "GetAmpAGain", Description = "Gets the Amp A Gain.")]
			get { return (int)m_amp_a_gain; }
			[Scriptable(Name = "SetAmpAGain", Description = "Sets the Amp A Gain.")]
			set { m_amp_a_gain = (Settings.ADFmcAdc4EbzControl.AmplifierGainType)value; }
		}

        /// <summary>
        /// The amplifier B gain setting of the ADFmcAdc4EbzControl.
        /// </summary>
        public int AmpBGain
        {
            [Scriptable(Name = "GetAmpBGain", Description = "Gets the Amp B Gain.")]
            get { return (int)m_amp_b_gain; }
            [Scriptable(Name = "SetAmpBGain", Description = "Sets the Amp B Gain.")]
            set { m_amp_b_gain = (Settings.ADFmcAdc4EbzControl.AmplifierGainType)value; }
        }		

        /// <summary>
        /// The amplifier C gain setting of the ADFmcAdc4EbzControl.
        /// </summary>
        public int AmpCGain
        {
            // The script name for this getter is GetAmpCBain, so scripts must use that exact
            // spelling.
            [Scriptable(Name = "GetAmpCBain", Description = "Gets the Amp C Gain.")]
            get { return (int)m_amp_c_gain; }
            [Scriptable(Name = "SetAmpCGain", Description = "Sets the Amp C Gain.")]
            set { m_amp_c_gain = (Settings.ADFmcAdc4EbzControl.AmplifierGainType)value; }
        }		

        /// <summary>
        /// The amplifier D gain setting of the ADFmcAdc4EbzControl.
        /// </summary>
        public int AmpDGain
        {
            [Scriptable(Name = "GetAmpDGain", Description = "Gets the Amp D Gain.")]
            get { return (int)m_amp_d_gain; }
            [Scriptable(Name = "SetAmpDGain", Description = "Sets the Amp D Gain.")]
            set { m_amp_d_gain = (Settings.ADFmcAdc4EbzControl.AmplifierGainType)value; }
        }

        /// <summary>
        /// The auto-configuration of clock generator controls.
        /// </summary>
        public bool EnableClockGeneratorControls
        {
            [Scriptable(Name = "GetEnableClockGeneratorControls", Description = "Gets the auto-configuration of clock generator controls.")]
            get { return m_enable_clock_generator_controls; }
            [Scriptable(Name = "SetEnableClockGeneratorControls", Description = "Sets the auto-configuration of clock generator controls.")]
            set { m_enable_clock_generator_controls = value; }
        }        

        /// <summary>
        /// The auto-configuration of adc jesd controls.
        /// </summary>
        public bool EnableAdcJesdControls
        {
            [Scriptable(Name = "GetEnableAdcJesdControls", Description = "Gets the auto-configuration of adc jesd controls.")]
            get { return m_enable_adc_jesd_controls; }
            [Scriptable(Name = "SetEnableAdcJesdControls", Description = "Sets the auto-configuration of adc jesd controls.")]
            set { m_enable_adc_jesd_controls = value; }
        }

		/// <summary>
		/// Gets the settings control for the ADFmcAdc4Ebz class.
		/// </summary>
		public override ISettingsControl SettingsControl
		{
			get
			{
				// When AllowSettings is false the property returns null and callers get no panel;
				// each call otherwise builds a new control from the current fields.
				if (AllowSettings)
				{
					ADFmcAdc4EbzControl control = new ADFmcAdc4EbzControl();
					// The panel always hides the alternate reference clock control, regardless of
					// this device's own IsAltRefClkControlEnabled.
					control.IsAltRefClkControlEnabled = false;

					control.SetMode(
						m_mode.EncodeRate, 
						m_mode.NpFactor, 
						m_mode.InputBufferCurrentFactor);

					control.AmpAGain = m_amp_a_gain;
					control.AmpBGain = m_amp_b_gain;
					control.AmpCGain = m_amp_c_gain;
					control.AmpDGain = m_amp_d_gain;

					control.EnableClockGeneratorControls = EnableClockGeneratorControls;
					control.EnableAdcJesdControls = EnableAdcJesdControls;
                    control.EnableDataCaptureControls = EnableDataCaptureControls;
					
					return control;
				}

				return null;
			}
		}

		/// <summary>
		/// Reconfigures the ADFmcAdc4Ebz according to the specified
		/// ISettingsControl.
		/// </summary>
		/// <param name="settings_control">The ISettingsControl to use.</param>
		public override void ApplySettings(ISettingsControl settings_control)
		{
			// A control of any other type is ignored silently, leaving all settings unchanged.
			ADFmcAdc4EbzControl control = settings_control as ADFmcAdc4EbzControl;
			if(control != null)
			{
				/// update clock frequency
				double rate = 0.0;
				// An EncodeRate outside these cases leaves rate at 0.0, so a zero frequency update
				// is requested.
				switch (control.EncodeRate)
				{
					case ADFmcAdc4EbzControl.EncodeType._700MSPS: 
						rate = 700.0; 
						break;

					case ADFmcAdc4EbzControl.EncodeType._720MSPS: 
						rate = 720.0; 
						break;

					case ADFmcAdc4EbzControl.EncodeType._800MSPS: 
						rate = 800.0; 
						break;

					case ADFmcAdc4EbzControl.EncodeType._1000MSPS: 
						rate = 1000.0; 
						break;
				}
				
				// The MHz unit is converted to an integer multiplier; 720 MSPS gives 720 × that
				// multiplier, the clock frequency passed with the request.
				rate *= Convert.ToInt32(DotNETRoutines.Constants.FreqUnits.MHz);
				RequestUpdateClockFrequency(new FrequencyEventArgs(rate));

				// InputBufferCurrentFactor is kept here from the panel, but FromXmlNode always
				// resets it to _1x, and ToXmlNode does not save it.
				m_mode = new ADFmcAdc4EbzControl.Mode(
					control.EncodeRate, 
					control.NpFactor,
					control.InputBufferCurrentFactor);
					
				// The gains go through the int properties, so the enum values round-trip as their
				// underlying integers.
				AmpAGain = (int)control.AmpAGain;
				AmpBGain = (int)control.AmpBGain;
				AmpCGain = (int)control.AmpCGain;
				AmpDGain = (int)control.AmpDGain;

				EnableClockGeneratorControls = control.EnableClockGeneratorControls;
				EnableAdcJesdControls = control.EnableAdcJesdControls;
                EnableDataCaptureControls = control.EnableDataCaptureControls;
			}
		}

        /// <summary>
        /// Loads the in-line instrument node from the specified xml.
        /// </summary>
        /// <param name="doc">The parent xml document.</param>
        /// <param name="node">The xml node to process.</param>
        /// <returns>true if successful; false otherwise.</returns>
        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            // Do not factor in settings control here, because in-line designer exposes suitable settings.

            return base.LoadININode(doc, node);
        }

        /// <summary>
        /// Loads the instrument from the specified XmlNode.
        /// </summary>
        /// <param name="doc">The parent XmlDocument.</param>
        /// <param name="node">The XmlNode to process.</param>
        /// <returns>true if successful; false otherwise.</returns>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                // Settings are read from XML only for internal instruments; otherwise only the
                // base class settings load.
                if (IsInternal)
                {                    
                    // Missing attributes keep the current values; Convert.ToBoolean accepts the
                    // "True"/"False" text written by ToXmlNode.
                    if (node.HasAttribute("enableClockGeneratorControls"))
                    {
                        this.EnableClockGeneratorControls = Convert.ToBoolean(node.GetAttribute("enableClockGeneratorControls"));
                    }

                    if (node.HasAttribute("enableAdcJesdControls"))
                    {
                        this.EnableAdcJesdControls = Convert.ToBoolean(node.GetAttribute("enableAdcJesdControls"));
                    }

                    if (node.HasAttribute("ampAGain"))
                    {
                        this.AmpAGain = Convert.ToInt32(node.GetAttribute("ampAGain"));
                    }

                    if (node.HasAttribute("ampBGain"))
                    {
                        this.AmpBGain = Convert.ToInt32(node.GetAttribute("ampBGain"));
                    }

                    if (node.HasAttribute("ampCGain"))
                    {
                        this.AmpCGain = Convert.ToInt32(node.GetAttribute("ampCGain"));
                    }

                    if (node.HasAttribute("ampDGain"))
                    {
                        this.AmpDGain = Convert.ToInt32(node.GetAttribute("ampDGain"));
                    }

                    // Mode is replaced only when both attributes exist; the input buffer current
                    // is always reset to _1x because it is not stored.
                    if (node.HasAttribute("resolution") && node.HasAttribute("encode"))
                    {
                        // Enum.Parse throws on a name that does not match an EncodeType or
                        // NpFactorType member, so a malformed file surfaces as an exception rather
                        // than a false return.
                        ADFmcAdc4EbzControl.EncodeType encode = (ADFmcAdc4EbzControl.EncodeType)Enum.Parse(typeof(ADFmcAdc4EbzControl.EncodeType), node.GetAttribute("encode"));
                        ADFmcAdc4EbzControl.NpFactorType recipeResolution = (ADFmcAdc4EbzControl.NpFactorType)Enum.Parse(typeof(ADFmcAdc4EbzControl.NpFactorType), node.GetAttribute("resolution"));

                        m_mode = new ADFmcAdc4EbzControl.Mode(encode, recipeResolution, ADFmcAdc4EbzControl.InputBufferCurrentType._1x);
                    }
                }

                return true;
            }			

            return false;
        }

        /// <summary>
        /// Saves the instrument to the specified XmlNode.
        /// </summary>
        /// <param name="doc">The parent XmlDocument.</param>
        /// <param name="node">The XmlNode to process.</param>
        /// <returns>true if successful; false otherwise.</returns>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                // The amplifier gains are written below as integers, which FromXmlNode reads back
                // for internal instruments.
                node.SetAttribute("enableClockGeneratorControls", this.EnableClockGeneratorControls.ToString());
                node.SetAttribute("enableAdcJesdControls", this.EnableAdcJesdControls.ToString());
                // Enum names are written so FromXmlNode can restore them with Enum.Parse.
                node.SetAttribute("encode", m_mode.EncodeRate.ToString());
                node.SetAttribute("resolution", m_mode.NpFactor.ToString());

                node.SetAttribute("ampAGain", this.AmpAGain.ToString());
                node.SetAttribute("ampBGain", this.AmpBGain.ToString());
                node.SetAttribute("ampCGain", this.AmpCGain.ToString());
                node.SetAttribute("ampDGain", this.AmpDGain.ToString());

                return true;
            }

            return false;
        }

        /// <summary>
        /// DUT 1 SPI chip select.
        /// </summary>
        /// <remarks>
        /// This is a global SPI setting that only applies to DATA devices; not the eval board or FPGA.
        /// The default is CSB_1.
        /// </remarks>
        public ADCEvalBase.SPIChipSelect Adc1ChipSelect { get; private set; }

        /// <summary>
        /// DUT 2 SPI chip select.
        /// </summary>
        /// <remarks>
        /// This is a global SPI setting that only applies to DATA devices; not the eval board or FPGA.
        /// The default is CSB_2.
        /// </remarks>
        public ADCEvalBase.SPIChipSelect Adc2ChipSelect { get; private set; }
        
        /// <summary>
        /// Clock generator SPI chip select.
        /// </summary>
        /// <remarks>
        /// This is a global SPI setting that only applies to DATA devices; not the eval board or FPGA.
        /// The default is CSB_3.
        /// </remarks>
        public ADCEvalBase.SPIChipSelect ClkGenChipSelect { get; private set; }

        /// <summary>
        /// Amplifier A SPI chip select.
        /// </summary>
        /// <remarks>
        /// This is a global SPI setting that only applies to DATA devices; not the eval board or FPGA.
        /// The default is CSB_4.
        /// </remarks>
        public ADCEvalBase.SPIChipSelect AmpAChipSelect { get; private set; }

        /// <summary>
        /// Amplifier B SPI chip select.
        /// </summary>
        /// <remarks>
        /// This is a global SPI setting that only applies to DATA devices; not the eval board or FPGA.
        /// The default is CSB_5.
        /// </remarks>
        public ADCEvalBase.SPIChipSelect AmpBChipSelect { get; private set; }

        /// <summary>
        /// Amplifier C SPI chip select.
        /// </summary>
        /// <remarks>
        /// This is a global SPI setting that only applies to DATA devices; not the eval board or FPGA.
        /// The default is CSB_6.
        /// </remarks>
        public ADCEvalBase.SPIChipSelect AmpCChipSelect { get; private set; }

        /// <summary>
        /// Amplifier D SPI chip select.
        /// </summary>
        /// <remarks>
        /// This is a global SPI setting that only applies to DATA devices; not the eval board or FPGA.
        /// The default is CSB_7.
        /// </remarks>
        public ADCEvalBase.SPIChipSelect AmpDChipSelect { get; private set; }

        /// <summary>
        /// Gets the sample rate. 
        /// </summary>
        /// <param name="header">The waveform header to update with the sample frequency.</param>
		/// <returns>The sample frequency.</returns>
        protected override double GetSampleFrequency(SignalHeader header)
		{
            // Any EncodeType outside the first three cases, not only 1000 MSPS, reports a 1000 MHz
            // clock here.
            switch (m_mode.EncodeRate)
            {
                // ClockFrequency must be set before the base call, which builds the header's
                // sample frequency from it; 700 MSPS gives 700 × 10^6 = 700,000,000 Hz.
                case ADFmcAdc4EbzControl.EncodeType._700MSPS: ClockFrequency = 700.0 * SI.GetPrefixValue(Math.SI.Prefixes.M_mega); break;
                case ADFmcAdc4EbzControl.EncodeType._720MSPS: ClockFrequency = 720.0 * SI.GetPrefixValue(Math.SI.Prefixes.M_mega); break;
                case ADFmcAdc4EbzControl.EncodeType._800MSPS: ClockFrequency = 800.0 * SI.GetPrefixValue(Math.SI.Prefixes.M_mega); break;
                default: ClockFrequency = 1000.0 * SI.GetPrefixValue(Math.SI.Prefixes.M_mega); break;
            }

			return base.GetSampleFrequency(header);
		}		

		/// <summary>
		/// Event handler for StartCapture event. This is invoked when capture is
		/// initiated by user from the UI.
		/// </summary>
		protected override void OnStartCapture(CaptureListEventArgs e)
		{			
			// Apply common hardware setup
			ADCEvalC evalBoard = Board as ADCEvalC;

            // Order matters: clock generator first, then converters, then FPGA, because the FPGA
            // step checks converter PLL lock and copies converter JESD registers.
            if (EnableClockGeneratorControls)
            {
                // Apply clock generator settings
                ProgramClockGenerator();
            }
            
            if (EnableAdcJesdControls)
            {
                // Apply DUT, FPGA settings
                ProgramDuts();
            }

            // A gain of zero skips programming that amplifier, so zero leaves its current hardware
            // setting untouched.
            if (AmpAGain != 0)
            {
                ProgramAmplifierGain(AmpAGain, AmpAChipSelect);
            }

            if (AmpBGain != 0)
            {
                ProgramAmplifierGain(AmpBGain, AmpBChipSelect);
            }  

            if (AmpCGain != 0)
            {
                ProgramAmplifierGain(AmpCGain, AmpCChipSelect);
            }

            if (AmpDGain != 0)
            {
                ProgramAmplifierGain(AmpDGain, AmpDChipSelect);
            }

            // The FPGA is only programmed when Board is an ADCEvalC; with any other board type the
            // lock check and FPGA writes are skipped and capture still proceeds.
            if ((evalBoard != null) && EnableDataCaptureControls)
            {
                ProgramFpga();
            }
			
			// Move base
			base.OnStartCapture(e);
		}		

		/// <summary>
		/// Configures the DUT devices.
		/// </summary>
		/// <remarks>
		/// This function programs the DUT's as per the
		/// specified operating mode.
		/// </remarks>
		private void ProgramDuts()
		{            
            //------------------------ Reset ADCs and set there SPI modes ------------------------------//
            WriteDeviceRegister(0x000, 0x81, Adc1ChipSelect);
            // The same 0x81 write to register 0x000 goes to both converters first, before any
            // other register, so later writes land on a freshly reset part.
            WriteDeviceRegister(0x000, 0x81, Adc2ChipSelect);
            
            // Register 0x571 is set to 0x15 before the JESD setup and back to 0x14 at the end, so
            // the JESD registers are written while it holds 0x15.
            WriteDeviceRegister(0x571, 0x15, Adc1ChipSelect); // SDIO bit bang 2 wire bidirectional for reg access        
            WriteDeviceRegister(0x571, 0x15, Adc2ChipSelect);

            // JESD Config
            BitVector jesd_lane_config = this.ReadDeviceRegister(0x58B, Adc1ChipSelect);
            // Both vectors are read back from the first converter only and then written to both,
            // so any difference in the second converter's current value is overwritten.
            BitVector jesd_process_config = this.ReadDeviceRegister(0x594, Adc1ChipSelect);

            // Frame per lane
            switch (m_mode.FFactor)
            {
                case ADFmcAdc4EbzControl.FFactorType._1Octet: WriteDeviceRegister(0x58C, 0x00, Adc1ChipSelect);
                                                         WriteDeviceRegister(0x58C, 0x00, Adc2ChipSelect);
                                                         break;
            }

            // K - frame per multiframe
            switch (m_mode.KFactor)
            {
                case ADFmcAdc4EbzControl.KFactorType._1Frame: WriteDeviceRegister(0x58D, 0x1f, Adc1ChipSelect);
                                                          WriteDeviceRegister(0x58D, 0x1f, Adc2ChipSelect);
                                                          break;
            }

            // M - converter per device
            switch (m_mode.MFactor)
            {
                case ADFmcAdc4EbzControl.MFactorType._2Converters: WriteDeviceRegister(0x58E, 0x01, Adc1ChipSelect);
                                                         WriteDeviceRegister(0x58E, 0x01, Adc2ChipSelect);
                                                         break;
            }
            
            switch (m_mode.LFactor)
            {
                // L - Lanes per device
                case ADFmcAdc4EbzControl.LFactorType._2Lanes: jesd_lane_config[4, 0] = 0x1;
                                                              break;
                
                // L - Lanes per device
                case ADFmcAdc4EbzControl.LFactorType._4Lanes: jesd_lane_config[4, 0] = 0x3;
                                                              break;
            }

            // An NpFactor outside the two cases leaves 0x58F, 0x570 and 0x594 unchanged apart from
            // the read-modify-write of 0x594 below.
            switch (m_mode.NpFactor)
            {
                // Register 0x594 is written directly here and then written again below from
                // jesd_process_config, whose low five bits were set to the same 0x07 or 0x0F; the
                // later write wins.
                case ADFmcAdc4EbzControl.NpFactorType._8Bit: jesd_process_config[4, 0] = 0x07;
                                                             WriteDeviceRegister(0x58F, 0x07, Adc1ChipSelect);
                                                             WriteDeviceRegister(0x58F, 0x07, Adc2ChipSelect);
                                                             WriteDeviceRegister(0x594, 0x27, Adc1ChipSelect);
                                                             WriteDeviceRegister(0x594, 0x27, Adc2ChipSelect);
                                                             WriteDeviceRegister(0x570, 0x48, Adc1ChipSelect);
                                                             WriteDeviceRegister(0x570, 0x48, Adc2ChipSelect);
                                                             break;
                
                case ADFmcAdc4EbzControl.NpFactorType._16Bit: jesd_process_config[4, 0] = 0x0F;
                                                              WriteDeviceRegister(0x58F, 0x0F, Adc1ChipSelect);
                                                              WriteDeviceRegister(0x58F, 0x0F, Adc2ChipSelect);
                                                              WriteDeviceRegister(0x594, 0x2F, Adc1ChipSelect);
                                                              WriteDeviceRegister(0x594, 0x2F, Adc2ChipSelect);
                                                              WriteDeviceRegister(0x570, 0x88, Adc1ChipSelect);
                                                              WriteDeviceRegister(0x570, 0x88, Adc2ChipSelect);
                                                              break;
            }
            
            // Program JESD Lane 1-2
            WriteDeviceRegister(0x58B, (byte)jesd_lane_config, Adc1ChipSelect);
            WriteDeviceRegister(0x58B, (byte)jesd_lane_config, Adc2ChipSelect);

            // Process N/Ncs
            WriteDeviceRegister(0x594, (byte)jesd_process_config, Adc1ChipSelect);
            WriteDeviceRegister(0x594, (byte)jesd_process_config, Adc2ChipSelect);

            // ADC encode sample rate
            WriteDeviceRegister(0x571, 0x14, Adc1ChipSelect); 
            WriteDeviceRegister(0x571, 0x14, Adc2ChipSelect);

            // Voltage-Controlled Input Buffer
            WriteDeviceRegister(0x018, (byte)m_mode.InputBufferCurrentFactor, Adc1ChipSelect);
            WriteDeviceRegister(0x018, (byte)m_mode.InputBufferCurrentFactor, Adc2ChipSelect);

            // The 250 ms pause gives the converters time to settle after reconfiguration before
            // the FPGA step reads their PLL lock bits.
            Thread.Sleep(250);
		}

		/// <summary>
		/// Configure FPGA control registers
		/// </summary>
		/// <remarks>
		/// This function configures the FPGA's control registers based on
		/// the specified operating mode.
		/// </remarks>
		private void ProgramFpga()
		{
			// Verify the DUT PLLs are locked.
            BitVector reg2 = this.ReadDeviceRegister(0x56F, Adc1ChipSelect);
            BitVector reg3 = this.ReadDeviceRegister(0x56F, Adc2ChipSelect);

            // Capture aborts if either converter reports bit 7 clear in register 0x56F; both must
            // show it set, even though the message wording suggests otherwise.
            if ((reg2[7] == 0x0) || (reg3[7] == 0x0))
            {
                // Throwing here stops OnStartCapture before base.OnStartCapture runs, so no
                // capture is started on an unlocked clock.
                throw new InvalidDataException("Cannot capture data because both DUT PLLs are not locked.");
            }

            // Function to Program FPGA Register based on ADC configuration
            BitVector reg19 = this.ReadDeviceRegister(0x58B, Adc1ChipSelect);
            BitVector reg20 = this.ReadDeviceRegister(0x58C, Adc1ChipSelect);
            BitVector reg21 = this.ReadDeviceRegister(0x58D, Adc1ChipSelect);
            BitVector reg22 = this.ReadDeviceRegister(0x58E, Adc1ChipSelect);
            BitVector reg_0x20 = new BitVector(8, 0);
            BitVector reg_0x22 = new BitVector(8, 0);
            BitVector reg_0x23 = new BitVector(8, 0);
            BitVector reg_0x24 = new BitVector(8, 0);

            // Only bits 1..0 of the lane register and bit 7 are carried into FPGA register 0x20;
            // all other bits of the new vector stay zero.
            reg_0x20[1, 0] = reg19[1, 0]; // L - 1 lane per converter
            reg_0x20[7] = reg19[7]; // CDM bypass
            // These replace the freshly built zero vectors outright, so FPGA registers 0x22, 0x23
            // and 0x24 mirror converter registers 0x58E, 0x58C and 0x58D byte for byte.
            reg_0x22 = reg22;
            reg_0x23 = reg20;
            reg_0x24 = reg21;

            // The trailing 8 is passed unchanged for every FPGA write; each value is cast to a
            // single byte.
            this.WriteFpgaRegister(0x20, (byte)reg_0x20, 8);
            this.WriteFpgaRegister(0x22, (byte)reg_0x22, 8);
            this.WriteFpgaRegister(0x23, (byte)reg_0x23, 8);
            this.WriteFpgaRegister(0x24, (byte)reg_0x24, 8);  
		}

		/// <summary>
		/// Configures the clock generator settings.
		/// </summary>
		/// <remarks>
		/// This function programs the clock generator settings with the
		/// specified input.
		/// </remarks>
		private void ProgramClockGenerator()
		{
			// An EncodeType outside the four cases writes no rate-specific registers, but
			// calibration and the VCO sequence below still run.
			switch(m_mode.EncodeRate)
			{
				 case ADFmcAdc4EbzControl.EncodeType._700MSPS: ProgramClockGenerator700(); break;
				 case ADFmcAdc4EbzControl.EncodeType._720MSPS: ProgramClockGenerator720(); break;
				 case ADFmcAdc4EbzControl.EncodeType._800MSPS: ProgramClockGenerator800(); break;
				 case ADFmcAdc4EbzControl.EncodeType._1000MSPS: ProgramClockGenerator1000(); break;
			}

			// Calibration must follow the rate-specific register load, and
			// ProgramClockGeneratorCalibration throws on timeout, so the VCO step is skipped when
			// calibration fails.
			ProgramClockGeneratorCalibration();
			ProgramClockGeneratorVco();
		}

		/// <summary>
		/// Configures the clock generator settings.
		/// </summary>
		/// <remarks>
		/// This function programs the clock generator calibration settings.
		/// </remarks>
		private void ProgramClockGeneratorCalibration()
		{
            // Enable AFC counter, start at lower VCO band and start vco calibration
            WriteDeviceRegister(0x203, 0x10, ClkGenChipSelect);
            // Writing 0x01 to register 0x00F follows each configuration write throughout this
            // class; the comments here call it a register transfer, making the preceding writes
            // take effect.
            WriteDeviceRegister(0x00F, 0x01, ClkGenChipSelect);
            // Register 0x203 goes from 0x10 to 0x11 with a transfer after each, so the low bit
            // changes between two separate transfers rather than in one write.
            WriteDeviceRegister(0x203, 0x11, ClkGenChipSelect);
            WriteDeviceRegister(0x00F, 0x01, ClkGenChipSelect);
				 
			bool calibrated = false;
			int wait_counter = 0x01;

			// The assignment inside the condition keeps the last poll result, so a break on the
			// final attempt still leaves calibrated false and reaches the throw.
			while (!(calibrated = IsClockGeneratorCalibrated()))
			{
				// The loop allows at most 100 polls (counter runs 1..0x64) with a 10 ms sleep
				// between them, so calibration gets roughly one second before the timeout
				// exception below.
				if((wait_counter++) == 0x64)
				{
					break;
				}
				Thread.Sleep(10);
			}
			
			if(!calibrated)
			{
				throw new InvalidDataException("Timed-out waiting for clock generator calibration.");
			}
		}

		/// <summary>
		/// Determines if the clock generator has been calibrated.
		/// </summary>
		/// <returns>true if the clock generator is calibrated; false otherwise.</returns>
		private bool IsClockGeneratorCalibrated()
		{
			// Calibration counts as finished only when bits 1..0 of register 0x509 both read zero;
			// any other pattern keeps the caller polling.
			return (this.ReadDeviceRegister(0x509, ClkGenChipSelect)[1, 0] == 0x00);
		}

		/// <summary>
		/// Configures the clock generator VCO settings.
		/// </summary>
		/// <remarks>
		/// This function programs the clock generator VCO settings.
		/// </remarks>
		private void ProgramClockGeneratorVco()
		{
			WriteDeviceRegister(0x403, 0x97, ClkGenChipSelect);
			WriteDeviceRegister(0x00F, 0x01, ClkGenChipSelect);

			// Register 0x32A is set to 0x01 and then cleared to 0x00, each followed by a transfer,
			// giving a pulse on that register.
			WriteDeviceRegister(0x32A, 0x01, ClkGenChipSelect);	// Load VCO Frequency
			WriteDeviceRegister(0x00F, 0x01, ClkGenChipSelect);
			
			WriteDeviceRegister(0x32A, 0x00, ClkGenChipSelect);
			WriteDeviceRegister(0x00F, 0x01, ClkGenChipSelect); // Register Trasfer
		}

		/// <summary>
		/// Configures the clock generator settings for a 700MSPS encode rate.
		/// </summary>
		/// <remarks>
		/// This function programs the clock generator with settings to generate
		/// a 700MSPS clock.
		/// </remarks>
		private void ProgramClockGenerator700()
		{
            // SPI setting MSB order
            UpdateDeviceRegister(0x100, 0x01, ClkGenChipSelect);

			// Reference input divider (divide by 1)
            UpdateDeviceRegister(0x102, 0x01, ClkGenChipSelect);
			
			// PLL phase-frequency detector output sets the polarity of the charge pump current.
            UpdateDeviceRegister(0x104, 0x08, ClkGenChipSelect);

            // Charge pump current setting (CP1 - CP0)
            UpdateDeviceRegister(0x106, 0x14, ClkGenChipSelect);

			// High level of charge pump current setting
            UpdateDeviceRegister(0x107, 0x13, ClkGenChipSelect);
			
			// PLL B counter setting
            UpdateDeviceRegister(0x108, 0x2A, ClkGenChipSelect);

			// Fractional interpolator setting (MOD2-MOD0)
            UpdateDeviceRegister(0x109, 0x04, ClkGenChipSelect);

			// Integer value of the PLL1 feedback divider (256; this register combined with the FUNC_54[1:0] bits (9-8))
            UpdateDeviceRegister(0x200, 0xE6, ClkGenChipSelect);

			// Numerator LSB of the fractional part of the PLL2 feedback divider. 40-Bit, unsigned binary: 0xEB_CF2B_D55C
            UpdateDeviceRegister(0x201, 0xEB, ClkGenChipSelect);

			// Numerator LSB of the fractional part of the PLL2 feedback divider. 40-Bit, unsigned binary: 0xEB_CF2B_D55C
            UpdateDeviceRegister(0x202, 0x13, ClkGenChipSelect);

			// Initial VCO calibration setting
            UpdateDeviceRegister(0x203, 0x10, ClkGenChipSelect);

			// VCO band division. VCO freq/N. N = 8.
            UpdateDeviceRegister(0x204, 0x05, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x205, 0x02, ClkGenChipSelect);

			// /* output bank 1 - SYSREF */
            UpdateDeviceRegister(0x207, 0x04, ClkGenChipSelect);

			// Delay value in terms of analog (low power) delay (9-6) and digital delay (5-0)
            UpdateDeviceRegister(0x208, 0x22, ClkGenChipSelect);

			// /* Power up completely (no sleep mode) */
            UpdateDeviceRegister(0x301, 0x00, ClkGenChipSelect);

			// Output power-down setting. Outputs are enabled (no power down).
            UpdateDeviceRegister(0x302, 0x03, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x303, 0x00, ClkGenChipSelect);

			// Power-down settings of the oscillator input buffer and reference circuit. Circuit is enabled (power up).
            UpdateDeviceRegister(0x305, 0x03, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x306, 0x40, ClkGenChipSelect);

			// Normal operation of fractional interpolator.
            UpdateDeviceRegister(0x307, 0x00, ClkGenChipSelect);

			// 5 kHz loop bandwidth
            UpdateDeviceRegister(0x308, 0x00, ClkGenChipSelect);

			// 15 mW power mode setting.
            UpdateDeviceRegister(0x309, 0x00, ClkGenChipSelect);

			/* PLL1 */

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x30D, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x313, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x319, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x31A, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x31F, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x327, 0x40, ClkGenChipSelect);

			/* PLL2 */

			// PLL2 P1 setting: 8. PLL2 frequency/P1 must be between 2100 MHz and 2300 MHz.
            UpdateDeviceRegister(0x400, 0x14, ClkGenChipSelect);

			// PLL2 N divider: 150
            UpdateDeviceRegister(0x403, 0x96, ClkGenChipSelect);
			
            // Registers 0x500 to 0x502 are given the same values at every encode rate.
            UpdateDeviceRegister(0x500, 0x10, ClkGenChipSelect);

            UpdateDeviceRegister(0x501, 0xF0, ClkGenChipSelect);

            UpdateDeviceRegister(0x502, 0x1C, ClkGenChipSelect);

			/* Reserved Functions */

			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			// This tail repeats the calibration and VCO writes that ProgramClockGenerator also
			// performs right after this method returns.
			UpdateDeviceRegister(0x203, 0x10, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x203, 0x11, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x403, 0x97, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x32A, 0x01, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // VCO Trigger (Reserved)
			UpdateDeviceRegister(0x32A, 0x00, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
		}

		/// <summary>
		/// Configures the clock generator settings for a 720MSPS encode rate.
		/// </summary>
		/// <remarks>
		/// This function programs the clock generator with settings to generate
		/// a 720MSPS clock.
		/// </remarks>
		private void ProgramClockGenerator720()
		{
            // Reference input divider
            UpdateDeviceRegister(0x006, 0x01, ClkGenChipSelect);

            // SPI setting MSB order
            UpdateDeviceRegister(0x100, 0x01, ClkGenChipSelect);

			// Reference input divider (divide by 1)
            UpdateDeviceRegister(0x102, 0x01, ClkGenChipSelect);
			
			// PLL phase-frequency detector output sets the polarity of the charge pump current.
            UpdateDeviceRegister(0x104, 0x08, ClkGenChipSelect);

            // Charge pump current setting (CP1 - CP0)
            UpdateDeviceRegister(0x106, 0x14, ClkGenChipSelect);

			// High level of charge pump current setting
            UpdateDeviceRegister(0x107, 0x13, ClkGenChipSelect);
			
			// PLL B counter setting
            UpdateDeviceRegister(0x108, 0x2A, ClkGenChipSelect);

			// Fractional interpolator setting (MOD2-MOD0)
            UpdateDeviceRegister(0x109, 0x04, ClkGenChipSelect);

			// Integer value of the PLL1 feedback divider (256; this register combined with the FUNC_54[1:0] bits (9-8))
            UpdateDeviceRegister(0x200, 0xE6, ClkGenChipSelect);				 

			// Numerator LSB of the fractional part of the PLL2 feedback divider.
            UpdateDeviceRegister(0x201, 0x4B, ClkGenChipSelect);
            UpdateDeviceRegister(0x202, 0x33, ClkGenChipSelect);
            // Unlike the other rates, 720 MSPS writes 0x203 as 0x00 and then 0x01 rather than 0x10
            // and 0x11, and leaves 0x403 at its N value instead of writing 0x97.
            UpdateDeviceRegister(0x203, 0x00, ClkGenChipSelect);

			// VCO band division. VCO freq/N. N = 8.
            UpdateDeviceRegister(0x204, 0x05, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x205, 0x02, ClkGenChipSelect);

			// /* output bank 1 - SYSREF */
            UpdateDeviceRegister(0x207, 0x01, ClkGenChipSelect);

			// Delay value in terms of analog (low power) delay (9-6) and digital delay (5-0)
            UpdateDeviceRegister(0x208, 0x08, ClkGenChipSelect);

			// /* Power up completely (no sleep mode) */
            UpdateDeviceRegister(0x301, 0x00, ClkGenChipSelect);

			// Output power-down setting. Outputs are enabled (no power down).
            UpdateDeviceRegister(0x302, 0x03, ClkGenChipSelect);
			
			// /* (reserved) */
            UpdateDeviceRegister(0x303, 0x00, ClkGenChipSelect);

			UpdateDeviceRegister(0x305, 0x03, ClkGenChipSelect); //Power-down settings of the oscillator input buffer and reference circuit. Circuit is enabled (power up).
			
			UpdateDeviceRegister(0x306, 0x40, ClkGenChipSelect); //Reserved
			UpdateDeviceRegister(0x307, 0x00, ClkGenChipSelect); //Normal operation of fractional interpolator.
			
			UpdateDeviceRegister(0x309, 0x00, ClkGenChipSelect); //15 mW power mode setting.
			
			UpdateDeviceRegister(0x30D, 0x00, ClkGenChipSelect); //PLL1 analog and digital locking detect timers
			UpdateDeviceRegister(0x313, 0x00, ClkGenChipSelect); //PLL1 analog and digital locking detect timers
			UpdateDeviceRegister(0x319, 0x00, ClkGenChipSelect); //PLL1 analog and digital locking detect timers
			UpdateDeviceRegister(0x31A, 0x00, ClkGenChipSelect); //PLL1 analog and digital locking detect timers
			UpdateDeviceRegister(0x31F, 0x00, ClkGenChipSelect); //PLL1 analog and digital locking detect timers
			UpdateDeviceRegister(0x327, 0x40, ClkGenChipSelect); //PLL1 analog and digital locking detect timers
			//PLL2
			UpdateDeviceRegister(0x400, 0x14, ClkGenChipSelect); // PLL2 P1 setting: 8. PLL2 frequency/P1 must be between 2100 MHz and 2300 MHz.
			// 720 MSPS uses an N divider of 86 (0x56) where the 700, 800 and 1000 MSPS settings
			// use 150 (0x96).
			UpdateDeviceRegister(0x403, 0x56, ClkGenChipSelect); // PLL2 N divider: 86
			//PLL2 R1
			UpdateDeviceRegister(0x500, 0x10, ClkGenChipSelect);
			UpdateDeviceRegister(0x501, 0xF0, ClkGenChipSelect);
			UpdateDeviceRegister(0x502, 0x1C, ClkGenChipSelect);
			// Register 0x508 is written only for the 720 MSPS rate.
			UpdateDeviceRegister(0x508, 0xE7, ClkGenChipSelect); // (reserved)
			//Reserved Functions
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect);
			UpdateDeviceRegister(0x203, 0x00, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect);
			UpdateDeviceRegister(0x203, 0x01, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect);
			UpdateDeviceRegister(0x32A, 0x01, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // VCO Trigger (Reserved)
			UpdateDeviceRegister(0x32A, 0x00, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect);
		}

		/// <summary>
		/// Configures the clock generator settings for a 800MSPS encode rate.
		/// </summary>
		/// <remarks>
		/// This function programs the clock generator with settings to generate
		/// a 800MSPS clock.
		/// </remarks>
		private void ProgramClockGenerator800()
		{
            // SPI setting MSB order
            UpdateDeviceRegister(0x100, 0x01, ClkGenChipSelect);

			// Reference input divider (divide by 1)
            UpdateDeviceRegister(0x102, 0x01, ClkGenChipSelect);
			
			// PLL phase-frequency detector output sets the polarity of the charge pump current.
            UpdateDeviceRegister(0x104, 0x08, ClkGenChipSelect);

            // Charge pump current setting (CP1 - CP0)
            UpdateDeviceRegister(0x106, 0x14, ClkGenChipSelect);

			// High level of charge pump current setting
            UpdateDeviceRegister(0x107, 0x13, ClkGenChipSelect);
			
			// PLL B counter setting
            UpdateDeviceRegister(0x108, 0x2A, ClkGenChipSelect);

			// Fractional interpolator setting (MOD2-MOD0)
            UpdateDeviceRegister(0x109, 0x04, ClkGenChipSelect);

			// Integer value of the PLL1 feedback divider (256; this register combined with the FUNC_54[1:0] bits (9-8))
            UpdateDeviceRegister(0x200, 0xE6, ClkGenChipSelect);

			// Numerator LSB of the fractional part of the PLL2 feedback divider.
            UpdateDeviceRegister(0x201, 0x46, ClkGenChipSelect);

			// Numerator LSB of the fractional part of the PLL2 feedback divider.
            UpdateDeviceRegister(0x202, 0x33, ClkGenChipSelect);

			// Initial VCO calibration setting
            UpdateDeviceRegister(0x203, 0x10, ClkGenChipSelect);

			// VCO band division. VCO freq/N. N = 8.
            UpdateDeviceRegister(0x204, 0x05, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x205, 0x02, ClkGenChipSelect);

			// /* output bank 1 - SYSREF */
            UpdateDeviceRegister(0x207, 0x01, ClkGenChipSelect);

			// Delay value in terms of analog (low power) delay (9-6) and digital delay (5-0)
            UpdateDeviceRegister(0x208, 0x04, ClkGenChipSelect);

			// /* Power up completely (no sleep mode) */
            UpdateDeviceRegister(0x301, 0x00, ClkGenChipSelect);

			// Output power-down setting. Outputs are enabled (no power down).
            UpdateDeviceRegister(0x302, 0x03, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x303, 0x00, ClkGenChipSelect);

			// Power-down settings of the oscillator input buffer and reference circuit. Circuit is enabled (power up).
            UpdateDeviceRegister(0x305, 0x03, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x306, 0x40, ClkGenChipSelect);

			// Normal operation of fractional interpolator.
            UpdateDeviceRegister(0x307, 0x00, ClkGenChipSelect);

			// 5 kHz loop bandwidth
            UpdateDeviceRegister(0x308, 0x00, ClkGenChipSelect);

			// 15 mW power mode setting.
            UpdateDeviceRegister(0x309, 0x00, ClkGenChipSelect);

			/* PLL1 */

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x30D, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x313, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x319, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x31A, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x31F, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x327, 0x40, ClkGenChipSelect);

			/* PLL2 */

			// PLL2 P1 setting: 8. PLL2 frequency/P1 must be between 2100 MHz and 2300 MHz.
            UpdateDeviceRegister(0x400, 0x14, ClkGenChipSelect);

			// PLL2 N divider: 150
            UpdateDeviceRegister(0x403, 0x96, ClkGenChipSelect);
			
            UpdateDeviceRegister(0x500, 0x10, ClkGenChipSelect);

            UpdateDeviceRegister(0x501, 0xF0, ClkGenChipSelect);

            UpdateDeviceRegister(0x502, 0x1C, ClkGenChipSelect);

			/* Reserved Functions */

			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x203, 0x10, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x203, 0x11, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x403, 0x97, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x32A, 0x01, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // VCO Trigger (Reserved)
			UpdateDeviceRegister(0x32A, 0x00, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
		}

		/// <summary>
		/// Configures the clock generator settings for a 1000MSPS encode rate.
		/// </summary>
		/// <remarks>
		/// This function programs the clock generator with settings to generate
		/// a 1000MSPS clock.
		/// </remarks>
		private void ProgramClockGenerator1000()
		{
            // SPI setting MSB order
            UpdateDeviceRegister(0x100, 0x01, ClkGenChipSelect);

			// Reference input divider (divide by 1)
            UpdateDeviceRegister(0x102, 0x01, ClkGenChipSelect);
			
			// PLL phase-frequency detector output sets the polarity of the charge pump current.
            UpdateDeviceRegister(0x104, 0x08, ClkGenChipSelect);

            // Charge pump current setting (CP1 - CP0)
            UpdateDeviceRegister(0x106, 0x14, ClkGenChipSelect);

			// High level of charge pump current setting
            UpdateDeviceRegister(0x107, 0x13, ClkGenChipSelect);
			
			// PLL B counter setting
            UpdateDeviceRegister(0x108, 0x2A, ClkGenChipSelect);

			// Fractional interpolator setting (MOD2-MOD0)
            UpdateDeviceRegister(0x109, 0x04, ClkGenChipSelect);

			// Integer value of the PLL1 feedback divider (256; this register combined with the FUNC_54[1:0] bits (9-8))
            UpdateDeviceRegister(0x200, 0xE6, ClkGenChipSelect);

			// Numerator LSB of the fractional part of the PLL2 feedback divider.
            UpdateDeviceRegister(0x201, 0x19, ClkGenChipSelect);

			// Numerator LSB of the fractional part of the PLL2 feedback divider.
            UpdateDeviceRegister(0x202, 0x13, ClkGenChipSelect);

			// Initial VCO calibration setting
            UpdateDeviceRegister(0x203, 0x10, ClkGenChipSelect);

			// VCO band division. VCO freq/N. N = 4.
            UpdateDeviceRegister(0x204, 0x04, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x205, 0x02, ClkGenChipSelect);

			// /* output bank 1 - SYSREF */
            UpdateDeviceRegister(0x207, 0x02, ClkGenChipSelect);

			// Delay value in terms of analog (low power) delay (9-6) and digital delay (5-0)
            UpdateDeviceRegister(0x208, 0x18, ClkGenChipSelect);

			// /* Power up completely (no sleep mode) */
            UpdateDeviceRegister(0x301, 0x00, ClkGenChipSelect);

			// Output power-down setting. Outputs are enabled (no power down).
            UpdateDeviceRegister(0x302, 0x03, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x303, 0x00, ClkGenChipSelect);

			// Power-down settings of the oscillator input buffer and reference circuit. Circuit is enabled (power up).
            UpdateDeviceRegister(0x305, 0x03, ClkGenChipSelect);

			// /* (reserved) */
            UpdateDeviceRegister(0x306, 0x40, ClkGenChipSelect);

			// Normal operation of fractional interpolator.
            UpdateDeviceRegister(0x307, 0x00, ClkGenChipSelect);

			// 5 kHz loop bandwidth
            UpdateDeviceRegister(0x308, 0x00, ClkGenChipSelect);

			// 15 mW power mode setting.
            UpdateDeviceRegister(0x309, 0x00, ClkGenChipSelect);

			/* PLL1 */

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x30D, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x313, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x319, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x31A, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x31F, 0x00, ClkGenChipSelect);

			// PLL1 analog and digital locking detect timers
            UpdateDeviceRegister(0x327, 0x40, ClkGenChipSelect);

			/* PLL2 */

			// PLL2 P1 setting: 8. PLL2 frequency/P1 must be between 2100 MHz and 2300 MHz.
            UpdateDeviceRegister(0x400, 0x14, ClkGenChipSelect);

			// PLL2 N divider: 150
            UpdateDeviceRegister(0x403, 0x96, ClkGenChipSelect);
			
            UpdateDeviceRegister(0x500, 0x10, ClkGenChipSelect);

            UpdateDeviceRegister(0x501, 0xF0, ClkGenChipSelect);

            UpdateDeviceRegister(0x502, 0x1C, ClkGenChipSelect);

			/* Reserved Functions */

			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x203, 0x10, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x203, 0x11, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x403, 0x97, ClkGenChipSelect); // /* (reserved) */
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
			UpdateDeviceRegister(0x32A, 0x01, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // VCO Trigger (Reserved)
			UpdateDeviceRegister(0x32A, 0x00, ClkGenChipSelect);
			UpdateDeviceRegister(0xF, 0x1, ClkGenChipSelect); // Register Trasfer
		}

        /// <summary>
        /// Configures the amplifier gain setting.
        /// </summary>
        /// <param name="gain">The gain setting to configure.</param>
        /// <param name="chip_select">The amplifier SPI chip select.</param>
        private void ProgramAmplifierGain(int gain, ADCEvalBase.SPIChipSelect chip_select)
        {
        }
	}
}
