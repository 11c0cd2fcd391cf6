/*
 * Brings a board's flash firmware up to the versions listed for it in a lookup document, handling
 * a foundation image before an application image. UpdateFirmware picks the Board element by name
 * and passes each File element to CheckAndUpdateFirmware. That method compares the device version,
 * shows dialogs, flashes through the reserved access wrapper and re-reads the version to confirm.
 * Each of the three caught exception kinds ends in an error dialog followed by a
 * ProtocolHandlerConnectException, so a failed update reaches the caller as a failed connect.
 */
namespace HadSdpSupport
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;

    internal static class FlashFirmwareUpdater
    {
        private const string RelativeFirmwareFilePath = @"Had\Controller\Firmware\";
        private const string DialogTitle = "Firmware Update";

        public static void UpdateFirmware(XDocument xmlDoc, sdpApi1.SdpBase sdp, string boardName, string commonPath)
        {
            bool foundationUpdated = false;
            // If no Board element matches, board is null and the method returns without touching
            // the device.
            XElement board = xmlDoc.Descendants("Board").Where(element => element.Element("Name").Value == boardName).FirstOrDefault();

            try
            {
                if (board != null)
                {
                    var files = board.Descendants("File");

                    // Order matters: the first File element is the foundation image and the second
                    // is the application image. Any other count is turned into an error below.
                    if (files.Count() == 2)
                    {
                        XElement foundationFileElement = files.ElementAt(0);
                        XElement applicationFileElement = files.ElementAt(1);
                        foundationUpdated = CheckAndUpdateFirmware(sdp, FlashFirmwareType.Foundation, boardName, commonPath, foundationFileElement, false);
                        // After a foundation update, the application image is flashed without a
                        // version check or a warning dialog.
                        CheckAndUpdateFirmware(sdp, FlashFirmwareType.Application, boardName, commonPath, applicationFileElement, foundationUpdated);
                    }
                    else
                    {
                        throw new InvalidOperationException("Two firmware file elements should be supplied.");
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                HandleUpdateError(boardName, ex.Message, ex);
            }
            catch (sdpApi1.Exceptions.SdpApiErrEx ex)
            {
                HandleUpdateError(boardName, ex.Message, ex);
            }
            catch (sdpApi1.Exceptions.SdpDriverInterfaceException ex)
            {
                HandleUpdateError(boardName, ex.Message, ex);
            }
        }

        private static bool CheckAndUpdateFirmware(sdpApi1.SdpBase sdp, FlashFirmwareType firmwareType, string boardName, string commonPath, XElement firmwareElement, bool skipInitialCheck)
        {
            bool foundationUpdated = false;

            // When skipInitialCheck is true, the version is not read first, so flashing happens
            // unconditionally.
            if (skipInitialCheck || IsFirmwareOld(sdp, firmwareType, firmwareElement.Element("Version")))
            {
                if (!skipInitialCheck)
                {
                    MessageBox.Show(DialogMessages.GetUpdateRequiredMessage(boardName), DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                UpdateFirmware(sdp, commonPath, firmwareElement.Element("Name"));

                // Verification re-reads the device version. If it is still older than the listed
                // one, the throw lands in the InvalidOperationException handler of UpdateFirmware.
                if (!IsFirmwareOld(sdp, firmwareType, firmwareElement.Element("Version")))
                {
                    MessageBox.Show(DialogMessages.GetFirmwareUpdatedMessage(boardName, firmwareType), DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    foundationUpdated = true;
                }
                else
                {
                    throw new InvalidOperationException("Firmware version was not updated as expected.");
                }
            }

            // True only when a flash happened and was verified; UpdateFirmware uses this value
            // only from the foundation step.
            return foundationUpdated;
        }

        private static bool IsFirmwareOld(sdpApi1.SdpBase sdp, FlashFirmwareType firmwareType, XElement versionElement)
        {
            bool firmwareOld = false;

            switch (firmwareType)
            {
                case FlashFirmwareType.Foundation:
                    firmwareOld = IsFoundationFirmwareOld(sdp, versionElement);
                    break;

                case FlashFirmwareType.Application:
                default:
                    firmwareOld = IsApplicationFirmwareOld(sdp, versionElement);
                    break;
            }

            return firmwareOld;
        }

        /// <summary>
        /// Compares only the major number against the element read as an integer, so the Version
        /// text must be a whole number. For example, device 2.x against 3 is old, and 3.x against 3
        /// is not.
        /// </summary>
        private static bool IsFoundationFirmwareOld(sdpApi1.SdpBase sdp, XElement versionElement)
        {
            return sdp.FirmwareInfo.VersionInfo.Major < (int)versionElement;
        }

        private static bool IsApplicationFirmwareOld(sdpApi1.SdpBase sdp, XElement versionElement)
        {
            Version version = new Version(versionElement.Value);
            Version sdpVersion = sdp.FirmwareInfo.VersionInfo;

            // Build and revision are ignored: device 1.4.9 against 1.5 is old, 2.0 against 1.9 is
            // not, and 1.5.2 against 1.5 is not.
            return sdpVersion.Major < version.Major || (sdpVersion.Major == version.Major && sdpVersion.Minor < version.Minor);
        }

        private static void UpdateFirmware(sdpApi1.SdpBase sdp, string commonPath, XElement fileNameElement)
        {
            sdpApi1.SdpReserved reserved = new sdpApi1.SdpReserved(sdp, "<reserved-access-key>");
            // The image path is commonPath, then Had\Controller\Firmware\, then the File/Name
            // text.
            string fullFirmwarePath = Path.Combine(commonPath, RelativeFirmwareFilePath);
            fullFirmwarePath = Path.Combine(fullFirmwarePath, fileNameElement.Value);

            if (File.Exists(fullFirmwarePath))
            {
                reserved.updateSdpFlash(fullFirmwarePath, true, true);
            }
            else
            {
                // A missing image file becomes an InvalidOperationException, which UpdateFirmware
                // reports through HandleUpdateError.
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Error while trying to update flash with firmware file at {0}. File does not exist.", fullFirmwarePath));
            }
        }

        /// <summary>
        /// Always throws after the dialog closes, so callers never continue past an update error.
        /// </summary>
        private static void HandleUpdateError(string boardName, string message, Exception innerException)
        {
            MessageBox.Show(DialogMessages.GetFirmwareUpdateErrorMessage(boardName), DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            throw new ProtocolHandlers.ProtocolHandlerConnectException(message, innerException);
        }
    }
}
