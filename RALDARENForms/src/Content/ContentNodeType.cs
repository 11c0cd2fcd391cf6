/*
 * Kinds of content tree node; ContentGroup accepts only Page children.
 */
namespace RALDAREN.Forms.Content
{
    public enum ContentNodeType
    {
        Root = 0,
        Region = 1,
        Group = 2,
        Page = 3
    };
}
