using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using HadBoardApi;
using DortaTor.Common;
/**************************************************************************************************
* @file      AD6676.cs
*
* @brief     File containing the ADC class for the AD6676.
* @details   The ADC class for the AD6676 is designed for data capture with
*            the HAD data capture card and the AD6676 FPGA interface.
**************************************************************************************************/
namespace RALDAREN.ADC.Device
{
    #region AD6676
    /**********************************************************************************************
    * @class   AD6676
    *
    * @brief   Class for the AD6676 component.
    *
    **********************************************************************************************/
    public class AD6676 : ADCStandardFPGA
    {
        #region constructors

        /******************************************************************************************
        * @method  AD6676
        *
        * @brief   Constructor for the AD6676 class.
        *
        * @param   (String) name The name of this ADC board.
        * @param   (Int32) device_id The device id of this ADC board.
        * @param   (DeviceProgramMethod) program_method
        *
        ******************************************************************************************/
        public AD6676(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            // The HAD SPI parameters are set after the base constructor runs, which replaces any
            // value the base set.
            SpiParameters = new HadSpiParameters((Int16)1, (Int16)0, (Int16)1);
        }


        /******************************************************************************************
        * @method  AD6676
        *
        * @brief   Constructor for the AD6676 class.
        *
        * @param   (String) name The name of this ADC board.
        * @param   (Int32) device_id The device id of this ADC board.
        *
        ******************************************************************************************/
        public AD6676(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }


        /******************************************************************************************
        * @method  AD6676
        *
        * @brief   Constructor for the AD6676 class. Does not program the ADC.
        *
        * @param   (String) name The name of this ADC board.
        *
        ******************************************************************************************/
        public AD6676(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        #endregion

        #region methods

        /**************************************************************************************
        * @property    SettingsControl 
        *
        * @brief       This settings control will be displayed on the main panel of the ADC
        *              Evaluation Software under the analysis control panel.  
        *
        **************************************************************************************/
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (AllowSettings)
                {
                    // Create a control and populate its fields with this object's values.
                    Settings.AD6676Control control = new Settings.AD6676Control(IsInternal);
                    InitializeStandardSettings(control);
                    // The HADv6 capture controls are always selected for this device.
                    control.DataCaptureControls = Settings.ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                    return control;
                }
                else
                    return null;
            }
        }

        protected override IList Capture(SourceHeader sourceHeader, IList signalHeaders)
        {
            int s = GetMaxCaptureSize(sourceHeader);
            // The buffer is sized by the maximum capture size. For a file, the reading stops after
            // s values, and any unread positions stay 0.
            int[] captures = new int[s];

            if (UseTestDataFile)
            {
            using (StreamReader file = new StreamReader(TestDataFile))
            {
                string line;
                int i = 0;
                    while ((line = file.ReadLine()) != null)
                    {
                        // Each line must hold one integer. A blank or non-numeric line throws a
                        // FormatException.
                        captures[i] = Convert.ToInt32(line.Trim());
                        if (i + 1 == s)
                            break;
                        i++;
                    }
                }
            } else
            { 
                // Only the first signal of the base capture is kept, and it is repackaged below
                // for this source.
                captures = (base.Capture(sourceHeader, signalHeaders)[0] as DigitalData).DataArray;
            }

            return GetDigitalData(sourceHeader, captures);
        }

        /******************************************************************************************
        * @method  OnStartCapture
        *
        * @brief   Implementation of @a OVERRIDES ADCBase map
        *
        ******************************************************************************************/
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // Define variables to send to FPGA
            //   Step 1: 
            //   Read registers 0x1C3, 0x1C5 and 0x1C6 to find the current settings.
            BitVector Value1 = ReadDeviceRegister(0x1C3, ADCEvalBase.SPIChipSelect.None);
            // All three device registers are read first, so the FPGA copies reflect the device
            // state just before capture.
            BitVector Value2 = ReadDeviceRegister(0x1C5, ADCEvalBase.SPIChipSelect.None);
            BitVector Value3 = ReadDeviceRegister(0x1C6, ADCEvalBase.SPIChipSelect.None);

            //   Step 2:
            //   Write the FPGA registers
            BitVector MirrorImageValue1 = new BitVector(8, 0x00);
            BitVector MirrorImageValue2 = new BitVector(8, 0x00);
            BitVector MirrorImageValue3 = new BitVector(8, 0x00);

            // Device bits are copied into FPGA images: 0x1C3 bit 0 goes to image 1 bit 0; 0x1C3
            // bit 7 and 0x1C6 bit 0 go to image 2 bits 0-1; 0x1C5 bits 4-0 go to image 3.
            MirrorImageValue1[0] = Value1[0];
            MirrorImageValue2[0] = Value1[7];
            MirrorImageValue2[1] = Value3[0];
            MirrorImageValue3[4, 0] = Value2[4, 0];

            //   Write decimation bits to FPGA register [0-7]
            WriteFpgaRegister(0x20, (byte)MirrorImageValue1, 8);
            // Both images go to FPGA register 0x20, image 1 first. The second write follows the
            // first, so their order matters.
            WriteFpgaRegister(0x20, (byte)MirrorImageValue2, 8);
            //   Write Output Mix bits to FPGA register [8-0xc] and Fill Ctrl 
            WriteFpgaRegister(0x24, (byte)MirrorImageValue3, 8);

            // Call base class method
            base.OnStartCapture(e);
        }
        #endregion
    }
    #endregion
}
