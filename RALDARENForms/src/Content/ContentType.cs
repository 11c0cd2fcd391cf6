/*
 * Content categories; All equals Workspace and Tool combined bitwise.
 */
namespace RALDAREN.Forms.Content
{
    public enum ContentType
    {
        Workspace = 0x01,
        Tool = 0x02,
        All = 0x03
    };
}
