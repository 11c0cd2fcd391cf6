/*
 * Reads a power state from the board's controller. Only a BeFmc1Raldaren is actually queried: a
 * user command is sent and the first returned byte is cast to FmcPowerState. Callers can read
 * HasReconnectStatus first to learn whether that query runs.
 */
namespace HadSdpSupport
{
    using sdpApi1;
    using sdpApi1.Generic;

    internal class BoardReconnect
    {
        private readonly HadSupportSdpBoard board = null;
        private readonly bool hasReconnectStatus = false;

        /// <summary>
        /// The board must already have connected once, because WrappedSdp is read here and stays
        /// null until the first Connect.
        /// </summary>
        public BoardReconnect(HadSupportSdpBoard board)
        {
            this.board = board;

            if (board.WrappedSdp.ControllerType == SdpControllerType.BeFmc1Raldaren) {
                hasReconnectStatus = true;
            }
        }

        public bool HasReconnectStatus
        {
            get { return hasReconnectStatus; }
        }

        public FmcPowerState CheckReconnectStatus()
        {
            uint[] writeData = new uint[0] { };
            byte[] readData = new byte[0] { };
            byte[] output;
            // Controllers other than BeFmc1Raldaren are never queried, so they always report
            // FAILED_TO_TURN_ON.
            FmcPowerState reconnect = FmcPowerState.FAILED_TO_TURN_ON;

            if (board.WrappedSdp.ControllerType == SdpControllerType.BeFmc1Raldaren) {
                // The write and read buffers are empty; the answer arrives only through output.
                board.WrappedSdp.userCmdU8(0xF80001D8, writeData, readData, 1, out output);
                reconnect = (FmcPowerState)output[0];
            }

            return reconnect;
        }
    }
}
