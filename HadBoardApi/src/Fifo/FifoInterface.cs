using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using HadBoardApi.HadBoardExceptions;

namespace HadBoardApi.Fifo
{
    /// <summary>
    /// Represents the interface to the FIFO board's dynamic link library.
    /// </summary>
    internal static class FifoInterface
    {
        /// <summary>
        /// Every DllImport below loads this native driver. It must be on the DLL search path when
        /// the first call is made, or DllNotFoundException is thrown.
        /// </summary>
        private const string FifoDllName = "FIFOInterface.dll";
        /// <summary>
        /// The driver returns 1 for success and negative codes for failure. HadExceptionWrapper
        /// maps the first two codes and ERRSPINEEDINIT for every call. The rest are only checked by
        /// the call they belong to.
        /// </summary>
        private const int ERRNODEVICES = -1;
        private const int ERRDEVICE = -2;
        private const int ERRSTATUS = -32;
        private const int ERRFIFOFILL = -33;
        private const int ERRFIFOFINISH = -34;
        private const int ERRFIFOCAPTURE = -35;
        private const int ERRSPIINIT = -39;
        private const int ERRSPINEEDINIT = -40;
        private const int ERRSPIREAD = -41;
        private const int ERRSPIWRITE = -42;
        private const int ERRSPIMESSAGE = -43;
        private const int ERRSETOUTPUTWIDTH = -45;
        private const int ERRFILENOTFOUND = -47;
        private const int ERRSETCONFIGURE = -48;
        private const int ERRCTRLUSB = -49;


        #region Unmanaged Functions

        [DllImport(FifoDllName, EntryPoint = "FindDevices")]
        private static extern short _FindDevices();

        [DllImport(FifoDllName, EntryPoint = "GetDeviceNameOf")]
        private static extern void _GetDeviceNameOf(short index, StringBuilder name);

        [DllImport(FifoDllName, EntryPoint = "GetDeviceName")]
        private static extern void _GetDeviceName(StringBuilder name);

        [DllImport(FifoDllName, EntryPoint = "SetDeviceName")]
        private static extern Int16 _SetDeviceName(StringBuilder name);

        [DllImport(FifoDllName, EntryPoint = "BoardVersion")]
        private static extern Int32 _BoardVersion(StringBuilder str);

        [DllImport(FifoDllName, EntryPoint = "Version")]
        private static extern Int16 _Version(Int16 index);

        [DllImport(FifoDllName, EntryPoint = "FWVersion")]
        private static extern Int32 _FWVersion(Int16 index, StringBuilder str);

        [DllImport(FifoDllName, EntryPoint = "ControlUSB_IO")]
        private static extern Int32 _ControlUSB_IO(Int16 usb1, Int16 usb2, Int16 usb3, Int16 usb4, Int16 usb5);

        [DllImport(FifoDllName, EntryPoint = "SPI_InitFW")]
        private static extern Int32 _SPI_InitFW(Int16 channel, ref HadSpiParameters param);

        [DllImport(FifoDllName, EntryPoint = "SPI_InitChannel")]
        private static extern Int32 _SPI_InitChannel(ref HadSpiParameters param);

        /// <summary>
        /// Each ref Byte parameter receives the first element of a managed array. The driver gets
        /// only that address and the length passed beside it.
        /// </summary>
        [DllImport(FifoDllName, EntryPoint = "SPI_Read")]
        private static extern Int32 _SPI_Read(Int16 address, ref Byte data, Int32 length);

        [DllImport(FifoDllName, EntryPoint = "SPI_Write")]
        private static extern Int32 _SPI_Write(Int16 address, ref Byte data, Int32 length);

        [DllImport(FifoDllName, EntryPoint = "SPI_ReadRaw")]
        private static extern Int32 _SPI_ReadRaw(ref Byte writeData, Int32 writeLength, ref Byte readData,
                                                 Int32 readLength);

        [DllImport(FifoDllName, EntryPoint = "SPI_WriteRaw")]
        private static extern Int32 _SPI_WriteRaw(ref Byte writeData, Int32 writeLength);

        [DllImport(FifoDllName, EntryPoint = "FPGAConfigure")]
        private static extern Int32 _FPGA_Configure(StringBuilder filename);

        [DllImport(FifoDllName, EntryPoint = "SelectOutputWidth")]
        private static extern Int32 _SelectOutputWidth(Int16 mode);

