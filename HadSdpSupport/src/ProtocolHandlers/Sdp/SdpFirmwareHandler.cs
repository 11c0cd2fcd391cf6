/*
 * Reads the wrapped SDP board's firmware version and programs its SDRAM from a file.
 */
using sdpApi1;

namespace HadSdpSupport.ProtocolHandlers.Sdp
{
    public class SdpFirmwareHandler : ProtocolHandler
    {
        internal SdpFirmwareHandler(HadSdpHandlerManager manager)
            : base(manager)
        {
        }

        private SdpBase Sdp
        {
            get
            {
                return ((HadSdpHandlerManager)Manager).Board.WrappedSdp;
            }
        }

        public System.Version GetFirmwareVersion()
        {
            int year, month, day, rev;
            string userDateTime, quartusMessage;
            Sdp.readFirmwareVersion(
                out year, out month, out day, out rev,
                out userDateTime, out quartusMessage);
            // The version parts are year, month, day and revision as the board reports them. The
            // two text outputs are discarded.
            return new System.Version(year, month, day, rev);
        }

        public void ConfigureSdram(string filePath, bool reboot, bool reconnect)
        {
            // The path is checked through FileHelper before any call reaches the board.
            HadSdpSupport.IO.FileHelper.AssertFileExists(filePath);
            Sdp.programSdram(filePath, reboot, reconnect);
        }
    }
}
