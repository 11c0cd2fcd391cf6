using RALDAREN.ADC.Device.Settings;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Analysis;
using RALDAREN.Signal.Capture;
using DortaTor.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Defines an Aether ADC (AD965X, Deimos)
    /// </summary>
    public class Aether : ADCStandardFPGAInterleaved
    {
        #region Private Variables
        /// <summary>
        /// Exact match on this device name switches the data bus to 18 bits.
        /// </summary>
        private const string _AD9652_18_NAME = "AD9652-18";
        #endregion

        #region Constructors
        /// <summary>
        /// Create an instance of the Aether ADC class.
        /// </summary>
        /// <param name="name">Name of this device.</param>
        /// <param name="device_id">Hardware Device ID (used to select the hardware device to talk to).</param>
        /// <param name="program_method">Method used to program this device.</param>
        public Aether(string name, int device_id, DeviceProgramMethod program_method) : base(name, device_id, program_method)
        {
            // Some devices with Aether data interface have an 18-but data bus width
            if (_AD9652_18_NAME.Equals(name))
            {
                DataBusWidth = BusWidth.BusWidth_18;
            }
            // Every Aether device uses SDRAM capture and the FPGA error register.
            SDRAMCaptureEnable = true;
            FPGAErrorRegister = true;
        }

        /// <summary>
        /// Create an instance of the Aether ADC class.
        /// </summary>
        /// <param name="name">Name of this device.</param>
        /// <param name="device_id">Hardware Device ID (used to select the hardware device to talk to).</param>
        public Aether(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI)
        {}

        /// <summary>
        /// Create an instance of the Aether ADC class.
        /// </summary>
        /// <param name="name">Name of this device.</param>
        public Aether(string name) : this(name, -1, DeviceProgramMethod.None)
        { }

        #endregion

        #region Methods
        /// <summary>
        /// Returns null when settings are not allowed. ADS7 boards get the ADSv71 capture controls
        /// with GTX RX equalization off; all other boards, and a null Board, get FIFO5.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get 
            {
                if (AllowSettings) 
                {
                    DefaultADCStandardFPGAControl settings = new DefaultADCStandardFPGAControl(IsInternal);
                    this.InitializeStandardSettings(settings);
                    if ((Board != null) &&
                        ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) ||
                         (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)))
                    {
                        settings.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                        settings.IsGtxRxEqualizationControlEnabled = false;
                    }
                    else
                    {
                        settings.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5;
                    }
                    return settings; 
                }
                return null; 
            }
        }
		/// <summary>
		/// Perform any IFilled actions before capture.
		/// </summary>
		protected override void OnStartCapture(CaptureListEventArgs e)
		{
			// The bus width is set only when the board is an ADCEvalC with SPI control and is an
			// ADS7 type.
			ADCEvalC eval = Board as ADCEvalC;
			// if board control is enabled...
			if (eval != null && eval.AllowSPIControl)
			{
                if ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2))
                {       // set data bus width for Aether ADCs    
                    setDataBusWidth();
                }
			}
			base.OnStartCapture(e);
		}

        protected override System.Collections.IList Capture(SourceHeader sourceHeader, System.Collections.IList signalHeaders)
        {
            int size = GetMaxCaptureSize(sourceHeader);
            int[] data = new int[size];

            // The test file fills the buffer with one integer per line, stopping at size. A
            // shorter file leaves the rest of the buffer as zero, and a line that is not an
            // integer throws.
            if (UseTestDataFile)
            {
                using (StreamReader file = new StreamReader(TestDataFile))
                {
                    string line;
                    int i = 0;
                    while ((line = file.ReadLine()) != null)
                    {
                        data[i] = Convert.ToInt32(line.Trim());
                        if ((i+1) != size)
                        {
                            i++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                data = (base.Capture(sourceHeader, signalHeaders)[0] as DigitalData).DataArray;
            }

            // In 18-bit mode each sample spans two 16-bit words, so the output has half as many
            // samples. An odd word count would index past the end on the last pair.
            if (DataBusWidth == BusWidth.BusWidth_18)
            {
                int[] out_data = new int[data.Length / 2];
                // BusWidth_18 cast to int gives the bit offset as half of that value.
                int bit_offset = ((int)DataBusWidth) / 2;

                // Account for the difference in 18bit reformat for ADS V7 boards
                if ((Board != null) && ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)))
                {
                    int j = 0;
                    for (int i = 0; i < data.Length; i += 2)
                    {
                        // The top bit_offset bits of each word are kept, with the second word as
                        // the high half. Example: with offset 9, each word is shifted right by 7
                        // and the second is then shifted left by 9.
                        out_data[j++] = (data[i + 1] >> (16 - bit_offset) << bit_offset) | (data[i] >> (16 - bit_offset));
                    }
                }
                else
                {
                    int j = 0;
                    for (int i = 0; i < data.Length; i += 2)
                    {
                        // Other boards: first word shifted left 7, second word shifted right 2,
                        // and the second word's low two bits moved to bits 16 and 17.
                        out_data[j++] = (data[i] << 7) | (data[i + 1] >> 2) | (data[i + 1] << 16 & 0x30000);
                    }
                }

                return GetDigitalData(sourceHeader, out_data);
            }

            return GetDigitalData(sourceHeader, data);
        }
        #endregion
    }
}
