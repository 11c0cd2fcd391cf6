using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HadBoardApi.Fifo;
using HadBoardApi.HadSdp;
using HadSdpSupport.Boards;

namespace HadBoardApi
{
    /// <summary>
    /// Provides a basic interface to a HAD evaluation board. This abstract
    /// class should never be inherited directly to implement a new HAD
    /// evaluation board interface but should instead be inherited by
    /// specialized classes that implement a specific interface protocol for
    /// communication with the HAD evaluation board.
    /// </summary>
    public abstract class HadBoard
    {
        /// <summary>
        /// Defines flags that specify which library capabilities are compiled into the HadBoardApi library.
        /// </summary>
        [Flags]
        public enum CompatibilityFlags
        {
            /// <summary>
            /// Each flag is its own bit, so the two can be combined and tested separately.
            /// </summary>
            Fifo = 1 << 0,
            HadSdp = 1 << 1
        };

        /// <summary>
        /// **THIS EVENT IS DEPRECATED AND WILL NOT BE USED ON FUTURE VERSIONS.**
        /// 
        /// The event is raised when a HAD board sends a firmware update
        /// notification. This event is raised when the value of the
        /// Instance property changes as well as on library startup.
        /// </summary>
        [Obsolete("THIS EVENT IS DEPRECATED AND WILL NOT BE USED ON FUTURE VERSIONS.")]
        public static event EventHandler NeedsFirmwareUpdate;

        /// <summary>
        /// Collection of the detected HAD evaluation boards.
        /// </summary>
        private static List<HadBoard> boards = new List<HadBoard>();

        /// <summary>
        /// Represents the software library capabilities.
        /// </summary>
        private static CompatibilityFlags compatibility = CompatibilityFlags.Fifo | CompatibilityFlags.HadSdp;


        /// <summary>
        /// Gets the selected HAD evaluation board instance.
        /// </summary>
        public static HadBoard Board
        {
            // Set only by FindBoards and the SelectBoard overloads. It can be null when no board
            // was found.
            get; private set;
        }

        /// <summary>
        /// Gets the detected HAD evaluation boards.
        /// </summary>
        public static IEnumerable<HadBoard> Boards
        {
            // Hands out the live list typed as IEnumerable, so a later FindBoards changes what an
            // existing reference enumerates. Enumerating during FindBoards throws.
            get { return boards; }
        }

        /// <summary>
        /// Gets the number of detected boards.
        /// </summary>
        public static int BoardCount
        {
            get { return boards.Count; }
        }

        /// <summary>
        /// Gets the index of the selected board.
        /// </summary>
        public static int BoardIndex
        {
            get
            {
                // Starts at 0, so no selected board and selecting index 0 give the same result.
                int index = 0;
                if(null != Board)
                {
                    // Board is only ever set from an element of boards, but after a later
                    // FindBoards it can hold a board no longer in the list; IndexOf then returns
                    // -1.
                    index = boards.IndexOf(Board);
                }
                return index;
            }
        }

        /// <summary>
        /// Gets or sets the flags that specify which library capabilities are compiled into the HadBoardApi library.
        /// </summary>
        public static CompatibilityFlags Compatibility
        {
            get
            {
                return compatibility;
            }
            set
            {
                // Takes effect only on the next FindBoards; boards already in the list stay there.
                compatibility = value;
            }
        }

        /// <summary>
        /// **THIS PROPERTY IS DEPRECATED AND WILL NOT BE USED ON FUTURE VERSIONS.**
        /// 
        /// Trigger a firmware version update for the boards that have notified of a firmware update.
        /// </summary>
        [Obsolete("THIS PROPERTY IS DEPRECATED AND WILL NOT BE USED ON FUTURE VERSIONS.")]
        public static bool CheckForFirmwareVersionUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the board name.
        /// </summary>
        public string Name
        {
            get; internal set;
        }

        /// <summary>
        /// Gets the hardware instance identifier of the board.
        /// </summary>
        public string InstanceID
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether the FPGA is configured.
        /// </summary>
        public bool IsFpgaConfigured
        {
            // Queries the hardware on every read instead of caching, so two reads can differ.
            get { return GetFpgaConfigurationStatus(); }
        }

