/*
 * Base for handlers whose open state is a reference count kept by their manager: Open and Close
 * forward to it, and IsOpen reads the count back.
 */
namespace HadSdpSupport.ProtocolHandlers
{
    public abstract class ProtocolHandler
    {
        protected ProtocolHandler(ProtocolHandlerManager manager)
        {
            Manager = manager;
        }

        public ProtocolHandlerManager Manager { get; private set; }

        public bool IsOpen
        {
            get
            {
                // Throws InvalidOperationException if this handler was never loaded through its
                // manager.
                return Manager.GetReferenceCount(this) > 0;
            }
        }

        public void Open()
        {
            Manager.NotifyOpenHandler(this);
        }

        public void Close()
        {
            Manager.NotifyCloseHandler(this);
        }

        internal void Initialize()
        {
            DoInitialize();
        }

        /// <summary>
        /// Runs through Initialize from ProtocolHandlerManager.LoadHandler before the handler is
        /// registered. It does nothing by default.
        /// </summary>
        protected virtual void DoInitialize()
        {
        }
    }
}
