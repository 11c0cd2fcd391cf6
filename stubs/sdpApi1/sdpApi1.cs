// Stand-in for the SDP board API (sdpApi1.dll) as HadSdpSupport and HadBoardApi call it: finding and
// connecting controller boards, FPGA configuration, control words and data interface, I2C, EEPROM and flash.
// Every call goes to the one simulated board of SimBoard.cs (settings VA_SIM_BOARD and VA_SIM_TONE, see there).
using System;
using System.Collections.Generic;
using sdpApi1.Descriptor;
using sdpApi1.Enum;
using sdpApi1.Exceptions;
using sdpApi1.Generic;
using sdpApi1.Peripherals;

namespace sdpApi1
{
    /// <summary>
    /// Finding a board returns the simulated board's instance path only when its controller type
    /// matches, and connecting wraps that board in an SdpBase and takes its lock at once, so a
    /// second connection to the same board fails until the first one unlocks. Each object the
    /// SdpBase hands out (FPGA, I2C device, daughter-board writer, system description) reads and
    /// writes the same SimBoard, so register, FIFO and I2C state is shared among them. Locking also
    /// fails once the environment settings change, because SimBoard.Current then attaches a new
    /// board. Calls that take a file only check that the file exists; programFpga also marks the
    /// FPGA configured, and writeEepromFromFile copies up to 256 bytes into the I2C device on bus
    /// 0.
    /// </summary>
    public enum SdpControllerType { Hadv6, Hadv6Fmc, SdpH1, ADS7, BeFmc1Raldaren }

    public static class SdpManager
    {
        public static string[] findAllSDPs(SdpControllerType controllerType)
        {
            SimBoard board = SimBoard.Current;
            return board != null && board.ControllerType == controllerType ? new[] { board.InstancePath } : new string[0];
        }

        public static void connect(string instancePath, out SdpBase sdp, int timeout)
        {
            SimBoard board = SimBoard.Current;
            if (board == null || board.InstancePath != instancePath)
            {
                throw new SdpApiErrEx("No SDP board at " + instancePath + ".", -1);
            }
            sdp = new SdpBase(board);
            sdp.Lock(timeout);
        }
    }

    public class SdpBase
    {
        private const uint FmcPowerStateCommand = 0xF80001D8;
        internal readonly SimBoard Board;

        internal SdpBase(SimBoard board)
        {
            Board = board;
            FirmwareInfo = new FirmwareInfo { VersionInfo = board.Firmware };
        }

        public SdpControllerType ControllerType { get { return Board.ControllerType; } }
        public FirmwareInfo FirmwareInfo { get; private set; }
        public SystemDes SystemDescription { get { return new SystemDes(Board); } }
        public bool IsLocked { get { return Board.Owner == this; } }

        public void Lock(int timeout)
        {
            if (Board != SimBoard.Current)
            {
                throw new SdpDriverInterfaceException("The SDP board is no longer attached.", -3);
            }
            if (Board.Owner != null && Board.Owner != this)
            {
                throw new SdpApiErrEx("The SDP board is locked by another connection.", -2);
            }
            Board.Owner = this;
        }

        public void Unlock()
        {
            if (IsLocked) Board.Owner = null;
        }

        public void readFirmwareVersion(out int year, out int month, out int day, out int rev, out string userDateTime, out string quartusMessage)
        {
            year = Board.Firmware.Major;
            month = Board.Firmware.Minor;
            day = Board.Firmware.Build;
            rev = Board.Firmware.Revision;
            userDateTime = string.Format("{0}-{1:00}-{2:00}", year, month, day);
            quartusMessage = string.Empty;
        }

        public void programSdram(string filePath, bool reboot, bool reconnect)
        {
            SimBoard.CheckFile(filePath);
        }

        public void newFpga(out IFpga fpga)
        {
            fpga = new Fpga(Board);
        }

        public void newI2c(SdpConnector connector, byte bus, byte slaveAddress, int sclFrequency, int dutyCycle, ref II2c i2c)
        {
            i2c = Board.I2c(connector, bus, slaveAddress);
        }

        public void newDaughterManufacture(string key, out DaughterManufacture manufacture)
        {
            manufacture = new DaughterManufacture(Board);
        }

