using System.Drawing;
using CustomDrawing;

namespace BaseBlockControls
{
	/// <summary>
	/// Interface for Objects that can be moved from within a BlockManager.
	/// </summary>
	public interface IMoveableObject
	{
		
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
		//     mouse mode state.  This method is also used by the Shared MouseDown event
		//     to determine whether an object should be selected or use as an affected
		//     object for sizing/moving.
		//
		// Parameters:
		//   Rect:
		//     The bounds rectangle to check against.
		//
		// Returns:
		//     True/False
		bool IntersectsWith(Rectangle Rect);
		
		// Summary:
		//     Returns whether the object contains coordinates after the object is moves
		//     by the Offset.
		//
		// Parameters:
		//   Rect:
		//     The Rect parameter.
		//
		//   Offset:
		//     The target offset.
		//
		// Returns:
		//     True/False
		bool IntersectsWith(Rectangle Rect, Point Offset);
	}
}
