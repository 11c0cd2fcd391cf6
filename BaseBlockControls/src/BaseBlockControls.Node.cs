/*
 * Declares twelve event-handler delegate types for node connect, data change, disconnect and mouse
 * events. They are split into an input set and an output set, and all twelve share the same
 * sender-plus-NodeEventArgs signature.
 */
using DataTypes;
using System.Runtime.CompilerServices;

namespace BaseBlockControls
{
    /// <summary>
    /// These six are the event types that IBlockInput declares.
    /// </summary>
    public delegate void Input_NodeConnectEventHandler(object Sender, NodeEventArgs e);
    public delegate void Input_NodeDataChangeEventHandler(object Sender, NodeEventArgs e);
    public delegate void Input_NodeDisconnectEventHandler(object Sender, NodeEventArgs e);
    public delegate void Input_NodeMouseDownEventHandler(object Sender, NodeEventArgs e);
    public delegate void Input_NodeMouseMoveEventHandler(object Sender, NodeEventArgs e);
    public delegate void Input_NodeMouseUpEventHandler(object Sender, NodeEventArgs e);

    /// <summary>
    /// These six are the event types that IBlockOutput declares.
    /// </summary>
    public delegate void Output_NodeConnectEventHandler(object Sender, NodeEventArgs e);
    public delegate void Output_NodeDataChangeEventHandler(object Sender, NodeEventArgs e);
    public delegate void Output_NodeDisconnectEventHandler(object Sender, NodeEventArgs e);
    public delegate void Output_NodeMouseDownEventHandler(object Sender, NodeEventArgs e);
    public delegate void Output_NodeMouseMoveEventHandler(object Sender, NodeEventArgs e);
    public delegate void Output_NodeMouseUpEventHandler(object Sender, NodeEventArgs e);
}