        /// <summary>
        /// Gets a value indicating whether a HAD-SDP board interface is available.
        /// </summary>
        public bool HasSdpInterface
        {
            // Derived from SdpInterface, so a subclass that overrides that property also changes
            // this one.
            get { return SdpInterface != null; }
        }

        /// <summary>
        /// Gets a ISdpInterface interface to the board.
        /// </summary>
        public virtual ISdpInterface SdpInterface
        {
            // The base type has no HAD-SDP interface; only subclasses that override this return
            // one.
            get { return null; }
        }

        /// <summary>
        /// Locate and select all HAD boards.
        /// </summary>
        public static void FindBoards()
        {
            // The filter accepts every board, so every board of each enabled connection type is
            // added.
            FindBoards(board => true);
        }

        /// <summary>
        /// Locate and select HAD boards with given names.
        /// </summary>
        public static void FindBoards(params string[] names)
        {
            // Matches names exactly, using the default string comparison. With no names given, the
            // array is empty and no board passes.
            FindBoards(board => names.Contains(board.Name));
        }

        /// <summary>
        /// Locate and select HAD boards using a filter.
        /// </summary>
        public static void FindBoards(Predicate<HadBoard> filter)
        {
            // Clearing first means each call replaces the list rather than appending, so boards
            // found earlier that fail the new filter are dropped.
            boards.Clear();

            if(CheckCompatibility(CompatibilityFlags.Fifo))
            {
                FindFifoBoards(filter);
            }

            if(CheckCompatibility(CompatibilityFlags.HadSdp))
            {
                FindHadSdpBoards(filter);
            }

            // Selects the first board found, FIFO boards before HAD-SDP boards. With no match,
            // Board becomes null and BoardIndex then reports 0.
            Board = boards.FirstOrDefault();
        }

        /// <summary>
        /// Selects the board that corresponds to the given instance identifier.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// The given instanceID is not found in the board list.
        /// </exception>
        public static void SelectBoard(string instanceID)
        {
            bool found = false;
            // A null identifier is rejected separately so it is never compared against the board
            // identifiers.
            if(instanceID != null)
            {
                foreach(HadBoard board in Boards)
                {
                    // Compares exactly and case-sensitively. The first match wins, so if two
                    // boards share an identifier the later one can never be selected this way.
                    if(board.InstanceID.Equals(instanceID))
                    {
                        Board = board;
                        found = true;
                        break;
                    }
                }
                // The selected board stays as it was when no match is found.
                if(!found)
                {
                    throw new InvalidOperationException("A board with the given instance identifier was not found in the collection.");
                }
            }
            else
            {
                throw new ArgumentNullException("instanceID", "The given instance identifier must not be null.");
            }
        }

        /// <summary>
        /// Selects the board that corresponds to the given index in the board list.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The given index is out of the board list range.
        /// </exception>
        public static void SelectBoard(int index)
        {
            // Checks the range before indexing so the caller gets the parameter name and value
            // rather than a bare List index error.
            if(index < 0 || index >= boards.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "The given board index is out of range.");
            }

            Board = boards[index];
        }

        /// <summary>
        /// Returns the hardware instance identifier which corresponds to the given index of the board list.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The given index is out of the board list range.
        /// </exception>
        public static string GetInstanceID(int index)
        {
            string result = string.Empty;

            // Uses the same range rule as SelectBoard(int), so any index valid here is valid
            // there.
            if(index < 0 || index >= boards.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "The given board index is out of range.");
            }

            result = boards[index].InstanceID;

