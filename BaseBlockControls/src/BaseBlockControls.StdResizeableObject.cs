/*
 * Defines the resize directions that IResizeableObject.ResizeMode reports, with explicit integer
 * values.
 */
using CustomDrawing;
using RALDAREN.Scripting;

namespace BaseBlockControls
{
    public enum ResizeMode : int
    {
        Vertical = 0,
        Diagonal = 1,
    }
}
