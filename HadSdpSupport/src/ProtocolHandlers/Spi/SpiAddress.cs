/*
 * Holds the register addresses of one SPI controller. Each field starts at a fixed base, and the
 * constructor ORs an instance offset into every one of them. After construction the properties
 * only return these combined values. SpiPeripheralSettings reads SpiRegisterSettings from an
 * instance to build its control word.
 */
namespace HadSdpSupport.ProtocolHandlers.Spi
{
    class SpiAddress
    {
        /// <summary>
        /// The base addresses use only bits 16 to 23. An offset confined to bits 0 to 15 combines
        /// with each base without overlap, while offset bits at 16 and above merge into the base
        /// bits.
        /// </summary>
        private uint spiXferStatus = 0x30000;
        private uint spiRegisterSettings = 0x200000;
        private uint spiTransferStart = 0x210000;
        private uint spiTransferCount = 0x220000;
        private uint spiTransferDelay = 0x230000;
        private uint spiChipSelectEnable = 0x240000;
        private uint spiChipSelectPolarity = 0x250000;
        private uint spiChipSelectCount = 0x260000;
        private uint spiWriteDelayCount = 0x270000;
        private uint spiWriteByteCount = 0x280000;
        private uint spiWriteBufferWriteData = 0x290000;
        private uint spiReadDelayCount = 0x2A0000;
        private uint spiReadByteCount = 0x2B0000;
        private uint spiChipSelectCountMsb = 0x2C0000;
        private uint spiReadByteCountMsb = 0x2D0000;
        /// <summary>
        /// The scratch base 0xFF0000 sets all eight base bits, so any offset bit in 16 to 23 leaves
        /// this address unchanged.
        /// </summary>
        private uint spiScratchRegister = 0xFF0000;
        private uint spiReadBuffer = 0x010000;

        /// <summary>
        /// Example: offset 0x5 gives SpiRegisterSettings 0x200005 and SpiReadBuffer 0x010005.
        /// </summary>
        internal SpiAddress(uint addressOffset)
        {
            SetupAddressVector(addressOffset);
        }

        internal uint SpiXferStatus
        {
            get
            {
                return spiXferStatus;
            }
        }

        internal uint SpiRegisterSettings
        {
            get
            {
                return spiRegisterSettings;
            }
        }

        internal uint SpiTransferStart
        {
            get
            {
                return spiTransferStart;
            }
        }

        internal uint SpiTransferCount
        {
            get
            {
                return spiTransferCount;
            }
        }

        internal uint SpiTransferDelay
        {
            get
            {
                return spiTransferDelay;
            }
        }

        internal uint SpiChipSelectEnable
        {
            get
            {
                return spiChipSelectEnable;
            }
        }

        internal uint SpiChipSelectPolarity
        {
            get
            {
                return spiChipSelectPolarity;
            }
        }

        internal uint SpiChipSelectCount
        {
            get
            {
                return spiChipSelectCount;
            }
        }

        internal uint SpiWriteDelayCount
        {
            get
            {
                return spiWriteDelayCount;
            }
        }

        internal uint SpiWriteByteCount
        {
            get
            {
                return spiWriteByteCount;
            }
        }

        internal uint SpiWriteBufferWriteData
        {
            get
            {
                return spiWriteBufferWriteData;
            }
        }

        internal uint SpiReadDelayCount
        {
            get
            {
                return spiReadDelayCount;
            }
        }

        internal uint SpiReadByteCount
        {
            get
            {
                return spiReadByteCount;
            }
        }

        internal uint SpiReadByteCountMsb
        {
            get
            {
                return spiReadByteCountMsb;
            }
        }

        internal uint SpiChipSelectCountMsb
        {
            get
            {
                return spiChipSelectCountMsb;
            }
        }

        internal uint SpiScratchRegister
        {
            get
            {
                return spiScratchRegister;
            }
        }

        internal uint SpiReadBuffer
        {
            get
            {
                return spiReadBuffer;
            }
        }

        /// <summary>
        /// Combines by OR, not addition. With offset 0x10000, SpiReadBuffer stays 0x010000 and
        /// SpiRegisterSettings becomes 0x210000, the same value as SpiTransferStart.
        /// </summary>
        private void SetupAddressVector(uint value)
        {
            // Called once, from the constructor, so each field takes the offset exactly once.
            spiXferStatus |= value;
            spiRegisterSettings |= value;
            spiTransferStart |= value;
            spiTransferCount |= value;
            spiTransferDelay |= value;
            spiChipSelectEnable |= value;
            spiChipSelectPolarity |= value;
            spiChipSelectCount |= value;
            spiWriteDelayCount |= value;
            spiWriteByteCount |= value;
            spiWriteBufferWriteData |= value;
            spiReadDelayCount |= value;
            spiReadByteCount |= value;
            spiChipSelectCountMsb |= value;
            spiReadByteCountMsb |= value;
            spiScratchRegister |= value;
            spiReadBuffer |= value;
        }
    }
}
