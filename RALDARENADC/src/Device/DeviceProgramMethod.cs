namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// The method type for programming a device.
    /// </summary>
    public enum DeviceProgramMethod
    {
        /// <summary>
        /// None is the first member, so it is this enum's default value.
        /// </summary>
        None,   // no programming method (device is not programmed)
        SPI,    // device is programmed using the SPI interface on the ADC eval board
    }
}
