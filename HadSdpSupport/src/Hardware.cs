using HadSdpSupport.Boards;

namespace HadSdpSupport
{
    /// <summary>
    /// Entry point to the attached controller boards.
    /// </summary>
    public static class Hardware
    {
        private static IControllerBoardManager controllerBoardManager;

        /// <summary>
        /// Created on first use, which enumerates the boards once; callers Refresh it to enumerate again.
        /// </summary>
        public static IControllerBoardManager ControllerBoardManager
        {
            get { return controllerBoardManager ?? (controllerBoardManager = new HadSdpBoardManager()); }
        }
    }
}
