/*
 * SPI interface on/off state: Disable is zero, Enable sets bit 256.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    internal enum SpiInterfaceState
    {
        Disable = 0,
        Enable = 256
    }
}
