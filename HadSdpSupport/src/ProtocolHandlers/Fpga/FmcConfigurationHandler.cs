/*
 * Configures the FPGA on an FMC board through the wrapped IFpga object and holds the VAdjust
 * override settings that IVAdjustOverride exposes. Status and programming go to the same IFpga
 * calls as the default handler.
 */
using HadSdpSupport.Boards;
using sdpApi1;
using sdpApi1.Enum;
using sdpApi1.Peripherals;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    public class FmcConfigurationHandler : FpgaConfigurationHandler, IVAdjustOverride
    {
        private bool isVAdjustOverrideEnabled = false;
        /// <summary>
        /// Holds 1.8 until a caller sets VAdjust.
        /// </summary>
        private float vAdjust = 1.8f;
        private SdpConnector[] fmcConnList = new SdpConnector[] { SdpConnector.SDP_CONN_FMC1, SdpConnector.SDP_CONN_FMC2 };

        public FmcConfigurationHandler(ProtocolHandlerManager manager)
            : base(manager)
        { }

        public bool IsVAdjustOverrideEnabled
        {
            get { return isVAdjustOverrideEnabled; }
            set { isVAdjustOverrideEnabled = value; }
        }

        public float VAdjust
        {
            get { return vAdjust; }
            set { vAdjust = value; }
        }

        private IFpga Fpga
        {
            // Manager is cast through object to HadSdpHandlerManager; any other manager type
            // throws InvalidCastException.
            get { return ((HadSdpHandlerManager)(object)Manager).Board.WrappedFpga; }
        }
        private SdpBase SdpBase
        {
            get { return ((HadSdpHandlerManager)(object)Manager).Board.WrappedSdp; }
        }

        protected override bool GetConfigureStatus()
        {
            bool isConfigured;
            Fpga.fpgaConfigStatus(out isConfigured);
            return isConfigured;
        }

        protected override void DoConfigure(string filePath)
        {
            // Set on the shared IFpga object before every programming call, so programFpga always
            // runs with this option on.
            Fpga.autoConfigVadj = true;
            Fpga.programFpga(filePath);
        }
    }
}
