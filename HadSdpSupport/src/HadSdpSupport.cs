namespace HadSdpSupport
{
    public enum FlashFirmwareType
    {
        Foundation,
        Application
    }

    internal enum HadSdpConnectionState
    {
        /// <summary>
        /// The SDP is connected to a target.
        /// </summary>
        Connected = 0,

        /// <summary>
        /// The SDP is disconnected from the target.
        /// </summary>
        Disconnected = 1,

        Hold = 2,
    }

    internal enum FmcPowerState
    {
        NOT_TURNED_ON_YET = 0,           // Just started. Might be turned on later by a fmc board. 

        TURNED_ON = 1,                   // Itendently turned on by an fmc board. Will be left on until ht is done. 
        FAILED_TO_TURN_ON = 2,           // Fmc board vanished, or failed to turn on correctly. 

        /// <summary>
        /// Power states 3 to 5 describe power removed from outside this library.
        /// </summary>
        OFF_DUE_TO_HT_SWP = 3,           // Outside hadsdp has turned our power off. Out of our control. 
        OFF_DUE_TO_HT_SWP_NO_BOARD = 4,  // fmc board vanished when outside-hadsdp power off occured. 
        OFF_DUE_TO_HT_SWP_YES_BOARD = 5, // fmc board is still there when outside-hadsdp power off occured. 
    }
}