        /// <summary>Knows one command: the FMC power state, on (1) while a daughter board is fitted, else failed (2).</summary>
        public void userCmdU8(uint command, uint[] writeData, byte[] readData, int readCount, out byte[] output)
        {
            if (command != FmcPowerStateCommand)
            {
                throw new SdpApiErrEx(string.Format("Unknown user command 0x{0:X8}.", command), -5);
            }
            output = new byte[Math.Max(readCount, 1)];
            output[0] = (byte)(Board.ChipId != 0xFF ? 1 : 2);
        }
    }

    public class SdpReserved
    {
        private readonly SdpBase sdp;

        public SdpReserved(SdpBase sdp, string key)
        {
            this.sdp = sdp;
        }

        public void updateSdpFlash(string filePath, bool reboot, bool reconnect)
        {
            SimBoard.CheckFile(filePath);
        }
    }

    public class DaughterManufacture
    {
        private readonly SimBoard board;

        internal DaughterManufacture(SimBoard board)
        {
            this.board = board;
        }

        public void writeEepromFromFile(SdpConnector connector, byte eepromAddress, string filePath)
        {
            SimBoard.CheckFile(filePath);
            byte[] data = System.IO.File.ReadAllBytes(filePath);
            Array.Copy(data, board.I2c(connector, 0, eepromAddress).Memory, Math.Min(data.Length, 256));
        }
    }

    /// <summary>The FPGA of the simulated board; the pin and file-type overloads are the older API's.</summary>
    public class Fpga : IFpga
    {
        private readonly SimBoard board;

        internal Fpga(SimBoard board)
        {
            this.board = board;
        }

        public bool autoConfigVadj { get; set; }
        public int addressMode { get; set; }
        public int ebiuAMBCTL0 { get; set; }

        public void fpgaConfigStatus(out bool configured)
        {
            configured = board.Configured;
        }

        public void fpgaConfigStatus(int pin, out bool configured)
        {
            configured = board.Configured;
        }

        public void programFpga(string filePath)
        {
            SimBoard.CheckFile(filePath);
            board.Configured = true;
        }

        public void programFpga(string filePath, protocolHandling.FPGAFileType fileType, protocolHandling.FPGAProgMode progMode)
        {
            programFpga(filePath);
        }

        public void fpgaWrite(ushort[] data, int address)
        {
            board.DataWrite(address, data);
        }

        public void fpgaRead(int length, int address, out ushort[] data)
        {
            data = board.DataRead(address, length);
        }

        public void fpgaControl(uint[] writeData, int readCount, out uint[] readData)
        {
            readData = board.Control(writeData, readCount);
        }
    }
}

namespace sdpApi1.Peripherals
{
    public interface IFpga
    {
        bool autoConfigVadj { get; set; }
        int addressMode { get; set; }
        int ebiuAMBCTL0 { get; set; }
        void fpgaConfigStatus(out bool configured);
        void programFpga(string filePath);
        void fpgaWrite(ushort[] data, int address);
        void fpgaRead(int length, int address, out ushort[] data);
        void fpgaControl(uint[] writeData, int readCount, out uint[] readData);
    }

    public interface II2c
    {
        void read(int count, out byte[] data);
        void write(byte[] data);
    }
}

namespace sdpApi1.Enum
{
    public enum SdpConnector { SDPA, SDP_CONN_FMC1, SDP_CONN_FMC2 }
}

namespace sdpApi1.Descriptor
{
    public class SystemDes
    {
        internal SystemDes(SimBoard board)
        {
            DaughterBoards = new List<string>();
            if (board.ChipId != 0xFF) DaughterBoards.Add(string.Format("ADC 0x{0:X2}", board.ChipId));
        }

        public List<string> DaughterBoards { get; private set; }
    }
}

namespace sdpApi1.Generic
{
    public class FirmwareInfo
    {
        public Version VersionInfo { get; internal set; }
    }
}

namespace sdpApi1.Exceptions
{
    public class SdpApiErrEx : Exception
    {
        public SdpApiErrEx(string message, int number) : base(message) { this.number = number; }
        public int number { get; private set; }
    }

    public class SdpDriverInterfaceException : Exception
    {
        public SdpDriverInterfaceException(string message, int number) : base(message) { this.number = number; }
        public int number { get; private set; }
    }
}

namespace protocolHandling
{
    public enum FPGAFileType { MCS_file, SVF_file }
    public enum FPGAProgMode { FPGA_vlink_spi, FPGA_prog_active_high }
}
