using System;

namespace RALDAREN.Signal
{
	/// <summary>
	/// Represents the source of data for a debug counter or list.
	/// </summary>
	public enum DbgDataSource
	{
		/// <summary>
		/// Data will come from an in-memory buffer.
		/// </summary>
		Buffer,

		/// <summary>
		/// Data will come from a file on disk.
		/// </summary>
		File,

		/// <summary>
		/// Data will be synthesized by the debug signal list.
		/// </summary>
		Synthesized
	}

	/// <summary>
	/// Defines file data formats used in debug lists and counters.
	/// </summary>
	public enum DbgFileDataFormat
	{
		/// <summary>
		/// Data in binary format.
		/// </summary>
		Binary,

		/// <summary>
		/// Data in decimal format.
		/// </summary>
		Decimal,

		/// <summary>
		/// Data in hexidecimal format.
		/// </summary>
		Hexidecimal
	}

	/// <summary>
	/// Describes signal formats supported by the system.
	/// </summary>
	public enum SignalFormat
	{
		/// <summary>
		/// Represents a real signal format.
		/// </summary>
		Real,

		/// <summary>
		/// Represents a complex signal format.
		/// </summary>
		Complex,

		/// <summary>
		/// Word formats the ADC devices tag their captured data with.
		/// </summary>
		TwosComplement,
		Offset,
		Unsigned,
		ParallelOffsetBinary,
		SignedMagnitude,
		Amplitude,
		Decimal,
		Time,
		RAW_INTERLEAVED_I,
		RAW_INTERLEAVED_IQ
	};
}
