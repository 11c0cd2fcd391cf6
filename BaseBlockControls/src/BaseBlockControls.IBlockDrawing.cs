using System.Drawing;
using CustomDrawing;

namespace BaseBlockControls
{
    /// <summary>
    /// Common interface for objects that draw graphics on the Block View.  
    /// This is declared separately from SignalBlock so that it is not necessary
    /// for an object to be a signal block to use this functionality.
    /// </summary>
    /// <CreatedDate>9/1/2007</CreatedDate>
    public interface IBlockDrawing
    {
        /// <summary>
        /// Tells the block to redraw itself using the passed Graphics object.
        /// </summary>
        /// <param name="GrObj">The Graphics object to use for drawing.</param>
        void Refresh(System.Drawing.Graphics GrObj);

        /// <summary>Gets or sets the location of the drawing.</summary>
        /// <CreatedDate>9/1/2007</CreatedDate>
        Point Location { get; set; }

        /// <summary>Gets or sets the size of the drawing.</summary>
        /// <CreatedDate>9/1/2007</CreatedDate>
        Size Size { get; set; }

        /// <summary>
        /// Colours of the outline and the interior used when the drawing is rendered.
        /// </summary>
        Color BorderColor { get; set; }
        Color FillColor { get; set; }

        /// <summary>
        /// Hit test for a point in the same coordinates as Location.
        /// </summary>
        bool Contains(Point pt);
    }
}
