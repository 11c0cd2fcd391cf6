namespace RALDAREN.Signal.Analysis
{
	/// <summary>
	/// A structure for containing noise calclation results.
	/// </summary>
	public struct NoiseCalc
	{
		/// <summary>
		/// Holds the count of noise bins, the total noise power, and the average noise per bin.
		/// </summary>
		public int NumNoiseBins;
		public double NoisePower;
		public double AvgBinNoise;
	}
}