        [DllImport(FifoDllName, EntryPoint = "GetFIFOFullFlag")]
        private static extern Int32 _GetFIFOFullFlag(ref Int16 full, Int16 fifoChannel);

        [DllImport(FifoDllName, EntryPoint = "FillNoSuspend")]
        private static extern Int32 _FillNoSuspend(Int32 delay);

        [DllImport(FifoDllName, EntryPoint = "FillNoSuspendFinish")]
        private static extern Int32 _FillNoSuspendFinish();

        [DllImport(FifoDllName, EntryPoint = "CaptureFIFO")]
        private static extern Int32 _CaptureFIFO(ref Int32 data, Int32 numSamples, Int16 fifoChannel);

        [DllImport(FifoDllName, EntryPoint = "CaptureFIFO_Bytes")]
        private static extern Int32 _CaptureFIFO_Bytes(ref Byte data, Int32 numBytes, Int16 fifoChannel);

        #endregion

        /// <summary>
        /// Gets the version of the dynamic link library.
        /// </summary>
        /// <returns>Version of the dynamic link library.</returns>
        public static Version GetDllVersion()
        {
            // Indices 0 to 3 give the major, minor, build and revision parts. Version throws
            // ArgumentOutOfRangeException if any part is negative.
            return new Version(_Version(0), _Version(1), _Version(2), _Version(3));
        }


        /// <summary>
        /// Returns array of device names on USB bus.
        /// </summary>
        /// <returns>String array of names of devices connected to USB bus.</returns>
        public static string[] FindHardware()
        {
            // A return of zero or below, such as an error code, gives an empty array rather than
            // an exception.
            Int16 countBoards = _FindDevices();

            if (countBoards > 0)
            {
                var hadBoards = new string[countBoards];
                // Devices are indexed from 0 to countBoards - 1, the same indices GetDeviceNameOf
                // accepts.
                for (Int16 i = 0; i < countBoards; i++)
                {
                    hadBoards[i] = GetDeviceNameOf(i);
                }
                return hadBoards;
            }

            return new string[0];
        }


        /// <summary>
        /// Returns the device name of the board with index as specified.
        /// </summary>
        /// <param name="index">Index of MPSSE device.</param>
        /// <returns>String specifying the device name.</returns>
        public static string GetDeviceNameOf(short index)
        {
            var deviceName = string.Empty;
            // The driver is handed a buffer with a capacity of 256 characters to fill.
            var nameBuilder = new StringBuilder(256);
            _GetDeviceNameOf(index, nameBuilder);
            deviceName = nameBuilder.ToString();
            return deviceName;
        }

        /// <summary>
        /// Returns the device name of the board for which the DLL communicates.
        /// </summary>
        /// <returns>String specifying the device name.</returns>
        public static string GetDeviceName()
        {
            string name = string.Empty;
            var nameBuilder = new StringBuilder(256);
            _GetDeviceName(nameBuilder);
            name = nameBuilder.ToString();
            return name;
        }


        /// <summary>
        /// Sets the device to be used for the DLL.
        /// </summary>
        /// <param name="name">Name of the device to be selected.</param>
        public static void SetDeviceName(string name)
        {
            var nameBuilder = new StringBuilder(name);
            _SetDeviceName(nameBuilder);
        }


        /// <summary>
        /// Returns the IMX version of the hardware board connected (excluding "HAD" prefix).
        /// </summary>
        /// <returns>String containing the board IMX name and version.</returns>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        public static string GetBoardVersion()
        {
            string boardVersion = string.Empty;
            var verBuilder = new StringBuilder(256);
            // Only 1 counts as success. Every other return, whatever the code, becomes
            // BoardConnectionException.
            Int32 result = _BoardVersion(verBuilder);
            if (result == 1)
            {
                boardVersion = verBuilder.ToString();
                return boardVersion;
            }
            throw new BoardConnectionException("Board connection exception thrown.", result,
                                               "USB cable possibly disconnected!");
        }


