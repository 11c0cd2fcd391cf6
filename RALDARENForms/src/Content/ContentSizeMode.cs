/*
 * Node sizing choices; ContentPage is always created Sizeable.
 */
namespace RALDAREN.Forms.Content
{
    public enum ContentSizeMode
    {
        Fixed = 0,
        Sizeable = 1
    };
}
