namespace RALDAREN.Signal.Analysis
{
	/// <summary>
	/// Declares an interface for objects that contain data that can be binary decoded
	/// and displayed in any of several binary formats.
	/// </summary>
	public interface IBinaryDisplayData
	{
		/// <summary>
		/// Resizes the data to a new size, in samples/clocks.
		/// </summary>
		/// <param name="size">The new size to resize to.</param>
		void ResizeData(ulong size);

		/// <summary>
		/// A reference to the bit group containing the binary data represented
		/// in integer format.
		/// </summary>
		int[] Data
		{
			// This is a reference to the bit-group data itself rather than a copy.
			get;
		}

		/// <summary>
		/// Get or set the mask mode character used to format values not matching the mask.
		/// </summary>
		MaskModeChar ModeChar
		{
			get; set;
		}
	}
}
