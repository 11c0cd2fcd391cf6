using System.Collections.Generic;

namespace RALDAREN.Signal.Analysis.FFT
{
	/// <summary>
	/// Ordered list of frequency bands; the order is the order in which an analysis locates and
	/// calculates them.
	/// </summary>
	public class FrequencyBandList : List<FrequencyBand>
	{
	}
}
