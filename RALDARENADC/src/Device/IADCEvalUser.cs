namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// An interface to define a parent object that uses an ADCEvaluationBoard
    /// </summary>
    public interface IADCEvalUser
    {
        /// <summary>
        /// Get or set the the parser for the DeviceCommunicationEvaluationCode
        /// </summary>
        ADCEvalBase Board { get; set; }
    }
}
