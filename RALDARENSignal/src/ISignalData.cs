namespace RALDAREN.Signal
{
	using System;

	public interface ISignalData
	{
		/// <summary>
		/// Gets a reference to the <code>SignalHeader</code> object which defines this
		/// signal data.
		/// </summary>
		SignalHeader Header
		{
			get;
		}
		
		/// <summary>
		/// Gets the format property.
		/// </summary>
		SignalFormat Format
		{
			get;
		}
		
		/// <summary>
		/// Gets the sample frequency property.
		/// </summary>
		double SampleFrequency
		{
			get;
		}
		
		/// <summary>
		/// Gets a reference to the data property.
		/// </summary>
		Array Data
		{
			// The array's element type is not fixed by this interface.
			get;
		}
	}
}
