using HadSdpSupport.ProtocolHandlers.Fpga;

namespace HadSdpSupport
{
    /// <summary>
    /// Board-revision setup run once a board has connected for the first time.
    /// </summary>
    internal static class HadSdpInitialization
    {
        private const int DefaultEbiuAmbCtl0 = 0x22542254;

        /// <summary>
        /// Sets the FPGA data interface to fixed addressing with the default bus timing.
        /// </summary>
        public static void AutoConfigureHadv6Fpga(HadSupportSdpBoard board)
        {
            FpgaHelper.InitializeFpgaObject(board.WrappedFpga, DefaultEbiuAmbCtl0);
        }

        public static void AutoConfigureSdpH1Fpga(HadSupportSdpBoard board)
        {
            FpgaHelper.InitializeFpgaObject(board.WrappedFpga, DefaultEbiuAmbCtl0);
        }
    }
}
