/*
 * Sends one SPI transaction to the FPGA as a stream of address-tagged control words and reads the
 * result back. Peripheral settings are kept per chip select through RegisterPeripheral, and
 * PerformTransaction looks them up. FpgaControl is set only in DoInitialize, so a transaction must
 * not run before initialization. Each transaction writes its setup and write data in one call,
 * polls the transfer status until the done bit is set, then reads the read buffer and hands the
 * bytes to the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HadSdpSupport.ProtocolHandlers.Fpga;

namespace HadSdpSupport.ProtocolHandlers.Spi
{
    /// <summary>
    /// Drives the FPGA's SPI master core with control words: for each transaction it loads the peripheral settings,
    /// chip select, counts and write buffer, starts the transfer, waits for it to finish and empties the read buffer.
    /// </summary>
    public class SpiMaster : ProtocolHandler
    {
        /// <summary>
        /// Offset of the register block that spiAddress builds its addresses from.
        /// </summary>
        private const uint DefaultAddressOffset = 0;
        /// <summary>
        /// ORed onto an address to make a word a read request, as the status poll and the
        /// read-buffer requests do.
        /// </summary>
        private const uint ReadIndicator = 0x80000000;
        /// <summary>
        /// Bit 0 of the status word read back marks the transfer as finished.
        /// </summary>
        private const uint TransferDoneFlag = 1;

        private SpiAddress spiAddress = new SpiAddress(DefaultAddressOffset);
        /// <summary>
        /// Keyed by chip select, with at most one settings object per chip select.
        /// </summary>
        private IDictionary<int, SpiPeripheralSettings> peripherals = new Dictionary<int, SpiPeripheralSettings>();

        internal SpiMaster(ProtocolHandlerManager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Null until DoInitialize has run.
        /// </summary>
        private FpgaControlHandler FpgaControl { get; set; }

        /// <summary>
        /// Returns null when no peripheral is registered at the chip select.
        /// </summary>
        public SpiPeripheralSettings GetPeripheralSettings(int chipSelect)
        {
            SpiPeripheralSettings settings;
            // When the key is missing, TryGetValue leaves settings at its default, which is null.
            peripherals.TryGetValue(chipSelect, out settings);
            return settings;
        }

        public void RegisterPeripheral(int chipSelect, SpiPeripheralSettings settings)
        {
            // The indexer replaces any settings already registered at the same chip select.
            peripherals[chipSelect] = settings;
        }

        /// <summary>
        /// The 32-bit chip select and read byte counts are each split into a low 16-bit word and an
        /// upper word, so a ChipSelectCount of 70000 (0x11170) goes out as 0x1170 and 0x1. Enable
        /// and polarity use one bit per chip select, so chip select 3 sets bit 3 (0x8) in both
        /// words. Throws InvalidOperationException when nothing is registered at the chip select.
        /// </summary>
        public void PerformTransaction(int chipSelect, SpiTransaction transaction)
        {
            SpiPeripheralSettings settings = GetPeripheralSettings(chipSelect);
            if (settings == null)
            {
                throw new InvalidOperationException(string.Format("No SPI peripheral is registered at chip select {0}.", chipSelect));
            }

            // Bit 0 of the settings word carries the bit order, which the other settings leave free.
            var words = new List<uint>
            {
                settings.GetPeripheralSettingsControlWord(spiAddress) | (uint)SpiInterfaceState.Enable | (uint)transaction.WriteTransferControl.ByteFirst,
                spiAddress.SpiChipSelectEnable | 1u << chipSelect,
                spiAddress.SpiChipSelectPolarity | (uint)settings.ChipSelectPolarity << chipSelect,
                spiAddress.SpiTransferCount | transaction.TransferCount,
                spiAddress.SpiChipSelectCount | transaction.ChipSelectCount & 0xFFFF,
                spiAddress.SpiChipSelectCountMsb | transaction.ChipSelectCount >> 16,
                spiAddress.SpiWriteByteCount | transaction.WriteTransferControl.ByteCount,
                spiAddress.SpiWriteDelayCount | transaction.WriteTransferControl.DelayCount,
                spiAddress.SpiReadByteCount | transaction.ReadTransferControl.ByteCount & 0xFFFF,
                spiAddress.SpiReadByteCountMsb | transaction.ReadTransferControl.ByteCount >> 16,
                spiAddress.SpiReadDelayCount | transaction.ReadTransferControl.DelayCount
            };
            // Every write byte becomes its own buffer word, and all of them come after the counts
            // and before the start word.
            words.AddRange(transaction.WriteData.Select(value => spiAddress.SpiWriteBufferWriteData | value));
            // The mode goes in from bit 1 up, and bit 0 starts the transfer: mode 2 gives (2 << 1)
            // | 1 = 5.
            words.Add(spiAddress.SpiTransferStart | (uint)transaction.Mode << 1 | 1);
            // Passes 0 because no reply words are needed; the calls below pass the number of words
            // they read back.
            FpgaControl.Control(words.ToArray(), 0);

            // Returns only once a status read has the done bit set.
            while ((FpgaControl.Control(new[] { ReadIndicator | spiAddress.SpiXferStatus }, 1)[0] & TransferDoneFlag) == 0)
            {
            }

            // For example, 4 transfers of 2 read bytes each give 8 read-buffer requests.
            int readCount = (int)(transaction.TransferCount * transaction.ReadTransferControl.ByteCount);
            // When there is nothing to read, the FPGA call is skipped and the data is empty.
            uint[] readWords = readCount > 0
                ? FpgaControl.Control(Enumerable.Repeat(ReadIndicator | spiAddress.SpiReadBuffer, readCount).ToArray(), readCount)
                : new uint[0];
            // Only the low 8 bits of each read word are kept.
            transaction.SetReadData(readWords.Select(value => (byte)value).ToArray());
        }

        protected override void DoInitialize()
        {
            // The handler comes from the manager. The as cast leaves FpgaControl null if that
            // handler is of another type.
            FpgaControl = Manager.LoadHandler(typeof(FpgaControlHandler)) as FpgaControlHandler;
        }
    }
}
