namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    /// <summary>
    /// Sends FPGA control words, | R/W | A14:A0 | D15:D0 | (bit 31 set for a read), and returns the readCount words
    /// the reads answer, in order.
    /// </summary>
    public abstract class FpgaControlHandler : ProtocolHandler
    {
        protected FpgaControlHandler(ProtocolHandlerManager manager) : base(manager)
        { }

        public uint[] Control(uint[] data, int readCount)
        {
            return DoControl(data, readCount);
        }

        protected abstract uint[] DoControl(uint[] data, int readCount);
    }
}
