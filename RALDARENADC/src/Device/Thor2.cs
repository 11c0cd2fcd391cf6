using System;

using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Scripting;
using RALDAREN.ADC.Device.Settings;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// A descendant of the ADC_standard_fpga, for the Thor2 board :)
	/// </summary>
	public class Thor2 : ADCStandardFPGA
	{
		#region Private Fields

		private const short _DUT_REG_21 = 0x21;
		private const short _FPGA_REG_20 = 0x20;

		/// <summary>
		/// Starts at 16 until a capture reads the real width from the chip.
		/// </summary>
		private int _resolution;

		#endregion

		#region Constructor 

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The device name.</param>
		/// <param name="device_id">The device ID.</param>
		/// <param name="program_method">The device programming method.</param>
		public Thor2(string name, int device_id, DeviceProgramMethod program_method) : base(name, device_id, program_method)
		{

			_resolution = 16;
			EnableDataCaptureControls = true;

		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The device name.</param>
		/// <param name="device_id">The device ID.</param>
		public Thor2(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The device name.</param>
		public Thor2(string name) : this(name, -1, DeviceProgramMethod.None)
		{
		}
		#endregion

		/// <summary>
		/// Gets the header.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(ADCStandardFPGA.CaptureKey), key))
			{
				// Only keys defined in CaptureKey give a header, fixed at 32 * 1024 samples. Any
				// other key returns null.
				return new SignalHeader(string.Format(KeyFormatter, "{0}", key), key, 32 * 1024);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Return the control that allows the configuration of the Standard ADC
		/// </summary>
		public override ISettingsControl SettingsControl
		{
			get
			{
				DefaultADCStandardFPGAControl control = new DefaultADCStandardFPGAControl(IsInternal);

				//Initialize base settings control
				InitializeStandardSettings(control);
                
                control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5Internal;

				return control;
			}
		}

		/// <summary>
		/// Gets the resolution of the signal
		/// </summary>
		protected override ushort GetResolution(SignalHeader header)
		{
			//Need to return what we previously read from .....
			return (ushort)_resolution;
		}

		/// <summary>
		/// Called when the capture has started.  This allows us to configure our ADC to signal FPGA
		/// as we need for the different SignalFormat values.
		/// </summary>
		protected override void OnStartCapture(CaptureListEventArgs e)
		{
			// Resolution must be read before the base starts the capture, so that headers get the
			// right width.
			_SetupResolution();

			base.OnStartCapture(e);
		}

		private void _SetupResolution()
		{
			// With no board the resolution keeps its last value and no FPGA write happens.
			if (Board == null)
				return;

			Board.Select(GetChipSelect(Board.BoardType));

			byte val = Board.Read(_DUT_REG_21);

			// Only the low two bits of chip register 0x21 give the width: 3 is 10 bits, 2 is 12, 1
			// is 14 and 0 is 16.
			switch(val & 0x03)
			{
				case 0x03:
					_resolution = 10;
					break;
				case 0x02:
					_resolution = 12;
					break;
				case 0x01:
					_resolution = 14;
					break;
				default:
					_resolution = 16;
					break;
			}

			// The whole chip register byte, not just the two width bits, is copied to FPGA
			// register 0x20.
			WriteFpgaRegister(_FPGA_REG_20, val, 8);
		}
		
	}
}
