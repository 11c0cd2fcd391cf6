using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Timers;
using System.Collections;
using System.Runtime.InteropServices;
using RALDAREN;
using RALDAREN.App;
using RALDAREN.Math;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Signal.Device;
using RALDAREN.ADC;
using RALDAREN.ADC.Device.Fpga;
using RALDAREN.Scripting;
using RALDAREN.Forms;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// Defines a generic interface for ADCs.
	/// </summary>
	public abstract class ADCBase : DataCaptureBase, IDevice, IADCEvalUser, ISettingsControlProvider, IScriptable
	{
        #region Variables & Constants
		/// <summary>The default value for the minimum power of 2 capture length.</summary>
		protected const int DEFAULT_MIN_POW_2 = 9;
		/// <summary>The default value for the maximum power of 2 capture length.</summary>
		protected const int DEFAULT_MAX_POW_2 = 23;

		private ADCEvalBase	_board;
		private string		_name;
		private string		_desc;
		private string		_app_load_info;

		private int					_device_id;
		private ParserDeviceID		_parser_id;
		private DeviceProgramMethod	_program_method;
		private ADCEvalBase.SPIChipSelect[]	_cs;
		private ArrayList			_cs_lookup;

        private FpgaFileLookup _fpga_file_lookup;

		private double	_fs;
		private ushort	_res;

		private short	_read_test_address;

        readonly System.Timers.Timer _read_ready_timer;

		// Temporary home for method declarations.
		[ DllImport( "adidatafunc.dll", EntryPoint = "Version" ) ]
		private static extern string _Version();

		[ DllImport( "adidatafunc.dll", EntryPoint = "ParseArrLenGivenByteArrLen" ) ]
		public static extern uint GetParseLength( uint deviceID, uint parseMethod, uint formatMode, uint byteArrLen );

		[ DllImport( "adidatafunc.dll", EntryPoint = "ByteArrLenGivenParseArrLen" ) ]
		public static extern uint GetByteLength( uint deviceID, uint parseMethod, uint formatMode, uint parseArrLen );

		[ DllImport( "adidatafunc.dll", EntryPoint = "ByteArrayParse" ) ]
		public static extern void ByteArrayParse( uint deviceID, uint parseMethod, uint formatMode, ref byte byteArr, uint byteArrLen, ref Int32 parseArr );
        #endregion

        #region Constructor
		/// <summary>
		/// Initializes a new instance of the ADC class.
		/// </summary>
		protected ADCBase( int device_id, ParserDeviceID parser_id, DeviceProgramMethod program_method )
		{
			_name		= "";
			_desc		= "";
			_app_load_info = "";
			_device_id	= device_id;
			_parser_id	= parser_id;
			_program_method = program_method;
			_res		= 16;
			_read_test_address = 0x100;
			// Board types in the order that indexes _cs; the default chip-select arrays and the
			// "cs" attribute in LoadININode follow this same order, so the three must stay the
			// same length and in step.
			_cs_lookup	= new ArrayList( new Object[] {
				ADCEvalBase.EvalBoardType.B,
				ADCEvalBase.EvalBoardType.C,
				ADCEvalBase.EvalBoardType.C_GX,
				ADCEvalBase.EvalBoardType.HADv6,
				ADCEvalBase.EvalBoardType.SDPH1,
				ADCEvalBase.EvalBoardType.ADS7V1,
				ADCEvalBase.EvalBoardType.ADS7V2 } );
			// SPI-programmed devices start with CSB_1 on every board type; all others start with
			// None. The "cs" attribute can override either per position.
			if( _program_method==DeviceProgramMethod.SPI )
			{
				_cs = new ADCEvalBase.SPIChipSelect[] {
					ADCEvalBase.SPIChipSelect.CSB_1, ADCEvalBase.SPIChipSelect.CSB_1,
					ADCEvalBase.SPIChipSelect.CSB_1, ADCEvalBase.SPIChipSelect.CSB_1,
					ADCEvalBase.SPIChipSelect.CSB_1, ADCEvalBase.SPIChipSelect.CSB_1,
					ADCEvalBase.SPIChipSelect.CSB_1 };
			}
			else
			{
				_cs = new ADCEvalBase.SPIChipSelect[] {
					ADCEvalBase.SPIChipSelect.None, ADCEvalBase.SPIChipSelect.None,
					ADCEvalBase.SPIChipSelect.None, ADCEvalBase.SPIChipSelect.None,
					ADCEvalBase.SPIChipSelect.None, ADCEvalBase.SPIChipSelect.None,
					ADCEvalBase.SPIChipSelect.None };
			}
            // Hardware histograms start off and disallowed; IsSDRAMCaptureEnabled is left at its
            // default of false.
            IsHardwareHistAllowed = false;
            IsHardwareHistEnabled = false;
            _fpga_file_lookup = new FpgaFileLookup();

            // Caps the SDRAM readback loop in Fill at 5000 ms; the Elapsed handler stops the
            // timer, which ends that loop.
            _read_ready_timer = new System.Timers.Timer(5000.0);
            _read_ready_timer.Elapsed += _read_ready_Elapsed;
		}

		/// <summary>
		/// Initializes a new instance of the ADC class.
		/// </summary>
		protected ADCBase( ParserDeviceID parser_id ):this( 0, parser_id, DeviceProgramMethod.None )
		{
		}
		#endregion

		#region Events
		/// <summary>
		/// Occurs when the associated board changes.
		/// </summary>
		public event EventHandler BoardChanged;
		/// <summary>
		/// Occurs before the acquisition of data.
		/// </summary>
		public event EventHandler Filling;
		/// <summary>
		/// Occurs after the acquisition of data.
		/// </summary>
		public event EventHandler Filled;
		/// <summary>
		/// Occurs when the device needs to update the clock frequency based on its configuration.
		/// </summary>
		public event FrequencyEventHandler UpdateClockFrequency;
		/// <summary>
		/// Occurs when the device needs to log something.
		/// </summary>
		public event BaseBlockControls.LogEventHandler UpdateLog;
		#endregion

		#region Properties
		/// <summary>Gets or sets the associated ADC evaluation board.</summary>
		public ADCEvalBase Board
		{
			get
			{
				return _board;
			}
			set
			{
				_board = value;
				OnBoardChanged( new EventArgs() );
			}
		}

		/// <summary>Gets or sets the sample clock frequency.</summary>
		public double ClockFrequency
		{
			get
			{
				return _fs;
			}
			set
			{
				_fs = value;
			}
		}

		/// <summary>Gets the FPGA file for the associated ADC evaluation board.</summary>
        public string FPGAFile
        {
            get
            {
                string file = string.Empty;
                // The file stays empty when there is no board, the board is not an IFpgaBoard, or
                // the lookup finds no match.
                _fpga_file_lookup.TryLookupFile(_board as IFpgaBoard, out file);
                return file;
            }
        }

		/// <summary>Gets the implentation device I.D.</summary>
		public int DeviceID
		{
			get
			{
				return _device_id;
			}
		}

		/// <summary>Gets the sample resolution.</summary>
		public ushort Resolution
		{
			get
			{
				return _res;
			}
		}

		/// <summary>Gets the system programming method.</summary>
		public DeviceProgramMethod ProgramMethod
		{
			get
			{
				return _program_method;
			}
		}

		/// <summary>Gets or sets the parser device I.D.</summary>
		protected ParserDeviceID ParserID
		{
			get
			{
				return _parser_id;
			}
			set
			{
				_parser_id = value;
			}
		}

		/// <summary>Gets the parser image version.</summary>
		/// <value>The version of the parser image.</value>
		public static string ParserVersion
		{
			get
			{
				return _Version();
			}
		}

		/// <summary>Gets or sets the read test address.</summary>
		public short ReadTestAddress
		{
			get
			{
				return _read_test_address;
			}
			set
			{
				_read_test_address = value;
			}
		}

        /// <summary>Gets whether or not hardware based histograms are allowed on the device.</summary>
        public bool IsHardwareHistAllowed { get; protected set; }
        /// <summary>Gets or sets whether or not hardware based histograms are enabled.</summary>
        /// <remarks>IsHardwareHistAllowed must be true for this to apply.</remarks>
        public bool IsHardwareHistEnabled { get; set; }

        /// <summary>Gets or sets whether or not SDRAM capture mode is enabled.</summary>
        /// <remarks>IsHardwareHistEnabled must be true for this to apply.</remarks>
        public bool IsSDRAMCaptureEnabled { get; set; }

		#endregion

		#region Methods
		/// <summary>
		/// Returns the name of the ADC.
		/// </summary>
		public override String ToString()
		{
			return Name;
		}

		internal protected void SetAppLoadInfo( string value )
		{
			_app_load_info = value;
		}

		/// <summary>Gets the chip select signal for the specified ADC evaluation board type.</summary>
		public ADCEvalBase.SPIChipSelect GetChipSelect( ADCEvalBase.EvalBoardType board_type )
		{
			if( board_type!=ADCEvalBase.EvalBoardType.None )
			{
				// A board type missing from _cs_lookup gives IndexOf -1, and indexing _cs with it
				// throws IndexOutOfRangeException.
				return _cs[ _cs_lookup.IndexOf( board_type ) ];
			}
			else
			{
				return ADCEvalBase.SPIChipSelect.None;
			}
		}
		/// <summary>Sets the chip select signal to use for the specified ADC evaluation board type.</summary>
		public void SetChipSelect( ADCEvalBase.EvalBoardType board_type, ADCEvalBase.SPIChipSelect chip_select )
		{
			( _cs[_cs_lookup.IndexOf( board_type )] ) = chip_select;
		}
		/// <summary>
		/// Index is a position in the _cs_lookup order; an index past the seventh entry throws,
		/// which the "cs" loop in LoadININode catches and ignores.
		/// </summary>
		internal void SetChipSelect( int i, ADCEvalBase.SPIChipSelect chip_select )
		{
			( _cs[i] ) = chip_select;
		}

		/// <summary>Prepares the specified ADC evaluation board for this device.</summary>
		public virtual bool ConfirmConnection( ADCEvalBase board )
		{
			return true;
		}

		/// <summary>Gets the format of the specified signal header.</summary>
		protected virtual SignalFormat GetFormat( SignalHeader header )
		{
			return SignalFormat.TwosComplement;
		}

		/// <summary>Gets the capture length from target's ADC given the parser length from the signal header.</summary>
		protected virtual int GetCaptureLength( SignalHeader header )
		{
			// Offset-format signals capture twice the header length, e.g. a header length of 4096
			// gives 8192; every other format captures header.Length.
			return header.Length * ( ( GetFormat( header )==SignalFormat.Offset )? 2 : 1 );
		}

		/// <summary>Gets the sample frequency of the specified signal header.</summary>
		protected virtual double GetSampleFrequency( SignalHeader header )
		{
			return _fs;
		}

		/// <summary>Gets the resolution of the specified signal header.</summary>
		protected virtual ushort GetResolution( SignalHeader header )
		{
			return _res;
		}

		/// <summary>Gets the data word alignment for the specified signal header.</summary>
		protected virtual ushort GetAlignment( SignalHeader header )
		{
			// Words are never narrower than 16 bits: a 12-bit device aligns to 16 and an 18-bit
			// device to 18.
			return (ushort) System.Math.Max( _res, (ushort) 16 );
		}

		/// <summary>Gets the parser method of the specified header.</summary>
		protected virtual uint GetParseMethod( SignalHeader header )
		{
			// The header key is the parse method number, so keys must be non-negative and fit a
			// uint.
			return Convert.ToUInt32( header.Key );
		}

		/// <summary>Gets the format mode of the specifed signal header.</summary>
		protected virtual uint GetFormatMode( SignalHeader header )
		{
			return 0;
		}

		/// <summary>Allow classes implementing ADCBase to override the creation of captured data.</summary>
		protected virtual DigitalData CreateData( SignalHeader header, int[] data, SignalFormat format, double sample_frequency, ushort resolution, ushort alignment )
		{
			return new DigitalData( header, data, format, sample_frequency, resolution, alignment );
		}

		/// <summary>Captures data from the name target.</summary>
		protected override IList Capture( SourceHeader source_header, IList signal_header_list )
		{
			// Determine the total number of bytes to capture.
			int dest_length	= 0;
			// All signals share one capture, so the byte count is the largest any single signal
			// needs, not the sum.
			ArrayList signals = new ArrayList();
			foreach( SignalHeader s in signal_header_list )
			{
				SignalFormat format = GetFormat( s );
				int parse_length = GetCaptureLength( s );
				dest_length = System.Math.Max( dest_length, GetByteLength( parse_length, GetParseMethod( s ), GetFormatMode( s ) ) );
			}

			// Capture the signal.
			byte[] source_array = Capture( dest_length );

			// Runs after the bytes are read and before parsing, so a derived class can react to
			// device errors before data objects are made.
			CheckDynamicErrors();

			// Parse the data and create the signals.
			foreach( SignalHeader s in signal_header_list )
			{
				// Each signal is parsed from the same source buffer using its own parse method and
				// format mode.
				SignalFormat format = GetFormat( s );
				signals.Add( CreateData(
					s,
					Parse( s, format, source_array, dest_length ),
					format,
					GetSampleFrequency( s ),
					GetResolution( s ),
					GetAlignment( s ) ) );
			}
			return signals;
		}

		/// <summary>Gets the signal type of the specified signal header key.</summary>
		public override Type GetSignalType( int key )
		{
			// There is only one type, DigitalData.
			return typeof( DigitalData );
		}

        /// <summary>Fills the ADC from the evaluation board with the default amount of data per channel.</summary>
        protected void Fill()
        {
            // Zero is passed on to the board as the fill length for the default amount.
            Fill(0);
        }
        /// <summary>Fills the ADC from the evaluation board with the specific amount of data per channel.</summary>
		/// <param name="fillLength">The length in bytes since 0 of data to return</param>
		protected virtual void Fill( int fillLength )
        {
			// See if we have a listener.

			OnFilling( new EventArgs() );

			// Fill the ADC through the evaluation board.
			if( _board!=null )
			{
				// The Filling event always comes first and Filled always comes last, even when no
				// board is set.
				_board.StartFill( fillLength );
				_board.WaitForFill();

                // If capturing longer data than can fit in PC buffer, loop through portions of data from board until complete
                if (IsSDRAMCaptureEnabled)
                {
                    // Each pass waits on another fill until checkReadReady reports done or the
                    // timer's Elapsed handler stops it after 5 s; the base checkReadReady always
                    // returns false, so without an override this ends only by timeout.
                    _read_ready_timer.Start();
                    while (_read_ready_timer.Enabled)
                    {
                        if (checkReadReady())
                        {
                            // We are done reading from SDRAM.  Stop waiting.
                            break;
                        }
                        else
                        {
                            // Wait until board is done filling to recheck for data
                            _board.WaitForFill();
                        }
                    }
                    // The timer is already stopped if it expired; stopping here covers the early
                    // break so a later Elapsed cannot fire into the next fill.
                    if (_read_ready_timer.Enabled)
                    {
                        _read_ready_timer.Stop();
                    }
                }
            }
			// Report that we are done filling the ADC.
			OnFilled( new EventArgs() );
		}
		/// <summary>
		/// Raises the BoardChanged event.
		/// </summary>
		/// <param name="e">Provides information about the event.</param>
		protected virtual void OnBoardChanged( EventArgs e )
		{
			if( BoardChanged!=null )
			{
				BoardChanged( this, e );
			}
		}

		/// <summary>
		/// Raises the Filling event.
		/// </summary>
		/// <param name="e">Provides information about the event.</param>
		protected virtual void OnFilling( EventArgs e )
		{
			if( Filling!=null )
			{
				Filling( this, e );
			}
		}

		/// <summary>
		/// Raises the Filled event.
		/// </summary>
		/// <param name="e">Provides information about the event.</param>
		protected virtual void OnFilled( EventArgs e )
		{
			if( Filled!=null )
			{
				Filled( this, e );
			}
		}


		/// <summary>
		/// Reads data from the associated ADC evaluation board.
		/// </summary>
		/// <param name="source_length">The amount in bytes to read.</param>
		/// <returns>The data from the associated ADC evaluation board.</returns>
		protected internal byte[] Capture( int source_length )
		{
			// Allocate space for the new data.
			byte[] source_array = new byte[ source_length ];

			// Load all the bytes into a buffer.
			if( _board!=null )
			{
				// Without a board the returned buffer stays all zeros at the requested length.
				_board.Capture( source_array, source_length );
			}

			// Return the buffer.
			return source_array;
		}

		/// <summary>Parses captured bytes from an array of bytes to an array of integers.</summary>
		protected virtual int[] Parse( SignalHeader header, SignalFormat format, byte[] source_array, int source_length )
		{
			// Get the array format.
			uint parse_method = GetParseMethod( header );
			uint format_mode = GetFormatMode( header );
			// The native parser can yield more integers than the signal asked for, because
			// dest_length comes from the shared byte count; the excess is cut below.
			int dest_length = GetParseLength( source_length, parse_method, format_mode );

			// Get the data and parse the data.
			int[] dest_array = new int[dest_length];
			// ByteArrayParse writes through a pointer to the first element of each array, so
			// dest_array must have at least one element and be at least as long as the parser
			// reports.
			Parse( source_array, dest_array, 0, source_length, parse_method, format_mode );

			// Only return what the sampled length is.
			int sample_length = GetCaptureLength( header );
			if( sample_length<dest_length )
			{
				// Return the sampled length.
				int[] sampled_array = new int[sample_length];
				Array.Copy( dest_array, sampled_array, sample_length );
				return sampled_array;
			}
			else
			{
				// Return the full array, since we're sampled the whole thing.
				return dest_array;
			}
		}

		/// <summary>Returns the number of bytes required to parse an array.</summary>
		protected internal int GetByteLength( int dest_length, uint parse_method, uint format_mode )
		{
			return (int) GetByteLength( (uint) _parser_id, parse_method, format_mode, (uint) dest_length );
		}

		/// <summary>Returns the number of parsed integers given a byte array length.</summary>
		protected internal int GetParseLength( int source_length, uint parse_method, uint format_mode )
		{
			return (int) GetParseLength( (uint) _parser_id, parse_method, format_mode, (uint) source_length );
		}

		/// <summary>Parses captured bytes from an array of bytes to an array of integers.</summary>
		protected internal void Parse( byte[] source_array, int[] dest_array, int source_offset, int source_length, uint parse_method, uint format_mode )
		{
			// The arrays are passed by reference to their first element, so an empty source or
			// destination array throws here before the native call.
			ByteArrayParse( (uint) _parser_id, parse_method, format_mode, ref source_array[source_offset], (uint) source_length, ref dest_array[0] );
		}

		/// <summary>Fills the properties from the ini file.</summary>
		public virtual bool LoadININode( XmlDocument doc, XmlElement node )
		{
			if( node.HasAttribute( "description" ) )
			{
				_desc		= node.GetAttribute( "description" );
			}
			if( node.HasAttribute( "fs" ) )
			{
				_fs			= System.Convert.ToDouble( node.GetAttribute( "fs" ) )*SI.GetPrefixValue( SI.Prefixes.M_mega );
			}
			if( node.HasAttribute( "res" ) )
			{
				_res		= Convert.ToUInt16( node.GetAttribute( "res" ) );
			}
			if( node.HasAttribute( "cs" ) )
			{
				string[] css = node.GetAttribute( "cs" ).Split( ',' );
				if( css.Length>0 )
				{
					Type cs_enum_type = typeof( ADCEvalBase.SPIChipSelect );
					for( int i=0; i<css.Length; i++ )
					{
						try
						{
							// Entries that do not parse, or positions past the end of _cs, are
							// skipped, and the default for that board type is kept.
							SetChipSelect( i, (ADCEvalBase.SPIChipSelect) Enum.Parse( cs_enum_type, css[i].Trim() ) );
						}
						catch {}
					}
				}
			}
			if( node.HasAttribute( "rta" ) )
			{
				// The "rta" attribute is hexadecimal, e.g. "100" gives 0x100 = 256.
				_read_test_address = ( Convert.ToInt16( node.GetAttribute( "rta" ), 16 ) );
			}
			if( node.HasAttribute( "keys" ) )
			{
				string[] keys = node.GetAttribute( "keys" ).Split( ',' );
				if( keys.Length>0 )
				{
					// A present "keys" attribute replaces all headers; keys that do not parse or
					// that GetHeader rejects are silently dropped, so the list can end up empty.
					Headers.Clear();
					for( int i=0; i<keys.Length; i++ )
					{
						try
						{
							Headers.Add( GetHeader( Convert.ToInt32( keys[i].Trim() ) ) );
						}
						catch {}
					}
				}
			}
			if( node.HasAttribute( "load" ) )
			{
				// Any {0} in "load" is replaced by _name as it is at this point.
				_app_load_info = String.Format( node.GetAttribute( "load" ), _name );
			}
			// An fpga_lookup element takes precedence over an fpga_file attribute; with neither,
			// an empty lookup replaces any earlier one.
			XmlElement el_fpga_lookup = node[ "fpga_lookup" ];
			if( el_fpga_lookup!=null )
			{
				_fpga_file_lookup = new FpgaFileLookup( doc, el_fpga_lookup );
			}
			else if( node.HasAttribute( "fpga_file" ) )
			{
				_fpga_file_lookup = new FpgaFileLookup( node.GetAttribute( "fpga_file" ) );
			}
			else
			{
				_fpga_file_lookup = new FpgaFileLookup();
			}
			return true;
		}

        /// <summary>Raises the UpdateClockFrequency event.</summary>
        protected void RequestUpdateClockFrequency(FrequencyEventArgs e)
        {
            if (UpdateClockFrequency != null)
            {
                UpdateClockFrequency(this, e);
            }
        }

        /// <summary>Raises the UpdateLog event.</summary>
        protected void UpdateLogData(BaseBlockControls.LogEventArgs e)
        {
            if (UpdateLog != null)
            {
                UpdateLog(this, e);
            }
        }

        /// <summary>Checks Device-specific conditions to determine if Readback data is to be read from the device.</summary>
        /// <remarks>classes deriving from ADCBase should implement this if the specific device has the capability for
        /// looping data.  This function allows specifying the read length/location as long as the capture length value has
        /// already been configured appropriately.</remarks>
        protected virtual bool checkReadReady()
        {
            return false;
        }

        private void _read_ready_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping clears Enabled, which is what the while condition in Fill tests. This runs
            // on a thread-pool thread.
            _read_ready_timer.Stop();
        }

        protected virtual void CheckDynamicErrors()
        {
        }

		/// <summary>Returns the index of the adc with the given name or -1 if one was not found.</summary>
		public static int FindADC( IList adc_list, string name )
		{
			foreach( ADCBase o in adc_list )
			{
				// Entries that are not ADCBase throw InvalidCastException, and a null Name throws
				// NullReferenceException.
				if( o.Name.Equals( name ) )
				{
					return adc_list.IndexOf( o );
				}
			}
			return -1;
		}
		/// <summary>Fills an IList object with all the ADCs present and possible.</summary>
		public static IList GetADCList()
		{
			// Create the adcs list.
			ArrayList adcs = new ArrayList();

			// Add a default board to the beginning of the list.
			ADCBase def = new StandardADC( "Default", -1, DeviceProgramMethod.None );
			def.Description = "Standard ADC";
			adcs.Add( def );

			if( Ini.Loaded )
			{
				IniObjectList adc_list = Ini.Config.ConfigObjectList( "hsc_adc_list" );
				string cwd = Directory.GetCurrentDirectory();
				// Switches to the startup directory so relative paths in the ADC entries resolve
				// there; the caller's directory is restored afterwards. An exception thrown before
				// the restore would leave the startup directory in place.
				Directory.SetCurrentDirectory( System.Windows.Forms.Application.StartupPath );
				if( adc_list!=null )
				{
					foreach( IniObject adc in adc_list.Objects )
					{
						def = _LoadADC( adc );
						if( def!=null )
						{
							adcs.Add( def );
						}
					}
				}
				Directory.SetCurrentDirectory( cwd );
			}

			// Return the boards.
			return adcs;
		}
		private static ADCBase _LoadADC( IniObject ini_object )
		{
			ADCBase def = null;
			try
			{
				string name = ini_object.Name;
				XmlElement def_info = ini_object.SourceElement;
				if( def_info.HasAttribute( "device_id" ) )
				{
					int device_id = Convert.ToInt32( def_info.GetAttribute( "device_id" ), 16 );
					def = ini_object.LoadObject( new object[] { name, device_id } ) as ADCBase;
				}
				else
				{
					def = ini_object.LoadObject( new object[] { name } ) as ADCBase;
				}
				// If LoadObject fails, or its result is not an ADCBase, def is null here; the
				// exception is swallowed and null is returned, so GetADCList skips it. If only
				// LoadININode throws, the half-loaded object is still returned.
				def.LoadININode( ini_object.SourceDocument, def_info );
			}
			catch {}
			return def;
		}
        #endregion

		#region Properties (IDevice)
		/// <summary>Gets the additional file(s) needed to use this device, such as .bit files.</summary>
		public string AppLoadInfo
		{
			get
			{
				return _app_load_info;
			}
		}

        /// <summary>Gets whether the device is configurable.</summary>
        public virtual bool Configurable
        {
            get
            {
                bool configurable = false;
                string file = string.Empty;
                IFpgaBoard board = _board as IFpgaBoard;
                if (board != null && board.IsAutoConfigurationAllowed)
                {
                    configurable = _fpga_file_lookup.TryLookupFile(board, out file);
                }
                return configurable;
            }
        }
		/// <summary>Tries to automatically load the file specified at start up.</summary>
		public void AutoConfigure()
		{
            string file = string.Empty;
            IFpgaBoard board = _board as IFpgaBoard;
            if (board != null && board.IsAutoConfigurationAllowed && _fpga_file_lookup.TryLookupFile(board, out file))
            {
                // The call asks the board to configure its FPGA with the looked-up file, passing
                // false and 1.8 as the remaining arguments.
                board.ConfigureFpga(file, false, 1.8);
            }
		}

		/// <summary>Gets the description of the device.</summary>
		public string Description
		{
			get
			{
				return _desc;
			}
			set
			{
				_desc = value;
			}
		}

		/// <summary>Gets the name of the device.</summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		#endregion

		#region Methods (IDevice)
		/// <summary>Fills the implementing object's properties from the element given.</summary>
		public virtual bool FromXmlNode( XmlDocument doc, XmlElement node )
		{
			return true;
		}
		/// <summary>Fills the specifed element with the implementing object's properties.</summary>
		public virtual bool ToXmlNode( XmlDocument doc, XmlElement node )
		{
			return true;
		}
		#endregion

        #region Properties (ISettingsControlProvider)
        /// <summary>
        /// Gets the settings control for this evaluation board.
        /// </summary>
        /// <remarks>
        /// Override this method in a derived class.
        /// </remarks>
        public virtual ISettingsControl SettingsControl
        {
            get { return null; }
        }
        #endregion
        #region Methods (ISettingsControlProvider)
        /// <summary>
        /// Applies the settings from the specified control to this evaluation board.
        /// </summary>
        /// <remarks>
        /// Override this method in a derived class.
        /// </remarks>
        public virtual void ApplySettings(ISettingsControl settings_control)
        {
        }
		#endregion
	}
}
