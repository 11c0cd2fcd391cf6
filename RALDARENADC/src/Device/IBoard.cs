using System;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// Common base for every board type; it exposes only a display name.
    /// </summary>
    public interface IBoard
    {
        /// <summary>
        /// The name of the board.
        /// </summary>
        string Name { get; }
    }
    
    /// <summary>
    /// A board that can be loaded from an FPGA file. ConfigureFpga leaves Vadjust alone unless
    /// overrideVadjust is true, in which case vAdjust, defaulting to 1.8, is applied.
    /// </summary>
    public interface IFpgaBoard : IBoard
    {
        /// <summary>
        /// The FPGA file type supported by the board.
        /// </summary>
        string FpgaFileType { get; }
        
        /// <summary>
        /// The FPGA file extension supported by the board.
        /// </summary>
        string FpgaFileExtension { get; }

        /// <summary>
        /// The default directory where FPGA files are stored.
        /// </summary>
        string FpgaFileDirectory { get; }

        /// <summary>
        /// Flag indicating if auto-configure is available
        /// </summary>
        bool IsAutoConfigurationAllowed { get; }

        /// <summary>
        /// Configures the board with the specified FPGA file.
        /// </summary>
        /// <param name="filePath">The path to the FPGA file.</param>
        /// <param name="overrideVadjust">Boolean to indicate if Vadjust voltage should be overridden.</param>
        /// <param name="vAdjust">The voltage to set Vadjust to if overrided.</param>
        void ConfigureFpga(string filePath, bool overrideVadjust = false, double vAdjust = 1.8);
    }
}
