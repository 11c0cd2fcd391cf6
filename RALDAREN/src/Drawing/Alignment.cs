namespace RALDAREN.Drawing {
	/// <summary>
	/// Same members and order as CustomDrawing.HorizontalAlignment.
	/// </summary>
	public enum HorizontalAlignment {
		Left = 0x0,
		Center,
		Right
	}
	/// <summary>
	/// Same members and order as CustomDrawing.VerticalAlignment.
	/// </summary>
	public enum VerticalAlignment {
		Top = 0x0,
		Middle,
		Bottom
	}
}
