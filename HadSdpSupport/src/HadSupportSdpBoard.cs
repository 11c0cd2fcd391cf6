/*
 * Wraps one SDP controller instance and manages its connection lifecycle. The first Connect opens
 * the device and runs a firmware check that either programs SDRAM or updates flash. It then
 * creates the FPGA peripheral, stores both, marks the board connected and runs the initialize
 * action chosen by the manager. Later Connect calls only relock the stored SDP, and Disconnect and
 * Dispose only unlock it, so WrappedSdp stays set once a connect succeeds. Connect and Disconnect
 * share one lock, and ConnectionStateChanged is raised only when the state value actually changes.
 */
namespace HadSdpSupport
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Microsoft.Win32;
    using sdpApi1;
    using sdpApi1.Generic;
    using HadSdpSupport.Boards;

    internal class HadSupportSdpBoard : IControllerBoard, IDisposable
    {
        private const string CommonPathKeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\DortaTor\Common";
        private const string CommonPathValueName = "Path";
        private const string RelativeFirmwareFilePath = @"Had\Controller\Firmware\";
        private const string RelativeFirmwareLookupFilePath = @"Had\Controller\Firmware\board_firmware_lookup.xml";
        /// <summary>
        /// Default for ConnectTimeout, which is passed both to the first connect and to each
        /// relock.
        /// </summary>
        private const int DefaultConnectTimeout = 5000;

        private object lockObject = new object();
        /// <summary>
        /// Volatile so IsConnected and ConnectionState can be read without taking lockObject.
        /// </summary>
        private volatile HadSdpConnectionState connectionState = HadSdpConnectionState.Disconnected;
        private Action<HadSupportSdpBoard> initializeAction;
        
        internal HadSupportSdpBoard(SdpControllerType controllerType, string name, string instancePath, Action<HadSupportSdpBoard> initializeAction)
        {
            this.ConnectTimeout = HadSupportSdpBoard.DefaultConnectTimeout;
            this.Name = name;
            this.InstancePath = instancePath;
            this.initializeAction = initializeAction;
            this.HandlerManager = new HadSdpHandlerManager(this, controllerType);
        }

        internal event EventHandler ConnectionStateChanged;

        public string Name { get; private set; }
        public string InstanceID { get { return GetInstanceID(this.InstancePath); } }
        internal sdpApi1.SdpBase WrappedSdp { get; private set; }
        internal sdpApi1.Peripherals.IFpga WrappedFpga { get; private set; }
        public ProtocolHandlers.ProtocolHandlerManager HandlerManager { get; private set; }

        internal string InstancePath { get; private set; }
        /// <summary>
        /// True once a first connect has stored the SDP; it decides between a full connect and a
        /// relock.
        /// </summary>
        internal bool IsInitialized { get { return this.WrappedSdp != null; } }
        internal bool IsConnected { get { return this.connectionState == HadSdpConnectionState.Connected; } }

        internal HadSdpConnectionState ConnectionState
        {
            get { return this.connectionState; }
            private set
            {
                // Assigning the current value raises no event, so repeated Connect calls notify
                // only once.
                if (this.connectionState != value)
                {
                    this.connectionState = value;
                    this.OnConnectionStateChanged(new EventArgs());
                }
            }
        }

        internal int ConnectTimeout { get; set; }

        /// <summary>
        /// This is an explicit implementation, so Dispose is reachable only through an IDisposable
        /// reference, as in the board manager's Refresh.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", this.Name, this.InstanceID);
        }

        internal void Connect()
        {
            lock (this.lockObject)
            {
                if (this.IsInitialized)
                {
                    this.InternalReconnect();
                }
                else
                {
                    this.InternalConnect();
                }
            }
        }

        internal void Disconnect()
        {
            lock (this.lockObject)
            {
                if (this.IsInitialized)
                {
                    this.InternalDisconnect();
                }
            }
        }

        protected virtual void OnConnectionStateChanged(EventArgs e)
        {
            if (this.ConnectionStateChanged != null)
            {
                this.ConnectionStateChanged(this, e);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Disconnect();
            }
        }

        /// <summary>
        /// Takes the third '#'-separated segment: "x#y#z#w" gives "z". A path with fewer than three
        /// segments throws IndexOutOfRangeException.
        /// </summary>
        private static string GetInstanceID(string instancePath)
        {
            var parts = instancePath.Split('#');
            return parts[2];
        }

        private void InternalConnect()
        {
            SdpBase sdp;
            SdpManager.connect(this.InstancePath, out sdp, this.ConnectTimeout);

            try
            {
                // If the firmware step throws, the SDP is unlocked and WrappedSdp stays unset, so
                // the next Connect repeats the full connect.
                this.CheckAndUpdateFirmware(sdp);
            }
            catch
            {
                sdp.Unlock();
                throw;
            }

            sdpApi1.Peripherals.IFpga fpga;
            sdp.newFpga(out fpga);
            fpga.autoConfigVadj = true;
            
            this.WrappedSdp = sdp;
            this.WrappedFpga = fpga;
            // The state becomes Connected before the initialize action runs, so
            // ConnectionStateChanged handlers fire before FPGA auto-configuration for Hadv6 and
            // SdpH1.
            this.ConnectionState = HadSdpConnectionState.Connected;
            this.initializeAction(this);
        }

        private void InternalReconnect()
        {
            // Locks only if the SDP is not already locked. A Connect on an already connected board
            // just reassigns Connected, which raises no event.
            if (!this.WrappedSdp.IsLocked)
            {
                this.WrappedSdp.Lock(this.ConnectTimeout);
            }

            this.ConnectionState = HadSdpConnectionState.Connected;
        }

        private void InternalDisconnect()
        {
            if (this.WrappedSdp.IsLocked)
            {
                this.WrappedSdp.Unlock();
            }

            this.ConnectionState = HadSdpConnectionState.Disconnected;
        }

        private void CheckAndUpdateFirmware(SdpBase sdp)
        {
            string commonPath = null;
            XDocument xmlDoc = null;

            // Hadv6, Hadv6Fmc, SdpH1 and ADS7 load firmware into SDRAM, and BeFmc1Raldaren flashes.
            // Other types skip this step. A missing registry value or lookup file also skips it
            // silently.
            if (sdp.ControllerType == SdpControllerType.Hadv6
                || sdp.ControllerType == SdpControllerType.Hadv6Fmc
                || sdp.ControllerType == SdpControllerType.SdpH1
                || sdp.ControllerType == SdpControllerType.ADS7 )
            {
                commonPath = this.GetCommonPath();

                if (commonPath != null)
                {
                    xmlDoc = this.GetXmlDoc(commonPath);

                    if (xmlDoc != null)
                    {
                        this.ProgramSdram(xmlDoc, sdp, commonPath);
                    }
                }
            }
            else if (sdp.ControllerType == SdpControllerType.BeFmc1Raldaren)
            {
                commonPath = this.GetCommonPath();

                if (commonPath != null)
                {
                    xmlDoc = this.GetXmlDoc(commonPath);

                    if (xmlDoc != null)
                    {
                        FlashFirmwareUpdater.UpdateFirmware(xmlDoc, sdp, this.Name, commonPath);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the value is absent or reading it fails with either caught exception,
        /// which makes CheckAndUpdateFirmware skip firmware handling.
        /// </summary>
        private string GetCommonPath()
        {
            string commonPath = null;

            try
            {
                commonPath = (string)Registry.GetValue(CommonPathKeyName, CommonPathValueName, null);
            }
            catch (IOException)
            {
                // This isn't a necessarily a failure condition.
            }
            catch (System.Security.SecurityException)
            {
                // Definitely a failure condition.  Permissions not available to the user.
            }

            return commonPath;
        }

        private XDocument GetXmlDoc(string commonPath)
        {
            string fullPath = Path.Combine(commonPath, HadSupportSdpBoard.RelativeFirmwareLookupFilePath);
            XDocument xmlDoc = null;

            if (File.Exists(fullPath))
            {
                xmlDoc = XDocument.Load(fullPath);
            }
            else
            {
                // The Hardware Abstraction Layer isn't installed or our file isn't there...
                return null;
            }

            return xmlDoc;
        }

        /// <summary>
        /// Uses the first Version and the first Name found under this board's FirmwareFiles/File
        /// elements, matched by the board's display name.
        /// </summary>
        private void ProgramSdram(XDocument xmlDoc, SdpBase sdp, string commonPath)
        {
            string fullFirmwarePath = null;

            // Get the File/Version element.
            string firmwarePackVersion = string.Empty;
            var firmwarePackVersionEntries =
                from boardElement in xmlDoc.Descendants("Board")
                where boardElement.Element("Name").Value == this.Name
                from firmwaresElement in boardElement.Descendants("FirmwareFiles")
                from fileElement in firmwaresElement.Descendants("File")
                from versionElement in fileElement.Descendants("Version")
                select versionElement;

            if (firmwarePackVersionEntries.Count() > 0)
            {
                var firmwarePackVersionNode = firmwarePackVersionEntries.ElementAt(0);

                // Compares the Revision component, not Major, with the integer Version text:
                // revision 10 against 12 programs SDRAM, and 12 against 12 does not.
                if (sdp.FirmwareInfo.VersionInfo.Revision < (int)firmwarePackVersionNode)
                {
                    var firmwareFileEntries =
                        from boardElement in xmlDoc.Descendants("Board")
                        where boardElement.Element("Name").Value == this.Name
                        from firmwaresElement in boardElement.Descendants("FirmwareFiles")
                        from fileElement in firmwaresElement.Descendants("File")
                        from fileNameElement in fileElement.Descendants("Name")
                        select fileNameElement;

                    var firmwareFileElement = firmwareFileEntries.ElementAt(0);

                    if (firmwareFileElement != null)
                    {
                        fullFirmwarePath = Path.Combine(commonPath, HadSupportSdpBoard.RelativeFirmwareFilePath);
                        fullFirmwarePath = Path.Combine(fullFirmwarePath, firmwareFileElement.Value);

                        // A missing image file is skipped silently here, while the flash path
                        // reports the same case as an error.
                        if (File.Exists(fullFirmwarePath))
                        {
                            sdp.programSdram(fullFirmwarePath, true, true);
                        }
                    }
                }
            }
        }
    }
}
