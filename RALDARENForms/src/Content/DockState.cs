/*
 * Dock state values distinguishing Main from Child.
 */
namespace RALDAREN.Forms.Content
{
    public enum DockState
    {
        Main = 0,
        Child = 1
    };
}
