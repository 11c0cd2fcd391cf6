namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    /// <summary>
    /// Writes 16-bit words to an FPGA data interface address.
    /// </summary>
    public abstract class FpgaDataWriteHandler : ProtocolHandler
    {
        protected FpgaDataWriteHandler(ProtocolHandlerManager manager) : base(manager)
        { }

        public void Write(int address, ushort[] data)
        {
            DoWrite(address, data);
        }

        protected abstract void DoWrite(int address, ushort[] data);
    }
}
