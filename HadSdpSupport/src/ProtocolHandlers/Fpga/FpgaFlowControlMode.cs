/*
 * Two flow-control directions for FPGA transfers: Read and Write.
 */
namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    internal enum FpgaFlowControlMode
    {
        Read,
        Write
    }
}
