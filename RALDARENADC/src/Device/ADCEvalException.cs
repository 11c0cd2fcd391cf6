using System;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// ADC evaluation device exception.
    /// </summary>
    public class ADCEvalException : ADCException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ADCEvalException"/> class.
        /// </summary>
        public ADCEvalException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ADCEvalException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ADCEvalException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ADCEvalException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ADCEvalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
