/*
 * Configures the board's FPGA through the wrapped IFpga object: fpgaConfigStatus reports whether
 * it is configured, and programFpga loads a file.
 */
using HadSdpSupport.ProtocolHandlers;
using HadSdpSupport.ProtocolHandlers.Fpga;
using sdpApi1.Peripherals;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    internal class DefaultFpgaConfigurationHandler : FpgaConfigurationHandler
    {
        #region Constructors

        internal DefaultFpgaConfigurationHandler(HadSdpHandlerManager manager)
            : base(manager)
        { }

        #endregion

        #region Private Properties

        private IFpga Fpga
        {
            // Manager is cast through object, so a manager that is not a HadSdpHandlerManager
            // throws InvalidCastException here.
            get { return ((HadSdpHandlerManager)(object)Manager).Board.WrappedFpga; }
        }

        #endregion

        #region Overridden Methods

        protected override bool GetConfigureStatus()
        {
            bool isConfigured;
            Fpga.fpgaConfigStatus(out isConfigured);
            return isConfigured;
        }

        protected override void DoConfigure(string filePath)
        {
            Fpga.programFpga(filePath);
        }

        #endregion
    }
}
