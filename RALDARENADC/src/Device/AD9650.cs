using System;

using RALDAREN;
using RALDAREN.ADC.Device;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Forms;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

using HadBoardApi;

using DortaTor.Common;


namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// The AD9650 analog to digital converter.
    /// </summary>
    public class AD9650 : ADCStandardFPGA
    {
        #region Instance Methods

		#region Constructors

		/// <summary>
        /// Initializes a new instance of the <see cref="AD9650"/> class with the specified name, device ID and
        /// device programming method.
        /// </summary>
        /// <param name="name">Specifies the name of the analog to digital converter. This value
        /// is required by <see cref="Scanner"/> and <see cref="ScanParseBase"/> to differentiate
        /// <see cref="Util.ISignalHeader"/> instances.</param>
        /// <param name="device_id">Specifies the device ID of the data converter.</param>
        /// <param name="program_method">Specifies the method of programming the data converter.</param>
        public AD9650(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AD9650"/> class with the specified parameters.
		/// </summary>
		/// <param name="name">Specifies the name of the data converter.</param>
		/// <param name="device_id">Specifies the device ID of the data converter.</param>
		public AD9650(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AD9650"/> class with the specified name.
		/// </summary>
		/// <param name="name">Specifies the name of the data converter.</param>
		public AD9650(string name)
			: this(name, -1, DeviceProgramMethod.None)
		{
		}

		#endregion

       

		/// <summary>
        /// Gets or sets the DCO selection.
        /// </summary>
        public int DCO
        {
            [Scriptable(Name = "GetDCO", Description = "Gets the DCO selection.")]
            get
            {
                return (int)this.m_dco;
            }

            [Scriptable(Name = "SetDCO", Description = "Sets the DCO selection.")]
            set
            {
                this.m_dco = (AD9650Control.DCOType)value;
            }
        }

		/// <summary>
		/// Gets the <see cref="ISettingsControl"/> of the <see cref="AD9650"/> instance.
		/// </summary>
        public override ISettingsControl SettingsControl
		{
			get
			{
                AD9650Control control = new AD9650Control();

                // A new control is never null, so this check always passes.
                if (control != null)
				{
                    control.IsRampEnabled = this.IsRampEnabled;
                    control.IsTriggerEnabled = this.IsTriggerEnabled;
                    control.DCO = (AD9650Control.DCOType)this.DCO;
				}

                return control;
			}
		}

		/// <summary>
		/// Applies the specified settings to the current instance.
		/// </summary>
		/// <param name="settings_control">The settings control to apply to the current instance.</param>
		public override void ApplySettings(ISettingsControl settings_control)
		{
            AD9650Control control = settings_control as AD9650Control;

            if (control != null)
			{
                this.IsRampEnabled = control.IsRampEnabled;
                this.IsTriggerEnabled = control.IsTriggerEnabled;
                this.DCO = (int)control.DCO;
			}
		}

		/// <summary>
		/// Loads settings into the current instance from the specified <see cref="System.Xml.XmlElement"/> instance.
		/// </summary>
		/// <param name="doc">The <see cref="System.Xml.XmlDocument"/> that contains the node to load into the current instance.</param>
		/// <param name="node">The node to load into the current instance.</param>
		/// <returns>
		/// False if an error occurs.
		/// </returns>
		public override bool FromXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
		{
			if (base.FromXmlNode(doc, node))
			{
                if (node.HasAttribute("IsRampEnabled"))
				{
                    this.IsRampEnabled = Convert.ToBoolean(node.GetAttribute("IsRampEnabled"));
				}

                if (node.HasAttribute("IsTriggerEnabled"))
				{
                    this.IsTriggerEnabled = Convert.ToBoolean(node.GetAttribute("IsTriggerEnabled"));
				}

                if (node.HasAttribute("DCO"))
                {
                    // DCO is stored as a number by ToXmlNode but parsed here against
                    // SPIClockRateType; Enum.Parse takes numeric strings, so the number itself is
                    // what gets loaded.
                    this.DCO = (int)Enum.Parse(typeof(ADCStandardFPGAControl.SPIClockRateType), node.GetAttribute("DCO"));
                }

				return true;
			}

			return false;
		}

		/// <summary>
		/// Populates the specified <see cref="System.Xml.XmlElement"/> instance with the data of the current instance.
		/// </summary>
		/// <param name="doc">The <see cref="System.Xml.XmlDocument"/> that contains the node to load into the current instance.</param>
		/// <param name="node">The node to populate with the data of the current instance.</param>
		/// <returns>
		/// False if an error occurs.
		/// </returns>
		public override bool ToXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
		{
			if (base.ToXmlNode(doc, node))
			{
				node.SetAttribute("IsRampEnabled", this.IsRampEnabled.ToString());
				node.SetAttribute("IsTriggerEnabled", this.IsTriggerEnabled.ToString());
                node.SetAttribute("DCO", this.DCO.ToString());
				return true;
			}

            return false;
        }

        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // Without a board, the FPGA setup and the base capture start are both skipped.
            if (this.Board == null)
            {
                return;
            }

            // Select the FPGA device
            this.Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);

            // Ramp and trigger must be configured before the ADC selection
            // in order maintain a valid serial connection.
            BitVector ramp_and_trigger = new BitVector(8);
            // Bit 1 of FPGA register 0x06 enables the trigger and bit 0 enables the ramp.
            ramp_and_trigger[1] = (this.IsTriggerEnabled) ? 1 : 0;
            ramp_and_trigger[0] = (this.IsRampEnabled)    ? 1 : 0;
            this.Board.Write((short)0x06,
                             ramp_and_trigger);
            
            // Select DCO for normal operation
            BitVector dco_reg = new BitVector(8, 0);    // Clear everything else
            // Only bit 1 of FPGA register 0x20 is set, and only when DCO equals 1; every other bit
            // is written as 0.
            dco_reg[1] = (this.DCO == 1) ? 1 : 0;        
            this.Board.Write((short)0x20,
                             dco_reg);


            // Select the ADC device
            ADCEvalBase.SPIChipSelect cs = this.Board.ChipSelect;
            // When the board has no chip select, the default for its board type is used so that
            // the ADC is selected again before the base capture starts.
            if (ADCEvalBase.SPIChipSelect.None == cs)
            {
                cs = GetChipSelect(this.Board.BoardType);
            }
            this.Board.Select(cs);

            base.OnStartCapture(e);
        }
        #endregion

        #region Instance Fields

        /// <summary>
        /// The DCO selection.
        /// </summary>
        AD9650Control.DCOType m_dco;

        #endregion
    }
}
