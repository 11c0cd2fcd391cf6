/*
 * Collects SPI connection, clock and chip-select options, with defaults set in the constructor. It
 * packs some of them into a control word for a given controller address.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    public class SpiPeripheralSettings
    {
        public SpiPeripheralSettings()
        {
            Connection = SpiConnection.FourWire;
            ClockPhase = SpiClockPhase.LeadingEdge;
            ClockPolarity = SpiClockPolarity.Low;
            ClockMode = SpiClockMode.Burst;
            ChipSelectPolarity = SpiChipSelectPolarity.ActiveLow;
        }

        public SpiConnection Connection { get; set; }

        public SpiClockPhase ClockPhase { get; set; }

        public SpiClockPolarity ClockPolarity { get; set; }

        public SpiClockMode ClockMode { get; set; }

        public SpiChipSelectPolarity ChipSelectPolarity { get; set; }

        internal uint GetPeripheralSettingsControlWord(SpiAddress spiAddress)
        {
            // ORs the controller's settings register address with the enum values of connection,
            // clock mode, phase and polarity. ChipSelectPolarity takes no part in this word.
            return spiAddress.SpiRegisterSettings | (uint)Connection |
                (uint)ClockMode | (uint)ClockPhase | (uint)ClockPolarity;
        }
    }
}