            return result;
        }

        /// <summary>
        /// Returns the firmware version string.
        /// </summary>
        public abstract string GetFirmwareVersion();

        /// <summary>
        /// Returns the software library version string.
        /// </summary>
        public abstract string GetDLLVersion();

        /// <summary>
        /// Initializes the SPI interface. This is called once before any
        /// further SPI calls on one SPI channel. A board supports two
        /// different SPI channels on different physical connections.
        /// </summary>
        /// <param name="channel">SPI channel identifier.</param>
        /// <param name="param">SPI channel parameters.</param>
        /// <param name="isContinuousClockEnabled">Select whether the SPI clock is continuous or only pulsed when required.</param>
        /// <param name="isRWBitInverted">Select whether the SPI read/write convention is inverted.</param>
        /// <param name="isAddressExtended">If 16-bit address support is required, set this to true; otherwise, 8-bit addresses are used. (The FPGA does not need to be configured for this to work.)</param>
        public abstract void SpiInitInterface(short channel, HadSpiParameters param, bool isContinuousClockEnabled, bool isRWBitInverted, bool isAddressExtended);

        /// <summary>
        /// Initializes the SPI interface. This is called once before any
        /// further SPI calls on one SPI channel. A board supports two
        /// different SPI channels on different physical connections.
        /// </summary>
        /// <param name="channel">SPI channel identifier.</param>
        /// <param name="param">SPI channel parameters.</param>
        /// <param name="isContinuousClockEnabled">Select whether the SPI clock is continuous or only pulsed when required.</param>
        /// <param name="isRWBitInverted">Select whether the SPI read/write convention is inverted.</param>
        public void SpiInitInterface(short channel, HadSpiParameters param, bool isContinuousClockEnabled, bool isRWBitInverted)
        {
            // Defaults to 8-bit addresses.
            SpiInitInterface(channel, param, isContinuousClockEnabled, isRWBitInverted, false);
        }

        /// <summary>
        /// Initializes the SPI interface. This is called once before any
        /// further SPI calls on one SPI channel. A board supports two
        /// different SPI channels on different physical connections.
        /// </summary>
        /// <param name="channel">SPI channel identifier.</param>
        /// <param name="param">SPI channel parameters.</param>
        /// <param name="isContinuousClockEnabled">Select whether the SPI clock is continuous or only pulsed when required.</param>
        public void SpiInitInterface(short channel, HadSpiParameters param, bool isContinuousClockEnabled)
        {
            // Defaults to the normal read/write convention and 8-bit addresses.
            SpiInitInterface(channel, param, isContinuousClockEnabled, false, false);
        }

        /// <summary>
        /// Initializes the SPI interface with a pulsed clock, the default
        /// read/write convention and 8-bit addresses.
        /// </summary>
        /// <param name="channel">SPI channel identifier.</param>
        /// <param name="param">SPI channel parameters.</param>
        public void SpiInitInterface(short channel, HadSpiParameters param)
        {
            // Defaults to a pulsed clock, the normal read/write convention and 8-bit addresses.
            SpiInitInterface(channel, param, false, false, false);
        }

        /// <summary>
        /// Loads the SPI configuration parameters to the selected board SPI interface.
        /// </summary>
        /// <param name="param">SPI channel parameters.</param>
        public abstract void SpiInitChannel(HadSpiParameters param);

        /// <summary>
        /// Acquires the exclusive board SPI interface and writes commands and data to the board SPI interface.
        /// </summary>
        /// <remarks>
        /// Write commands and data are double-buffered on the FPGA. After a
        /// group of write transactions has been packed into an array and
        /// passed to this function, the group of writes are spawned into the
        /// SPI transmitter.
        /// </remarks>
        /// <param name="writeData">Clocked data to be sent, double-buffered on FPGA.</param>
        public abstract void SpiWriteRaw(byte[] writeData);

        /// <summary>
        /// Acquires the exclusive board SPI interface and writes a single
        /// register location on the attached HAD chip.
        /// </summary>
        /// <remarks>
        /// If the write operation is successful, the specified HAD chip data
        /// is updated with the supplied value over the board SPI interface.
        /// If the write operation is unsuccessful, an error is logged. No
        /// return data is available from this function. This function is
        /// suitable for writing single and group registers on the HAD chip.
        /// </remarks>
        /// <param name="address">Register address to be written on the HAD chip. Supports 8-bit and 16-bit address mode (depending on how DLL was configured). 8-bit mode: 8-bit register address in least significant byte of 16-bit argument.</param>
        /// <param name="data">Array of unsigned data bytes to be written. (Ignored for records; set to NULL.)</param>
        public abstract void SpiWrite(short address, byte[] data);

        /// <summary>
        /// Acquires the exclusive board SPI interface and writes a single byte
        /// to a register location on the attached HAD chip.
        /// </summary>
        /// <param name="address">Register address to be written on the HAD chip.</param>
        /// <param name="data">Unsigned data byte to be written.</param>
        public void SpiWrite(short address, byte data)
        {
            // Wraps the byte in a one-element array and sends it through the array overload of
            // SpiWrite.
            SpiWrite(address, new byte[] { data });
        }

        /// <summary>
        /// Acquires the exclusive board SPI interface and writes a single register location on the attached HAD chip.
        /// </summary>
        /// <remarks>
        /// If the write operation is successful, the specified HAD chip data
        /// is updated with the supplied value over the board SPI interface.
        /// If the write operation is unsuccessful, an error is logged. No
        /// return data is available from this function. This function is
        /// suitable for writing messages.
        /// </remarks>
        /// <param name="address">
        /// Record address messages array to be written on the HAD chip. Supports 8-bit address mode only. Bit 8 indicates whether the message has path-specific information.
        /// 
        /// 8-bit mode: 8-bit register address in least significant byte of 16-bit argument.
        /// </param>
        public abstract void SpiWrite(short[] address, byte[] data);

        /// <summary>
        /// Acquires the exclusive board SPI interface and clocks data out of the board SPI interface.
        /// </summary>
        /// <remarks>
        /// No write commands and data are sent out as part of this call.
        /// </remarks>
        /// <param name="writeData">Array of unsigned bytes to clock data to.</param>
        /// <param name="length">Length of the captured return data.</param>
        public abstract byte[] SpiReadRaw(byte[] writeData, int length);

        /// <summary>
        /// Acquires the exclusive board SPI interface and reads a register located on the attached HAD chip.
        /// </summary>
        /// <param name="address">Board register address from which to read. This register must be accepted by the FPGA on the HAD-EVB-04 or it will not respond known values.</param>
        /// <param name="length">Number of values to be read.</param>
        public abstract byte[] SpiRead(short address, int length);

        /// <summary>
        /// Acquires the exclusive board SPI interface and reads a single byte
        /// from a register located on the attached HAD chip.
        /// </summary>
        /// <param name="address">Board register address from which to read.</param>
        public byte SpiRead(short address)
        {
            byte[] values = SpiRead(address, 1);
            // Relies on the implementation returning at least one byte when one is requested; an
            // empty result would throw here.
            return values[0];
        }

        /// <summary>
        /// Acquires the exclusive board SPI interface and reads a message located on the attached HAD chip.
        /// </summary>
        /// <param name="address">
        /// Record address passed in by the caller to be read.
        /// 
        /// Bit 8 (0x100) indicates whether the message has path-specific information.
        /// </param>
        public abstract byte[] SpiRead(short[] address);

        /// <summary>
        /// Acquires the exclusive board SPI interface and bursts read a number of consecutive locations located on the attached HAD chip.
        /// </summary>
        /// <remarks>
        /// Data provided for the address argument is ignored. Note that this
        /// function will not ordinarily work when using the FPGA to buffer
        /// SPI data to the HAD chip.
        /// </remarks>
        /// <param name="address">Ignored.</param>
        /// <param name="length">Number of values to be read.</param>
        public abstract byte[] SpiReadDataStream(short address, int length);

        /// <summary>
        /// Sends commands to the USB IO pins on controller.
        /// </summary>
        /// <remarks>
        /// USB pins control a pass transistor that can isolate the additional
        /// FPGA IO pins from the HAD payload connector. Setting usb1 through
        /// usb5 to 0 isolates all FPGA IOs, but SPI is still available for
        /// updating the FPGA memory on subsequent configurations.
        /// </remarks>
        /// <param name="usb1">0=low, 1=high, 2=don't care.</param>
        /// <param name="usb2">0=low, 1=high, 2=don't care.</param>
        /// <param name="usb3">0=low, 1=high, 2=don't care.</param>
        /// <param name="usb4">0=low, 1=high, 2=don't care.</param>
        /// <param name="usb5">0=low, 1=high, 2=don't care.</param>
        public abstract void ControlUsbIO(short usb1, short usb2, short usb3, short usb4, short usb5);

        /// <summary>
        /// Loads the FPGA configuration.
        /// </summary>
        /// <remarks>
        /// Uses the FPGA SPI interface on the EVB FPGA97 board controller to
        /// download a configuration. A Xilinx FPGA configuration file is
        /// assumed. The designated FPGA configuration file is included along
        /// with the HAD specific applications to setup a particular DSP
        /// block, NCO, interpolator, filter, or other FPGA configurable
        /// feature.
        /// </remarks>
        /// <param name="filePath">FPGA configuration file including path for input. If argument is NULL, uses a default configuration and does not further manipulate the VADJUST voltage if this parameter is set to NULL.</param>
        public abstract void ConfigureFpga(string filePath);

        /// <summary>
        /// Loads the FPGA configuration.
        /// </summary>
        /// <remarks>
        /// Uses the FPGA SPI interface on the EVB FPGA97 board controller to
        /// download a configuration. A Xilinx FPGA configuration file is
        /// assumed. The designated FPGA configuration file is included along
        /// with the HAD specific applications to setup a particular DSP
        /// block, NCO, interpolator, filter, or other FPGA configurable
        /// feature.
        /// </remarks>
        /// <param name="filePath">
        /// FPGA configuration file including path for input. If argument is NULL, uses a default configuration.
        /// </param>
        /// <param name="isVAdjustOverrideEnabled">
        /// Force override of VADJUST to the desired level.
        /// </param>
        /// <param name="vAdjust">
        /// Desired VADJUST level, default of 1.9V is nominal.
        /// </param>
        public abstract void ConfigureFpga(string filePath, bool isVAdjustOverrideEnabled, double vAdjust);

        /// <summary>
        /// Select the FPGA output width to 8 bits (0), 16 bits (1), or 32 bits (2).
        /// </summary>
        /// <param name="mode">Output mode. Invalid arguments are ignored.</param>
        public abstract void SelectOutputWidth(short mode);

        /// <summary>
        /// Fills FPGA FIFOs with configured data.
        /// </summary>
        /// <param name="fillLength">The number of total words to be directed to fill the FIFO. The word length is set by selecting a valid FIFO output width setting (see SelectOutputWidth function).</param>
        public abstract void FillFifos(int fillLength);

        /// <summary>
        /// Fills FPGA FIFOs with configured data and then waits for the given time.
        /// </summary>
        /// <param name="fillLength">The number of total words to be directed to fill the FIFO.</param>
        /// <param name="millisecondsTimeout">Time to wait after the fill request, in milliseconds.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The given timeout is negative.
        /// </exception>
        public void FillFifos(int fillLength, int millisecondsTimeout)
        {
            // Rejects a negative timeout before the fill request, so an invalid call never starts
            // a fill.
            if(millisecondsTimeout < 0)
            {
                throw new ArgumentOutOfRangeException("millisecondsTimeout", millisecondsTimeout, "The given timeout value must not be negative.");
            }

            FillFifos(fillLength);

            // Zero skips the sleep and returns right after the fill request.
            if(millisecondsTimeout > 0)
            {
                // Blocks the calling thread for the whole wait; the fill itself has already been
                // requested.
                Thread.Sleep(millisecondsTimeout);
            }
        }

        /// <summary>
        /// Captures FIFO full flag.
        /// </summary>
        /// <remarks>
        /// This information is valuable to know when the capture FIFO contains useful data. If a larger number of samples have been asked for to fill the FIFO than the FIFO off-board depth, then only the capture FIFO depth will fill up and only the maximum number of samples will be captured in total.
        /// </remarks>
        /// <param name="fifoChannel">
        /// The fifo to probe: 0 or 1.
        /// </param>
        public abstract bool GetFifoFullFlag(short fifoChannel);

        /// <summary>
        /// Captures a number of words collected in a 16-bit capture FIFO.
        /// </summary>
        /// <param name="data">Array of 16-bit unsigned words captured.</param>
        /// <param name="numWords">Number of words to be read.</param>
        /// <param name="fifoChannel">The FIFO to be read, pass 0 or 1 as argument.</param>
        public abstract void CaptureFifoWords(ushort[] data, int numWords, short fifoChannel);

        /// <summary>
        /// Captures a number of words collected in a 16-bit capture FIFO.
        /// </summary>
        /// <param name="numWords">Number of words to be read.</param>
        /// <param name="fifoChannel">The FIFO to be read, pass 0 or 1 as argument.</param>
        public ushort[] CaptureFifoWords(int numWords, short fifoChannel)
        {
            // Allocates exactly numWords entries, so the buffer length matches the count handed to
            // the abstract overload. A negative count throws here before any hardware access.
            ushort[] data = new ushort[numWords];
            CaptureFifoWords(data, numWords, fifoChannel);
            return data;
        }

        /// <summary>
        /// Captures a number of bytes collected in an 8-bit capture FIFO.
        /// </summary>
        /// <param name="data">Array of 8-bit unsigned bytes captured.</param>
        /// <param name="numBytes">Number of bytes to be read.</param>
        /// <param name="fifoChannel">The FIFO to be read, pass 0 or 1 as argument.</param>
        public abstract void CaptureFifoBytes(byte[] data, int numBytes, short fifoChannel);

        /// <summary>
        /// Captures a number of bytes collected in an 8-bit capture FIFO.
        /// </summary>
        /// <param name="numBytes">Number of bytes to be read.</param>
        /// <param name="fifoChannel">The FIFO to be read, pass 0 or 1 as argument.</param>
        public byte[] CaptureFifoBytes(int numBytes, short fifoChannel)
        {
            // Allocates exactly numBytes entries, so the buffer length matches the count handed to
            // the abstract overload. A negative count throws here before any hardware access.
            byte[] data = new byte[numBytes];
            CaptureFifoBytes(data, numBytes, fifoChannel);
            return data;
        }
        
        /// <summary>
        /// Performs one or more SPI transactions to the FPGA 16-bit SPI register set.
        /// </summary>
        /// <param name="addressArray">SPI 16-bit write addresses for FPGA SPI register set.</param>
        /// <param name="dataArray">SPI 16-bit write data array for FPGA SPI register set.</param>
        public abstract void FpgaSpiWrite(ushort[] addressArray, ushort[] dataArray);

        /// <summary>
        /// Performs a single SPI write transaction to the FPGA 16-bit SPI register set.
        /// </summary>
        /// <param name="address">SPI 16-bit write address for FPGA SPI register set.</param>
        /// <param name="data">SPI 16-bit write data for FPGA SPI register set.</param>
        public void FpgaSpiWrite(ushort address, ushort data)
        {
            // Wraps the address and the data in one-element arrays so the two arrays passed on
            // always have equal length.
            FpgaSpiWrite(new ushort[] { address }, new ushort[] { data });
        }

        /// <summary>
        /// Performs SPI transactions to the FPGA 16-bit SPI register set.
        /// </summary>
        /// <param name="addressArray">SPI 16-bit read addresses for FPGA SPI register set.</param>
        public abstract ushort[] FpgaSpiRead(ushort[] addressArray);

        /// <summary>
        /// Performs a single SPI read transaction to the FPGA 16-bit SPI register set.
        /// </summary>
        /// <param name="address">SPI 16-bit read address for FPGA SPI register set.</param>
        public ushort FpgaSpiRead(ushort address)
        {
            ushort[] values = FpgaSpiRead(new ushort[] { address });
            // Relies on the implementation returning one value for each requested address; an
            // empty result would throw here.
            return values[0];
        }

        /// <summary>
        /// Writes the 16-bit write array through the FPGA to the attached HAD chip.
        /// </summary>
        /// <remarks>
        /// The function works with the Xilinx FPGA selected and configured for a particular HAD-FMC chip. Depending on the data word size selected on the HAD-EVB-04, the 16-bit array can be sent in 8, 16, or 32-bit words.
        /// </remarks>
        /// <param name="address">Board register address to be written.</param>
        /// <param name="data">Array of unsigned words to be written. (Ignored for records; set to NULL.)</param>
        public abstract void DataWrite(int address, ushort[] data);

        /// <summary>
        /// Performs the 16-bit array read through the FPGA from the attached HAD chip.
        /// </summary>
        /// <param name="address">Board register address to be read.</param>
        /// <param name="readLength">Length of returned data array.</param>
        public abstract ushort[] DataRead(int address, int readLength);

        /// <summary>
        /// Test the configuration done status on hardware.
        /// </summary>
        protected abstract bool GetFpgaConfigurationStatus();

        /// <summary>
        /// HadBoard constructor.
        /// </summary>
        protected internal HadBoard(string instanceID)
        {
            // The identifier is fixed at construction, and SelectBoard and GetInstanceID rely on
            // it not changing.
            InstanceID = instanceID;
        }

        /// <summary>
        /// Adds the FIFO boards that pass the filter to the board list.
        /// </summary>
        private static void FindFifoBoards(Predicate<HadBoard> filter)
        {
            // Each returned identifier becomes one FifoBoard, built before the filter runs so the
            // filter can look at its properties.
            string[] instanceIDs = FifoInterface.FindHardware();
            foreach(string instanceID in instanceIDs)
            {
                TryAddBoard(new FifoBoard(instanceID), filter);
            }
        }

        /// <summary>
        /// Adds the HAD-SDP boards that pass the filter to the board list.
        /// </summary>
        private static void FindHadSdpBoards(Predicate<HadBoard> filter)
        {
            // Refresh runs before AttachedBoards is read so the list reflects boards attached at
            // this moment.
            IControllerBoardManager manager = HadSdpSupport.Hardware.ControllerBoardManager;
            manager.Refresh();
            foreach(IControllerBoard controllerBoard in manager.AttachedBoards)
            {
                // Each attached controller board gets a new wrapper, so earlier HadBoard instances
                // for the same hardware are not reused.
                TryAddBoard(new HadSdpBoard(controllerBoard), filter);
            }
        }

        /// <summary>
        /// Adds the board to the board list if it passes the filter.
        /// </summary>
        private static void TryAddBoard(HadBoard board, Predicate<HadBoard> filter)
        {
            // The filter receives a fully built board, so it can test Name or InstanceID. A board
            // it rejects is simply not added.
            if(filter(board))
            {
                boards.Add(board);
            }
        }

        /// <summary>
        /// Checks whether all the given capabilities are enabled.
        /// </summary>
        private static bool CheckCompatibility(CompatibilityFlags value)
        {
            // All requested bits must be set, not just any of them. For example, with
            // compatibility = Fifo (1) and value = Fifo | HadSdp (3), 1 & 3 = 1 is not equal to 3,
            // so this returns false.
            return (compatibility & value) == value;
        }
    }

    /// <summary>
    /// Defines the available SPI parameters. Overloded constructor helps to choose between boolean values or short values.
    /// </summary>
    public struct HadSpiParameters
    {
        /// <summary>
        /// Defines whether the SPI instruction or address is 8-bits long (false) or 16-bits long (true).
        /// </summary>
        public short LongInst;

        /// <summary>
        /// Defines whether the SPI data is sent least significant bit first (true) or most significant bit first (false).
        /// </summary>
        public short LsbFirst;

        /// <summary>
        /// Defines whether the 0 is the read state (false) or write (true).
        /// </summary>
        public short SdoActive;

        /// <summary>
        /// HadSpiParameters constructor.
        /// </summary>
        public HadSpiParameters(short longInst, short lsbFirst, short sdoActive)
        {
            // Values are stored as given; nothing here limits them to 0 or 1.
            this.LongInst = longInst;
            this.LsbFirst = lsbFirst;
            this.SdoActive = sdoActive;
        }

        /// <summary>
        /// HadSpiParameters constructor.
        /// </summary>
        public HadSpiParameters(bool longInst, bool lsbFirst, bool sdoActive)
        {
            // Convert.ToInt16 maps true to 1 and false to 0, so this matches the short constructor
            // called with 1 or 0.
            this.LongInst = Convert.ToInt16(longInst);
            this.LsbFirst = Convert.ToInt16(lsbFirst);
            this.SdoActive = Convert.ToInt16(sdoActive);
        }
    }
}
