namespace BaseBlockControls
{
    /// <summary>
    /// Interface for Objects that have tool tips that should be displayed based
    /// upon mouse activity/pause.  ITipable is different from the standard .Net
    /// tooltip in that the multiple tool tips can be enacted from a single object.
    /// We recommend implementing a Contains() method.  This will provide a strong
    /// model for determing which of many ITipable items to display the tip for.
    /// </summary>
    /// <CreatedDate>4/28/2005</CreatedDate>
    public interface IToolTipable
    {
        /// <summary>
        /// Return the appropriate tooltip string for the current MouseTip values
        /// </summary>
        string getToolTip();
    }
}
