using System.Collections.Generic;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using DortaTor.Common;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Device that captures its two ADCs one after another by changing the SPI capture channel
    /// before each capture.
    /// </summary>
    public class Lion : ADCStandardFPGA
    {
        public Lion(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
        }

        public Lion(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        public Lion(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        public override ISettingsControl SettingsControl
        {
            get
            {
                if (this.AllowSettings)
                {
                    DefaultADCStandardFPGAControl cntl = new DefaultADCStandardFPGAControl(IsInternal);
                    // Adds the standard FPGA controls and sets them to their
                    // default values.
                    this.InitializeStandardSettings(cntl);
                    // Uses the DDR max speed control.
                    cntl.DataCaptureControls = DefaultADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                    return cntl;
                }

                return null;
            }
        }

        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            ADCEvalC evalCBoard = Board as ADCEvalC;
            if (evalCBoard != null && evalCBoard.AllowSPIControl)
            {
                IList<SourceHeader> sourceHeaders = new List<SourceHeader>();
                foreach (SourceHeader Header in e.Headers)
                {
                    foreach (SignalHeader sourceHeader in Header.SignalHeaders)
                    {
                        // Every signal header is forced to 131072 samples before capture.
                        sourceHeader.Length = 131072;
                    }
                    sourceHeaders.Add(Header);
                }

                // ADC1 uses DUT trigger value 3 and ADC2, when a second header asks for it, value 1.
                DUTDataCapture(sourceHeaders[0], 1, 3, e);
                if (sourceHeaders.Count > 1)
                {
                    DUTDataCapture(sourceHeaders[1], 2, 1, e);

                    // DUTDataCapture leaves only the last header in e.Headers, so the first header is
                    // put back ahead of it before the base start capture.
                    e.Headers.Insert(0, sourceHeaders[0]);
                }
            }

            base.OnStartCapture(e);
        }

        /// <summary>
        /// Helper function to capture the data for each ADC.
        /// Reprogrammes the FPGA capture module each time.
        /// This helper function is only for sdram capture mode 1 and it is only for 1 header 1 source configuration (1 signal header).
        /// </summary>
        /// <param name="header">Source header</param>
        /// <param name="channelIndexData">Channel index/data buffer to capture.  1 = ADC1, 2 = ADC2</param>
        /// <param name="fpgaDUTTrigger">Value written to the FPGA's DUT trigger register. Basically which transitions on the DUT trigger will trigger the capture.</param>
        private void DUTDataCapture(SourceHeader header, byte channelIndexData, int fpgaDUTTrigger, CaptureListEventArgs e)
        {
            BitVector b = new BitVector(8, 0);
            b = ReadFpgaRegister(0x30, 8);
            //Turn off the FPGA data capture trigger
            b[0] = 0;
            WriteFpgaRegister(0x30, b.Data, 8);

            //Change the SPI's capture channel
            WriteDeviceRegister(0x08, channelIndexData, ADCEvalBase.SPIChipSelect.CSB_1);

            //Turn on the FPGA data capture trigger
            b = ReadFpgaRegister(0x30, 8);
            // The register is read again because it may have changed after the channel write; only
            // bits 1:0 are replaced.
            b[1, 0] = fpgaDUTTrigger;
            WriteFpgaRegister(0x30, b.Data, 8);

            // The event's header list is replaced by this header alone, which the caller has to
            // restore.
            e.Headers.Clear();
            e.Headers.Add(header);
            base.Capture(header, header.SignalHeaders);
        }
    }
}
