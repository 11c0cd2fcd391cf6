/*
 * Builds the text for the firmware update dialogs by putting the board name into fixed templates,
 * formatted with the current culture.
 */
namespace HadSdpSupport
{
    using System.Globalization;

    internal static class DialogMessages
    {
        /// <summary>
        /// Every {0} in a template is filled with the same board name, and this one uses it twice.
        /// </summary>
        private const string UpdateRequiredMessage = "This {0} requires a firmware update for proper operation.  The firmware will be updated.  Do not power off the {0} while the firmware update is in progress.  Click OK to continue.";
        private const string FoundationFirmwareUpdatedMessage = "The Foundation Firmware update is complete!  The {0} has been restarted.  There may be an additional application firmware update required.  After the board has been restarted, the application firmware version will be checked.";
        private const string ApplicationFirmwareUpdatedMessage = "The firmware update is complete!  The {0} has been restarted.";
        private const string FirmwareUpdateErrorMessage = "There was an error programming the firmware.  Do not power cycle or restart the {0}, as firmware corruption may have occurred.  Please restart the software and attempt the firmware update again.";

        public static string GetUpdateRequiredMessage(string boardName)
        {
            return UpdateRequiredMessage.FormatMessage(boardName);
        }

        public static string GetFirmwareUpdateErrorMessage(string boardName)
        {
            return FirmwareUpdateErrorMessage.FormatMessage(boardName);
        }

        /// <summary>
        /// Foundation picks the foundation text, which warns that an application update may follow.
        /// Application and any other enum value fall through to the application text.
        /// </summary>
        public static string GetFirmwareUpdatedMessage(string boardName, FlashFirmwareType firmwareType)
        {
            string message = string.Empty;

            switch (firmwareType)
            {
                case FlashFirmwareType.Foundation:
                    message = FoundationFirmwareUpdatedMessage;
                    break;

                case FlashFirmwareType.Application:
                default:
                    message = ApplicationFirmwareUpdatedMessage;
                    break;
            }

            return message.FormatMessage(boardName);
        }

        /// <summary>
        /// This is a private extension so each getter reads as template.FormatMessage(name). A
        /// template without {0} would simply ignore the name.
        /// </summary>
        private static string FormatMessage(this string message, string boardName)
        {
            return string.Format(CultureInfo.CurrentCulture, message, boardName);
        }
    }
}
