using System.Drawing;

namespace BaseBlockControls
{
    /// <summary>
    /// Interface definition for simple objects that are drawable on Graphics.
    /// </summary>
    public interface IDrawing
    {
        // Summary:
        //     Tells the block to redraw itself using the passed Graphics object.
        //
        // Parameters:
        //   GrObj:
        //     The Graphics object to use for drawing.
        void Refresh(Graphics GrObj);
    }
}
