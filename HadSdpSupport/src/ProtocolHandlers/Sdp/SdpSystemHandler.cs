/*
 * Writes a daughter-board EEPROM from a file and returns the wrapped SDP board's system
 * description.
 */
using sdpApi1;
using sdpApi1.Descriptor;
using sdpApi1.Enum;
using HadSdpSupport.IO;

namespace HadSdpSupport.ProtocolHandlers.Sdp
{
    public class SdpSystemHandler : ProtocolHandler
    {
        internal SdpSystemHandler(HadSdpHandlerManager manager)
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

        public void ProgramEeprom(
            string key, SdpConnector connector, byte eepromAddress, string programFilePath)
        {
            // key is checked before the file, so a null key gives ArgumentNullException even when
            // the path is also bad.
            if (key == null)
            {
                throw new System.ArgumentNullException(
                    "key", "Key cannot be null.");
            }
            FileHelper.AssertFileExists(programFilePath);
            DaughterManufacture manufacture;
            // Each call creates a new manufacture object from the key. That object then writes the
            // file to the EEPROM at the given connector and address.
            Sdp.newDaughterManufacture(key, out manufacture);
            manufacture.writeEepromFromFile(
                connector, eepromAddress, programFilePath);
        }

        public SystemDes GetSystemDescription()
        {
            // Returns the board's SystemDescription object as is.
            return Sdp.SystemDescription;
        }
    }
}
