using System.Drawing;
using CustomDrawing;

namespace BaseBlockControls
{
    /// <summary>
    /// Interface definition for Objects that can be altered in size from within a BlockManager.
    /// </summary>
    public interface IResizeableObject
    {
        // Summary:
        //     The minimum size that the sizeable object can be scaled to.  Scaling is
        //     normally allowed to an infinately smaller size, however it is recommended
        //     to be set to a minimum usable size for the object such as one grid square.
        //
        // Returns:
        //     The minimum useable size for the object.
        Size MinSize { get; }
        
        // Summary:
        //     The maximum size that the sizeable object can be scaled to.
        //
        // Returns:
        //     The maximum useable size for the object.
        Size MaxSize { get; }
        
        // Summary:
        //     Defines which directions the sizeable object can be scaled in.
        //
        // Returns:
        //     A valid value of the enum data type ResizeMode.
        ResizeMode ResizeMode { get; }
        
        // Summary:
        //     Retrieve the outline for the object.
        //
        // Returns:
        //     The outline of the object.
        //
        // Remarks:
        //     Designed to match .Net interop more readily.
        OutlineBase GetOutline();
        
        // Summary:
        //     Apply the outline provided.  the object must validate that it can be
        //     applied.  By implementing this function, many different secondary parts
        //     of an object can be repositioned or interact and confirm status all in one
        //     transaction.
        //
        // Parameters:
        //   Value:
        //     The outline to apply.
        //
        // Returns:
        //     Success or failure of the function based on whether the outline was applied.
        //
        // Remarks:
        //     Designed to match .Net interop more readily.
        bool ApplyOutline(OutlineBase Value);
        
        // Summary:
        //     Returns whether the object contains coordinates within the current canvas
        //     SizeMode state.  This method is also used by the Shared MouseDown event
        //     to determine whether an object should be selected or use as an affected
        //     object for sizing/moving.  Due to the shaped (not usually rectangular)
        //     objects formed by blocks, complex intersection lines are often used.
        //
        // Parameters:
        //   Rect:
        //     The bounds rectangle to check against.
        //
        // Returns:
        //     True/False
        bool IntersectsWith(Rectangle Rect);
        
        // Summary:
        //     Returns whether the object contains coordinates after the object is changes
        //     size to NewSize.
        //
        // Parameters:
        //   Rect:
        //     Object bounds rectangle.
        //
        //   NewSize:
        //     The new size for the object.
        //
        // Returns:
        //     True/False
        bool IntersectsWith(Rectangle Rect, Size NewSize);
    }
}
