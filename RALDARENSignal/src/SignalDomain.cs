namespace RALDAREN.Signal
{
	/// <summary>
	/// Domains are for processing or displaying raw data or a specific four state logic level.
	/// </summary>
	public enum SignalDomain
	{
		/// <summary>
		/// A domain which is uncategorized, such as a domain read from a datalogname which does not specify it.
		/// </summary>
		Unspecified,
		
		/// <summary>
		/// A non-logic domain, which should be displayed using analog processing and representation.
		/// </summary>
		Analog,
		
		/// <summary>
		/// A domain that should be viewed as digital signals and processed as such.
		/// </summary>
		Digital
	};
}
