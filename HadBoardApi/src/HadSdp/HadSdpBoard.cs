/*
 * Exposes a wrapped controller board through the HadBoard API and the ISdpInterface, passing each
 * call to a protocol handler that is loaded lazily from the wrapped board's handler manager. Every
 * hardware call follows the same pattern: it opens the handler, does the work, and closes the
 * handler in a finally block. It turns ProtocolHandlerConnectException into
 * BoardConnectionException and ProtocolHandlerOpenException into BoardApiException. SPI calls
 * depend on an earlier SpiInitInterface: channel 0 sends later register reads and writes to the
 * FPGA control path, and any other channel configures the SPI master. That configuration fills the
 * instance fields and the shared transaction object that all later SPI framing reads. Register
 * addresses are packed into one- or two-byte instruction headers, and array reads and writes are
 * split into transactions of at most 256 bytes.
 */
using System;
using System.Linq;
using System.Reflection;
using HadSdpSupport.Boards;
using HadSdpSupport.ProtocolHandlers;
using HadSdpSupport.ProtocolHandlers.Fpga;
using HadSdpSupport.ProtocolHandlers.Fifo;
using HadSdpSupport.ProtocolHandlers.Sdp;
using HadSdpSupport.ProtocolHandlers.I2C;
using HadSdpSupport.ProtocolHandlers.Spi;
using sdpApi1.Descriptor;
using sdpApi1.Peripherals;
using HadBoardApi.HadBoardExceptions;

namespace HadBoardApi.HadSdp
{
    /// <summary>
    /// The class keeps SPI framing state per instance, so each call on an instance sees the most
    /// recent SpiInitInterface. Each handler field is cached after its first successful load and
    /// reused afterwards.
    /// </summary>
    internal sealed class HadSdpBoard : HadBoard, ISdpInterface
    {
        /// <summary>
        /// Channel number that SpiInitInterface treats as the FPGA register path. It is also the
        /// address SpiInitChannel writes its configuration byte to, and the starting value of
        /// chipSelect.
        /// </summary>
        private const short FpgaChipSelect = 0;
        /// <summary>
        /// Upper bound in bytes for one SPI transaction. The single-shot read and write methods
        /// check it directly, and the array read and write methods use it as the divisor that sets
        /// their batch size.
        /// </summary>
        private const int MaxTransactionSize = 256;
        /// <summary>
        /// Bit 7 of the header byte that carries the R/W flag. GetAddressBytes ORs it in for reads,
        /// or for writes when the polarity is inverted.
        /// </summary>
        private const byte RWBit = 0x80;

        private FpgaConfigurationHandler fpgaConfiguration;
        private FpgaControlHandler fpgaControl;
        private FpgaDataReadHandler fpgaDataRead;
        private FpgaDataWriteHandler fpgaDataWrite;
        private FifoDataReadHandler fifoDataReader;
        private SdpFirmwareHandler firmwareHandler;
        private SdpSystemHandler systemHandler;
        private I2cProtocolHandler i2cProtocolHandler;
        private SpiMaster spiMaster;

        /// <summary>
        /// One transaction object is reused by every SPI call, and each method overwrites its
        /// counts and write data before performing it. Only DoSpiInitInterface writes its
        /// byte-first settings; GetAddressBytes, PrepareWriteBuffer and the read paths read them
        /// back to decide byte order.
        /// </summary>
        private SpiTransaction transactionObj = new SpiTransaction(SpiMode.Buffer);

        /// <summary>
        /// Set by DoSpiInitInterface. Every Do* SPI method throws SpiInitRequiredException while
        /// this is false, so a non-zero channel init must come before any SPI master traffic.
        /// </summary>
        private bool spiInitialized = false;
        /// <summary>
        /// When true, SpiWrite and SpiRead bypass the SPI master and go through FpgaSpiWrite and
        /// FpgaSpiRead. The raw and data-stream calls ignore this flag.
        /// </summary>
        private bool forwardSpiToFpga = false;
        /// <summary>
        /// Chip select passed to the SPI master; DoSpiInitInterface sets it to channel - 1.
        /// </summary>
        private int chipSelect = FpgaChipSelect;
        /// <summary>
        /// Number of header bytes in front of each SPI transfer: 1 for short instructions, 2 when
        /// LongInst is set.
        /// </summary>
        private int instructionLength = 1;
        /// <summary>
        /// Mask applied to register addresses before packing. It is 0x1F or 0x1FFF, widened by two
        /// bits to 0x7F or 0x7FFF when addressing is extended.
        /// </summary>
        private int maxAddressRange = 0x1F;
        /// <summary>
        /// When true the R/W bit marks writes instead of reads.
        /// </summary>
        private bool isRWBitInverted = false;
        /// <summary>
        /// When true the header byte carries two extra address bits in place of the two-bit
        /// transfer length field.
        /// </summary>
        private bool isAddressExtended = false;

        /// <summary>
        /// Copies the instance ID and name from the wrapped board. No handler is loaded here; each
        /// handler is loaded on first use.
        /// </summary>
        internal HadSdpBoard(IControllerBoard wrappedBoard) : base(wrappedBoard.InstanceID)
        {
            WrappedBoard = wrappedBoard;
            Name = wrappedBoard.Name;
        }

        /// <summary>
        /// Returns this instance, so ISdpInterface callers reach the explicit interface methods
        /// below.
        /// </summary>
        public override ISdpInterface SdpInterface
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The type check is an exact match, so a handler whose runtime type derives from
        /// FmcConfigurationHandler also reports 0.
        /// </summary>
        public double VAdjust 
        {
            get
            {
                // Only the FMC configuration handler exposes VAdjust; other handlers report 0.
                // This reads through the property, so the handler is loaded on first use.
                return FpgaConfiguration.GetType() == typeof(FmcConfigurationHandler) ? ((FmcConfigurationHandler)FpgaConfiguration).VAdjust : 0;
            }
        }

        /// <summary>
        /// Uses the same exact-type test as VAdjust, so any other configuration handler reports
        /// false.
        /// </summary>
        public bool IsVAdjustOverrideEnabled
        {
            get
            {
                return FpgaConfiguration.GetType() == typeof(FmcConfigurationHandler) ? ((FmcConfigurationHandler)FpgaConfiguration).IsVAdjustOverrideEnabled : false;
            }
        }

