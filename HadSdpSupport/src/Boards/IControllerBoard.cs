/*
 * Describes a controller board by its name, instance ID and protocol handler manager, plus a
 * manager that lists attached boards and refreshes that list.
 */
using System.Collections.Generic;
using HadSdpSupport.ProtocolHandlers;

namespace HadSdpSupport.Boards
{
    public interface IControllerBoard
    {
        string Name { get; }
        string InstanceID { get; }
        ProtocolHandlerManager HandlerManager { get; }
    }

    public interface IControllerBoardManager
    {
        IEnumerable<IControllerBoard> AttachedBoards { get; }
        void Refresh();
    }
}
