/*
 * SPI clock idle level: Low is zero, High sets bit 0x10.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public enum SpiClockPolarity
    {
        Low = 0,
        High = 0x10
    }
}
