using System;

namespace BaseBlockControls
{
    /// <summary>
    /// Common interface for signal blocks that have input nodes.  This declared
    /// separately from SignalBlock so that it is not necessary to create input
    /// nodes on blocks that merely use this functionality as a base.
    /// </summary>
    /// <CreatedDate>4/12/2005</CreatedDate>
    public interface IBlockInput
    {

        /// <summary>Gets an input node from an index.</summary>
        /// <CreatedDate>4/12/2005</CreatedDate>
        InputPortNode Node(int Index);

        /// <summary>
        /// Gets the number of available input nodes.
        /// </summary>
        /// <CreatedDate>2/28/2008</CreatedDate>
        int NodeCount {get;}
        
        /// <summary>
        /// Shares its name with IBlockOutput's check but takes the opposite node type, so a block
        /// implementing both gets two separate overloads.
        /// </summary>
        int CheckDataType(OutputPortNode Node);
        int CheckDataType(OutputPortNode Node, int StartIndex);

        /// <summary>
        /// Every node event uses the Input_ delegates; IBlockOutput declares events with the same
        /// names but Output_ types, so a block implementing both must implement them explicitly.
        /// </summary>
        event BaseBlockControls.Input_NodeConnectEventHandler NodeConnect;
        event BaseBlockControls.Input_NodeDataChangeEventHandler NodeDataChange;
        event BaseBlockControls.Input_NodeDisconnectEventHandler NodeDisconnect;
        event BaseBlockControls.Input_NodeMouseMoveEventHandler NodeMouseMove;
        event BaseBlockControls.Input_NodeMouseDownEventHandler NodeMouseDown;
        event BaseBlockControls.Input_NodeMouseUpEventHandler NodeMouseUp;

    }
}
