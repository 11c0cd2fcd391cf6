/*
 * Exception type for handler connection failures, with the standard constructor set and
 * serialization support.
 */
using System;
using System.Runtime.Serialization;

namespace HadSdpSupport.ProtocolHandlers
{
    [Serializable]
    public sealed class ProtocolHandlerConnectException : Exception
    {
        public ProtocolHandlerConnectException()
        {
        }

        public ProtocolHandlerConnectException(string message)
            : base(message)
        {
        }

        public ProtocolHandlerConnectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Runtime serialization uses this constructor. It is private because the class is sealed.
        /// </summary>
        private ProtocolHandlerConnectException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
