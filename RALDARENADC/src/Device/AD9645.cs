/*
 * Before each capture, reads the device's output-resolution setting, converts its two low bits to
 * a bit width, and passes the raw register byte on to the FPGA. GetResolution then reports that
 * width for every captured signal header, and it stays 16 until the first capture has run.
 */
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    public class AD9645 : ADCStandardFPGA
    {
        #region Private Constants
        private const short _DUT_REG_21 = 0x21; // DUT
        private const short _FPGA_REG_20 = 0x20; // FPGA
        #endregion

        /// <summary>
        /// Bits per sample. It starts at 16 and is refreshed only by _SetupResolution.
        /// </summary>
        private int _resolution;

        #region Constructors
        public AD9645(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method) {
            _resolution = 16;
            EnableDataCaptureControls = true;
        }

        public AD9645(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI) {
        }

        public AD9645(string name)
            : this(name, -1, DeviceProgramMethod.None) {
        }
        #endregion

        public override ISettingsControl SettingsControl {
            get {
                var control = new Settings.DefaultADCStandardFPGAControl(IsInternal);
                InitializeStandardSettings(control);
                control.DataCaptureControls = Settings.ADCStandardFPGAControl.DataCaptureControlsType.FIFO5Internal;

                return control;
            }
        }

        #region Protected Methods

        protected override ushort GetResolution(SignalHeader header) {
            return (ushort)_resolution;
        }

        protected override void OnStartCapture(CaptureListEventArgs e) {
            // The resolution must be updated before the base capture starts so that GetResolution
            // returns the current width.
            _SetupResolution();
            base.OnStartCapture(e);
        }

        #endregion

        #region Private Methods

        private void _SetupResolution() {
            // The device chip select must be active before reading its register.
            Board.Select(GetChipSelect(Board.BoardType));
            byte dout = Board.Read(_DUT_REG_21);
            // Only bits 0–1 count; for example 0x0E & 0x3 = 0x02 gives 12 bits.
            switch (dout & 0x3) {
                case 0x03:
                    _resolution = 10;
                    break;
                case 0x02:
                    _resolution = 12;
                    break;
                case 0x01:
                    _resolution = 14;
                    break;
                default: // 0x00
                    _resolution = 16;
                    break;
            }
            // The whole unmasked byte is written, not just the two bits used above.
            WriteFpgaRegister(_FPGA_REG_20, dout);
        }
        #endregion
    }
}
