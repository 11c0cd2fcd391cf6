namespace RALDAREN.Signal.Analysis
{
	/// <summary>
	/// Implementers must resize their data to the given number of samples or clocks.
	/// </summary>
	public interface IDebugPlotData
	{
		/// <summary>
		/// Resizes the data to a new size, in samples/clocks.
		/// </summary>
		/// <param name="size">The new size to resize to.</param>
		void ResizeData(ulong size);
	}
}
