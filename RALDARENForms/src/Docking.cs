using System.Windows.Forms;


namespace RALDAREN.Forms {
	/// <summary>
	/// Provides helper functions for docking.
	/// </summary>
	public sealed class Docking {
		
		/// <summary>
		/// Gets the opposite dock value.
		/// </summary>
		/// <param name="dock">Dock style.</param>
		/// <returns>Opposite dock style.  Left to right, top to bottom,
		/// none to fill, others to none.</returns>
		public static DockStyle GetOpposite(DockStyle dock) {
			// Left and Right swap, Top and Bottom swap, None maps to Fill, and Fill maps to None.
			switch (dock) {
			case DockStyle.Left:
				return DockStyle.Right;
			case DockStyle.Right:
				return DockStyle.Left;
			case DockStyle.Top:
				return DockStyle.Bottom;
			case DockStyle.Bottom:
				return DockStyle.Top;
			case DockStyle.None:
				return DockStyle.Fill;
			default:
				return DockStyle.None;
			}
		}
	}
}
