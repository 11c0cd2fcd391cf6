/*
 * Drives an AD9683 converter through the standard FPGA base class, adding fixed constructor setup,
 * an optional settings control and extra capture-start work. When a capture starts, it picks SPI
 * parameters from the board name, then copies two device registers into FPGA registers before the
 * base class's capture setup runs.
 */
using System;

using RALDAREN;
using RALDAREN.ADC.Device;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Forms;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

using DortaTor.Common;

using HadBoardApi;


namespace RALDAREN.ADC.Device 
{
    public class AD9683 : ADCStandardFPGA
    {
        public AD9683(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            this.GtxRtxEqualization = 7;
            EnableDataCaptureControls = true;
        }

        public AD9683(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        public AD9683(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        public override ISettingsControl SettingsControl
        {
            get
            {
                // Returns null when settings are not allowed, so callers must handle a missing
                // control. Otherwise the standard settings are copied in first, and then the data
                // capture controls type is set to HADv6.
                if (this.AllowSettings)
                {
                    DefaultADCStandardFPGAControl retval = new DefaultADCStandardFPGAControl(this.IsInternal);
                    InitializeStandardSettings(retval);
                    retval.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6; 
                    return retval;
                }

                return null;
            }
        }

        private void SelectHadSpiParameters()
        {
            // Leaves SpiParameters unchanged when no board is attached. The name check is a
            // substring match, so any board name containing FMC gets the three-wire parameters.
            if (this.Board != null)
            {
                if (this.Board.Name.Contains("FMC"))
                {   // FMC Uses 3-wire SPI to ADC chip, mode = 1, opcode = 0, tag = 0,
                    this.SpiParameters = new HadSpiParameters(1, 0, 0);
                }
                else
                {   // CORE Uses 4-wire SPI to ADC chip, mode = 1, opcode = 0, tag = 1,
                    this.SpiParameters = new HadSpiParameters(1, 0, 1);
                }
            }
        }

        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // Runs before the register accesses below, so SpiParameters already matches the
            // attached board when they happen.
            SelectHadSpiParameters();

            // FPGA register 0x0020 takes the value of device register 0x006E
            WriteFpgaRegister(0x0020, (byte)ReadDeviceRegister(0x006E, ADCEvalBase.SPIChipSelect.None), 8);

            // FPGA register 0x0024 takes the value of device register 0x006F
            WriteFpgaRegister(0x0024, (byte)ReadDeviceRegister(0x006F, ADCEvalBase.SPIChipSelect.None), 8);

            base.OnStartCapture(e);
        }
    }
}
