/*
 * Declares an exception type with no state of its own; its constructors pass any message and inner
 * exception straight to Exception.
 */
using System;

namespace RALDAREN.ADC
{
    public class ADCException : Exception
    {
        public ADCException()
        {
        }

        public ADCException(string message)
            : base(message)
        { 
        }

        public ADCException(string message, Exception innerException)
            : base(message, innerException) 
        { 
        }
    }
}
