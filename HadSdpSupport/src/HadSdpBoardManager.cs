/*
 * Discovers attached controller boards and keeps a list of board wrappers for them. The
 * constructor reads an install path from the registry, loads a controller type list from it and
 * keeps the controller types named there; it then calls Refresh. Refresh disposes and drops the
 * previous boards. When winusb.dll is present in the system directory, it enumerates instance
 * paths for five controller types and wraps each one. Boards whose type is in the list are
 * connected briefly to check for a daughter board, and are left out when none is found.
 */
namespace HadSdpSupport
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Microsoft.Win32;
    using HadSdpSupport.Boards;

    internal class HadSdpBoardManager : IControllerBoardManager
    {
        private const string DefaultHadv6Name = "HADv6";
        private const string DefaultHadv6FmcName = "HADv6-FMC";
        private const string DefaultSdpH1Name = "SDP-H1";
        private const string DefaultADS7Name = "ADS7V1";
        /// <summary>
        /// These display names become each board's Name, which the firmware lookup matches against
        /// Board/Name.
        /// </summary>
        private const string DefaultADS7V2Name = "ADS7V2";

        private const string WinUsbDllName = "winusb.dll";
        private const string CommonPathKeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\DortaTor\Common";
        private const string CommonPathValueName = "Path";
        private const string RelativeControllerLookupFilePath = @"Had\Controller\controller_type_list.xml";

        private List<IControllerBoard> attachedBoards;
        private List<sdpApi1.SdpControllerType> controllerTypeList;
        /// <summary>
        /// While this is false, listed controller types get the daughter board check in
        /// AddNewBoard.
        /// </summary>
        private bool internalVersion = false;

        public HadSdpBoardManager()
        {
            this.attachedBoards = new List<IControllerBoard>();
            this.controllerTypeList = new List<sdpApi1.SdpControllerType>();

            XDocument xmlDoc = SetupControllerTypeListFile();
            if (xmlDoc != null)
            {
                PopulateControllerTypeList(xmlDoc, controllerTypeList);
            }
            // The type list is filled before Refresh because AddNewBoard consults it.
            this.Refresh();
        }

        public IEnumerable<IControllerBoard> AttachedBoards
        {
            get { return this.attachedBoards; }
        }

        public void Refresh()
        {
            // Each board is disposed, which disconnects it, before the list is cleared. The cast
            // holds for the HadSupportSdpBoard instances this class adds.
            foreach (IDisposable attachedBoard in this.attachedBoards)
            {
                attachedBoard.Dispose();
            }

            this.attachedBoards.Clear();

            // Without winusb.dll, no boards are enumerated and the list stays empty.
            if (CheckForWinUsbDll())
            {
                this.AddBoards(sdpApi1.SdpControllerType.Hadv6, HadSdpBoardManager.DefaultHadv6Name);
                this.AddBoards(sdpApi1.SdpControllerType.Hadv6Fmc, HadSdpBoardManager.DefaultHadv6FmcName);
                this.AddBoards(sdpApi1.SdpControllerType.SdpH1, HadSdpBoardManager.DefaultSdpH1Name);
                this.AddBoards(sdpApi1.SdpControllerType.ADS7, HadSdpBoardManager.DefaultADS7Name);
                // BeFmc1Raldaren boards are named ADS7V2. This name is matched against Board/Name in
                // the firmware lookup file.
                this.AddBoards(sdpApi1.SdpControllerType.BeFmc1Raldaren, HadSdpBoardManager.DefaultADS7V2Name);
            }
        }

        private static string[] FindInstancePaths(sdpApi1.SdpControllerType controllerType)
        {
            var instancePaths = sdpApi1.SdpManager.findAllSDPs(controllerType);
            return instancePaths;
        }

        private static bool CheckForWinUsbDll()
        {
            string winUsbPath = Path.Combine(Environment.SystemDirectory, WinUsbDllName);
            return File.Exists(winUsbPath);
        }

        /// <summary>
        /// Hadv6 and SdpH1 get an FPGA auto-configuration step. Other types get a no-op, so the
        /// board can call its action unconditionally after connecting.
        /// </summary>
        private static Action<HadSupportSdpBoard> GetInitializeAction(sdpApi1.SdpControllerType controllerType)
        {
            Action<HadSupportSdpBoard> initialize;

            if (controllerType == sdpApi1.SdpControllerType.Hadv6)
            {
                initialize = HadSdpInitialization.AutoConfigureHadv6Fpga;
            }
            else if (controllerType == sdpApi1.SdpControllerType.SdpH1)
            {
                initialize = HadSdpInitialization.AutoConfigureSdpH1Fpga;
            }
            else
            {
                initialize = (board) => { };
            }

            return initialize;
        }

        private static XDocument SetupControllerTypeListFile()
        {
            string commonPath = null;
            string fullPath = null;
            XDocument xmlDoc = null;

            try
            {
                // A missing key or value gives null, and the exceptions swallowed below also leave
                // null. The method then returns null and the type list stays empty.
                commonPath = (string)Registry.GetValue(CommonPathKeyName, CommonPathValueName, null);
            }
            catch (IOException)
            {
                // This isn't a necessarily a failure condition.
                // We'll just move on, but we won't be able to get the file from the registry.
            }
            catch (System.Security.SecurityException)
            {
                // Definitely some sort of failure.  Permissions not available to the user.
            }

            if (commonPath != null)
            {
                fullPath = Path.Combine(commonPath, HadSdpBoardManager.RelativeControllerLookupFilePath);

                if (File.Exists(fullPath))
                {
                    xmlDoc = XDocument.Load(fullPath);
                }
            }

            return xmlDoc;
        }

        /// <summary>
        /// Board/Name values are matched against SdpControllerType member names, not against the
        /// display names above.
        /// </summary>
        private static void PopulateControllerTypeList(XDocument xmldoc, List<sdpApi1.SdpControllerType> controllerList)
        {
            var boardNameEntries =
            from boardElement in xmldoc.Descendants("Board")
            from nameElement in boardElement.Descendants("Name")
            select nameElement;

            if (boardNameEntries.Any())
            {
                for (int index = 0; index < boardNameEntries.Count(); index++)
                {
                    var nameEntry = boardNameEntries.ElementAt(index);
                    string name = nameEntry.Value;

                    // Enum.IsDefined is case-sensitive, so a name must match the member exactly:
                    // "ADS7" is accepted and "ads7" is skipped. The ignoreCase flag on Parse
                    // therefore never changes the result. A name listed twice is added twice,
                    // which Contains tolerates.
                    if (Enum.IsDefined(typeof(sdpApi1.SdpControllerType), name))
                    {
                        sdpApi1.SdpControllerType cType = (sdpApi1.SdpControllerType)Enum.Parse(typeof(sdpApi1.SdpControllerType), name, true);
                        controllerList.Add(cType);
                    }
                }                
            }
        }

        private void AddBoards(sdpApi1.SdpControllerType controllerType, string name)
        {
            // Creates one wrapper per instance path of this type; an empty array adds nothing.
            var instancePaths = HadSdpBoardManager.FindInstancePaths(controllerType);
            var initializeAction = HadSdpBoardManager.GetInitializeAction(controllerType);

            foreach (string instancePath in instancePaths)
            {
                this.AddNewBoard(controllerType, name, instancePath, initializeAction);
            }
        }

        private void AddNewBoard(sdpApi1.SdpControllerType controllerType, string name, string instancePath, Action<HadSupportSdpBoard> initializeAction)
        {
            bool valid = true;

            var board = new HadSupportSdpBoard(controllerType, name, instancePath, initializeAction);

            // A first Connect also runs the board's firmware check or update, so Refresh can show
            // firmware dialogs.
            if (!this.internalVersion && this.controllerTypeList.Contains(controllerType))
            {
                board.Connect();

                // Check for a connected daughter card.
                if (!board.WrappedSdp.SystemDescription.DaughterBoards.Any())
                {
                    valid = false;
                }

                board.Disconnect();
            }

            if (valid)
            {
                this.attachedBoards.Add(board);
            }
        }
    }
}
