/*
 * Sets up an interleaved standard FPGA ADC device with a block RAM size of 1024 * 256 = 262144, no
 * SRAM, and SDRAM capture and data capture controls on. Its settings control uses the ADSv71
 * capture controls without GTX receive equalization on ADS7 V1 or V2 boards, and the HADv6
 * controls with equalization otherwise. Before each capture on an ADCEvalC board with SPI control,
 * a device register byte is copied into an FPGA register. Headers exist only for defined capture
 * keys, and each capture returns the first buffer of the base capture wrapped for the source
 * header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RALDAREN.Scripting;
using System.Reflection;
using RALDAREN.ADC.Device.Settings;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using DortaTor.Common;

namespace RALDAREN.ADC.Device
{
    public class Nova : ADCStandardFPGAInterleaved
    {
        public Nova(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            this.BramSize = 1024 * 256;
            this.SramSize = 0;
            SDRAMCaptureEnable = true;
            FPGAErrorRegister = true;
            this.EnableDataCaptureControls = true;
        }

        public Nova(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        public Nova(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }
        /// <summary>
        /// A new control is built on each read; with no board attached the HADv6 layout with
        /// equalization is used, the same as for boards other than ADS7 V1 and V2.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (this.AllowSettings)
                {
                    DefaultADCStandardFPGAControl control = new DefaultADCStandardFPGAControl(IsInternal);
                    // Adds the standard FPGA controls and sets them to their
                    // default values.
                    this.InitializeStandardSettings(control);
                    if ((Board != null))
                    {
                        if ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2))
                        {
                            control.DataCaptureControls = DefaultADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                            control.IsGtxRxEqualizationControlEnabled = false;
                        }
                        else
                        {
                            control.DataCaptureControls = DefaultADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                            control.IsGtxRxEqualizationControlEnabled = true;
                        }
                    }
                    else
                    {
                        // Uses the DDR max speed control.
                        control.DataCaptureControls = DefaultADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                        control.IsGtxRxEqualizationControlEnabled = true;                    
                    }
                
                    return control;
                }

                return null;
            }
        }

        /// <summary>
        /// A control of another type is ignored without calling the base ApplySettings; otherwise
        /// EnableDataCaptureControls is copied before the base applies the standard settings.
        /// </summary>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            DefaultADCStandardFPGAControl ctrl = settings_control as DefaultADCStandardFPGAControl;
            if (ctrl != null)
            {
                this.EnableDataCaptureControls = ctrl.EnableDataCaptureControls;
                base.ApplySettings(ctrl);
            }
        }

        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            List<SourceHeader> sourceHeaders = new List<SourceHeader>();
            foreach(SourceHeader header in e.Headers)
            {
                sourceHeaders.Add(header);
            }

            ADCEvalC evalCBoard = Board as ADCEvalC;
            if (evalCBoard != null && evalCBoard.AllowSPIControl)
            {
                // Device register 0x522 is written unchanged to FPGA register 0x24, then RAM
                // override is turned on; other boards skip this, but the base start-of-capture
                // still runs.
                BitVector d = ReadDeviceRegister(0x522, ADCEvalBase.SPIChipSelect.None);

                BitVector b = new BitVector(8, 0);
                b = d;
                //Drive the value back out
                WriteFpgaRegister(0x24, b.Data, 8);
                evalCBoard.IsRamOverrideEnabled = true;
            }

            base.OnStartCapture(e);
        }

        /// <summary>
        /// Every signal header gets the same DataSignalFormat, whatever its key.
        /// </summary>
        protected override SignalFormat GetFormat(SignalHeader header)
        {
            return this.DataSignalFormat;
        }

        /// <summary>
        /// Gets a key's header.
        /// </summary>
        /// <param name="key"></param>
        public override RALDAREN.Signal.SignalHeader GetHeader(int key)
        {
            // Only keys that are members of CaptureKey get a header, named through KeyFormatter
            // and sized 0x10000 = 65536; any other key gives null.
            if (Enum.IsDefined(typeof(ADCStandardFPGA.CaptureKey), key))
            {
                return new SignalHeader(string.Format(KeyFormatter, "{0}", key),
                                key,
                                0x10000);
            }

            return null;
        }
        #region Capture
        /// <summary>
        /// Gets the data for a signal header.
        /// </summary>
        /// <param name="signalHeader"></param>
        /// <returns></returns>
        protected override IList Capture(SourceHeader sourceHeader, IList signalHeaders)
        {
            int maxCaptureSize = GetMaxCaptureSize(sourceHeader);

            int[] data = new int[maxCaptureSize];

            if (UseTestDataFile == true)
            {
                using (StreamReader readMemory = new StreamReader(TestDataFile))
                {
                    string read_line;
                    int count = 0;
                    // Trimmed lines are parsed until maxCaptureSize values are stored; the break
                    // comes when count + 1 equals the size, so with a size of 4 the lines fill
                    // indexes 0 to 3.
                    while ((read_line = readMemory.ReadLine()) != null)
                    {
                        data[count] = Convert.ToInt32(read_line.Trim());
                        if (count + 1 == maxCaptureSize)
                            break;
                        count++;
                    }
                }
            }

            // Only the first entry of the base capture list is used; its DataArray replaces data
            // and is wrapped again for the source header.
            DigitalData return_buffer = base.Capture(sourceHeader, signalHeaders)[0] as DigitalData;

            data = return_buffer.DataArray;
            return GetDigitalData(sourceHeader, data);
        }
    #endregion
    }
}
