using System;
using HadBoardApi;
using System.Collections;
using RALDAREN.ADC.Device.Settings;
using System.Collections.Generic;
using System.ComponentModel;

using RALDAREN.Signal;
using RALDAREN.Signal.Simulation;
using RALDAREN.Signal.Capture;
using RALDAREN.Scripting;
using RALDAREN.ADC.Simulation;
using System.Diagnostics.SymbolStore;
using DortaTor.Common;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Device class for the hardware board to control the Abacus Evaluation board.
    /// Implements an ADCStandardFPGA and updates the capture process based on hardware implementation details.
    /// </summary>

        public class Abacus : ADCStandardFPGA
        {
            #region Privat Enum

            /// <summary>
            /// Enum to define the different data capture modes of the abacus evaluation board
            /// <list type="bullet">
            /// <item><description><b>IQ16Bit</b> - IQ data in 16bit mode</description></item>
            /// <item><description><b>IQEagc16Bit</b> - IQ data in 16bit mode with data comming from External AGC</description></item>
            /// <item><description><b>IQAagc16Bit</b> - IQ data in 16bit mode with data comming from Analog AGC</description></item>
            /// <item><description><b>IQ24Bit</b> - IQ data in 24bit mode</description></item>
            /// <item><description><b>IQEagc24Bit</b> - IQ data in 24bit mode with data comming from External AGC</description></item>
            /// <item><description><b>IQAagc24Bit</b> - IQ data in 24bit mode with data comming from Analog AGC</description></item>
            /// </list>
            /// </summary>
            public enum DataCaptureModeType
            {
                /// <summary>
                /// IQ data in 16bit mode
                /// </summary>
                IQ16Bit = 0x00,
                /// <summary>
                /// IQ data in 16bit mode with data comming from External AGC
                /// </summary>
                IQEagc16Bit = 0x01,
                /// <summary>
                /// IQ data in 16bit mode with data comming from Analog AGC
                /// </summary>
                IQAagc16Bit = 0x02,
                /// <summary>
                /// IQ data in 24bit mode
                /// </summary>
                IQ24Bit = 0x03,
                /// <summary>
                /// IQ data in 24bit mode with data comming from External AGC
                /// </summary>
                IQEagc24Bit = 0x04,
                /// <summary>
                /// IQ data in 24bit mode with data comming from Analog AGC
                /// </summary>
                IQAagc24Bit = 0x05,
            }

            #endregion

            #region Public Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="Abacus" /> class.
            /// </summary>
            /// <param name="name">The name of the device.</param>
            /// <param name="device_id">The device id.</param>
            /// <param name="program_method">The method of programming.</param>
            public Abacus(string name, int device_id, DeviceProgramMethod program_method)
                : base(name, device_id, program_method)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Abacus" /> class.
            /// </summary>
            /// <param name="name">The name of the device.</param>
            /// <param name="device_id">The device id.</param>
            public Abacus(string name, int device_id)
                : this(name, device_id, DeviceProgramMethod.SPI)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Abacus" /> class.
            /// </summary>
            /// <param name="name">The name of the device.</param>
            public Abacus(string name)
                : this(name, -1, DeviceProgramMethod.None)
            {
            }

            #endregion

            #region Public Properties
            /// <summary>
            /// Get the data word width (16 or 24)
            /// </summary>
            public ushort DataWordWidth
            {
                get;
                private set;
            }
            /// <summary>
            /// Get the data capture mode
            /// </summary>
            [Scriptable(Name = "GetDataCaptureModeType", Description = "Gets the data capture mode as configured in the DUT.")]
            public DataCaptureModeType DataCaptureMode { get; private set; }

            /// <summary>
            /// Gets the settings control.
            /// </summary>
            /// <value>The settings control.</value>
            public override ISettingsControl SettingsControl
            {
                get
                {
                    DefaultADCStandardFPGAControl control = new DefaultADCStandardFPGAControl(base.IsInternal);
                    base.InitializeStandardSettings(control);
                    control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.FIFO5Internal;
                    return control;
                }
            }

            #endregion

            protected override int GetCaptureLength(RALDAREN.Signal.SignalHeader header)
            {
                // This returns the number of raw words captured per output sample. IQ takes 2, one
                // more word is added for AGC bits in 16-bit mode, and 24-bit IQ packs into 3
                // words, or 4 with AGC. These counts must match the unpacking in Capture.
                switch (DataCaptureMode)
                {
                    case DataCaptureModeType.IQ16Bit:
                        return header.Length * 2;
                    case DataCaptureModeType.IQEagc16Bit:
                        return header.Length * 3;
                    case DataCaptureModeType.IQAagc16Bit:
                        return header.Length * 3;
                    case DataCaptureModeType.IQ24Bit:
                        return header.Length * 3;
                    case DataCaptureModeType.IQEagc24Bit:
                        return header.Length * 4;
                    case DataCaptureModeType.IQAagc24Bit:
                        return header.Length * 4;
                    default:
                        return header.Length * 2;
                }
            }

            protected override ushort GetResolution(RALDAREN.Signal.SignalHeader header)
            {
                return DataWordWidth;
            }

            protected override RALDAREN.Signal.SignalFormat GetFormat(RALDAREN.Signal.SignalHeader header)
            {
                return Signal.SignalFormat.Complex;
            }

            protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
            {
                // Determine the capture configuration as configured in the FPGA

                // Read XBC Mode bits [7:6]
                BitVector fpga0x18 = new BitVector(new byte[]{FpgaRegisterRead(24)});

                // Read XBC Config bits [5:4]
                BitVector fpga0x19 = new BitVector(new byte[] { FpgaRegisterRead(25) });

                byte xbc_conf_val = 0x0;
                // Bit 3 of register 0x19 selects the word width, with clear meaning 16 bits and
                // set meaning 24 bits. GetResolution reports this value, so it must be set before
                // the capture starts.
                DataWordWidth = Convert.ToUInt16((fpga0x19[3] == (BitVector)0) ? 16 : 24);

                // XBC Mode 1 and 2
                if ((fpga0x18[7] == (BitVector)0) && (fpga0x18[6] == (BitVector)1))
                {
                    // Mode bits 7:6 of register 0x18 choose the AGC source. 01 sets bit 0 and 11
                    // sets bit 1, while 00 and 10 set neither, which means plain IQ.
                    xbc_conf_val |= 1 << 0; // Sample Count Mode
                }
                else if ((fpga0x18[7] == (BitVector)1) && (fpga0x18[6] == (BitVector)1))
                {
                    xbc_conf_val |= 1 << 1; // Sample Count and Period Mode
                }

                // XBC Config
                if (24 == DataWordWidth)
                {
                    xbc_conf_val |= 1 << 2; // 24 bit
                }
                if ((BitVector)1 == fpga0x18[3])
                {
                    // Bit 3 is written to the FPGA but left out of the mode decode below, because
                    // the switch masks with 0x7.
                    xbc_conf_val |= 1 << 3; // Rx Mode of AD8394/AD8399	
                }

                // The mask keeps bits 2:0 only, which hold the width flag and the two AGC flags. A
                // value of 3 or 7, with both AGC flags set, cannot come from the branches above.
                switch (xbc_conf_val & 0x7)
                {
                    case 0x0:
                        DataCaptureMode = DataCaptureModeType.IQ16Bit;
                        break;
                    case 0x1:
                        DataCaptureMode = DataCaptureModeType.IQEagc16Bit;
                        break;
                    case 0x2:
                        DataCaptureMode = DataCaptureModeType.IQAagc16Bit;
                        break;
                    case 0x4:
                        DataCaptureMode = DataCaptureModeType.IQ24Bit;
                        break;
                    case 0x5:
                        DataCaptureMode = DataCaptureModeType.IQEagc24Bit;
                        break;
                    case 0x6:
                        DataCaptureMode = DataCaptureModeType.IQAagc24Bit;
                        break;
                    default:
                        throw new SystemException("Internal Error: Bad Capture Mode " + xbc_conf_val.ToString());
                }

                // The mode is written back to FPGA register 0x20 before the base capture starts,
                // so the FPGA packs data in the layout that Capture expects.
                FpgaReadWriteTriggerDeassert();
                FpgaRegisterWrite(0x20, xbc_conf_val); //configure FPGA to current setup
                WriteDebug(string.Format("WriteFPGARegister Address 0x{0:X} Data 0x{1:X}", 0x20, xbc_conf_val), true);

                base.OnStartCapture(e);
            }


            protected override System.Collections.IList Capture(RALDAREN.Signal.SourceHeader sourceHeader, System.Collections.IList signalHeaders)
            {
                IList captureData = base.Capture(sourceHeader, signalHeaders);
                int[] dataIn = (captureData[0] as RALDAREN.Signal.DigitalData).DataArray;
                int[] dataOut;
                int index = 0;

                switch (DataCaptureMode)
                {
                    // For this mode return the raw data straight from the FPGA
                    case DataCaptureModeType.IQ16Bit:
                        dataOut = new int[dataIn.Length];

                        for (int i = 0; i < dataIn.Length; i++)
                        {
                            // Each 16-bit sample is moved into the upper half of an int, so all
                            // modes share a left-aligned 32-bit layout.
                            dataOut[i] = dataIn[i] << 16;
                        }
                        break;
                    case DataCaptureModeType.IQEagc16Bit:
                        dataOut = new int[(dataIn.Length / 3) * 2];

                        index = 0;
                        for (int i = 0; i < dataIn.Length; i += 3)
                        {
                            dataOut[index] = dataIn[i] << 16;
                            dataOut[index + 1] = dataIn[i + 1] << 16;
                            dataOut[index] |= dataIn[i + 2] & 0xFF;
                            dataOut[index + 1] |= (dataIn[i + 2] & 0xFF00) >> 8;
                            index += 2;
                        }
                        break;
                    case DataCaptureModeType.IQAagc16Bit:
                        dataOut = new int[(dataIn.Length / 3) * 2];

                        index = 0;
                        for (int i = 0; i < dataIn.Length; i += 3) // Flag
                        {
                            dataOut[index] = dataIn[i] << 16;
                            dataOut[index + 1] = dataIn[i + 1] << 16;
                            dataOut[index] |= dataIn[i + 2] & 0xFF;
                            dataOut[index + 1] |= (dataIn[i + 2] & 0xFF00) >> 8;
                            index += 2;
                        }
                        break;
                    case DataCaptureModeType.IQ24Bit:
                        dataOut = new int[(dataIn.Length / 3) * 2];

                        index = 0;
                        for (int i = 0; i < dataIn.Length; i += 3)
                        {
                            dataOut[index] = dataIn[i] << 16;
                            dataOut[index] |= dataIn[i + 1] & 0xFF00;
                            dataOut[index + 1] |= (dataIn[i + 1] & 0x00FF) << 24;
                            dataOut[index + 1] |= (dataIn[i + 2] & 0xFFFF) << 8;
                            index += 2;
                        }
                        break;
                    case DataCaptureModeType.IQEagc24Bit:
                        dataOut = new int[(dataIn.Length) / 2];

                        index = 0;
                        for (int i = 0; i < dataIn.Length; i += 4)
                        {
                            dataOut[index] = dataIn[i] << 16;
                            dataOut[index] |= dataIn[i + 1] & 0xFF00;
                            dataOut[index + 1] |= (dataIn[i + 1] & 0x00FF) << 24;
                            dataOut[index + 1] |= (dataIn[i + 2] & 0xFFFF) << 8;
                            dataOut[index] |= dataIn[i + 3] & 0xFF;
                            dataOut[index + 1] |= (dataIn[i + 3] & 0xFF00) >> 8;
                            index += 2;
                        }
                        break;
                    case DataCaptureModeType.IQAagc24Bit:
                        dataOut = new int[(dataIn.Length) / 2];

                        index = 0;
                        for (int i = 0; i < dataIn.Length; i += 4) // Flag
                        {
                            dataOut[index] = dataIn[i] << 16;
                            dataOut[index] |= dataIn[i + 1] & 0xFF00;
                            dataOut[index + 1] |= (dataIn[i + 1] & 0x00FF) << 24;
                            dataOut[index + 1] |= (dataIn[i + 2] & 0xFFFF) << 8;
                            dataOut[index] |= dataIn[i + 3] & 0xFF;
                            dataOut[index + 1] |= (dataIn[i + 3] & 0xFF00) >> 8;
                            index += 2;
                        }
                        break;
                    default:
                        throw new SystemException("Internal Error: Bad Capture Mode");
                }

                return CreateDigitalData(sourceHeader, dataOut);
            }

            protected List<DigitalData> CreateDigitalData(SourceHeader sourceHeader, int[] data)
            {
                List<DigitalData> returnData = new List<DigitalData>();

                foreach (SignalHeader header in sourceHeader.SignalHeaders)
                {
                    // The output buffer takes the larger of the data length and the header length.
                    // ConstrainedCopy throws if the header asks for more samples than were
                    // unpacked. Every header receives the same leading samples.
                    int[] dataOut = new int[System.Math.Max(data.Length, header.Length)];
                    Array.ConstrainedCopy(data, 0, dataOut, 0, dataOut.Length);

                    DigitalData signalData = new DigitalData(header, dataOut, GetFormat(header), GetSampleFrequency(header), GetResolution(header), GetAlignment(header));
                    returnData.Add(signalData);
                }

                return returnData;
            }


            #region Fpga Interface Methods
            private byte FpgaSpiInit()
            {
                // Bit 1 of register 0x07 is cleared to reset the FPGA SPI path, and bit 0 enables
                // it. The returned value is reused so that FpgaSpiTrigger sets bit 1 on top of it.
                byte fpga0x07 = Convert.ToByte(HadBoard.Board.SpiRead(0x07) & ~(0x02)); //reset
                fpga0x07 = Convert.ToByte(fpga0x07 | 0x01);                            //and enable FPGA SPI
                HadBoard.Board.SpiWrite(0x07, fpga0x07);
                return fpga0x07;
            }
            //--------------
            private void FpgaSpiTrigger(byte fpga0x07)
            {
                fpga0x07 = Convert.ToByte(fpga0x07 | 0x02);                            //lastly trigger write
                HadBoard.Board.SpiWrite(0x07, fpga0x07);
            }
            //--------------
            private void FpgaReadWriteTrigger()
            {
                // Bit 2 of register 0x07 selects the direction, with set meaning read.
                // FpgaRegisterWrite never clears it, so a write after a read depends on the FPGA
                // ignoring the bit or on FpgaReadWriteTriggerDeassert being called.
                byte fpga0x07 = Convert.ToByte(HadBoard.Board.SpiRead(0x07) | (byte)RALDAREN.Common.BitMask.BIT_2);           // set FPGA Bit 2 to Read
                HadBoard.Board.SpiWrite(0x07, fpga0x07);
            }
            //--------------
            private void FpgaReadWriteTriggerDeassert()
            {
                byte fpga0x07 = Convert.ToByte(HadBoard.Board.SpiRead(0x07) & ~(byte)RALDAREN.Common.BitMask.BIT_2);           // clear FPGA Bit 2
                HadBoard.Board.SpiWrite(0x07, fpga0x07);
            }
            //--------------
            private void FpgaOperationCountInit()
            {
                byte fpga0x0b = Convert.ToByte(0x00);                                   // set FPGA op count to 1
                HadBoard.Board.SpiWrite(0x0b, fpga0x0b);
            }
            //--------------
            private byte FpgaRegisterRead(byte address)
            {
                byte fpga0x07 = FpgaSpiInit();                // reset then enable FPGA SPI
                FpgaReadWriteTrigger();                       // fpga_readwrite = 1, Read
                this.FpgaOperationCountInit();                // fpga_opcnt = 0x00 to 0x15 SPI ops done
                // The address goes in bits 6:1 and bit 7 flags a read, so the address must be
                // below 0x40. For example, address 24 becomes 0xB0.
                byte fpga0x08 = Convert.ToByte((address << 1) | (byte)RALDAREN.Common.BitMask.BIT_7);       // Set FPGA dest Address register,
                HadBoard.Board.SpiWrite(0x08, fpga0x08);
                FpgaSpiTrigger(Convert.ToByte(fpga0x07 | (byte)RALDAREN.Common.BitMask.BIT_2));                     //then write to FPGA, to trigger read
                // The result is read from register 0x0a straight after the trigger, with no wait
                // or status poll in between.
                byte funcData = Convert.ToByte(HadBoard.Board.SpiRead(0x0a));        // read from FPGA
                this.WriteDebug(string.Format("ReadRegister Address 0x{0:X} Data 0x{1:X}", address, funcData), true);
                return funcData;
            }
            //--------------
            private void FpgaRegisterWrite(byte address, byte data)
            {
                this.WriteDebug(string.Format("WriteRegister Address 0x{0:X} Data 0x{1:X}", address, data), true);
                byte fpga0x07 = FpgaSpiInit();                // reset then enable FPGA SPI
                // Bit 7 is cleared to flag a write. The address must be below 0x80, because
                // Convert.ToByte throws on a shifted value above 255.
                byte fpga0x08 = Convert.ToByte(address << 1 & ~(byte)RALDAREN.Common.BitMask.BIT_7);
                HadBoard.Board.SpiWrite(0x08, fpga0x08);
                HadBoard.Board.SpiWrite(0x09, data);
                FpgaSpiTrigger(fpga0x07);                    //then write to FPGA, to trigger write
            }

            #endregion
        }


}
