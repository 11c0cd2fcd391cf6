/*
 * SPI transfer mode: Buffer is 0, Fifo is 1.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public enum SpiMode
    {
        Buffer = 0,
        Fifo = 1
    }
}
