namespace RALDAREN.Signal 
{
	/// <summary>
	/// AnalogData is an array of double-precision floating point values that represent
	/// a finite sampling of a real or complex analog signal.  AnalogData
	/// contains a SignalHeader object that identifies which signal the array represents.
	/// </summary>
	public class AnalogData : ISignalData 
	{
		/// <summary>
		/// The sample array is stored by reference. Callers that change the array they passed in
		/// also change this signal.
		/// </summary>
		internal double [] _data;
		
		/// <summary>
		/// Construct double-precision floating-point analog data.
		/// </summary>
		/// <param name="header">SignalHeader</param>
		/// <param name="data">Sample values</param>
		/// <param name="format">Signal format (Real, Complex)</param>
		/// <param name="sample_frequency">Sample Frequency</param>
		public AnalogData(SignalHeader header, 
			double [] data,
			SignalFormat format,
			double sample_frequency)
		{
			_header = header;
			_data = data;
			_format = format;
			_fs = sample_frequency;
		}
		
		/// <summary>
		/// Signal header (identification)
		/// </summary>
		public SignalHeader Header 
		{
			get { return _header; }
		}

		/// <summary>
		/// Signal format
		/// </summary>
		public SignalFormat Format
		{
			get { return _format; }
		}
		
		/// <summary>
		/// Sample frequency of data
		/// </summary>
		public double SampleFrequency
		{
			get { return _fs; }
		}

		/// <summary>
		/// ISignalData.Data implementation
		/// </summary>
		public System.Array Data
		{
			// For Complex data this is the interleaved array, so its length is twice the number of
			// complex samples. GenericSimulation.Run halves it on that basis.
			get { return _data; }
		}
		
		SignalHeader _header;
		SignalFormat _format;
		double _fs;
	}
} // RALDAREN.Signal
