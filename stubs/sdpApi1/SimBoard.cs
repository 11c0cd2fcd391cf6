// The one simulated SDP board behind the sdpApi1 stand-in, present only when asked for:
//   VA_SIM_BOARD=<name>[,<chip id>]  name HADv6, HADv6-FMC, SDP-H1, ADS7V1 or ADS7V2 (any case); other names are FIFO
//     boards, found by the FIFOInterface stand-in. The chip id (0x.. or decimal) is what SPI register 0x01 of the
//     converter holds; default 0xFF (no converter, no daughter board).
//   VA_SIM_TONE=<MHz>,<fs MHz>,<bits>,<twos|offset>[,<dBFS>]  the tone a capture holds; default 10,100,16,twos,-1.
//   VA_SIM_REGS=<address>=<value>[,...]  (0x.. or decimal) what the converter's registers hold before anything is
//     written, for status bits the chip itself sets (e.g. 0x56F=0x80, PLL locked).
// FPGA control words are | R/W | A14:A0 | D15:D0 |, and registers written are kept. The SPI master core sits at 0x01 to
// 0x2D (017's SpiAddress); its transfers reach the converter's registers (16-bit instruction: R/W bit 7, 13-bit
// address, streaming down when MSB first, up when LSB first). The capture FIFO is started by bit 1 of 0x100 and holds
// 2^(0x101 + 8) samples; 0x14A bit 3 then flags data ready; 0x14B reads 1 (64K FIFO). Data interface address 0 reads
// the captured words in turn, other addresses what was written there. A capture of N samples holds a sine with the
// odd number of cycles nearest MHz/fs*N, at dBFS of full scale, rounded to <bits> and kept in the low <bits> of each
// word as two's complement or offset binary.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using sdpApi1.Enum;
using sdpApi1.Exceptions;
using sdpApi1.Peripherals;

namespace sdpApi1
{
    internal sealed class SimBoard
    {
        private const int SpiReadBuffer = 0x01, SpiStatus = 0x03, SpiSettings = 0x20, SpiStart = 0x21, SpiTransfers = 0x22,
            SpiChipSelects = 0x24, SpiWriteCount = 0x28, SpiWriteData = 0x29, SpiReadCount = 0x2B, SpiReadCountMsb = 0x2D,
            FifoResets = 0x100, FifoExponent = 0x101, FifoStatus = 0x14A;
        private static readonly Dictionary<string, SdpControllerType> Names = new Dictionary<string, SdpControllerType>(StringComparer.OrdinalIgnoreCase)
        {
            { "HADv6", SdpControllerType.Hadv6 }, { "HADv6-FMC", SdpControllerType.Hadv6Fmc }, { "SDP-H1", SdpControllerType.SdpH1 },
            { "ADS7V1", SdpControllerType.ADS7 }, { "ADS7V2", SdpControllerType.BeFmc1Raldaren }
        };
        private static string setting;
        private static SimBoard current;

        private readonly Dictionary<int, ushort> registers = new Dictionary<int, ushort> { { 0x14B, 1 } };
        private readonly Dictionary<int, byte[]> chips = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, ushort[]> dataMemory = new Dictionary<int, ushort[]>();
        private readonly Dictionary<string, I2cDevice> i2cDevices = new Dictionary<string, I2cDevice>();
        private readonly List<byte> spiWritten = new List<byte>();
        private readonly Queue<byte> spiRead = new Queue<byte>();
        private ushort[] fifo = new ushort[0];
        private int fifoPosition;

        private SimBoard(SdpControllerType controllerType, byte chipId)
        {
            ControllerType = controllerType;
            ChipId = chipId;
        }

