/*
 * Wraps a Rev. C-family evaluation board that carries an FPGA, choosing per board type where FPGA
 * configuration files live and what offset FPGA register addresses get. The constructor fixes
 * those choices once. Read and Write then add addressOffset only while ChipSelect is CS_FPGA, so a
 * Select call must come first to decide which path an access takes. Write also drops FPGA writes
 * when AllowSPIControl is false, and Capture redirects to the board's SRAM when both UseRAM and
 * IsRamOverrideEnabled are set.
 */
using System;

using HadBoardApi;

/// <summary>ADC package.</summary>
namespace RALDAREN.ADC.Device
{
    /// <summary>This class provides control of the evaluation Rev. C.</summary>
    public class ADCEvalC : ADCEvalBase, IFpgaBoard
    {
        #region PUBLIC_PROPERTIES
        /// <summary>
        /// Set only by the constructor from the board type; together with FpgaFileExtension and
        /// FpgaFileDirectory it describes the FPGA files for that board.
        /// </summary>
        public string FpgaFileType { get; private set; }
        public string FpgaFileExtension { get; private set; }
        public string FpgaFileDirectory { get; private set; }
        /// <summary>
        /// False only for SDPH1; every other board type leaves it true.
        /// </summary>
        public bool IsAutoConfigurationAllowed { get; private set; }
        /// <summary>
        /// When false, Write discards writes addressed to CS_FPGA without any error; other chip
        /// selects are unaffected.
        /// </summary>
        public bool AllowSPIControl { get; set; }
        public bool UseRAM { get; set; }
        /// <summary>
        /// UseRAM has an effect in Capture only while this is also true.
        /// </summary>
        public bool IsRamOverrideEnabled { get; set; }
        #endregion // PUBLIC_PROPERTIES

        #region CONSTRUCTORS
        /// <summary>
        /// Create a new evaluation board control.
        /// </summary>
        /// <param name="device_index">The index of the evaluation board.</param>
        public ADCEvalC(Int16 device_index)
            : this(EvalBoardType.C, device_index)
        { }
        /// <summary>
        /// Starts with SPI control allowed, RAM capture off, RAM override on and auto-configuration
        /// on, then lets the board type pick the file details and the register offset.
        /// </summary>
        public ADCEvalC(EvalBoardType board_type, Int16 device_index)
            : base(board_type, device_index)
        {
            AllowSPIControl = true;
            UseRAM = false;
            IsRamOverrideEnabled = true;
            IsAutoConfigurationAllowed = true;
            switch (board_type)
            {
                case EvalBoardType.C_GX:
                    FpgaFileType = "Raw binary files";
                    FpgaFileExtension = "rbf";
                    // The directory is built under the application startup path, so it follows
                    // wherever the executable runs from.
                    FpgaFileDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Hardware\\HSC_ADC_EVALC");
                    break;

                case EvalBoardType.HADv6:
                    FpgaFileType = "MCS files";
                    FpgaFileExtension = "mcs";
                    FpgaFileDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Hardware\\HADv6");
                    // With this offset, FPGA register 0x05 is reached at 0x105 on this board.
                    addressOffset = 0x100;
                    break;

                case EvalBoardType.SDPH1:
                    FpgaFileType = "Binary files";
                    FpgaFileExtension = "bin";
                    FpgaFileDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Hardware\\SDPH1");
                    addressOffset = 0x100;
                    IsAutoConfigurationAllowed = false;
                    break;

                case EvalBoardType.ADS7V1:
                    FpgaFileType = "Binary files";
                    FpgaFileExtension = "bin";
                    FpgaFileDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Hardware\\ADS7V1");
                    addressOffset = 0x100;
                    break;

                case EvalBoardType.ADS7V2:
                    FpgaFileType = "Binary files";
                    FpgaFileExtension = "bin";
                    FpgaFileDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Hardware\\ADS7V2");
                    addressOffset = 0x100;
                    break;

                // Type C, and any type not listed above, keeps offset zero and uses bin files from
                // the HSC_ADC_EVALC directory.
                default:
                    FpgaFileType = "Binary files";
                    FpgaFileExtension = "bin";
                    FpgaFileDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Hardware\\HSC_ADC_EVALC");
                    break;
            }
        }
        #endregion // CONSTRUCTORS

        #region PUBLIC_METHODS
        /// <summary>
        /// Configures the FPGA on the evaluation board with the supplied bit file.
        /// </summary>
        /// <param name="filePath">File path of the bit file used to configure the FPGA.</param>
        /// <param name="overrideVadjust">Whether to override V_ADJUST or not</param>
        /// <param name="vAdjust">For eval boards HADv6 &amp; HSC-ADC-EVALC, values from 1.2V to 3.3V are allowed; otherwise vAdjust is ignored.</param>
        public void ConfigureFpga(string filePath, bool overrideVadjust, double vAdjust)
        {
            // The override flag and vAdjust reach the board only on this branch; otherwise the
            // single-argument overload is used and vAdjust is ignored.
            if (overrideVadjust)
            {
                HadBoard.SelectBoard(DeviceIndex);
                HadBoard.Board.ConfigureFpga(filePath, overrideVadjust, vAdjust);
            }
            else
            {
                HadBoard.SelectBoard(DeviceIndex);
                HadBoard.Board.ConfigureFpga(filePath);
            }
        }
        public override void Capture(byte[] data, int length)
        {
            if (UseRAM && IsRamOverrideEnabled)
            {
                HadBoard.SelectBoard(DeviceIndex);
                // Sets the SRAM bit on top of the channel value, so channel A (1) becomes 0x81 and
                // Dual (3) becomes 0x83.
                HadBoard.Board.CaptureFifoBytes(data, length, (short)((UInt16)Channel | SRAM));
            }
            else
            {
                base.Capture(data, length);
            }
        }
        public override void Write(Int16 address, byte[] data, int count)
        {
            if (ChipSelect == SPIChipSelect.CS_FPGA)
            {
                if (AllowSPIControl)            // If SPI writes are disabled, don't write SPI
                {
                    // Only the local copy of address changes, so the base receives the shifted
                    // register; with offset zero the address passes unchanged.
                    address += addressOffset;
                    base.Write(address, data, count);
                }
            }
            else
                base.Write(address, data, count);
        }
        public override byte[] Read(Int16 address, int count)
        {
            // Reads shift the address for CS_FPGA just like Write, but they are never blocked by
            // AllowSPIControl.
            if (ChipSelect == SPIChipSelect.CS_FPGA)
                address += addressOffset;
            return base.Read(address, count);
        }
        #endregion // PUBLIC_METHODS

        #region CONSTANTS
        private const UInt16 SRAM = 0x80;
        #endregion // CONSTANTS

        #region PRIVATE_VARIABLES
        /// <summary>
        /// Stays zero unless the constructor sets 0x100 for HADv6, SDPH1, ADS7V1 or ADS7V2.
        /// </summary>
        private Int16 addressOffset;
        #endregion // PRIVATE_VARIABLES

    }
}
