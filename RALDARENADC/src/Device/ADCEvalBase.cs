using System;
using System.Collections;
using System.Collections.Generic;
using HadBoardApi;
using System.Threading;
using System.Timers;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// This is the base class for all supported RALDAREN ADC evaluation hardware.
    /// </summary>
    public abstract class ADCEvalBase : IBoard
    {
        #region ENUMERATIONS
        /// <summary>
        /// Values are passed straight to the board as a short, so None, A, B and Dual must keep the
        /// numbers 0 to 3.
        /// </summary>
        public enum FIFOChannel : int { None = 0, A, B, Dual }
        /// <summary>
        /// Flag values tested with a bitwise AND in WaitForFill, so PollFullFlag (16) must stay a
        /// bit distinct from NoSuspend (1).
        /// </summary>
        public enum FIFOFillMode : int { NoSuspend=1, PollFullFlag=1<<4 }
        // Enum values that correspond to board SEL2-0
        // Valid chip selects in the FPGA interface
        public enum SPIChipSelect : int { None = -1, CS_FPGA, CSB_1, CSB_2, CSB_3, CSB_4, CSB_5, CSB_6, CSB_7, CSB_8, CSB_9, CSB_10, CSB_11, CSB_12, CSB_13, CSB_14, CSB_15 }
        /// <summary>
        /// Names here are compared by value in FindPreferredBoard; several board model strings map
        /// to the same member, such as both HADv6 variants.
        /// </summary>
        public enum EvalBoardType : int { A, B, C, C_GX, HADv6, SDPH1, ADS7V1, ADS7V2, None = -1 }
        // Device ID of a converter that is not identified over SPI (the -1 of name-only devices).
        public enum DevID : int { Pin_compatible = -1 }
        #endregion // ENUMERATIONS

        #region CONSTANTS
        private const byte _READ_TEST_VALUE = 0xaa;
        #endregion // CONSTANTS

        #region PRIVATE_VARIABLES
        private EvalBoardType _board_type;
        private Int16 _device_index;
        private FIFOChannel _channel;
        private FIFOFillMode _fill_mode;
        private SPIChipSelect _chip_select;
        private int _fill_delay;
        private string _name;
        private System.Timers.Timer _poll_timer;
        #endregion // VARIABLES

        #region CONSTRUCTORS
        /// <summary>
        /// Create a new evaluation board control.
        /// </summary>
        /// <param name="board_type">The type of evaluation board.</param>
        /// <param name="device_index">The index of the evaluation board.</param>
        protected ADCEvalBase(EvalBoardType board_type, Int16 device_index)
        {
            _board_type = board_type;
            _device_index = device_index;
            // The constructor selects the board on the shared HadBoard interface to read its name,
            // so constructing a board changes the current selection.
            _name = GetBoardName(device_index);
            _channel = FIFOChannel.A;
            _fill_mode = FIFOFillMode.NoSuspend;
            _chip_select = SPIChipSelect.None;
            // Default wait of 30 ms between starting a fill and reading, used only when
            // PollFullFlag is not set.
            _fill_delay = 30;
            // The timer bounds the full-flag polling loop in WaitForFill; its 1000 ms default is
            // the poll timeout exposed as MaxPollTime.
            _poll_timer = new System.Timers.Timer(1000);
            _poll_timer.Elapsed += new System.Timers.ElapsedEventHandler(_poll_timer_Elapsed);
        }
        #endregion // CONSTRUCTORS

        #region PUBLIC_PROPERTIES
        /// <summary>
        /// The type of evaluation board.
        /// </summary>
        public EvalBoardType BoardType
        {
            get { return _board_type; }
        }

        /// <summary>
        /// A deprecated way to retrieve the type of evaluation board.
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The index of the evaluation board.
        /// </summary>
        public Int16 DeviceIndex
        {
            get { return _device_index; }
        }

        /// <summary>
        /// Gets or sets the data channel to which to apply the fill mode.
        /// </summary>
        public FIFOChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        /// <summary>
        /// Gets or sets the fill mode.
        /// </summary>
        public FIFOFillMode FillMode
        {
            get { return _fill_mode; }
            set { _fill_mode = value; }
        }

        /// <summary>
        /// Gets or sets the delay in milliseconds to wait between starting the FIFO fill
        /// and reading the data.  This value is ignored when not using NoSuspend fill mode.
        /// </summary>
        public int FillDelay
        {
            get { return _fill_delay; }
            set { _fill_delay = value; }
        }

        /// <summary>
        /// Get or set the FIFO poll timeout.
        /// </summary>
        public int MaxPollTime
        {
            get { return (int)_poll_timer.Interval; }
            // Setting this while a poll is running restarts the interval under System.Timers.Timer
            // rules.
            set { _poll_timer.Interval = value; }
        }

        /// <summary>
        /// Gets the SPI chip select if selected.
        /// </summary>
        public SPIChipSelect ChipSelect
        {
            get { return _chip_select; }
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                // HadBoard holds one current board for all instances, so every board access must
                // select this board first.
                HadBoard.SelectBoard(_device_index);
                return HadBoard.Board.GetFirmwareVersion();
            }
        }

        /// <summary>
        /// Gets the USB instance name.
        /// </summary>
        public string InstanceName
        {
            get
            {
                return HadBoard.GetInstanceID(_device_index);
            }
        }
        #endregion // PROPERTIES

        #region STATIC_PROPERTIES
        /// <summary>
        /// Gets the DLL version.
        /// </summary>
        public static string DLLVersion
        {
            get { return HadBoard.Board.GetDLLVersion(); }
        }
        #endregion // STATIC_PROPERTIES

        #region PUBLIC_METHODS
        /// <summary>
        /// Get the class name and USB instance name.
        /// </summary>
        /// <returns>Returns the class name and USB instance name.</returns>
        public override string ToString()
        {
            return Name + " (" + InstanceName + ")";
        }

        /// <summary>
        /// This method finds the SPI interface connected to this board and returns it
        /// </summary>
        /// <param name="sp_list">A list of SPI interfaces to search.</param>
        /// <returns>Returns an (IList) object as a generic to allow iteration through
        /// all ADC objects which are controlled by SPI.</returns>
        public virtual int FindConnected(System.Collections.IList sp_list)
        {
            // Stays -1 when no entry is an ADC that answers on this board, or when a timeout cuts
            // the search short.
            int result = -1;
            HadBoard.SelectBoard(_device_index);
            try
            {
                for (int i = 0; i < sp_list.Count; ++i)
                {
                    // Entries that are not ADCBase subclasses are skipped, so the list may hold
                    // other interface types.
                    if (sp_list[i].GetType().IsSubclassOf(typeof(ADCBase)) && IsConnected(sp_list[i] as ADCBase))
                    {
                        result = i;
                        break;
                    }
                }
            }
            catch (System.TimeoutException) { }
            return result;
        }

        /// <summary>
        /// Test the board to see if it connected to the specified ADC.
        /// </summary>
        /// <param name="adc">An ADC that is to be tested.</param>
        /// <returns>Returns True if ADC has been tested and is connected to the board.
        /// Returns False otherwise.</returns>
        public bool IsConnected(ADCBase adc)
        {
            bool result = false;
            // Only SPI-programmed ADCs are tested, and the ID check runs before ConfirmConnection
            // so the chip select is already set up.
            if ((adc.ProgramMethod == DeviceProgramMethod.SPI) && CheckDeviceID(adc.GetChipSelect(_board_type), adc.DeviceID))
            {
                if (adc.ConfirmConnection(this))
                {
                    // A device ID of 0 or 255 cannot be told apart from an idle or floating bus,
                    // so a write and read-back test is required instead.
                    if ((adc.DeviceID == 0) || (adc.DeviceID == 255))
                        result = ReadTest(adc);
                    else
                        result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Read the Device ID and assert it is the correct device.
        /// </summary>
        /// <param name="chip_select">The chip select on this board the device is connected on.</param>
        /// <param name="device_id">The expected device ID.</param>
        /// <returns>Returns True if the device ID matches the expected device ID.  False otherwise.</returns>
        protected virtual bool CheckDeviceID(SPIChipSelect chip_select, int device_id)
        {
            bool result = false;
            if (chip_select != SPIChipSelect.None)
            {
                Select(chip_select);
                // Read the silicon revision and device ID
                byte revdid = Read(0x01);
                if (revdid != 0xff)
                    result = ((byte)device_id == revdid);
            }
            
            return result;
        }

        /// <summary>
        /// This method verifies the SPI communications by writing to the  SPI read back
        /// address the value of 0xAA.
        /// </summary>
        /// <param name="adc">The ADC to be interrogated about the read back register. Different
        /// ADCs may use different read back registers.</param>
        /// <returns>Returns True when SPI communications were verified.</returns>
        protected virtual bool ReadTest(ADCBase adc)
        {
            // The original value is saved first so the test leaves the register as it found it.
            byte tmp = Read(adc.ReadTestAddress);   // Get existing value from register
            Write(adc.ReadTestAddress, _READ_TEST_VALUE);
            Write(0xff, 0x01); // This is to refresh the edge of the board in case the chip select we're on is now the same as the base address
            // State is captured before the restore, since after the restore the register no longer
            // holds the test value.
            bool state = (Read(adc.ReadTestAddress) == _READ_TEST_VALUE);
            Write(adc.ReadTestAddress, tmp);   // Restore the existing value in register
            Write(0xff, 0x01); // This is to refresh the edge of the board in case the chip select we're on is now the same as the base address
            return state;
        }

        /// <summary>
        /// Start a fill of 1 or more of the FIFOs.  Use Channel, FillMode, and FillDelay to control the behavior of this method.
        /// </summary>
        /// <param name="fillLength">Number of data samples in each FIFO.</param>
        public virtual void StartFill(int fillLength)
        {
            HadBoard.SelectBoard(_device_index);
            HadBoard.Board.FillFifos(fillLength, 0);
        }

        /// <summary>
        /// Wait for the FIFO to fill.  Which method is used depends on FillMode.  Otherwise gets delay from FillDelay.
        /// If using PollFullFlag, uses MaxPollTime to determine the length of the polling loop.
        /// </summary>
        /// <exception cref="System.TimeoutException">Raised when the fill flag is not detected within the timeout interval.</exception>
        public virtual void WaitForFill()
        {
            bool full = false;
            // Polling applies whenever the PollFullFlag bit is set, even if other bits are also
            // set.
            if ((_fill_mode & FIFOFillMode.PollFullFlag) > 0)
            {
                HadBoard.SelectBoard(_device_index);
                _poll_timer.Start();
                // The Elapsed handler stops the timer, which ends this loop; each pass sleeps 10
                // ms, so a 1000 ms timeout allows about 100 polls.
                while (_poll_timer.Enabled)
                {
                    full = HadBoard.Board.GetFifoFullFlag((short)_channel);
                    if (full) break;
                    Thread.Sleep(10);
                }
                // Stopped here only when the flag was seen before the timeout, so the next
                // WaitForFill starts a fresh interval.
                if (_poll_timer.Enabled) _poll_timer.Stop();
            }
            else
            {
                Thread.Sleep(_fill_delay);
                // Without polling there is no way to know, so the fill is assumed complete after
                // the delay and no timeout is ever raised.
                full = true;
            }
            if (!full)
                throw new TimeoutException("Error: Timed out while attempting to fill FIFO(s).");
        }

        /// <summary>
        /// Capture the samples that have been stored in the specified Channel.
        /// </summary>
        /// <param name="data">A previously allocated array into which the data is to be written.  The array length MUST be sufficient or a buffer overrun will occur.</param>
        /// <param name="length">The length of the array.</param>
        public virtual void Capture(byte[] data, int length)
        {
            HadBoard.SelectBoard(_device_index);
            HadBoard.Board.CaptureFifoBytes(data, length, (short)_channel);
        }

        /// <summary>
        /// Select the SPI chip select and set the SPI protocol with default parameters.
        /// </summary>
        /// <param name="chip_select">The SPI interface chip select to select.</param>
        public virtual void Select(SPIChipSelect chip_select)
        {
            // Default SPI parameters used for every plain Select, including the device ID check.
            Select(chip_select, new HadSpiParameters(1, 0, 1));
        }

        /// <summary>
        /// Select the SPI chip select and set the SPI protocol with specific conditions.
        /// </summary>
        /// <param name="chip_select">The SPI interface chip select to select.</param>
        /// <param name="spi_params">Details the specific SPI communications protocol.</param>
        public virtual void Select(SPIChipSelect chip_select, HadSpiParameters spi_params)
        {
            Select(chip_select, spi_params, false);
        }

        /// <summary>
        /// Select the SPI chip select and set the SPI protocol with specific conditions.
        /// </summary>
        /// <param name="chip_select">The SPI interface chip select to select.</param>
        /// <param name="spi_params">Details the specific SPI communications protocol.</param>
        /// <param name="isAddressExtended">Details whether to use a 2-byte address when reading and writing via SPI</param>
        public virtual void Select(SPIChipSelect chip_select, HadSpiParameters spi_params, bool isAddressExtended)
        {
            // None (-1) is rejected with an exception rather than sent to the board, so callers
            // must map devices without a chip select first.
            if (chip_select != SPIChipSelect.None)
            {
                HadBoard.SelectBoard(_device_index);
                HadBoard.Board.SpiInitInterface((short)chip_select, spi_params, false, false, isAddressExtended);
                // Recorded only after the interface is set up; ADCEvalC relies on this value to
                // decide whether to add its address offset.
                _chip_select = chip_select;
            }
            else
                throw new ADCEvalException("Error: This device does not have a valid chip select.");
        }

        /// <summary>
        /// Read a single byte from the specified SPI address.
        /// </summary>
        /// <param name="address">The 8-bit register address.</param>
        /// <returns>Returns the contents of the register as a byte.</returns>
        public byte Read(Int16 address)
        {
            return Read(address, 1)[0];
        }

        /// <summary>
        /// Read one or more bytes form a serial device.
        /// </summary>
        /// <param name="address">The SPI address to write the data.</param>
        /// <param name="count">The number of bytes to write to the device.</param>
        /// <returns>Returns a byte array of the data that was read from the device.</returns>
        public virtual byte[] Read(Int16 address, int count)
        {
            byte[] test = new byte[count];
            HadBoard.SelectBoard(_device_index);
            // The board allocates the returned array; count sets how many bytes are read.
            return HadBoard.Board.SpiRead(address, count);
        }

        /// <summary>
        /// Write a single byte of data to a register at the specified SPI address.
        /// </summary>
        /// <param name="address">The register address on the device to write.</param>
        /// <param name="data">The 8-bit data to be written to the device.</param>
        public void Write(Int16 address, byte data)
        {
            byte[] array = { data };
            // Goes through the virtual overload, so subclass address and write handling also
            // applies to single-byte writes.
            Write(address, array, 1);
        }

        /// <summary>
        /// Write data to a device by SPI bus transaction.
        /// </summary>
        /// <param name="address">The SPI address to write the data.</param>
        /// <param name="data">The byte[] data to be written to the device.</param>
        /// <param name="count">The number of bytes to write to the device.</param>
        public virtual void Write(Int16 address, byte[] data, int count)
        {
			HadBoard.SelectBoard(_device_index);
			// The whole data array is sent; count is not passed on to the board.
			HadBoard.Board.SpiWrite(address, data);           
        }

        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS
        private void _poll_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping the timer is the signal that ends the polling loop in WaitForFill.
            _poll_timer.Stop();
        }
        #endregion // PRIVATE_METHODS

        #region STATIC_METHODS
        /// <summary>
        /// Returns an IList of all evaluation boards (type ADCEvalBase).
        /// </summary>
        /// <returns>Returns the IList of ADCEvalBase evaluation boards.</returns>
        public static IList GetBoardList()
        {
            // Always 1, so every found board is checked against the known model names.
            int flag = 1; //  This is due to not knowing the eval board type before instantiating it
            ArrayList board_list = new ArrayList();

            // Enumeration must run before BoardCount is read, since the count comes from the last
            // search.
            HadBoard.FindBoards();
            int numBoards = HadBoard.BoardCount;
            for (Int16 i = 0; i < numBoards; ++i)
            {
                string local_board_name = GetBoardName(i);

                if (flag == 1)
                {
                    // Names are matched case-insensitively; boards with an unknown name are left
                    // out, so list positions can differ from device indexes.
                    if (local_board_name.ToUpper().Equals("HSC-ADC-EVALA"))
                        board_list.Add(new ADCEvalA(i));
                    else if (local_board_name.ToUpper().Equals("HSC-ADC-EVALB"))
                        board_list.Add(new ADCEvalB(i));
                    else if (local_board_name.ToUpper().Equals("HSC-ADC-EVALC"))
                        board_list.Add(new ADCEvalC(EvalBoardType.C, i));
                    else if (local_board_name.ToUpper().Equals("HSC-ADC-EVALC-GX"))
                        board_list.Add(new ADCEvalC(EvalBoardType.C_GX, i));
                    else if (local_board_name.ToUpper().Equals("HADV6"))
                        board_list.Add(new ADCEvalC(EvalBoardType.HADv6, i));
                    else if (local_board_name.ToUpper().Equals("HADV6-FMC"))
                        board_list.Add(new ADCEvalC(EvalBoardType.HADv6, i));
                    else if (local_board_name.ToUpper().Equals("SDP-H1"))
                        board_list.Add(new ADCEvalC(EvalBoardType.SDPH1, i));
                    else if (local_board_name.ToUpper().Equals("ADS7V1"))
                        board_list.Add(new ADCEvalC(EvalBoardType.ADS7V1, i));
                    else if (local_board_name.ToUpper().Equals("ADS7V2"))
                        board_list.Add(new ADCEvalC(EvalBoardType.ADS7V2, i));
                }
            }
            return board_list;
        }

        /// <summary>
        /// This method finds the first connected board from an array of evaluation boards
        /// in a connected configuration.
        /// </summary>
        /// <param name="board_list">A list of available boards which have been scanned previously. </param>
        /// <returns>Return the index of the connected evaluation board within the board list.
        /// Returns -1 when no connected boards were found.</returns>
        public static int FindConnectedBoard(IList board_list, ADCBase adc, int start_index)
        {
            if (adc != null)
            {
                // Starting at start_index lets a caller continue the search past an earlier match.
                for (int i = start_index; i < board_list.Count; ++i)
                {
                    try
                    {
                        // A list entry that is not an ADCEvalBase would make this a null
                        // reference, which is not caught here.
                        if ((board_list[i] as ADCEvalBase).IsConnected(adc))
                            return i;
                    }
                    catch (ADCException) { continue; }
                }
            }
            return -1;
        }

        /// <summary>
        /// This method searches the list of evaluation boards and looks for a connected
        /// board.  If a connected board of the same type as the preferred board is not
        /// found, then it looks for any connected board.  If there are multiple boards of
        /// the same (preferred) type, then it looks for the one at the specified index.
        /// If none are found, then board with the next highest index is used.
        /// </summary>
        /// <param name="board_list">List of evaluation boards.</param>
        /// <param name="adc">ADC Object to use to test the board.</param>
        /// <param name="pref_board">A preferred board.  This may be null.</param>
        /// <param name="pref_index">The index of the preferred board to use.</param>
        /// <returns>Returns the index of the detected board or 0 if no boards have been detected.
        /// Returns 0 also if no board was detected.</returns>
        public static int FindPreferredBoard(IList board_list, ADCBase adc, ADCEvalBase pref_board, int pref_index)
        {
            int result = -1;
            if ((adc != null) && (pref_board != null))
            {
                try
                {
                    foreach (ADCEvalBase board in board_list)
                    {
                        try
                        {
                            if (board.IsConnected(adc))
                            {
                                // A connected board of the preferred type wins at once; otherwise
                                // the first connected board of any type is kept.
                                if (board.BoardType == pref_board.BoardType)
                                {
                                    result = board_list.IndexOf(board);
                                    break;
                                }
                                if (result == -1)
                                    result = board_list.IndexOf(board);
                            }
                        }
                        catch (ADCException) { continue; }
                    }
                }
                catch (TimeoutException) { }
            }
            
            if (result == -1)   // If none of the connected boards match the preferred type
                result = FindPreferredBoard(board_list, pref_board, pref_index);
            return result;
        }

        /// <summary>
        /// This method searches the list of evaluation boards and looks for a connected
        /// board.  If a connected board of the same type as the preferred board is not
        /// found, then it looks for any connected board.  If there are multiple boards of
        /// the same (preferred) type, then it looks for the one at the specified index.
        /// If none are found, then board with the next highest index is used.
        /// </summary>
        /// <param name="board_list">List of evaluation boards.</param>
        /// <param name="pref_board">A preferred board.  This may be null.</param>
        /// <param name="pref_index">The index of the preferred board to use.</param>
        /// <returns>Returns the index of the detected board or 0 if no boards have been detected.
        /// Returns 0 also if no board was detected.</returns>
        public static int FindPreferredBoard(IList board_list, ADCEvalBase pref_board, int pref_index)
        {
            int result = -1;
            foreach (ADCEvalBase board in board_list)
            {
                if ((pref_board != null) && (board.BoardType == pref_board.BoardType))
                {
                   // With several boards of the preferred type, the last one seen is kept unless
                   // one sits exactly at pref_index.
                   result = board_list.IndexOf(board);
                    if (result == pref_index) break;
                }
                else
                {
                    if (result == -1)
                    {
                        // A board of another type is taken only when it sits at pref_index and no
                        // preferred-type board has been found yet.
                        if (board_list.IndexOf(board) == pref_index)
                            result = pref_index;
                    }
                }
            }
            // Callers always get a usable index: -1 becomes 0, even for an empty list.
            return System.Math.Max(result, 0);   // Return the index of the found board or index 0
        }

        /// <summary>
        /// This method searches the available boards for the currenlty selected ADC:
        /// 1.) If the ADC was found on the currently selected board, returns the
        /// index of the currently selected board.
        /// 2.) Otherwise the currently selected ADC is used to determine the correct
        /// board and the index for the board is returned.
        /// 3.) If the current ADC could not be found the correct board is determined
        /// by name and the index of that board is returned.
        /// </summary>
        /// <remarks>
        /// This method is similar to FindConnectedBoard, but no new communication is
        /// attempted and so is quick.
        /// </remarks>
        /// <param name="adc_list">A list of all available ADCs.</param>
        /// <param name="board">The currently selected board.</param>
        /// <param name="adc">The currently selected ADC.</param>
        /// <returns>Retruns the index of the ADC which is most likely to be connected.</returns>
        public static int FindPreferredADC(IList adc_list, ADCEvalBase board, ADCBase adc)
        {
            int result = -1;
            try
            {
                if (board != null)
                    result = board.FindConnected(adc_list);
            }
            catch (ADCException) { }    // Catch all errors from FindConnected indicates no connected board
            // If no connected boards what is the ADC on the curently selected board?
            if (result == -1 && adc != null)
                result = ADCBase.FindADC(adc_list, adc.Name);
            // Return the index of the found ADC or index 0
            return System.Math.Max(result, 0);
        }

        /// <summary>
        /// Get the name of the evaluation board from the USB buffer.
        /// Make sure the board has been selected first.
        /// </summary>
        /// <param name="index">The index of the board to query.</param>
        /// <returns>Returns the name as defined by the board's flash.</returns>
        public static string GetBoardName(Int16 index)
        {
            // Leaves this board selected on the shared interface as a side effect.
            HadBoard.SelectBoard(index);
            return HadBoard.Board.Name;
        }



        #endregion // FUNCTIONS
    }
}
