/*
 * Base for FPGA configuration handlers. Configure checks that the file exists and then passes the
 * path to the subclass's DoConfigure, and IsConfigured asks the subclass afresh on each read.
 */
using HadSdpSupport.IO;
using HadSdpSupport.Boards;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    public abstract class FpgaConfigurationHandler : ProtocolHandler
    {
        #region Constructors

        protected FpgaConfigurationHandler(ProtocolHandlerManager manager) :base(manager)
        {}

        #endregion

        #region Public Properties

        public bool IsConfigured
        {
            get { return GetConfigureStatus(); }
        }

        #endregion

        #region Public Methods

        public void Configure(string filePath)
        {
            // A null or missing path throws here, so DoConfigure never receives one.
            FileHelper.AssertFileExists(filePath);

            DoConfigure(filePath);
        }

        #endregion

        #region Private Methods

        protected abstract bool GetConfigureStatus();

        protected abstract void DoConfigure(string filePath);

        #endregion
    }
}
