namespace RALDAREN.Signal
{
	/// <summary>
	/// DigitalData is an array of digital values that represent a finite sampling
	/// of a real or complex digital signal.  DigitalData
	/// contains a SignalHeader object that identifies which signal the array represents.
	/// </summary>
	public class DigitalData : ISignalData
	{
		/// <summary>
		/// The array is kept by reference, not copied. Changes made through DataArray or Data are
		/// seen by every holder of this object.
		/// </summary>
		internal int [] _data;

		/// <summary>
		/// Construct digital data; align=16-bit, res=16-bit
		/// </summary>
		/// <param name="header">SignalHeader</param>
		/// <param name="data">Binary values</param>
		/// <param name="format">Signal format (Real, Complex)</param>
		/// <param name="sample_frequency">Sample Frequency</param>
		public DigitalData(SignalHeader header, 
			int [] data,
			SignalFormat format,
			double sample_frequency) : 
			this(header, data, format, sample_frequency, 16, 16)
		{}

		/// <summary>
		/// Construct digital data with the given resolution and alignment
		/// </summary>
		/// <param name="header">SignalHeader</param>
		/// <param name="data">Binary values</param>
		/// <param name="format">Signal format (Real, Complex)</param>
		/// <param name="sample_frequency">Sample Frequency</param>
		/// <param name="resolution">Data resolution</param>
		/// <param name="alignment">Data alignment</param>
		public DigitalData(SignalHeader header, 
			int [] data,
			SignalFormat format,
			double sample_frequency,
			ushort resolution,
			ushort alignment)
		{
			_header = header;
			_data = data;
			_format = format;
			_fs = sample_frequency;
			_align = alignment;
			_res = resolution;
		}

		/// <summary>
		/// Alignment (bits)
		/// </summary>
		public ushort Alignment
		{
			get
			{
				return _align;
			}

			set
			{
				_align = value;
			}
		}

		/// <summary>
		/// Resolution (bits)
		/// </summary>
		public ushort Resolution
		{
			get
			{
				return _res;
			}

			set
			{
				_res = value;
			}
		}
		
		/// <summary>
		/// Array of binary values.
		/// </summary>
		public int [] DataArray
		{
			get
			{
				return _data;
			}
		}
		
		/// <summary>
		/// Signal header (identification)
		/// </summary>
		public SignalHeader Header
		{
			get
			{
				return _header;
			}
		}
		
		/// <summary>
		/// Signal format
		/// </summary>
		public SignalFormat Format
		{
			get
			{
				return _format;
			}
		}
		
		/// <summary>
		/// Sample frequency of data
		/// </summary>
		public double SampleFrequency
		{
			get
			{
				return _fs;
			}
		}

		/// <summary>
		/// ISignalData.Data implementation
		/// </summary>
		public System.Array Data
		{
			// Returns the same int array as DataArray, typed as System.Array for callers that
			// handle signals generically.
			get
			{
				return _data;
			}
		}
		
		SignalHeader _header;
		SignalFormat _format;
		double _fs;
		ushort _align; // alignment (bits)
		ushort _res; // resolution (bits)
	}
}
