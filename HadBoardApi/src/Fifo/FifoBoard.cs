using System;
using HadBoardApi.HadBoardExceptions;

namespace HadBoardApi.Fifo
{
    /// <summary>
    /// Represents the internal method implementations for the Had FiFO board.
    /// </summary>
    internal sealed class FifoBoard : HadBoard
    {
        private const short MaxChipSelect = 4;
        /// <summary>
        /// Chip select 0 is never handed to the driver as it is. SpiInitInterface replaces it with
        /// OldFpgaChipSelect, and the FPGA register helpers always use OldFpgaChipSelect.
        /// </summary>
        private const short FpgaChipSelect = 0;
        private const short OldFpgaChipSelect = 5;

        /// <summary>
        /// Holds the last chip select and parameters given to SpiInitInterface, after the 0 to 5
        /// translation. FpgaSpiWrite and FpgaSpiRead reapply them when they finish. Before any
        /// SpiInitInterface call they hold the field defaults.
        /// </summary>
        private short originalChannel;
        private HadSpiParameters originalParam;

        /// <summary>
        /// Initializes a new instance of the <see cref="FifoBoard"/> class.
        /// </summary>
        /// <param name="instanceID">The user friendly identity of the Instance.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        internal FifoBoard(string instanceID) : base(instanceID)
        {
            // The driver keeps one selected device for the whole process, so this board's name is
            // selected before each driver call. Without it, a call could reach whichever board
            // another instance selected last.
            FifoInterface.SetDeviceName(instanceID);
            // GetBoardVersion throws BoardConnectionException unless the driver reports success,
            // so a board that does not answer cannot be constructed. Name is also used in the
            // not-supported messages.
            Name = FifoInterface.GetBoardVersion();
        }


        /// <summary>
        /// Gets the version of dll.
        /// </summary>
        /// <returns>Version of dll.</returns>
        public override string GetDLLVersion()
        {
            FifoInterface.SetDeviceName(InstanceID);
            return FifoInterface.GetDllVersion().ToString();
        }


        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <returns>Firmware version.</returns>
        public override string GetFirmwareVersion()
        {
            FifoInterface.SetDeviceName(InstanceID);
            return FifoInterface.GetFirmwareVersion();
        }


        /// <summary>
        /// Initializes the HAD board's SPI Interface and configure its behavior.
        /// </summary>
        /// <param name="channel">The Chip Select to select between different SPI slaves.</param>
        /// <param name="param">SPI Initialization parameters.</param>
        /// <param name="isContinuousClockEnabled"><c>true</c> to Enable continuous SCLK and <c>false</c> to disable it.</param>
        /// <param name="isRWBitInverted"><c>true</c> to enable Inverting RW bit and <c>false</c> to disable it.</param>
        /// <param name="isAddressExtended"><c>true</c> to enable 16 bit addressing overriding 12 bit addressing of <see cref="HadBoard.SpiWrite(short, byte[])"/> and <see cref="HadBoard.SpiRead(short, int)"/> methods.</param>
        /// <exception cref="BoardApiException">An error occurred while the configuring the board's SPI interface.</exception>
        public override void SpiInitInterface(short channel, HadSpiParameters param, bool isContinuousClockEnabled,
            bool isRWBitInverted, bool isAddressExtended)
        {
            // A request for chip select 0 is sent as chip select 5. The translated value is what
            // gets saved for the later restore, so a restore never sends 0.
            if (channel == FpgaChipSelect)
            {
                channel = OldFpgaChipSelect;
            }
            FifoInterface.SetDeviceName(InstanceID);
            originalChannel = channel;
            originalParam = param;
            FifoInterface.SpiInitFirmware(channel, param);
        }


        /// <summary>
        /// Reinitialize the HAD board's SPI interface channel.
        /// </summary>
        /// <param name="param">SPI Initialization parameters.</param>
        /// <exception cref="BoardApiException">An error occurred while the configuring the board's SPI interface.</exception>
        public override void SpiInitChannel(HadSpiParameters param)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.SpiInitChannel(param);
        }


