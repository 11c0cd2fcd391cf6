/*
 * SPI clock phase: LeadingEdge is zero, TrailingEdge sets bit 32.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public enum SpiClockPhase
    {
        LeadingEdge = 0,
        TrailingEdge = 32
    }
}