        /// <summary>
        /// Board whose handler manager supplies every protocol handler; it is set once in the
        /// constructor.
        /// </summary>
        private IControllerBoard WrappedBoard
        {
            get;
            set;
        }

        /// <summary>
        /// All the handler properties below use the same lazy load: the first access asks the
        /// handler manager for the type and caches the result. The as cast leaves the field null if
        /// the loaded object is not of that type. In that case the property returns null and the
        /// next access tries the load again.
        /// </summary>
        private FpgaConfigurationHandler FpgaConfiguration
        {
            get
            {
                if (fpgaConfiguration == null)
                {
                    fpgaConfiguration = WrappedBoard.HandlerManager.LoadHandler(typeof(FpgaConfigurationHandler)) as FpgaConfigurationHandler;
                }

                return fpgaConfiguration;
            }
        }
        
        private FpgaControlHandler FpgaControl
        {
            get
            {
                if (fpgaControl == null)
                {
                    fpgaControl = WrappedBoard.HandlerManager.LoadHandler(typeof(FpgaControlHandler)) as FpgaControlHandler;
                }

                return fpgaControl;
            }
        }

        private FpgaDataReadHandler FpgaDataRead
        {
            get
            {
                if (fpgaDataRead == null)
                {
                    fpgaDataRead = WrappedBoard.HandlerManager.LoadHandler(typeof(FpgaDataReadHandler)) as FpgaDataReadHandler;
                }

                return fpgaDataRead;
            }
        }

        private FpgaDataWriteHandler FpgaDataWrite
        {
            get
            {
                if (fpgaDataWrite == null)
                {
                    fpgaDataWrite = WrappedBoard.HandlerManager.LoadHandler(typeof(FpgaDataWriteHandler)) as FpgaDataWriteHandler;
                }

                return fpgaDataWrite;
            }
        }

        private SpiMaster SpiMaster
        {
            get
            {
                if (spiMaster == null)
                {
                    spiMaster = WrappedBoard.HandlerManager.LoadHandler(typeof(SpiMaster)) as SpiMaster;
                }

                return spiMaster;
            }
        }

        private FifoDataReadHandler FifoDataReader
        {
            get
            {
                if (fifoDataReader == null)
                {
                    fifoDataReader = WrappedBoard.HandlerManager.LoadHandler(typeof(FifoDataReadHandler)) as FifoDataReadHandler;
                }

                return fifoDataReader;
            }
        }

        private SdpFirmwareHandler FirmwareHandler
        {
            get
            {
                if (firmwareHandler == null)
                {
                    firmwareHandler = WrappedBoard.HandlerManager.LoadHandler(typeof(SdpFirmwareHandler)) as SdpFirmwareHandler;
                }

                return firmwareHandler;
            }
        }

        private SdpSystemHandler SystemHandler
        {
            get
            {
                if (systemHandler == null)
                {
                    systemHandler = WrappedBoard.HandlerManager.LoadHandler(typeof(SdpSystemHandler)) as SdpSystemHandler;
                }

                return systemHandler;
            }
        }

