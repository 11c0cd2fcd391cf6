using sdpApi1.Descriptor;
using sdpApi1.Enum;
using sdpApi1.Peripherals;

namespace HadBoardApi
{
    /// <summary>
    /// Represents the method signature for segregating the methods required to talk to SDP boards.
    /// </summary>
    public interface ISdpInterface
    {
        /// <summary>
        /// Programs the device's EEPROM at the specified address with the specified program.
        /// </summary>
        /// <param name="key">Key for which the table should be unlocked.</param>
        /// <param name="connector">SDP Connector.</param>
        /// <param name="eepromAddress">EEPROM address to program.</param>
        /// <param name="programFilePath">Path of file containing program that needs to be written.</param>
        void ProgramEeprom(string key, SdpConnector connector, byte eepromAddress, string programFilePath);


        /// <summary>
        /// Gets the system description.
        /// </summary>
        /// <returns>The current system's description.</returns>
        SystemDes GetSystemDescription();


        /// <summary>
        /// Configures the SDRAM.
        /// </summary>
        /// <param name="filePath">File path of the SDRAM config container.</param>
        /// <param name="reboot">Set to <c>true</c> to reboot the device upon reconfiguring the SDRAM.</param>
        /// <param name="reconnect">Set to <c>true</c> to reconnect after resetting.</param>
        void ConfigureSdram(string filePath, bool reboot, bool reconnect);


        /// <summary>
        /// Gets the i2c interface.
        /// </summary>
        /// <param name="connector">Connector at which this i2c should be present.</param>
        /// <param name="bus">Bus number required.</param>
        /// <param name="slaveAddress">Slave address of the i2c device.</param>
        /// <param name="sclFrequency">SCL frequency.</param>
        /// <param name="dutyCycle">Duty cycle.</param>
        II2c GetI2c(SdpConnector connector, byte bus, byte slaveAddress, int sclFrequency, int dutyCycle);        
    }
}
