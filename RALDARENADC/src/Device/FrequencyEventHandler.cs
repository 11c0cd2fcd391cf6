namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// An event to allow for access to clock frequency and the result
    /// of a verification routine
    /// </summary>
    public delegate void FrequencyEventHandler(object sender, FrequencyEventArgs e);
}
