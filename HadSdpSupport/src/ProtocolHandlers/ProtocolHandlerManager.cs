/*
 * Loads protocol handlers and counts how often each is opened. LoadHandler reuses a loaded handler
 * that is an instance of the requested type. Otherwise it asks the subclass through DoLoadHandler,
 * initializes the result and stores it with count zero. Handlers report Open and Close through
 * NotifyOpenHandler and NotifyCloseHandler. The subclass hooks run only when a count goes from
 * zero to one or from one to zero. Lookups and count changes happen under lockObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HadSdpSupport.ProtocolHandlers
{
    public abstract class ProtocolHandlerManager
    {
        /// <summary>
        /// Maps each loaded handler to its open count. A key exists from load onward, and its value
        /// is never below zero.
        /// </summary>
        private IDictionary<ProtocolHandler, int> handlers = new Dictionary<ProtocolHandler, int>();
        private object lockObject = new object();

        protected ProtocolHandlerManager()
        {
        }

        /// <summary>
        /// Returning null makes LoadHandler return null and register nothing.
        /// </summary>
        protected abstract ProtocolHandler DoLoadHandler(Type handlerType);

        public IEnumerable<ProtocolHandler> LoadedHandlers
        {
            get
            {
                return handlers.Keys;
            }
        }

        public IEnumerable<ProtocolHandler> OpenedHandlers
        {
            get
            {
                // Evaluated lazily, so the counts are read only when the result is enumerated,
                // outside the lock.
                return handlers.Keys.Where(key => handlers[key] > 0);
            }
        }

        public int GetReferenceCount(ProtocolHandler handler)
        {
            int count = 0;
            if (handler == null)
            {
                throw new ArgumentNullException(
                    "handler",
                    "The given protocol handler must not be null.");
            }
            lock (lockObject)
            {
                bool found = handlers.TryGetValue(handler, out count);
                if (!found)
                {
                    throw new InvalidOperationException(
                        "The given protocol handler has not been loaded.");
                }
            }
            return count;
        }

        public ProtocolHandler LoadHandler(Type handlerType)
        {
            ProtocolHandler handler = null;
            if (handlerType == null)
            {
                throw new ArgumentNullException(
                    "handlerType",
                    "The given protocol handler type must not be null.");
            }
            lock (lockObject)
            {
                // The type test matches subclasses too, so asking for a base type returns the
                // first loaded handler that derives from it.
                handler = SearchLoadedHandlers(handlerType);
                if (handler == null)
                {
                    handler = DoLoadHandler(handlerType);
                    if (handler != null)
                    {
                        // Initialize runs before Add, so if it throws, nothing is registered and a
                        // later LoadHandler call tries again.
                        handler.Initialize();
                        handlers.Add(handler, 0);
                    }
                }
            }
            return handler;
        }

        internal void NotifyOpenHandler(ProtocolHandler handler)
        {
            lock (lockObject)
            {
                // GetReferenceCount takes the same lock again, which C# lock allows on the same
                // thread. It throws if the handler was never loaded.
                int count = GetReferenceCount(handler);
                if (count == 0)
                {
                    // Example: the first Open sees 0, runs the hook and stores 1. A second Open
                    // stores 2 without the hook. If the hook throws, the count stays 0.
                    DoNotifyOpenHandler(handler);
                }
                handlers[handler] = count + 1;
            }
        }

        internal void NotifyCloseHandler(ProtocolHandler handler)
        {
            lock (lockObject)
            {
                int count = GetReferenceCount(handler);
                // Closing a handler that is not open is ignored, so extra Close calls cannot push
                // the count below zero.
                if (count > 0)
                {
                    handlers[handler] = count - 1;
                    // count is the value before the decrement, so the hook runs as the count drops
                    // from 1 to 0.
                    if (count == 1)
                    {
                        DoNotifyCloseHandler(handler);
                    }
                }
            }
        }

        protected virtual void DoNotifyOpenHandler(ProtocolHandler handler)
        {
        }

        protected virtual void DoNotifyCloseHandler(ProtocolHandler handler)
        {
        }

        private ProtocolHandler SearchLoadedHandlers(Type handlerType)
        {
            ProtocolHandler result = null;
            foreach (ProtocolHandler handler in handlers.Keys)
            {
                if (handlerType.IsInstanceOfType(handler))
                {
                    result = handler;
                    break;
                }
            }
            return result;
        }
    }
}
