namespace RALDAREN.Signal
{
	/// <summary>
	/// Describes an interface to an object that supplies debug list settings.
	/// </summary>
	public interface IDbgListSettings : IDataFormatSettings
	{
		/// <summary>
		/// Gets the maximum number of clock cycles captured by the debug list.
		/// </summary>
		uint MaxClkCycles
		{
			// This is the clock-cycle cap for the debug list, which has its own settings separate
			// from the debug plot's.
			get;
		}

		/// <summary>
		/// Gets the current debug list mode.
		/// </summary>
		uint CurrentMode
		{
			get;
		}

		/// <summary>
		/// Gets the bit groups defined for the debug list.
		/// </summary>
		BitGroup[][] BitGroups
		{
			// This is a jagged array, with one array of bit groups per outer entry.
			get;
		}

		/// <summary>
		/// Gets the display names for the debug list.
		/// </summary>
		string[] DisplayNames
		{
			get;
		}

		/// <summary>
		/// Gets the designators for the debug list.
		/// </summary>
		string[] Designators
		{
			get;
		}
	}
}