        /// <summary>The board VA_SIM_BOARD asks for, or null; a new setting attaches a fresh board.</summary>
        internal static SimBoard Current
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("VA_SIM_BOARD") ?? string.Empty;
                if (value + "|" + Environment.GetEnvironmentVariable("VA_SIM_REGS") != setting)
                {
                    string[] parts = value.Split(',');
                    SdpControllerType type;
                    setting = value + "|" + Environment.GetEnvironmentVariable("VA_SIM_REGS");
                    current = Names.TryGetValue(parts[0].Trim(), out type) ? new SimBoard(type, parts.Length > 1 ? (byte)Number(parts[1].Trim()) : (byte)0xFF) : null;
                }
                return current;
            }
        }

        internal SdpControllerType ControllerType { get; private set; }
        internal string InstancePath { get { return @"\\?\usb#sim#SIM1#sdp"; } }
        internal byte ChipId { get; private set; }
        internal Version Firmware { get { return new Version(2014, 6, 1, 3); } }
        internal bool Configured { get; set; }
        internal SdpBase Owner { get; set; }

        internal static void CheckFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new SdpApiErrEx("File not found: " + filePath, -4);
            }
        }

        internal I2cDevice I2c(SdpConnector connector, byte bus, byte slaveAddress)
        {
            string key = connector + "/" + bus + "/" + slaveAddress;
            I2cDevice device;
            if (!i2cDevices.TryGetValue(key, out device)) i2cDevices[key] = device = new I2cDevice();
            return device;
        }

        internal uint[] Control(uint[] words, int readCount)
        {
            var result = new List<uint>();
            foreach (uint word in words)
            {
                int address = (int)(word >> 16) & 0x7FFF;
                if ((word & 0x80000000) == 0) Write(address, (ushort)word);
                else result.Add(address == SpiReadBuffer && spiRead.Count > 0 ? spiRead.Dequeue() : Register(address));
            }
            uint[] values = result.ToArray();
            Array.Resize(ref values, readCount);
            return values;
        }

        internal void DataWrite(int address, ushort[] data)
        {
            dataMemory[address] = (ushort[])data.Clone();
        }

        internal ushort[] DataRead(int address, int length)
        {
            var data = new ushort[length];
            ushort[] memory;
            if (address == 0)
            {
                for (int i = 0; i < length && fifo.Length > 0; i++) data[i] = fifo[fifoPosition++ % fifo.Length];
            }
            else if (dataMemory.TryGetValue(address, out memory))
            {
                Array.Copy(memory, data, Math.Min(memory.Length, length));
            }
            return data;
        }

        /// <summary>n samples of the VA_SIM_TONE tone.</summary>
        internal static ushort[] Tone(int n)
        {
            string[] p = (Environment.GetEnvironmentVariable("VA_SIM_TONE") ?? string.Empty).Split(',');
            double f = Number(p, 0, 10), fs = Number(p, 1, 100), dbfs = Number(p, 4, -1), x = f / fs * n;
            int bits = (int)Number(p, 2, 16);
            bool offset = p.Length > 3 && p[3].Trim().StartsWith("off", StringComparison.OrdinalIgnoreCase);
            long cycles = (long)Math.Round(x, MidpointRounding.AwayFromZero);
            if (cycles % 2 == 0) cycles += x >= cycles ? 1 : -1;
            double amplitude = Math.Pow(10, dbfs / 20) * ((1L << (bits - 1)) - 1);
            var words = new ushort[n];
            for (int k = 0; k < n; k++)
            {
                long v = (long)Math.Round(amplitude * Math.Sin(2 * Math.PI * cycles * k / n), MidpointRounding.AwayFromZero);
                words[k] = (ushort)((v + (offset ? 1L << (bits - 1) : 0)) & ((1L << bits) - 1));
            }
            return words;
        }

        private static double Number(string[] p, int i, double fallback)
        {
            double v;
            return p.Length > i && double.TryParse(p[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : fallback;
        }

        private static int Number(string s)
        {
            return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(s.Substring(2), 16) : int.Parse(s, CultureInfo.InvariantCulture);
        }

        private ushort Register(int address)
        {
            ushort value;
            return registers.TryGetValue(address, out value) ? value : (ushort)0;
        }

        private void Write(int address, ushort value)
        {
            registers[address] = value;
            if (address == SpiWriteData) spiWritten.Add((byte)value);
            else if (address == SpiStart) Transfer();
            else if (address == FifoResets && (value & 2) != 0) Capture(1 << (Register(FifoExponent) + 8));
        }

        private void Capture(int length)
        {
            fifo = Tone(length);
            fifoPosition = 0;
            registers[FifoStatus] = (ushort)(Register(FifoStatus) | 8);
        }

        /// <summary>Runs the SPI transfers queued in the master core against the converter on the selected chip select.</summary>
        private void Transfer()
        {
            int chipSelect = 0, select = Register(SpiChipSelects);
            while (chipSelect < 15 && (select >> chipSelect & 1) == 0) chipSelect++;
            bool msbFirst = (Register(SpiSettings) & 1) != 0;
            int writeCount = Register(SpiWriteCount), readCount = Register(SpiReadCount) | Register(SpiReadCountMsb) << 16, step = msbFirst ? -1 : 1;
            byte[] chip;
            if (!chips.TryGetValue(chipSelect, out chip))
            {
                chips[chipSelect] = chip = new byte[0x2000];
                foreach (string preset in (Environment.GetEnvironmentVariable("VA_SIM_REGS") ?? string.Empty).Split(','))
                {
                    string[] pair = preset.Split('=');
                    if (pair.Length == 2) chip[Number(pair[0].Trim()) & 0x1FFF] = (byte)Number(pair[1].Trim());
                }
                chip[1] = ChipId;
            }
            for (int t = 0, o = 0; t < Register(SpiTransfers); t++, o += writeCount)
            {
                int high = spiWritten[o + (msbFirst ? 0 : 1)], address = (high & 0x1F) << 8 | spiWritten[o + (msbFirst ? 1 : 0)];
                bool read = (high & 0x80) != 0;
                for (int i = 0; i < (read ? readCount : writeCount - 2); i++)
                {
                    int a = (address + i * step) & 0x1FFF;
                    if (read) spiRead.Enqueue(chip[a]);
                    else chip[a] = spiWritten[o + 2 + i];
                }
            }
            spiWritten.Clear();
            registers[SpiStatus] = 1;
        }
    }

    /// <summary>An I2C device of the simulated board: 256 bytes behind a register pointer set by the first byte written.</summary>
    internal sealed class I2cDevice : II2c
    {
        private int pointer;

        internal byte[] Memory { get; } = new byte[256];

        public void read(int count, out byte[] data)
        {
            data = new byte[count];
            for (int i = 0; i < count; i++) data[i] = Memory[pointer++ & 0xFF];
        }

        public void write(byte[] data)
        {
            if (data.Length > 0) pointer = data[0];
            for (int i = 1; i < data.Length; i++) Memory[pointer++ & 0xFF] = data[i];
        }
    }
}
