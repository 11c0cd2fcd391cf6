using System.Drawing;

namespace BaseBlockControls
{
    /// <summary>
    /// Interface for Objects that can be Enacted(Selected) from within the blockmanager
    /// </summary>
    public interface ISelectableObject
    {
        /// <summary>
        /// SelectChanging takes SelectCancelEventArgs and SelectChanged does not, so only the
        /// earlier event can carry a cancel request.
        /// </summary>
        event BaseBlockControls.SelectChangedEventHandler SelectChanged;
        event BaseBlockControls.SelectChangingEventHandler SelectChanging;

        // Summary:
        //     Gets/Sets the color that will be used to outline the selected object when
        //     the selected outline is drawn.
        //
        // Returns:
        //     A valid Color value.
        Color SelectColor { get; set; }
        
        // Summary:
        //     Whether the object is selected.  The BlockManager provides helpful methods
        //     to select many objects in a single action.
        //
        // Returns:
        //     True/False
        bool Selected { get; }
        
        // Summary:
        //     Sets the selected value for the object.
        //
        // Parameters:
        //   Value:
        //     The new select values for the object.
        void SetSelectState(bool Value);
        
        // Summary:
        //     Gets whether this object draws a selected outline when selected using
        //     the standard color and dot hatch.
        //
        // Returns:
        //     True/False
        bool DrawsOutline { get; }
        
        // Summary:
        //     Requests this object draw an outline for selecting on ther passed Graphics
        //     object.
        //
        // Parameters:
        //   Gr:
        //     The Graphics instance to draw the selected outline upon.
        //
        // Returns:
        //     True/False
        bool DrawOutline(Graphics Gr);
        
        // Summary:
        //     Returns whether the selectable object's select area contains the selection
        //     rectangle provided.
        //
        // Parameters:
        //   Rect:
        //     The bounds rectangle to check against.
        //
        // Returns:
        //     True/False
        bool IntersectsWith(Rectangle Rect);
    }
    /// <summary>
    /// Raised after the selection state has changed.
    /// </summary>
    public delegate void SelectChangedEventHandler(object Sender, SelectEventArgs e);
    /// <summary>
    /// Raised before a selection change; its cancellable arguments allow a handler to veto it.
    /// </summary>
    public delegate void SelectChangingEventHandler(object Sender, SelectCancelEventArgs e);
}
