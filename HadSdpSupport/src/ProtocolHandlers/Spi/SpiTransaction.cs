namespace HadSdpSupport.ProtocolHandlers.Spi
{
    /// <summary>
    /// One SpiMaster transaction: TransferCount transfers, each sending WriteTransferControl.ByteCount bytes of the
    /// write data and then reading ReadTransferControl.ByteCount bytes.
    /// </summary>
    public class SpiTransaction
    {
        private byte[] writeData = new byte[0];
        private byte[] readData = new byte[0];

        public SpiTransaction(SpiMode mode)
        {
            Mode = mode;
            WriteTransferControl = new SpiTransferControl();
            ReadTransferControl = new SpiTransferControl();
        }

        public SpiMode Mode { get; private set; }

        public uint TransferCount { get; set; }

        /// <summary>
        /// Number of clock bits the chip select stays active for.
        /// </summary>
        public uint ChipSelectCount { get; set; }

        public SpiTransferControl WriteTransferControl { get; private set; }

        public SpiTransferControl ReadTransferControl { get; private set; }

        internal byte[] WriteData
        {
            get { return writeData; }
        }

        public void SetWriteData(byte[] data)
        {
            writeData = (byte[])data.Clone();
        }

        /// <summary>
        /// The bytes read by the last transaction, in wire order.
        /// </summary>
        public byte[] GetReadData()
        {
            return (byte[])readData.Clone();
        }

        internal void SetReadData(byte[] data)
        {
            readData = data;
        }
    }

    public class SpiTransferControl
    {
        public uint ByteCount { get; set; }

        /// <summary>
        /// Clock bits to wait before this phase starts.
        /// </summary>
        public uint DelayCount { get; set; }

        public SpiByteFirst ByteFirst { get; set; }
    }
}
