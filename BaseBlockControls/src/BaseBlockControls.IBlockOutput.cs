using System;

namespace BaseBlockControls
{
    /// <summary>
    /// Common interface for signal blocks that have output nodes.  This declared
    /// separately from SignalBlock so that it is not necessary to create output
    /// nodes on blocks that merely use this functionality as a base.
    /// </summary>
    /// <CreatedDate>4/12/2005</CreatedDate>
    public interface IBlockOutput
    {

        /// <summary>Gets an output node from an index.</summary>
        /// <CreatedDate>4/12/2005</CreatedDate>
        OutputPortNode Node(int Index);

        /// <summary>
        /// Gets the number of available out nodes.
        /// </summary>
        /// <CreatedDate>2/28/2008</CreatedDate>
        int NodeCount { get; }
        
        /// <summary>
        /// Mirror of the IBlockInput check, taking an input node to test against this block's
        /// outputs.
        /// </summary>
        int CheckDataType(InputPortNode Node);
        int CheckDataType(InputPortNode Node, int StartIndex);

        /// <summary>
        /// Same names as the IBlockInput events, but with Output_ delegate types.
        /// </summary>
        event BaseBlockControls.Output_NodeConnectEventHandler NodeConnect;
        event BaseBlockControls.Output_NodeDataChangeEventHandler NodeDataChange;
        event BaseBlockControls.Output_NodeDisconnectEventHandler NodeDisconnect;
        event BaseBlockControls.Output_NodeMouseMoveEventHandler NodeMouseMove;
        event BaseBlockControls.Output_NodeMouseDownEventHandler NodeMouseDown;
        event BaseBlockControls.Output_NodeMouseUpEventHandler NodeMouseUp;
    }
}
