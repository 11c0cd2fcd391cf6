namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    /// <summary>
    /// Reads 16-bit words from an FPGA data interface address.
    /// </summary>
    public abstract class FpgaDataReadHandler : ProtocolHandler
    {
        protected FpgaDataReadHandler(ProtocolHandlerManager manager) : base(manager)
        { }

        public ushort[] Read(int address, int readLength)
        {
            return DoRead(address, readLength);
        }

        protected abstract ushort[] DoRead(int address, int readLength);
    }
}
