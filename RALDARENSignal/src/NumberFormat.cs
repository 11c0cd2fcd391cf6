namespace RALDAREN.Signal
{
	/// <summary>
	/// Describes number format values supported by the system.
	/// </summary>
	public enum NumberFormat
	{
		/// <summary>
		/// Signed Number Format.
		/// </summary>
		Signed,

		/// <summary>
		/// Offset Binary Number Format.
		/// </summary>
		OffsetBinary,

		/// <summary>
		/// Twos Complement Number Format.
		/// </summary>
		TwosComplement,

		/// <summary>
		/// Gray Code Number Format.
		/// </summary>
		GrayCode,

		/// <summary>
		/// Sign-Magnitude Number Format.
		/// </summary>
		SignedMagnitude
	};
}
