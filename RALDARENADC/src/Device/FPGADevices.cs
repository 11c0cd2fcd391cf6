namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Register addresses of the evaluation board FPGA.
    /// </summary>
    public static class FPGADevices
    {
        public enum FPGARegister : short
        {
            // Output clock select of the AD9251 on evaluation board C.
            FPGA_AD9251_CLOCK_SEL = 0x03
        }
    }
}
