/*
 * Exception type for handler open failures, with the standard constructor set and serialization
 * support.
 */
using System;
using System.Runtime.Serialization;

namespace HadSdpSupport.ProtocolHandlers
{
    [Serializable]
    public sealed class ProtocolHandlerOpenException : Exception
    {
        public ProtocolHandlerOpenException()
        {
        }

        public ProtocolHandlerOpenException(string message)
            : base(message)
        {
        }

        public ProtocolHandlerOpenException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Runtime serialization uses this constructor. It is private because the class is sealed.
        /// </summary>
        private ProtocolHandlerOpenException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
