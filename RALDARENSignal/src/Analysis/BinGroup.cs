namespace RALDAREN.Signal.Analysis
{
	/// <summary>
	/// Represents a bin group and its properties
	/// </summary>
	public struct BinGroup
	{
		/// <summary>
		/// These are bin indices into the FFT. Frequency and Power hold the values measured for the
		/// group.
		/// </summary>
		public int BinLoc;
		public int LowBin;
		public int HighBin;
		public double Frequency;
		public double Power;
	};
}
