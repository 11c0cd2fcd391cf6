/*
 * SPI chip-select level: ActiveLow is 0, ActiveHigh is 1.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public enum SpiChipSelectPolarity
    {
        ActiveLow = 0,
        ActiveHigh = 1
    }
}
