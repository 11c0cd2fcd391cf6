/*
 * Configures and drives the AD9250 converter on an interleaved FPGA capture path, which the base
 * class supplies, and fixes the block RAM size at 2^18 samples. Before each capture,
 * OnStartCapture picks SPI parameters from the board name and then copies DUT registers 0x06E,
 * 0x06F, 0x070 and 0x071 into FPGA registers 0x020, 0x023, 0x024 and 0x022, so the FPGA unpacks
 * data the same way the converter sends it. Capture then either reads samples from a text file of
 * binary strings or hands off to the base hardware capture. GetHeader accepts only keys defined in
 * CaptureKey.
 */
namespace RALDAREN.ADC.Device
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    using DortaTor.Common;
    using RALDAREN.Scripting;
    using RALDAREN.Signal;
    using RALDAREN.Signal.Capture;
    using RALDAREN.ADC.Device.Settings;

    /// <summary>
    /// Defines the AD9250 ADC device.
    /// </summary>
    public class AD9250 : ADCStandardFPGAInterleaved
    {
        #region Public Constructors and Destructor
        
        /// <summary>
        /// Device object constructor with name, deviceId, and programming method 
        /// </summary>
        /// <param name="name">device name</param>
        /// <param name="device_id">device id number</param>
        /// <param name="program_method">programming method</param>
        public AD9250(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            // Set AD9250 specific variables
            this.BramSize = (1 << 18);
        }

        /// <summary>
        /// Device object constructor with name and device Id
        /// </summary>
        /// <param name="name">device name</param>
        /// <param name="device_id">device id number</param>
        public AD9250(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Device object constructor with name
        /// </summary>
        /// <param name="name">device name</param>
        public AD9250(string name) : this(name, -1, DeviceProgramMethod.None) { }

        #endregion Public Constructors and Destructor

        #region Public Methods

        /// <summary>
        /// Defines the SettingsControl for the AD9250 ADC evaluation board's FPGA.
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            // Each read builds a new control. It returns null when settings are not allowed, so
            // callers must handle null.
            get
            {
                if (this.AllowSettings)
                {
                    var control = new DefaultADCStandardFPGAControl(this.IsInternal);

                    InitializeStandardSettings(control);
                    // This is assigned after InitializeStandardSettings, so HADv6 is the value the
                    // control ends with, whatever that call set.
                    control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                    
                    return control;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns this signal header
        /// </summary>
        /// <param name="key">valid CaptureKey value, see AD9250.CaptureKey enum for valid values</param>
        /// <returns>SignalHeader with the requested key</returns>
        public override SignalHeader GetHeader(int key)
        {
            // Only integers that match a defined CaptureKey value get a header; any other key
            // gives null. The size argument, 32768, is the same for every key.
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // KeyFormatter receives the literal "{0}" as argument 0 and the key as argument 1.
                return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 32768);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Checks if external data file is to be used and returns the signal header
        /// </summary>
        /// <param name="sourceHeader">source header used for capture</param>
        /// <param name="signalHeaderList">signal header list</param>
        /// <returns>data from the captured signal</returns>
        protected override IList Capture(SourceHeader sourceHeader, IList signalHeaderList)
        {
            if (UseTestDataFile)
            {
                // Each line of the file is one sample written as a base-2 string. Reading stops
                // once captSize samples are filled, so a longer file is truncated. A shorter or
                // empty file leaves the remaining entries at zero.
                int captSize = GetMaxCaptureSize(sourceHeader);
                int[] data = new int[captSize];

                using (System.IO.StreamReader file = new System.IO.StreamReader(this.TestDataFile))
                {
                    string line;
                    int index = 0;
                    while ((line = file.ReadLine()) != null)
                    {
                        data[index] = (int)BitVector.Parse(line, 2);
                        if (index + 1 == captSize)
                            break;
                        index++;
                    }
                }

                return GetDigitalData(sourceHeader, data);
            }
            else
            {
                return base.Capture(sourceHeader, signalHeaderList);
            }
        }

        /// <summary>
        /// Method to call before the capture data is acquired from the DUT.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // In Manual/Configuration mode, to skip the settings
            ADCEvalC adcEval = Board as ADCEvalC;
            // Register mirroring runs only on an ADCEvalC board that allows SPI control. In every
            // other case it is skipped, and the base hook below still runs.
            if ((adcEval != null) && (adcEval.AllowSPIControl == true))
            {
                // This must come first because the register reads that follow use the SPI
                // parameters it sets.
                SelectHadSpiParameters();

                // Read register of the DUT
                BitVector dutReg0x06E = ReadDeviceRegister(0x06E, ADCEvalBase.SPIChipSelect.None);

                // Write it to the FPGA registers
                WriteFpgaRegister(0x020, (byte)dutReg0x06E, 8);

                // Read register 0x06F of DUT and write it to the FPGA registers
                BitVector dutReg0x06F = ReadDeviceRegister(0x06F, ADCEvalBase.SPIChipSelect.None);
                WriteFpgaRegister(0x023, (byte)dutReg0x06F, 8);

                // Read registers of DUT and write it to the FPGA registers
                BitVector dutReg0x070 = ReadDeviceRegister(0x070, ADCEvalBase.SPIChipSelect.None);
                WriteFpgaRegister(0x024, (byte)dutReg0x070, 8);

                // The low byte of DUT register 0x071 plus one is compared with the selected header
                // count. For example, a value of 1 allows up to 2 headers, and 3 headers would
                // throw.
                BitVector channelsVal = ReadDeviceRegister(0x071, ADCEvalBase.SPIChipSelect.None);
                WriteFpgaRegister(0x022, (byte)channelsVal, 8);

                if ((byte)e.Headers.Count > (byte)channelsVal + 1)
                {
                    throw new System.IO.InvalidDataException(string.Format("The number of converters in the ADC settings [{0}] need to match the number of headers selected [{1}].", (byte)channelsVal + 1, e.Headers.Count));
                }

                // The equalization value is written only when data capture controls are enabled.
                // Otherwise FPGA register 0x021 is left as it is.
                if (this.EnableDataCaptureControls)
                {
                    // Set the GTX/RTX equalization
                    BitVector val = new BitVector(8, this.GtxRtxEqualization);
                    WriteFpgaRegister(0x021, (byte)val, 8);
                }                
            }

            // The base hook runs after the FPGA registers are written, on both paths.
            base.OnStartCapture(e);
        }

        // Check the devices connected to the target board 
        private void SelectHadSpiParameters()
        {
            // AD9250-FMCEBZ board is connected to FMC slot , so set flags accordingly to look for a device
            if (this.Board != null)
            {
                // Boards whose name contains "FMC" get third SPI parameter 0, and all others get
                // 1. When Board is null, SpiParameters keeps its previous value.
                if (this.Board.Name.Contains("FMC"))
                {
                    // Selecting AD9250-FMCEBZ 
                    SpiParameters = new HadBoardApi.HadSpiParameters(1, 0, 0);
                    
                }
                else
                {
                    // Selecting USB HAD ADC Eval Boards, AD9137 and ADS7 boards
                    SpiParameters = new HadBoardApi.HadSpiParameters(1, 0, 1);
                }               
            }
        }
        #endregion Public Methods
    }
}