        private I2cProtocolHandler I2cProtocolHandler
        {
            get
            {
                if (i2cProtocolHandler == null)
                {
                    i2cProtocolHandler = WrappedBoard.HandlerManager.LoadHandler(typeof(I2cProtocolHandler)) as I2cProtocolHandler;
                }

                return i2cProtocolHandler;
            }
        }
        #region ISdpInterface implementation
        /// <summary>
        /// The system handler is open only for the duration of the query. An exception thrown
        /// inside still closes it, because the finally block runs before the catch translation
        /// below.
        /// </summary>
        SystemDes ISdpInterface.GetSystemDescription()
        {
            SystemDes systemDes;
            try
            {
                SystemHandler.Open();
                try
                {
                    systemDes = SystemHandler.GetSystemDescription();
                }
                finally
                {
                    SystemHandler.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                // Connection failures surface as BoardConnectionException with the original as
                // inner exception. Any exception type other than the two caught here passes
                // through unchanged.
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }

            return systemDes;
        }
        /// <summary>
        /// Hands every argument to the system handler unchanged; the key, connector and EEPROM
        /// address are not checked here.
        /// </summary>
        void ISdpInterface.ProgramEeprom(string key, sdpApi1.Enum.SdpConnector connector, byte eepromAddress, string programFilePath)
        {
            try
            {
                SystemHandler.Open();
                try
                {
                    SystemHandler.ProgramEeprom(key, connector, eepromAddress, programFilePath);
                }
                finally
                {
                    SystemHandler.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }
        /// <summary>
        /// Passes the reboot and reconnect flags straight to the firmware handler, which is closed
        /// in the finally block once the call returns or throws.
        /// </summary>
        void ISdpInterface.ConfigureSdram(string filePath, bool reboot, bool reconnect)
        {
            try
            {
                FirmwareHandler.Open();
                try
                {
                    FirmwareHandler.ConfigureSdram(filePath, reboot, reconnect);
                }
                finally
                {
                    FirmwareHandler.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// The I2C handler is closed before the II2c object is returned, so the caller uses that
        /// object after this method's open/close pair has finished.
        /// </summary>
        II2c ISdpInterface.GetI2c(sdpApi1.Enum.SdpConnector connector, byte bus, byte slaveAddress, int sclFrequency, int dutyCycle)
        {
            II2c i2c = null;

            try
            {
                I2cProtocolHandler.Open();
                try
                {
                    i2c = I2cProtocolHandler.GetI2c(connector, bus, slaveAddress, sclFrequency, dutyCycle);
                }
                finally
                {
                    I2cProtocolHandler.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }

            return i2c;
        }
        #endregion ISdpInterface implementation

        /// <summary>
        /// Reports the version of the assembly that defines IControllerBoard, not of this assembly.
        /// It opens no handler.
        /// </summary>
        public override string GetDLLVersion()
        {
            Assembly boardsVersion = Assembly.GetAssembly(typeof(IControllerBoard));
            AssemblyName version = boardsVersion.GetName();
            return version.Version.ToString();
        }

        /// <summary>
        /// Formats the firmware handler's version value with ToString while the handler is open.
        /// </summary>
        public override string GetFirmwareVersion()
        {
            string version;
            try
            {
                FirmwareHandler.Open();
                try
                {
                    version = FirmwareHandler.GetFirmwareVersion().ToString();
                }
                finally
                {
                    FirmwareHandler.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }

            return version;
        }

        /// <summary>
        /// Channel 0 only switches on forwarding to the FPGA. It leaves the SPI master unconfigured
        /// and spiInitialized unchanged, so the raw and data-stream calls still need an earlier
        /// init on a non-zero channel. Any other channel clears forwarding and configures the
        /// master.
        /// </summary>
        public override void SpiInitInterface(short channel, HadSpiParameters param, bool isContinuousClockEnabled, bool isRWBitInverted, bool isAddressExtended)
        {
            if (channel == FpgaChipSelect)
            {
                forwardSpiToFpga = true;
            }
            else
            {
                forwardSpiToFpga = false;
                DoSpiInitInterface(channel, param, isContinuousClockEnabled, isRWBitInverted, isAddressExtended);
            }
        }

        /// <summary>
        /// With forwarding on, nothing is sent. Otherwise one configuration byte is written to
        /// address 0 through DoSpiWrite, which requires DoSpiInitInterface to have run and frames
        /// the byte with the current header settings.
        /// </summary>
        public override void SpiInitChannel(HadSpiParameters param)
        {
            if (!forwardSpiToFpga)
            {
                // Each flag sets a pair of bits mirrored about the middle of the byte (bits 3 and
                // 4, 1 and 6, 0 and 7), so the byte reads the same in either bit order. Example:
                // LongInst 1, LsbFirst 0 and SdoActive 1 give 0x18 | 0x81 = 0x99.
                byte[] data = 
                { 
                    (byte)((param.LongInst == 0 ? 0 : 1) * 0x18 | (param.LsbFirst == 0 ? 0 : 1) * 0x42 | ((param.SdoActive == 0 ? 0 : 1) * 0x81)) 
                };

                short address = FpgaChipSelect;

                DoSpiWrite(address, data);
            }
        }

        /// <summary>
        /// Sends the bytes with no instruction header. Only the MSB-first reversal and the 256-byte
        /// limit are applied.
        /// </summary>
        public override void SpiWriteRaw(byte[] data)
        {
            DoSpiWriteRaw(data);
        }

        /// <summary>
        /// Method used to send bytes to the specified peripheral
        /// </summary>
        /// <param name="address">peripheral address to write to</param>
        /// <param name="data">bytes to send</param>
        public override void SpiWrite(short address, byte[] data)
        {
            // In FPGA mode only data[0] is forwarded and any further bytes are dropped, so an
            // empty array throws IndexOutOfRangeException.
            if (forwardSpiToFpga)
            {
                FpgaSpiWrite((ushort)address, (ushort)data[0]);
            }
            else
            {
                DoSpiWrite(address, data);
            }
        }

        /// <summary>
        /// Method used to send bytes to the specified peripheral.
        /// </summary>
        /// <param name="address">peripheral address to write to</param>
        /// <param name="data">bytes to send</param>
        public override void SpiWrite(short[] address, byte[] data)
        {
            // In FPGA mode each address is paired with the data byte at the same index, widened to
            // 16 bits, and sent in one FpgaSpiWrite call. FpgaSpiWrite indexes the data by the
            // address count, so data must be at least as long as address.
            if (forwardSpiToFpga)
            {
                ushort[] valueArray = Array.ConvertAll(address, value => (ushort)value);
                ushort[] dataArray = Array.ConvertAll(data, value => (ushort)value);
                FpgaSpiWrite(valueArray, dataArray);
            }
            else
            {
                DoSpiWrite(address, data);
            }
        }

        /// <summary>
        /// Writes writeData and then clocks in length bytes in the same transaction. No header is
        /// built here, so the caller supplies any instruction bytes inside writeData.
        /// </summary>
        public override byte[] SpiReadRaw(byte[] writeData, int length)
        {
            return DoSpiReadRaw(writeData, length);
        }

        /// <summary>
        /// Method used to read bytes from the specified peripheral.
        /// </summary>
        /// <param name="address">peripheral address to read from</param>
        /// <param name="length">length of bytes to read</param>
        /// <returns>number of words specified in length</returns>
        public override byte[] SpiRead(short address, int length)
        {
            // In FPGA mode length is ignored and exactly one byte is returned: the low 8 bits of
            // the 16-bit register value.
            if (forwardSpiToFpga)
            {
                ushort valueRead = FpgaSpiRead((ushort)address);
                return new byte[] { (byte)(valueRead & 0xFF) };
            }
            else
            {
                return DoSpiRead(address, length);
            }
        }

        /// <summary>
        /// Method used to read bytes from the specified peripherals.
        /// </summary>
        /// <param name="address">peripheral address to read from</param>
        /// <returns>one byte per address</returns>
        public override byte[] SpiRead(short[] address) 
        {
            // In FPGA mode all addresses go out in one FpgaSpiRead call, and each 16-bit result is
            // cut to its low byte. Both paths therefore return one byte per address.
            if (forwardSpiToFpga)
            {
                ushort[] valueArray = Array.ConvertAll(address, value => (ushort)value);
                ushort[] dataArray = FpgaSpiRead(valueArray);
                return Array.ConvertAll(dataArray, value => (byte)(value & 0xFF));
            }
            else
            {
                return DoSpiRead(address);
            }
        }

        /// <summary>
        /// Unlike SpiRead, this always uses the SPI master even when forwarding to the FPGA. It
        /// does not shift the address for MSB-first order, and it returns the bytes in the order
        /// they arrive.
        /// </summary>
        public override byte[] SpiReadDataStream(short address, int length)
        {
            return DoSpiReadDataStream(address, length);
        }

        /// <summary>
        /// All five arguments are ignored and no handler is opened.
        /// </summary>
        public override void ControlUsbIO(
            short usb1,
            short usb2,
            short usb3,
            short usb4,
            short usb5)
        {
            //no GPIO available
        }

        /// <summary>
        /// Opening through the property loads the configuration handler, so the fpgaConfiguration
        /// field is filled by the time Configure runs.
        /// </summary>
        public override void ConfigureFpga(string filePath)
        {
            try
            {
                FpgaConfiguration.Open();
                try
                {
                    FpgaConfiguration.Configure(filePath);
                }
                finally
                {
                    FpgaConfiguration.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        public override void ConfigureFpga(string filePath, bool isVAdjustOverrideEnabled, double vAdjust)
        {
            try
            {
                FpgaConfiguration.Open();
                try
                {
                    // Uses the field directly; the property access in the Open call above filled
                    // it. Handlers that do not implement IVAdjustOverride skip the override and
                    // are configured normally.
                    IVAdjustOverride vAdjustFpgaConfiguration = fpgaConfiguration as IVAdjustOverride;
                    if (vAdjustFpgaConfiguration != null)
                    {
                        vAdjustFpgaConfiguration.IsVAdjustOverrideEnabled = isVAdjustOverrideEnabled;
                        // The double is narrowed to float, so the handler receives the nearest
                        // float value.
                        vAdjustFpgaConfiguration.VAdjust = (float)vAdjust;
                    }
                    FpgaConfiguration.Configure(filePath);
                }
                finally
                {
                    FpgaConfiguration.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// The mode is ignored and no handler is opened.
        /// </summary>
        public override void SelectOutputWidth(short mode)
        {
            //no mode change available
        }

        /// <summary>
        /// Only starts the fill. GetFifoFullFlag reads the handler's readiness, and
        /// CaptureFifoWords or CaptureFifoBytes read the data, each in its own open/close cycle.
        /// </summary>
        public override void FillFifos(int fillLength)
        {
            try
            {
                FifoDataReader.Open();
                try
                {
                    FifoDataReader.StartFill(fillLength);
                }
                finally
                {
                    FifoDataReader.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// fifoChannel is ignored; the result is the FIFO handler's IsReadyForRead value, read
        /// while the handler is open.
        /// </summary>
        public override bool GetFifoFullFlag(short fifoChannel)
        {
            bool isFifoFull = false;
            try
            {
                FifoDataReader.Open();
                try
                {
                    isFifoFull = FifoDataReader.IsReadyForRead;
                }
                finally
                {
                    FifoDataReader.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }

            return isFifoFull;
        }

        /// <summary>
        /// Reads numWords words from offset 0 and copies data.Length of them into the caller's
        /// array. Array.Copy throws ArgumentException if the read returned fewer than data.Length
        /// words. fifoChannel is ignored.
        /// </summary>
        public override void CaptureFifoWords(ushort[] data, int numWords, short fifoChannel)
        {
            try
            {
                FifoDataReader.Open();
                try
                {
                    Array.Copy(FifoDataReader.Read(0, numWords), data, data.Length);
                }
                finally
                {
                    FifoDataReader.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Reads numBytes / 2 words, so an odd numBytes drops its last byte, and unpacks each word
        /// low byte first. Example: words {0x1234, 0xABCD} become bytes {0x34, 0x12, 0xCD, 0xAB}.
        /// data must hold two bytes per word read, and fifoChannel is ignored.
        /// </summary>
        public override void CaptureFifoBytes(byte[] data, int numBytes, short fifoChannel)
        {
            try
            {
                FifoDataReader.Open();
                try
                {
                    ushort[] dataReadFromFifo = FifoDataReader.Read(0, numBytes / 2);
                    for(int i = 0, j = 0; i < dataReadFromFifo.Length; i++)
                    {
                        data[j++] = (byte)(dataReadFromFifo[i] & 0xFF);//low byte
                        data[j++] = (byte)((dataReadFromFifo[i] >> 8)&0xFF);//high byte
                    }
                }
                finally
                {
                    FifoDataReader.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Packs each address and value into one 32-bit command, with the address in the upper half
        /// and the value in the lower half, then sends all commands in one Control call. Example:
        /// address 0x0012 and value 0x00AB give 0x001200AB. The second Control argument is 0 here
        /// and no results are used, whereas FpgaSpiRead passes the command count and reads that
        /// many results.
        /// </summary>
        public override void FpgaSpiWrite(ushort[] addressArray, ushort[] dataArray)
        {
            int length = addressArray.Length;
            uint[] commandRegisters = new uint[length];
            try
            {
                FpgaControl.Open();
                try
                {
                    for (int i = 0; i < length; i++)
                    {
                        //Format bits: | 0 R/W3 | A14:A0 | D15:D0 |
                        commandRegisters[i] = (uint)addressArray[i] << 16 | (uint)dataArray[i];
                    }

                    FpgaControl.Control(commandRegisters, 0);
                }
                finally
                {
                    FpgaControl.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Each command has bit 31 set, the address shifted into the upper half and a zero data
        /// field; example: address 0x0012 gives 0x80120000. Control is asked for length results,
        /// and each result supplies the value returned at the same index.
        /// </summary>
        public override ushort[] FpgaSpiRead(ushort[] addressArray)
        {
            int length = addressArray.Length;
            ushort[] dataArray = new ushort[length];
            uint[] commandRegisters = new uint[length];
            try
            {
                FpgaControl.Open();
                try
                {
                    for (int i = 0; i < length; i++)
                    {
                        //Format bits: | 1 R/W3 | A14:A0 | D15:D0 |
                        commandRegisters[i] = 0x80000000 | (uint)addressArray[i] << 16;
                    }
                    
                    uint[] result = FpgaControl.Control(commandRegisters, length);
                    for (int i = 0; i < length; i++)
                    {
                        // Only the low half of each 32-bit result is kept; the upper 16 bits are
                        // discarded.
                        dataArray[i] = (ushort)(result[i] & 0xFFFF);
                    }
                }
                finally
                {
                    FpgaControl.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }

            return dataArray;
        }

        /// <summary>
        /// Passes address and data to the data-write handler unchanged, within one open/close
        /// cycle.
        /// </summary>
        public override void DataWrite(int address, ushort[] data)
        {
            try
            {
                FpgaDataWrite.Open();
                try
                {
                    FpgaDataWrite.Write(address, data);
                }
                finally
                {
                    FpgaDataWrite.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Returns the handler's array as it is; its length is whatever the handler produced for
        /// readLength.
        /// </summary>
        public override ushort[] DataRead(int address, int readLength)
        {
            ushort[] data;
            try
            {
                FpgaDataRead.Open();
                try
                {
                    data = FpgaDataRead.Read(address, readLength);
                }
                finally
                {
                    FpgaDataRead.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }

            return data;
        }

        /// <summary>
        /// Reports the configuration handler's IsConfigured flag, read while the handler is open.
        /// </summary>
        protected override bool GetFpgaConfigurationStatus()
        {
            bool fpgaInitDoneStatus;
            try
            {
                FpgaConfiguration.Open();
                try
                {
                    fpgaInitDoneStatus = FpgaConfiguration.IsConfigured;
                }
                finally
                {
                    FpgaConfiguration.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }

            return fpgaInitDoneStatus;
        }

        /// <summary>
        /// Copies the SPI parameters into instance state and the shared transaction object. It then
        /// registers peripheral settings for the chip select if none exist yet. The settings object
        /// is filled in both cases but is passed to RegisterPeripheral only when newly created.
        /// </summary>
        private void DoSpiInitInterface(short channel, HadSpiParameters param, bool isContinuousClockEnabled, bool isRWBitInverted, bool isAddressExtended)
        {
            try
            {
                SpiMaster.Open();
                try
                {
                    // Channels are numbered from 1 here, so channel 1 maps to chip select 0;
                    // channel 0 never reaches this method.
                    chipSelect = channel - 1;

                    SpiPeripheralSettings peripheralSettings;
                    bool isPeripheralRegistered;
                    // Uses the spiMaster field, which the SpiMaster property filled during the
                    // Open call above.
                    if (spiMaster.GetPeripheralSettings(chipSelect) == null)
                    {
                        peripheralSettings = new SpiPeripheralSettings();
                        isPeripheralRegistered = false;
                    }
                    else
                    {
                        peripheralSettings = spiMaster.GetPeripheralSettings(chipSelect);
                        isPeripheralRegistered = true;
                    }

                    // SdoActive 0 selects a three-wire connection and any other value four-wire.
                    // LsbFirst likewise maps 0 to MSB-first and any non-zero value to LSB-first,
                    // for both read and write.
                    peripheralSettings.Connection = (param.SdoActive == 0) ? SpiConnection.ThreeWire : SpiConnection.FourWire;
                    peripheralSettings.ClockMode = (isContinuousClockEnabled == false) ? SpiClockMode.Burst : SpiClockMode.Continuous;
                    transactionObj.ReadTransferControl.ByteFirst = (param.LsbFirst == 0) ? SpiByteFirst.Msb : SpiByteFirst.Lsb;
                    transactionObj.WriteTransferControl.ByteFirst = (param.LsbFirst == 0) ? SpiByteFirst.Msb : SpiByteFirst.Lsb;
                    // LongInst chooses both the address mask and the header size. A value of 0
                    // gives 5 address bits in a 1-byte header; any non-zero value gives 13 bits in
                    // a 2-byte header.
                    maxAddressRange = (param.LongInst == 0) ? 0x1F : 0x1FFF;
                    instructionLength = (param.LongInst == 0) ? 1 : 2;
                    this.isRWBitInverted = isRWBitInverted;
                    this.isAddressExtended = isAddressExtended;
                    // Extended addressing shifts the mask left two bits and fills the gap, so 0x1F
                    // becomes 0x7F and 0x1FFF becomes 0x7FFF. GetAddressBytes then uses those two
                    // bits in place of the length field.
                    if(this.isAddressExtended)
                    {
                        maxAddressRange = (maxAddressRange << 2) | 0x3;
                    }

                    spiInitialized = true;
                    if (!isPeripheralRegistered)
                    {
                        SpiMaster.RegisterPeripheral(chipSelect, peripheralSettings);
                    }
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// The only change applied is byte order: with MSB-first order the buffer is reversed, so
        /// the last array element goes out first.
        /// </summary>
        private void DoSpiWriteRaw(byte[] writeData)
        {
            if (!spiInitialized)
            {
                throw new SpiInitRequiredException();
            }
            if (writeData.Length > MaxTransactionSize)
            {
                throw new InvalidOperationException("Exceeded allowed transaction size of 256 bytes!");
            }

            try
            {
                SpiMaster.Open();
                try
                {
                    byte[] writeDataVal = PrepareWriteBuffer(writeData);

                    transactionObj.TransferCount = 1;
                    transactionObj.WriteTransferControl.ByteCount = (uint)writeDataVal.Length;
                    // The chip-select length in bits is the byte count times 8; for example, 5
                    // bytes give 40.
                    transactionObj.ChipSelectCount = transactionObj.WriteTransferControl.ByteCount * 8;//assume max 8 bits per write transfer
                    transactionObj.ReadTransferControl.ByteCount = 0;
                    transactionObj.SetWriteData(writeDataVal);

                    SpiMaster.PerformTransaction(chipSelect, transactionObj);
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Sends one header plus all data bytes in a single transfer. The header's length field
        /// encodes data.Length, capped at 3. With MSB-first order, PrepareWriteBuffer shifts the
        /// address and reverses the data.
        /// </summary>
        private void DoSpiWrite(short address, byte[] data)
        {
            if (!spiInitialized)
            {
                throw new SpiInitRequiredException();
            }
            // The limit counts the header too: with a 2-byte header at most 254 data bytes fit,
            // and 255 throws.
            if (instructionLength + data.Length > MaxTransactionSize)
            {
                throw new InvalidOperationException("Exceeded allowed transaction size of 256 bytes!");
            }
            
            try
            {
                SpiMaster.Open();
                try
                {
                    byte[] writeData = PrepareWriteBuffer(address, data);

                    transactionObj.TransferCount = 1;
                    transactionObj.WriteTransferControl.ByteCount = (uint)writeData.Length;
                    transactionObj.ChipSelectCount = transactionObj.WriteTransferControl.ByteCount * 8;//assume max 8 bits per write transfer
                    transactionObj.ReadTransferControl.ByteCount = 0;
                    transactionObj.SetWriteData(writeData);

                    SpiMaster.PerformTransaction(chipSelect, transactionObj);
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Writes one data byte per address, each as its own transfer inside a transaction, and
        /// splits the list into as many transactions as the 256-byte limit requires. Arrays of
        /// different lengths throw before the master is opened. Empty arrays open and close the
        /// master without sending anything.
        /// </summary>
        private void DoSpiWrite(short[] address, byte[] data)
        {
            if (!spiInitialized)
            {
                throw new SpiInitRequiredException();
            }
            if (address.Length != data.Length)
            {
                throw new InvalidOperationException("Mismatch in address and data lengths!");
            }

            try
            {
                SpiMaster.Open();
                try
                {
                    // One transfer is the header plus a single data byte.
                    int bytesPerTransfer = instructionLength + 1;
                    // Integer division already floors the result: 256 / 2 = 128 transfers for
                    // 1-byte headers, and 256 / 3 = 85 for 2-byte headers.
                    int transfersPerTransaction = (int)Math.Floor((double)(MaxTransactionSize / bytesPerTransfer));
                    int bytesPerTransaction = transfersPerTransaction * bytesPerTransfer;
                    // Example: 300 addresses with 1-byte headers give ceil(300 / 128) = 3
                    // transactions, of 128, 128 and 44 transfers.
                    int numOfTransactions = (int)Math.Ceiling((double)data.Length / transfersPerTransaction);
                    int dataLength = data.Length;
                    int bytesToPass = 0;
                    int dataStartIndex = 0;
                    int transfers = 0;
                    int iterations = 0;

                    for (int i = 0; i < numOfTransactions; ++i)
                    {
                        // Takes a full transaction while enough data remains, otherwise whatever
                        // is left. In the example the third pass has dataLength 44, which gives 88
                        // bytes and 44 transfers.
                        bytesToPass = (dataLength * bytesPerTransfer > bytesPerTransaction) ? bytesPerTransaction : dataLength * bytesPerTransfer;
                        iterations = bytesToPass / bytesPerTransfer;
                        // bytesToPass is always a whole number of transfers here, so transfers
                        // equals iterations and the recomputed bytesToPass is unchanged.
                        transfers = (int)Math.Ceiling((decimal)bytesToPass / bytesPerTransfer);
                        bytesToPass = transfers * bytesPerTransfer;
                        byte[] transactionData = GetWriteTransactionData(address, data, dataStartIndex, transfers, bytesPerTransfer);

                        transactionObj.TransferCount = (uint)transfers;
                        // ByteCount is per transfer, not per transaction; TransferCount tells the
                        // master how many of these chunks the write data holds.
                        transactionObj.WriteTransferControl.ByteCount = (uint)bytesPerTransfer;//assume max 8 bits per write transfer
                        transactionObj.ReadTransferControl.ByteCount = 0;
                        transactionObj.ChipSelectCount = transactionObj.WriteTransferControl.ByteCount * 8;
                        transactionObj.SetWriteData(transactionData);
                        SpiMaster.PerformTransaction(chipSelect, transactionObj);

                        // Advances by the transfers just sent, so the next pass starts at the next
                        // address and data index.
                        dataLength -= iterations;
                        dataStartIndex += iterations;
                    }
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Works like DoSpiRead, except the caller provides the write bytes. The 256-byte limit
        /// counts write and read bytes together, and the read data is reversed for MSB-first order.
        /// </summary>
        private byte[] DoSpiReadRaw(byte[] writeData, int length)
        {
            if (!spiInitialized)
            {
                throw new SpiInitRequiredException();
            }
            if (writeData.Length + length > MaxTransactionSize)
            {
                throw new InvalidOperationException("Exceeded allowed transaction size of 256 bytes!");
            }

            try
            {
                SpiMaster.Open();
                try
                {
                    byte[] writeDataVal = PrepareWriteBuffer(writeData);

                    transactionObj.TransferCount = 1;
                    transactionObj.WriteTransferControl.ByteCount = (uint)writeDataVal.Length;
                    transactionObj.ReadTransferControl.ByteCount = (uint)length;
                    // The read phase starts after the write bits, so DelayCount is the write
                    // length in bits, and chip select spans both phases. Example: 2 write bytes
                    // and 4 read bytes give DelayCount 16 and ChipSelectCount 48.
                    transactionObj.ReadTransferControl.DelayCount = transactionObj.WriteTransferControl.ByteCount * 8;//assume max 8 bits per write transfer
                    transactionObj.ChipSelectCount = (transactionObj.WriteTransferControl.ByteCount + 
                        transactionObj.ReadTransferControl.ByteCount) * 8;//assume max 8 bits per transfer
                    transactionObj.SetWriteData(writeDataVal);

                    SpiMaster.PerformTransaction(chipSelect, transactionObj);

                    byte[] data = transactionObj.GetReadData();

                    //always read back to array in the same order regardless of endianness
                    if (transactionObj.ReadTransferControl.ByteFirst == SpiByteFirst.Msb && data.Length > 1)
                    {
                        data = data.Reverse().ToArray();
                    }

                    return data;
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Sends one header for the address and clocks in length bytes. The header's length field
        /// and the MSB-first address shift both come from length. With MSB-first order the received
        /// bytes are reversed.
        /// </summary>
        private byte[] DoSpiRead(short address, int length)
        {
            if (!spiInitialized)
            {
                throw new SpiInitRequiredException();
            }
            // Only the header and the read bytes count toward the limit, so with a 1-byte header
            // at most 255 bytes can be read.
            if (instructionLength + length > MaxTransactionSize)
            {
                throw new InvalidOperationException("Exceeded allowed transaction size of 256 bytes!");
            }

            try
            {
                SpiMaster.Open();
                try
                {
                    // Example: short header, address 0x10, length 2, MSB-first and normal R/W
                    // polarity. The address becomes 0x11 and the header becomes 0x80 | 0x20 | 0x11
                    // = 0xB1.
                    byte[] writeData = GetAddressBytes(address, length, true, true);

                    transactionObj.TransferCount = 1;
                    transactionObj.WriteTransferControl.ByteCount = (uint)writeData.Length;
                    transactionObj.ReadTransferControl.ByteCount = (uint)length;
                    transactionObj.ReadTransferControl.DelayCount = transactionObj.WriteTransferControl.ByteCount * 8;//assume max 8 bits per write transfer
                    transactionObj.ChipSelectCount = (transactionObj.WriteTransferControl.ByteCount +
                        transactionObj.ReadTransferControl.ByteCount) * 8;//assume max 8 bits per transfer
                    transactionObj.SetWriteData(writeData);
                    
                    SpiMaster.PerformTransaction(chipSelect, transactionObj);

                    byte[] data = transactionObj.GetReadData();

                    //always read back to array in the same order regardless of endianness
                    if (transactionObj.ReadTransferControl.ByteFirst == SpiByteFirst.Msb && data.Length > 1)
                    {
                        data = data.Reverse().ToArray();
                    }

                    return data;
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Reads one byte from each address, using one transfer per address, and returns the bytes
        /// in address order. The addresses are batched so that each transaction's header bytes stay
        /// within 256.
        /// </summary>
        private byte[] DoSpiRead(short[] address)
        {
            if (!spiInitialized)
            {
                throw new SpiInitRequiredException();
            }

            try
            {
                SpiMaster.Open();
                try
                {
                    // Only the header counts toward the batch size here; the one read byte per
                    // transfer is not included.
                    int bytesPerTransfer = instructionLength;
                    // Gives 256 transfers per transaction with 1-byte headers and 128 with 2-byte
                    // headers. Example: 300 addresses with 1-byte headers give 2 transactions, of
                    // 256 and 44 transfers.
                    int transfersPerTransaction = (int)Math.Floor((double)(MaxTransactionSize / bytesPerTransfer));
                    int bytesPerTransaction = transfersPerTransaction * bytesPerTransfer;
                    int numOfTransactions = (int)Math.Ceiling((decimal)address.Length / transfersPerTransaction);
                    byte[] dataRead = new byte[address.Length];
                    int bytesToSend = 0;
                    int dataStartIndex = 0;
                    int transfers = 0;
                    int iterations = 0;
                    int dataLength = address.Length;

                    for (int i = 0; i < numOfTransactions; ++i)
                    {
                        bytesToSend = (dataLength * bytesPerTransfer > bytesPerTransaction) ? bytesPerTransaction : dataLength * bytesPerTransfer;
                        iterations = bytesToSend / bytesPerTransfer;
                        // bytesToSend / bytesPerTransfer is integer division done before the cast,
                        // so Ceiling has nothing to round and transfers equals iterations.
                        transfers = (int)Math.Ceiling((decimal)(bytesToSend / bytesPerTransfer));
                        bytesToSend = transfers * bytesPerTransfer;

                        byte[] transactionData = GetReadTransactionData(address, dataStartIndex, transfers, bytesPerTransfer);

                        transactionObj.TransferCount = (uint)transfers;
                        transactionObj.WriteTransferControl.ByteCount = (uint)bytesPerTransfer;
                        // One read byte per transfer, and DelayCount and ChipSelectCount are per
                        // transfer too; a 1-byte header gives 8 and 16.
                        transactionObj.ReadTransferControl.ByteCount = 1;
                        transactionObj.ReadTransferControl.DelayCount = transactionObj.WriteTransferControl.ByteCount * 8; //max of 8bits per write transfer
                        transactionObj.ChipSelectCount = (transactionObj.WriteTransferControl.ByteCount + 
                            transactionObj.ReadTransferControl.ByteCount) * 8;//max of 8 bits per transfer
                        transactionObj.SetWriteData(transactionData);
                        SpiMaster.PerformTransaction(chipSelect, transactionObj);

                        byte[] readBack = transactionObj.GetReadData();
                        // Places this transaction's bytes at the index of its first address.
                        // readBack is expected to hold one byte per transfer, and BlockCopy throws
                        // if the copy would run past the end of dataRead.
                        Buffer.BlockCopy(readBack, 0, dataRead, dataStartIndex, readBack.Length);

                        dataLength -= iterations;
                        dataStartIndex += iterations;
                    }

                    return dataRead;
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Unlike DoSpiRead, this makes no transaction-size check, does not shift the header
        /// address for MSB-first order, and does not reverse the received bytes.
        /// </summary>
        private byte[] DoSpiReadDataStream(short address, int length)
        {
            if (!spiInitialized)
            {
                throw new SpiInitRequiredException();
            }
            try
            {
                SpiMaster.Open();
                try
                {
                    // coerceAddressChange false keeps the address as given; the header's length
                    // field still encodes length, capped at 3.
                    byte[] writeData = GetAddressBytes(address, length, true, false);

                    transactionObj.TransferCount = 1;
                    transactionObj.WriteTransferControl.ByteCount = (uint)writeData.Length;
                    transactionObj.ReadTransferControl.ByteCount = (uint)length;
                    transactionObj.ReadTransferControl.DelayCount = transactionObj.WriteTransferControl.ByteCount * 8; //assume max 8 bits per write transfer
                    transactionObj.ChipSelectCount = (transactionObj.WriteTransferControl.ByteCount + 
                        transactionObj.ReadTransferControl.ByteCount) * 8;//assume max 8 bits per transfer
                    transactionObj.SetWriteData(writeData);

                    SpiMaster.PerformTransaction(chipSelect, transactionObj);

                    byte[] data = transactionObj.GetReadData();

                    return data;
                }
                finally
                {
                    SpiMaster.Close();
                }
            }
            catch (ProtocolHandlerConnectException connect)
            {
                throw new BoardConnectionException(connect.Message, connect);
            }
            catch (ProtocolHandlerOpenException open)
            {
                throw new BoardApiException(open.Message, open);
            }
        }

        /// <summary>
        /// Builds the write buffer for a batched read: one header per transfer, taken from
        /// consecutive addresses starting at startIndex. Each header is built with a length of 1,
        /// so its length field is 0 and the MSB-first shift adds nothing.
        /// </summary>
        private byte[] GetReadTransactionData(short[] address, int startIndex, int numOfTransfers, int bytesPerTransfer)
        {
            byte[] data = new byte[numOfTransfers * bytesPerTransfer];
            int dataIndex = 0;
            byte[] instructionArray;

            for (int i = 0; i < numOfTransfers; ++i)
            {
                instructionArray = GetAddressBytes(address[startIndex++], 1, true, true);
                for (int j = 0; j < instructionLength; j++)
                {
                    data[dataIndex++] = instructionArray[j];
                }
            }

            return data;
        }

        /// <summary>
        /// Builds a batched write buffer of header-then-data pairs, one pair per transfer, from
        /// consecutive indices of address and data. Example with 1-byte headers, addresses {3, 4},
        /// data {0xAA, 0xBB} and normal R/W polarity: the result is {0x03, 0xAA, 0x04, 0xBB}.
        /// </summary>
        private byte[] GetWriteTransactionData(short[] address, byte[] data, int startIndex, int numOfTransfers, int bytesPerTransfer)
        {
            byte[] transactionData = new byte[numOfTransfers * bytesPerTransfer];
            int dataIndex = 0;
            byte[] instructionArray;

            for (int i = 0; i < numOfTransfers; ++i)
            {
                // startIndex is advanced only after the data byte is copied, so each header and
                // its data byte share the same index.
                instructionArray = GetAddressBytes(address[startIndex], 1, false, true);
                for (int j = 0; j < instructionLength; j++)
                {
                    transactionData[dataIndex++] = instructionArray[j];
                }
                transactionData[dataIndex++] = data[startIndex++];
            }

            return transactionData;
        }

        /// <summary>
        /// Builds a header of instructionLength bytes. It holds the masked address bits, a two-bit
        /// length field unless addressing is extended, and the R/W bit at bit 7 of the byte holding
        /// the high address bits. With 2-byte headers and MSB-first order, that high byte comes
        /// first.
        /// </summary>
        private byte[] GetAddressBytes(short address, int dataLength, bool isReadOperation, bool coerceAddressChange)
        {
            byte[] addressArray = new byte[instructionLength];
            // The length field is dataLength - 1, capped at 3: 1 byte gives 0, 2 bytes give 1, 4
            // or more give 3, and 0 gives 0.
            byte byteLength = (byte)((dataLength > 4) ? 3 : (dataLength == 0) ? 0 : dataLength - 1);
            SpiByteFirst byteFirst = transactionObj.WriteTransferControl.ByteFirst;
            int addressIndex = 0;

            // Example: with MSB-first order, address 0x10 and dataLength 3 send address 0x12,
            // while LSB-first order keeps 0x10. With dataLength 0 and MSB-first order, the address
            // drops by one.
            if (coerceAddressChange)
            {
                //for backwards compatability - handle address change to parity with v1.0.0.xx
                address = (short)((byteFirst == SpiByteFirst.Msb) ? address + dataLength - 1 : address);
            }

            // The short is promoted to int, masked, and split by BitConverter into four bytes in
            // host byte order. On little-endian hosts index 0 is the low byte and index 1 the next
            // byte, and only the first instructionLength bytes are used.
            byte[] addressBytes = BitConverter.GetBytes(address & maxAddressRange);

            // For 2-byte headers the low address byte goes to index 1 with MSB-first order and to
            // index 0 otherwise, and addressIndex flips to the other slot for the high byte.
            // Example: address 0x0123 as an MSB-first write gives {0x01, 0x23}; LSB-first gives
            // {0x23, 0x01}.
            if (instructionLength > 1)
            {
                addressIndex = (byte)((byteFirst == SpiByteFirst.Msb) ? 1 : 0); //index 0 or 1 in addressArray
                addressArray[addressIndex] = addressBytes[0];//bits (AddressLength-9):(AddressLength-16)
                addressIndex ^= 1; //index 1 or 0 in addressArray
            }

            // Extended mode puts up to 7 address bits in the byte and leaves out the length field.
            // Non-extended mode puts the length field in bits 5-6, above the masked address bits.
            // Example: short header, non-extended, address 0x05 and 2 data bytes give 0x25.
            if (isAddressExtended)
            {
                addressArray[addressIndex] = addressBytes[instructionLength - 1];//bits (AddressLength-1):(AddressLength-8)
            }
            else
            {
                addressArray[addressIndex] = (byte)(byteLength << 5 | addressBytes[instructionLength - 1]);//bits (AddressLength-1):(AddressLength-8) - first 2 bits are extended bits, second one has address bits
            }

            // The R/W bit is ORed into the same byte that holds the high address bits. Normally
            // reads set it; when the polarity is inverted, writes set it and reads leave it clear.
            // Example: header 0x25 for a read becomes 0xA5.
            if (isRWBitInverted)
            {
                if (!isReadOperation)
                {
                    addressArray[addressIndex] |= RWBit; //set rwbit: 0->read, 1-> write
                }
            }
            else
            {
                if (isReadOperation)
                {
                    addressArray[addressIndex] |= RWBit; //set rwbit: 1->read, 0-> write
                }
            }

            return addressArray;
        }

        /// <summary>
        /// Builds the header plus data for a single-shot write. The header comes from
        /// GetAddressBytes with data.Length as the length, and the data follows, reversed with
        /// MSB-first order. Example: short header, MSB-first, address 0x10 and data {0x01, 0x02}
        /// give address 0x11, header 0x31, and packet {0x31, 0x02, 0x01}.
        /// </summary>
        private byte[] PrepareWriteBuffer(short address, byte[] data)
        {
            byte[] packet = new byte[data.Length + instructionLength];
            SpiByteFirst byteFirst = transactionObj.WriteTransferControl.ByteFirst;

            //special case Address if msb
            byte[] addressArray = GetAddressBytes(address, data.Length, false, true);
            // The data starts right after the header, at index instructionLength.
            int packetIndex = addressArray.Length;

            for (int j = 0; j < instructionLength; j++)
            {
                packet[j] = addressArray[j];
            }

            if (byteFirst == SpiByteFirst.Msb)
            {
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    packet[packetIndex++] = data[i];
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    packet[packetIndex++] = data[i];
                }
            }

            return packet;
        }

        /// <summary>
        /// Copies data into a new array, reversed with MSB-first order, and leaves the caller's
        /// array untouched; no header is added.
        /// </summary>
        private byte[] PrepareWriteBuffer(byte[] data)
        {
            byte[] packet = new byte[data.Length];
            SpiByteFirst byteFirst = transactionObj.WriteTransferControl.ByteFirst;
            int packetIndex = 0;

            if (byteFirst == SpiByteFirst.Msb)
            {
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    packet[packetIndex++] = data[i];
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    packet[packetIndex++] = data[i];
                }
            }

            return packet;
        }
    }
}
