using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RALDAREN.WinAPI;
using RALDAREN.WinAPI.APIStructures;

namespace RALDAREN.Drawing {
	/// <summary>
	/// Content is a static class that provides functions 
	/// to convert content alignments from one object to 
	/// another.
	/// </summary>
	public sealed class Content {
		#region Public Methods
		/// <summary>
		/// Gets a horizontal content alignment from a system 
		/// content alignment.
		/// </summary>
		/// <param name="Align">The system content alignment.</param>
		/// <returns>The horizontal content alignment.</returns>
		public static HorizontalAlignment GetHorizontalAlignment(ContentAlignment Align) {
			switch (Align) {
				case ContentAlignment.TopLeft :
				case ContentAlignment.MiddleLeft :
				case ContentAlignment.BottomLeft :
					return HorizontalAlignment.Left;
				case ContentAlignment.TopCenter :
				case ContentAlignment.MiddleCenter :
				case ContentAlignment.BottomCenter :
						return HorizontalAlignment.Center;
				case ContentAlignment.TopRight :
				case ContentAlignment.MiddleRight :
				case ContentAlignment.BottomRight :
						return HorizontalAlignment.Right;
			}
			// Any value outside the nine named alignments, including combined flag values, falls
			// through to Left rather than throwing.
			return HorizontalAlignment.Left;
		}
		/// <summary>
		/// Gets a vertical content alignment from a system 
		/// content alignment.
		/// </summary>
		/// <param name="Align">The system content alignment.</param>
		/// <returns>The vertical content alignment.</returns>
		public static VerticalAlignment GetVerticalAlignment(ContentAlignment Align) {
			switch (Align) {
				case ContentAlignment.TopLeft :
				case ContentAlignment.TopCenter :
				case ContentAlignment.TopRight :
					return VerticalAlignment.Top;
				case ContentAlignment.MiddleLeft :
				case ContentAlignment.MiddleCenter :
				case ContentAlignment.MiddleRight :
					return VerticalAlignment.Middle;
				case ContentAlignment.BottomLeft :
				case ContentAlignment.BottomCenter :
				case ContentAlignment.BottomRight :
					return VerticalAlignment.Bottom;
			}
			// Any value outside the nine named alignments falls through to Top rather than
			// throwing.
			return VerticalAlignment.Top;
		}
		/// <summary>
		/// Exports the System.Drawing.Drawing2D.Matrix to an XFORM
		/// structure.
		/// </summary>
		/// <param name="transform">The matrix to be exported.</param>
		/// <returns>The XFORM matrix.</returns>
		public static XFORM GetXFORM(Matrix transform) {
			// Elements is read once, since each read of the property returns a new six-element
			// array in the order m11, m12, m21, m22, dx, dy.
			float[] elements = transform.Elements;
			XFORM xform = new XFORM();
			// The 2x2 part maps across in row order, so a 90 degree rotation {0, 1, -1, 0} gives
			// eM12 = 1 and eM21 = -1.
			xform.eM11 = elements[0];
			xform.eM12 = elements[1];
			xform.eM21 = elements[2];
			xform.eM22 = elements[3];
			// The translation lands in eDx and eDy, which XFORM applies after the 2x2 part, as
			// Matrix does.
			xform.eDx = elements[4];
			xform.eDy = elements[5];
			return xform;
		}
		#endregion
	}
}