        /// <summary>
        /// Returns the firmware version of the hardware board connected.
        /// </summary>
        /// <returns>String containing the firmware version.</returns>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while getting the firmware version.</exception>
        public static string GetFirmwareVersion()
        {
            string result = string.Empty;
            string fullVersion = string.Empty;
            string version = string.Empty;
            string build = string.Empty;
            int firstDot = 0;
            int secondDot = 0;
            int thirdDot = 0;
            var regex = new Regex(@"\d");
            var verBuilder = new StringBuilder(256);
            Int32 temp = _FWVersion(2 /* getting build version */, verBuilder);
            if (temp == 1)
            {
                version = verBuilder.ToString();
                firstDot = version.IndexOf(".", 0);
                secondDot = version.IndexOf(".", firstDot + 1);
                thirdDot = version.IndexOf(".", secondDot + 1);
                // If nothing follows the third dot, thirdDot + 2 exceeds the length and Substring
                // throws ArgumentOutOfRangeException.
                build = version.Substring(0, thirdDot + 2);
                result = build;

                if (version.Length > thirdDot + 2)
                {
                    var charString = version.Substring(thirdDot + 2, 1);
                    if (regex.IsMatch(charString))
                    {
                        result = build + charString;
                    }
                }

                return result;
            }
            // Failure codes other than the connection codes fall through and return an empty
            // string.
            HadExceptionWrapper(temp);
            return result;
        }


        /// <summary>
        /// Configure the state of USB IO.
        /// </summary>
        /// <param name="usb1"> 1 - set high, 0 - set low, -1 - input (not applicable).</param>
        /// <param name="usb2"> 1 - set high, 0 - set low, -1 - input (not applicable).</param>
        /// <param name="usb3"> 1 - set high, 0 - set low, -1 - input (not applicable).</param>
        /// <param name="usb4"> 1 - set high, 0 - set low, -1 - input (not applicable).</param>
        /// <param name="usb5"> 1 - set high, 0 - set low, -1 - input (not applicable).</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while control USB I/O.</exception>
        public static void ControlUsbIO(short usb1, short usb2, short usb3, short usb4, short usb5)
        {
            Int32 result = _ControlUSB_IO(usb1, usb2, usb3, usb4, usb5);
            if (result != 1)
            {
                // Connection codes are raised first. Any code other than those and ERRCTRLUSB
                // returns normally.
                HadExceptionWrapper(result);
                if (result == ERRCTRLUSB)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Error in _ControlUSB_IO(), possibly incorrect input parameters.");
                }
            }
        }


