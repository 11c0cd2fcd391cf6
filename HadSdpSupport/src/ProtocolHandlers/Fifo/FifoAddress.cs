namespace HadSdpSupport.ProtocolHandlers.Fifo
{
    /// <summary>
    /// Capture FIFO registers, each a register selector in bits 16 to 23 ORed with the offset, as in SpiAddress.
    /// Status is FPGA register 0x4A, whose bit 3 flags data ready.
    /// </summary>
    class FifoAddress
    {
        internal FifoAddress(uint addressOffset)
        {
            Resets = 0x000000 | addressOffset;
            CaptureSizeExponent = 0x010000 | addressOffset;
            Status = 0x4A0000 | addressOffset;
        }

        internal uint Resets { get; private set; }

        internal uint CaptureSizeExponent { get; private set; }

        internal uint Status { get; private set; }
    }
}
