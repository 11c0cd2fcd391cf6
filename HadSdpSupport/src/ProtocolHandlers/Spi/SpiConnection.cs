/*
 * SPI wiring: FourWire is zero, ThreeWire sets bit 128.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public enum SpiConnection
    {
        FourWire = 0,
        ThreeWire = 128
    }
}
