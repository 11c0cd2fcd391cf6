using System.Drawing;

namespace RALDAREN.Drawing {
	/// <summary>
	/// Text is a static class that draws captions inside a rectangle.
	/// </summary>
	public sealed class Text {
		private static readonly StringAlignment[] _align = { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };

		/// <summary>
		/// Draws text aligned by a content alignment. Without wrap the text stays on one line and is
		/// cut with an ellipsis.
		/// </summary>
		public static void DrawCaption(Graphics g, string text, RectangleF rect, Font font, Color color, ContentAlignment align, bool wrap) {
			using (StringFormat format = new StringFormat(wrap ? 0 : StringFormatFlags.NoWrap))
			using (SolidBrush brush = new SolidBrush(color)) {
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.Alignment = _align[(int)Content.GetHorizontalAlignment(align)];
				format.LineAlignment = _align[(int)Content.GetVerticalAlignment(align)];
				g.DrawString(text, font, brush, rect, format);
			}
		}
		/// <summary>
		/// Draws text with the given format, placed vertically by valign. The format itself is not
		/// changed.
		/// </summary>
		public static void DrawCaption(Graphics g, string text, RectangleF rect, Font font, Brush brush, StringFormat format, VerticalAlignment valign) {
			using (StringFormat f = (StringFormat)format.Clone()) {
				f.LineAlignment = _align[(int)valign];
				g.DrawString(text, font, brush, rect, f);
			}
		}
	}
}
