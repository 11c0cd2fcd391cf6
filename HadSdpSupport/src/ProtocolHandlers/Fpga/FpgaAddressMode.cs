/*
 * FPGA address modes; FpgaHelper sets Fixed before a data write.
 */
namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    internal enum FpgaAddressMode
    {
        Fixed,
        Incrementing
    }
}