        /// <summary>
        /// Writes the data to the specified address using a serial write operation.
        /// </summary>
        /// <param name="address">Address from which the reading should start.</param>
        /// <param name="data">Data bytes to be written on the to the specified address specified.</param>
        /// <exception cref="BoardApiException">An error occurred while writing to register.</exception>
        public override void SpiWrite(short address, byte[] data)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.SpiWrite(address, data);
        }


        /// <summary>
        /// Writes the data to the addresses using consecutive serial write operations.
        /// </summary>
        /// <param name="address">Address array.</param>
        /// <param name="data">Data bytes array.</param>
        /// <exception cref="BoardApiException">An error occurred while writing to register.</exception>
        public override void SpiWrite(short[] address, byte[] data)
        {
            // Each address takes one byte: data[i] goes to address[i]. data needs at least
            // address.Length entries, or IndexOutOfRangeException is thrown partway, after the
            // earlier writes have already gone out. Extra entries are ignored, and an empty
            // address array writes nothing.
            var writeDataBuffer = new byte[1];
            FifoInterface.SetDeviceName(InstanceID);

            for (int i = 0; i < address.Length; i++)
            {
                writeDataBuffer[0] = data[i];
                FifoInterface.SpiWrite(address[i], writeDataBuffer);
            }
        }


        /// <summary>
        /// Writes the specified data using the raw mode (no register address).
        /// </summary>
        /// <param name="writeData">Data array.</param>
        /// <exception cref="BoardApiException">An error occurred while writing to register.</exception>
        public override void SpiWriteRaw(byte[] writeData)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.SpiWriteRaw(writeData);
        }


        /// <summary>
        /// Reads from the SPI with supplied data using raw mode (no register address).
        /// </summary>
        /// <param name="data" type="byte[]">Data array.</param>
        /// <param name="length" type="int">Number of data bytes to be read.</param>
        /// <returns>Data bytes read from registers.</returns>
        /// <exception cref="BoardApiException">An error occurred while writing to register.</exception>
        public override byte[] SpiReadRaw(byte[] data, int length)
        {
            FifoInterface.SetDeviceName(InstanceID);
            return FifoInterface.SpiReadRaw(data, length);
        }


        /// <summary>
        /// Burst (continuous) reads the data from the specified address.
        /// </summary>
        /// <param name="address">Address from which the reading should start.</param>
        /// <param name="length">Number of data bytes to be read.</param>
        /// <returns>Data bytes read from the address specified.</returns>
        /// <exception cref="BoardApiException">An error occurred while reading from register.</exception>
        public override byte[] SpiRead(short address, int length)
        {
            FifoInterface.SetDeviceName(InstanceID);
            return FifoInterface.SpiRead(address, length);
        }


        /// <summary>
        /// Reads the data from the addresses using consecutive serial read operations.
        /// </summary>
        /// <param name="address">Address array.</param>
        /// <returns>Data bytes read from the addresses specified.</returns>
        /// <exception cref="BoardApiException">An error occurred while reading from register.</exception>
        public override byte[] SpiRead(short[] address)
        {
            // Makes one single-byte read per address, in order. An empty address array returns an
            // empty array without touching the bus.
            byte[] readData = new byte[address.Length];
            FifoInterface.SetDeviceName(InstanceID);

            for (int i = 0; i < address.Length; i++)
            {
                Buffer.BlockCopy(FifoInterface.SpiRead(address[i], 1), 0, readData, i, 1);
            }
            return readData;
        }


        /// <summary>
        /// Burst (continuous) reads the data from the specified address to rebuild write the memory.
        /// </summary>
        /// <param name="address">Address from which the reading should start.</param>
        /// <param name="length">Number of data bytes to be read.</param>
        /// <returns>Data bytes read from the address specified.</returns>
        /// <exception cref="NotSupportedException">Method is no supported on FIFO based boards.</exception>
        public override byte[] SpiReadDataStream(short address, int length)
        {
            throw CreateNotSupportedException("SpiReadDataStream");
        }


        /// <summary>
        /// Sets the state of the HAD board.
        /// </summary>
        /// <param name="usb1">Set the state of USB1 output pin. A value of 1 indicates high and 0 indicates low.</param>
        /// <param name="usb2">Set the state of USB2 output pin. A value of 1 indicates high and 0 indicates low.</param>
        /// <param name="usb3">Set the state of USB3 output pin. A value of 1 indicates high and 0 indicates low.</param>
        /// <param name="usb4">Set the state of USB4 output pin. A value of 1 indicates high and 0 indicates low.</param>
        /// <param name="usb5">Set the state of USB5 output pin. A value of 1 indicates high and 0 indicates low.</param>
        /// <exception cref="BoardApiException">An error occurred while controlling USB I/O.</exception>
        public override void ControlUsbIO(short usb1, short usb2, short usb3, short usb4, short usb5)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.ControlUsbIO(usb1, usb2, usb3, usb4, usb5);
        }


        /// <summary>
        /// Configure the FPGA image.
        /// </summary>
        /// <param name="filePath">File path of the FPGA (Bit) image.</param>
        /// <exception cref="BoardApiException">An error occurred while configuring FPGA.</exception>
        public override void ConfigureFpga(string filePath)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.ConfigureFpga(filePath);
        }


        /// <summary>
        /// Configures the FPGA image using boosted FPGA V<sub>Adj</sub> voltage.
        /// </summary>
        /// <param name="filePath">File path of the FPGA (Bit) image.</param>
        /// <param name="isVAdjustOverrideEnabled"> when <c>true</c>, FPGA V<sub>Adj</sub> output can be boosted for FPGA Configuration only.</param>
        /// <param name="vAdjust">FPGA V<sub>Adj</sub> can be increased to this value for FPGA configuration only.</param>
        /// <exception cref="BoardApiException">An error occurred while configuring FPGA.</exception>
        public override void ConfigureFpga(string filePath, bool isVAdjustOverrideEnabled, double vAdjust)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.ConfigureFpga(filePath);
        }


        /// <summary>
        /// Selects the output width.
        /// </summary>
        /// <param name="mode">
        /// <c>1</c> for 16 bit data; <c>0</c> for 8 bit data.
        /// <para>12 bit data is selected when passed 1 and using 12 bit ADC module.</para></param>
        /// <exception cref="BoardApiException">An error occurred while setting output width.</exception>
        public override void SelectOutputWidth(short mode)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.SelectOutputWidth(mode);
        }


        /// <summary>
        /// Fill the FIFOs on the hardware module.
        /// </summary>
        /// <param name="fillLength">Length to fill. Ignored in the current implementation.</param>
        /// <exception cref="BoardApiException">An error occurred while filling FIFOs.</exception>
        public override void FillFifos(int fillLength)
        {
            // NOTE: Fill length has no meaning in to the current implementation of the binary interface, the FIFO always fills itself.
            FifoInterface.SetDeviceName(InstanceID);
            // The fill started here must come before CaptureFifoWords or CaptureFifoBytes, because
            // capturing first waits for this fill to finish.
            FifoInterface.FillFifos();
        }


        /// <summary>
        /// Gets the FIFO full flag.
        /// </summary>
        /// <param name="fifoChannel">FIFO channel for which the status is required.</param>
        /// <returns><c>true</c> if full <c>false</c> if not.</returns>
        /// <exception cref="BoardApiException">An error occurred while getting FIFO full status.</exception>
        public override bool GetFifoFullFlag(short fifoChannel)
        {
            FifoInterface.SetDeviceName(InstanceID);
            return FifoInterface.GetFifoFullFlag(fifoChannel);
        }


        /// <summary>
        /// Captures the data in FIFO memories.
        /// </summary>
        /// <param name="data">Array to store the captured values.</param>
        /// <param name="numWords">Number of words (16 bits to be retrieved for each channel).</param>
        /// <param name="fifoChannel">FIFO channel for which captured values are required.</param>
        /// <exception cref="BoardApiException">An error occurred while capturing FIFO words.</exception>
        public override void CaptureFifoWords(ushort[] data, int numWords, short fifoChannel)
        {
            FifoInterface.SetDeviceName(InstanceID);
            // data needs at least numWords entries. The driver is asked for numWords * 2 bytes.
            FifoInterface.CaptureFifoWords(data, numWords, fifoChannel);
        }


        /// <summary>
        /// Captures the data in FIFO memories.
        /// </summary>
        /// <param name="data">Array to store the captured byte values.</param>
        /// <param name="numBytes">Number of bytes (1 byte to be retrieved for each channel).</param>
        /// <param name="fifoChannel">FIFO channel for which captured values are required.</param>
        /// <exception cref="BoardApiException">An error occurred while capturing FIFO data.</exception>
        public override void CaptureFifoBytes(byte[] data, int numBytes, short fifoChannel)
        {
            FifoInterface.SetDeviceName(InstanceID);
            FifoInterface.CaptureFifoData(data, numBytes, fifoChannel);
        }


        /// <summary>
        /// Writes to the SPI using multiple register address and corresponding data values.
        /// </summary>
        /// <param name="addressArray">Register addresses array.</param>
        /// <param name="dataArray">Data values array to be stored at respective register addresses.</param>
        /// <exception cref="BoardApiException">An error occurred while writing to FPGA registers.</exception>
        public override void FpgaSpiWrite(ushort[] addressArray, ushort[] dataArray)
        {
            FifoInterface.SetDeviceName(InstanceID);
            // Initialize the SPI communication with required parameters for FPGA communication
            const short fpgaChannel = OldFpgaChipSelect;
            // These fixed settings are for FPGA register access on chip select 5. They replace
            // whatever SpiInitInterface set until the restore below.
            var param = new HadSpiParameters(1, 0, 1);
            FifoInterface.SpiInitFirmware(fpgaChannel, param);

            var writeDataBuffer = new byte[1];
            // dataArray needs at least addressArray.Length entries.
            for (int i = 0; i < addressArray.Length; i++)
            {
                // Only the first byte from BitConverter is sent. On a little-endian host that is
                // the low byte, so 0x1234 writes 0x34 and the high byte is dropped.
                writeDataBuffer[0] = BitConverter.GetBytes(dataArray[i])[0];
                // In the default unchecked context the cast keeps the bit pattern, so 0x8000
                // becomes -32768. This goes through this class's SpiWrite, which reselects the
                // device first.
                SpiWrite((short)addressArray[i], writeDataBuffer);
            }
            // Reapplies the chip select and parameters saved by SpiInitInterface, so that later
            // SpiWrite and SpiRead calls go to the chip again.
            FifoInterface.SpiInitFirmware(originalChannel, originalParam);
        }


        /// <summary>
        /// Reads from the SPI using multiple register address.
        /// </summary>
        /// <param name="addressArray">Register addresses array.</param>
        /// <returns>Array of FPGA register data.</returns>
        /// <exception cref="BoardApiException">An error occurred while reading from FPGA registers.</exception>
        public override ushort[] FpgaSpiRead(ushort[] addressArray)
        {
            FifoInterface.SetDeviceName(InstanceID);
            // Initialize the SPI communication with required parameters for FPGA communication
            const short fpgaChannel = OldFpgaChipSelect;
            var param = new HadSpiParameters(1, 0, 1);
            FifoInterface.SpiInitFirmware(fpgaChannel, param);

            var readData = new ushort[addressArray.Length];
            for (int i = 0; i < addressArray.Length; i++)
            {
                // Each address yields one byte widened to ushort, so the upper 8 bits of every
                // result are always zero.
                readData[i] = FifoInterface.SpiRead((short) addressArray[i], 1)[0];
            }

            FifoInterface.SpiInitFirmware(originalChannel, originalParam);
            return readData;
        }


        /// <summary>
        /// Writes a block of data to the FPGA.
        /// </summary>
        /// <param name="address">Destination address of the data write operation.</param>
        /// <param name="data">Data buffer array to be written.</param>
        /// <exception cref="NotSupportedException">Method is no supported on FIFO based boards.</exception>
        public override void DataWrite(int address, ushort[] data)
        {
            throw CreateNotSupportedException("DataWrite");
        }


        /// <summary>
        /// Reads the specified length block of data from the FPGA.
        /// </summary>
        /// <param name="address">Source address of data from which data reading operation should be started.</param>
        /// <param name="readLength">Number of data bytes to be read from FPGA to successfully fill the <paramref name="readLength"/> length array supplied.</param>
        /// <returns>Byte array containing the data bytes read from FPGA.</returns>
        /// <exception cref="NotSupportedException">Method is no supported on FIFO based boards.</exception>
        public override ushort[] DataRead(int address, int readLength)
        {
            throw CreateNotSupportedException("DataRead");
        }


        /// <summary>
        /// Gets the status of the configure FPGA config.
        /// </summary>
        /// <exception cref="NotSupportedException">Method is no supported on FIFO based boards.</exception>
        protected override bool GetFpgaConfigurationStatus()
        {
            throw CreateNotSupportedException("GetFpgaConfigurationStatus");
        }

        /// <summary>
        /// Name is the board version read in the constructor, so the message names the board
        /// actually connected.
        /// </summary>
        private NotSupportedException CreateNotSupportedException(string methodName)
        {
            return new NotSupportedException(string.Format("\"{0}\" method not supported for {1} boards.",
                methodName, Name));
        }
    }
}
