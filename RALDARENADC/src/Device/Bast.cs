/*
 * Handles one family of converters on a standard FPGA capture board. It offers a FIFO5 settings
 * control and builds capture headers whose length depends on the device name. Before each capture,
 * for the four parts that IsDualChannelConverter matches, it copies one device register bit into
 * an FPGA register. GetHeader and OnStartCapture both use that same name check, so changing the
 * name list changes capture length and the pre-capture write together.
 */
using System;
using System.Windows.Forms;

using RALDAREN.ADC;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;

using DortaTor.Common;

namespace RALDAREN.ADC.Device
{
    public class Bast : ADCStandardFPGA
    {
        #region Constructors

        public Bast(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
       { }

        public Bast(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI) { }

        public Bast(string name) : this(name, -1, DeviceProgramMethod.None) { }

        #endregion /* Constructors */

        #region Partner Methods

        /// <summary>
        /// A new control is built and filled from the current standard settings on every get, so
        /// edits to a returned control only take effect through the usual apply path.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                ADCStandardFPGAControl settings = new DefaultADCStandardFPGAControl(IsInternal);
                InitializeStandardSettings(settings);

                settings.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5;

                return settings;
            }
        }

        /// <summary>
        /// Keys not defined in CaptureKey return null. Defined keys get 65536 samples, or 32768
        /// when IsDualChannelConverter matches the device name.
        /// </summary>
        public override RALDAREN.Signal.SignalHeader GetHeader(int key)
        {
            if (!Enum.IsDefined(typeof(CaptureKey), key)) return null;

            int capture_size = 65536;
            if (IsDualChannelConverter()) capture_size = capture_size / 2;

            return new RALDAREN.Signal.SignalHeader(string.Format(KeyFormatter , "{0}", key), key, capture_size);
        }

        private bool IsDualChannelConverter()
        {
            // The comparison is exact and case-sensitive, so any other spelling of a name counts
            // as single-channel.
            if (Name == "AD6643" || Name == "AD6649" || Name == "AD9613" || Name == "AD9643")
            {
                return true;
            }
            return false;
        }

        #endregion /* Partner Methods */

        #region Partner Methods -- Data Capture

        /// <summary>
        /// Acts only on an ADCEvalC board with SPI control and a matched name. It copies bit 5 of
        /// device register 0x16 into bit 0 of a zeroed byte and writes that byte to FPGA register
        /// 0x20, which clears the other seven bits. The base capture start runs in every case.
        /// </summary>
        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            ADCEvalC board = Board as ADCEvalC;

            if ((board != null) && (board.AllowSPIControl) && IsDualChannelConverter())
            {
                BitVector reg = ReadDeviceRegister(0x16, ADCEvalBase.SPIChipSelect.None);
                BitVector mem = new BitVector(8, 0);
                mem[0] = reg[5]; // Set Feedback Values: 0 -> OnlyI Feedback, 1 -> Only Q Feedback

                /*
                 * Always write, even if there is unused data in the frame. Otherwise, setting
                 * "All Channels" can cause the IQ/Q-only setting to alternate at runtime.
                 */

                WriteFpgaRegister(0x20, mem, 8);
            }

            base.OnStartCapture(e);
        }

        #endregion /* Partner Methods -- Data Capture */
    }
}
