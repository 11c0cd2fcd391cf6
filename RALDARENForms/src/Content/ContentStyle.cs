/*
 * Dockable, Floating and Hidden styles for content, as plain values.
 */
namespace RALDAREN.Forms.Content
{
    public enum ContentStyle
    {
        Dockable = 0,
        Floating = 1,
        Hidden = 16
    };
}
