namespace RALDAREN.Signal
{
	/// <summary>
	/// Describes an interface to an object which can supply general data format settings.
	/// </summary>
	public interface IDataFormatSettings
	{
		/// <summary>
		/// Gets the signal format setting.
		/// </summary>
		SignalFormat SigFormat
		{
			// Signal format is either Real or Complex.
			get;
		}

		/// <summary>
		/// Gets the number format setting.
		/// </summary>
		NumberFormat NumFormat
		{
			get;
		}

		/// <summary>
		/// Gets the resolution setting.
		/// </summary>
		int Resolution
		{
			// Resolution and Alignment are plain integers, and this interface sets no range for
			// them.
			get;
		}

		/// <summary>
		/// Gets the alignment setting.
		/// </summary>
		int Alignment
		{
			get;
		}
	}
}
