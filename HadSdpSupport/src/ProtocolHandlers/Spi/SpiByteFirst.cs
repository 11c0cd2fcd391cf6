/*
 * SPI ordering choice, Lsb or Msb first, stored as 0 or 1.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public enum SpiByteFirst
    {
        Lsb = 0,
        Msb = 1
    }
}
