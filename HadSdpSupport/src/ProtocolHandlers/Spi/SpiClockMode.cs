/*
 * SPI clock mode: Continuous is zero, Burst sets bit 0x40.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public enum SpiClockMode
    {
        Continuous = 0,
        Burst = 0x40
    }
}
