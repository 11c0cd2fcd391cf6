/*
 * Sets up a converter device on the standard FPGA base with data capture controls enabled, and
 * gives it a settings control that uses the FIFO5Internal capture controls.
 */
using System.Windows.Forms;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;

namespace RALDAREN.ADC.Device
{
	public class AD9993 : ADCStandardFPGA
	{

		public AD9993(string name, int device_id, DeviceProgramMethod program_method)
			: base(name, device_id, program_method)
		{
			EnableDataCaptureControls = true;
		}

		public AD9993(string name, int device_id)
			: this(name, device_id, DeviceProgramMethod.SPI)
		{ }

		public AD9993(string name)
			: this(name, -1, DeviceProgramMethod.None)
		{ }

		public override ISettingsControl SettingsControl
		{
			get
			{
				// Each get builds and initializes a new control, so every caller receives a
				// separate instance.
				DefaultADCStandardFPGAControl nsc = new DefaultADCStandardFPGAControl(IsInternal);
				InitializeStandardSettings(nsc);
				nsc.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5Internal;
				return nsc;
			}
		}
	}
}
