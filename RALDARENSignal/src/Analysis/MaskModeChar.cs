namespace RALDAREN.Signal.Analysis
{
	/// <summary>
	/// Character shown for binary digits that do not match the mask.
	/// </summary>
	public enum MaskModeChar
	{
		X,
		Dash,
		Space
	}
}