        /// <summary>
        /// Configures and initializes the MPSSE communication parameters.
        /// </summary>
        /// <param name="channel">Chip select output channel.</param>
        /// <param name="param">MPSSE configuration parameters.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while configuring the SPI firmware.</exception>
        public static void SpiInitFirmware(short channel, HadSpiParameters param)
        {
            Int32 result = _SPI_InitFW(channel, ref param);
            if (result != 1)
            {
                HadExceptionWrapper(result);
                if (result == ERRSPIINIT)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Error in _SPI_Init(), possibly incorrect input parameters.");
                }
            }
        }


        /// <summary>
        /// Initializes the MPSSE communication channel with supplied parameters.
        /// </summary>
        /// <param name="param">MPSSE configuration parameters.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while configuring the SPI channel.</exception>
        public static void SpiInitChannel(HadSpiParameters param)
        {
            Int32 result = _SPI_InitChannel(ref param);
            if (result != 1)
            {
                HadExceptionWrapper(result);
                if (result == ERRSPIINIT)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Error in _SPI_InitChannel(), possibly incorrect input parameters.");
                }
            }
        }


        /// <summary>
        /// Burst (continuous) reads the data from the specified address.
        /// </summary>
        /// <param name="address">Address from which the reading should start.</param>
        /// <param name="length">Number of data bytes to be read.</param>
        /// <returns>Data bytes read from the address specified.</returns>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while reading to register.</exception>
        public static byte[] SpiRead(short address, int length)
        {
            // A length of 0 makes ref buffer[0] throw IndexOutOfRangeException before the driver
            // is called, so length must be at least 1. A negative length throws OverflowException
            // when the array is created.
            var buffer = new byte[length];
            Int32 result = _SPI_Read(address, ref buffer[0], buffer.Length);
            if (result == 1)
            {
                return buffer;
            }
            
            HadExceptionWrapper(result);
            if (result == ERRSPIREAD)
            {
                throw new BoardApiException("Board API exception thrown.", result,
                                            "Error in _SPI_Read(), possibly incorrect input parameters.");
            }
            if (result == ERRSPIMESSAGE)
            {
                throw new BoardApiException("Board API exception thrown.", result,
                                            "Error in _SPI_Read(), possibly incorrect input parameters.");
            }
            // For codes not checked above, the buffer is returned as it stands after the call.
            return buffer;
        }


        /// <summary>
        /// Writes the data to the specified address.
        /// </summary>
        /// <param name="address">Address from which the writing should start.</param>
        /// <param name="data">Data bytes to be written on the to the specified address specified.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while writing to register.</exception>
        public static void SpiWrite(short address, byte[] data)
        {
            // data must hold at least one byte. An empty array throws IndexOutOfRangeException at
            // data[0].
            Int32 result = _SPI_Write(address, ref data[0], data.Length);
            if (result != 1)
            {
                HadExceptionWrapper(result);
                if (result == ERRSPIWRITE)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Error in _SPI_Write(), possibly incorrect input parameters.");
                }
            }
        }


        /// <summary>
        /// Reads from the SPI with supplied data using raw mode (no register address).
        /// </summary>
        /// <param name="writeData">Data array.</param>
        /// <param name="readLength">Number of data bytes to be read.</param>
        /// <returns>Data bytes read from registers.</returns>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while writing to register.</exception>
        public static byte[] SpiReadRaw(byte[] writeData, int readLength)
        {
            var readData = new byte[readLength];
            // writeData must be non-empty and readLength must be at least 1, because the first
            // element of each array is taken by ref.
            Int32 result = _SPI_ReadRaw(ref writeData[0], writeData.Length, ref readData[0], readData.Length);
            if (result == 1)
            {
                return readData;
            }
            HadExceptionWrapper(result);
            if (result == ERRSPIREAD)
            {
                throw new BoardApiException("Board API exception thrown.", result,
                                            "Error in _SPI_ReadRaw(), possibly incorrect input parameters.");
            }
            if (result == ERRSPIMESSAGE)
            {
                throw new BoardApiException("Board API exception thrown.", result,
                                            "Error in _SPI_ReadRaw(), possibly incorrect input parameters.");
            }
            return readData;
        }


        /// <summary>
        /// Writes the specified data using the raw mode (no register address).
        /// </summary>
        /// <param name="writeData">Data array.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while writing to register.</exception>
        public static void SpiWriteRaw(byte[] writeData)
        {
            // writeData needs at least one byte for the same reason.
            Int32 result = _SPI_WriteRaw(ref writeData[0], writeData.Length);
            if (result != 1)
            {
                HadExceptionWrapper(result);
                if (result == ERRSPIWRITE)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Error in _SPI_WriteRaw(), possibly incorrect input parameters.");
                }
            }
        }


        /// <summary>
        /// Configure the FPGA image.
        /// </summary>
        /// <param name="filePath">File path of the FPGA (Bit) image.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while configuring the FPGA.</exception>
        public static void ConfigureFpga(string filePath)
        {
            var filePathBuilder = new StringBuilder(filePath);
            Int32 result = _FPGA_Configure(filePathBuilder);
            if (result != 1)
            {
                HadExceptionWrapper(result);
                if (result == ERRFILENOTFOUND)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Possibly incorrect file name.");
                }
                if (result == ERRSETCONFIGURE)
                {
                    throw new BoardApiException("Board API exception thrown.", result, "Error in _FPGA_Configure().");
                }
            }
        }


        /// <summary>
        /// Selects the output width.
        /// </summary>
        /// <param name="mode">
        /// <c>1</c> for 16 bit data; <c>0</c> for 8 bit data.
        /// <para>12 bit data is selected when passed 1 and using 12 bit ADC module.</para></param>
        /// <exception cref="BoardApiException">An error occurred while setting output width.</exception>
        public static void SelectOutputWidth(short mode)
        {
            // This call does not go through HadExceptionWrapper, so connection codes return
            // normally here. Only ERRSETOUTPUTWIDTH throws.
            Int32 result = _SelectOutputWidth(mode);
            if (result != 1)
            {
                if (result == ERRSETOUTPUTWIDTH)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Error in _SelectOutputWidth().");
                }
            }
        }


        /// <summary>
        /// Fill the FIFOs on the hardware module.
        /// </summary>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while filling FIFOs.</exception>
        public static void FillFifos()
        {
            // Starts the fill with a delay of 0 and returns without waiting. CaptureFifoData
            // completes it with _FillNoSuspendFinish, so FillFifos must come before each capture.
            Int32 result = _FillNoSuspend(0);
            if (result != 1)
            {
                HadExceptionWrapper(result);
                if (result == ERRFIFOFILL)
                {
                    throw new BoardApiException("Board API exception thrown.", result, "Error in _FillNoSuspend().");
                }
            }
        }


        /// <summary>
        /// Gets the FIFO full flag.
        /// </summary>
        /// <param name="fifoChannel">FIFO channel for which the status is required.</param>
        /// <returns><c>true</c> if full <c>false</c> if not.</returns>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while reading FIFO full status.</exception>
        public static bool GetFifoFullFlag(short fifoChannel)
        {
            short full = 0;
            Int32 result = _GetFIFOFullFlag(ref full, fifoChannel);
            // full is read before the result is checked. For unchecked failure codes the result is
            // whatever the driver left in full, which is false if the driver did not write it.
            bool flag = full == 1;
            if (result == 1)
            {
                return flag;
            }
            HadExceptionWrapper(result);
            if (result == ERRSTATUS)
            {
                throw new BoardApiException("Board API exception thrown.", result, "Error in _GetFifoFullFlag().");
            }
            return flag;
        }


        /// <summary>
        /// Captures the data in FIFO memories.
        /// </summary>
        /// <param name="data">Array to store the captured values.</param>
        /// <param name="numWords">Number of words (16 bits to be retrieved for each channel).</param>
        /// <param name="fifoChannel">FIFO channel for which captured values are required.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while capturing FIFO.</exception>
        public static void CaptureFifoWords(ushort[] data, int numWords, short fifoChannel)
        {
            // Reads two bytes per word. data must have at least numWords entries.
            var numBytes = numWords * 2;
            var buffer = new byte[numBytes];
            CaptureFifoData(buffer, numBytes, fifoChannel);

            for (int i = 0, j = 0; i < numWords; i++, j += 2)
            {
                // Byte pairs are little-endian: the bytes 0x34 then 0x12 give 0x1234.
                data[i] = (UInt16) (buffer[j + 1] << 8 | buffer[j]);
            }
        }


        /// <summary>
        /// Captures the data in FIFO memories.
        /// </summary>
        /// <param name="data">Array to store the captured byte values.</param>
        /// <param name="numBytes">Number of bytes (1 byte to be retrieved for each channel).</param>
        /// <param name="fifoChannel">FIFO channel for which captured values are required.</param>
        /// <exception cref="BoardConnectionException">Board connection exception thrown.</exception>
        /// <exception cref="BoardApiException">An error occurred while capturing FIFO.</exception>
        public static void CaptureFifoData(byte[] data, int numBytes, short fifoChannel)
        {
            // The fill started by FillFifos is finished before any bytes are read. If finishing
            // fails, no capture is attempted.
            Int32 result = _FillNoSuspendFinish();
            if (result == 1)
            {
                // numBytes must not exceed data.Length, because the driver receives only the start
                // of the array. An empty data array throws IndexOutOfRangeException here.
                result = _CaptureFIFO_Bytes(ref data[0], numBytes, fifoChannel);
                if (result != 1)
                {
                    HadExceptionWrapper(result);
                    if (result == ERRFIFOCAPTURE)
                    {
                        throw new BoardApiException("Board API exception thrown.", result,
                                                    "Error in _CaptureFIFO_Bytes().");
                    }
                }
            }
            else
            {
                HadExceptionWrapper(result);
                if (result == ERRFIFOFINISH)
                {
                    throw new BoardApiException("Board API exception thrown.", result,
                                                "Error in _FillNoSuspendFinish().");
                }
            }
        }


        /// <summary>
        /// Raises the codes that any call can return. No devices and device not found become
        /// BoardConnectionException, and ERRSPINEEDINIT becomes SpiInitRequiredException. Any other
        /// code returns without throwing, and the caller checks its own codes afterwards.
        /// </summary>
        private static void HadExceptionWrapper(int result)
        {
            if (result == ERRNODEVICES)
            {
                throw new BoardConnectionException("Board connection exception thrown.", result,
                                                   "No devices were found. USB cable possibly disconnected!");
            }
            if (result == ERRDEVICE)
            {
                throw new BoardConnectionException("Board connection exception thrown.", result,
                                                   "Selected device not found. USB cable possibly disconnected!");
            }
            if (result == ERRSPINEEDINIT)
            {
                throw new SpiInitRequiredException("SPI initialization required exception thrown.", result,
                                                   "Possibly board disconnected.");
            }
        }
    }
}
