/*
 * Boards that configure their FPGA from a file, with optional VAdjust override.
 */
namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    public interface IFmcFpgaBoard
    {
        void ConfigureFpga(string filePath, bool isVAdjustOverrideEnabled, double vAdjust);
    }
}
