/*
 * Enumerations for border styles, divider-line styles and text alignment; all start at zero, and
 * the alignment helpers cast computed integers 0 to 2 directly to them.
 */
namespace CustomDrawing
{
    public enum BorderStyle
    {
        None = 0x0,
        FixedSingle,
        Fixed3DThinInset,
        Fixed3DThinRaised,
        Fixed3DWideInset,
        Fixed3DWideRaised
    }
    public enum HorizontalAlignment
    {
        Left = 0x0,
        Center,
        Right
    }
    public enum LineStyle
    {
        None = 0x0,
        FixedSingle,
        Fixed3DThin
    }
    public enum VerticalAlignment
    {
        Top = 0x0,
        Middle,
        Bottom
    }
}
