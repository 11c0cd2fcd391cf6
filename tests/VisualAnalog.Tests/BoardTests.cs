using System;
using System.IO;
using System.Linq;
using HadBoardApi;
using Xunit;

namespace VisualAnalog.Tests
{
    /// <summary>
    /// HadBoard against the simulated boards: HSC-ADC-EVALC through FIFOInterface, HADv6 through sdpApi1 and 017.
    /// </summary>
    [Collection("HadBoard")]
    public class BoardTests
    {
        private static void WithBoard(string setting, Action test)
        {
            // HadSdpBoardManager only enumerates SDP boards when winusb.dll is where it looks.
            string winUsb = Path.Combine(Environment.SystemDirectory, "winusb.dll");
            bool placed = !File.Exists(winUsb);
            if (placed) File.WriteAllBytes(winUsb, new byte[0]);
            try
            {
                TestBlocks.WithSimBoard(setting, "10,100,14,twos,-1", () =>
                {
                    HadBoard.FindBoards();
                    test();
                });
            }
            finally
            {
                if (placed) File.Delete(winUsb);
            }
        }

        [Theory]
        [InlineData("HSC-ADC-EVALC")]
        [InlineData("HADv6")]
        public void SpiReadsChipIdAndWhatWasWritten(string name)
        {
            WithBoard(name + ",0x32", () =>
            {
                Assert.Equal(1, HadBoard.BoardCount);
                Assert.Equal(name, HadBoard.Board.Name);
                HadBoard.Board.SpiInitInterface(1, new HadSpiParameters(1, 0, 1), false, false);
                Assert.Equal(0x32, HadBoard.Board.SpiRead(0x01, 1)[0]);
                HadBoard.Board.SpiWrite(0x20, new byte[] { 0x5A, 0xA5 });
                Assert.Equal(new byte[] { 0x5A, 0xA5 }, HadBoard.Board.SpiRead(0x20, 2));
            });
        }

        // (the HSC-ADC-EVALC capture is checked through the capture block in AdcTests)
        [Fact]
        public void CaptureHoldsTheTone()
        {
            WithBoard("HADv6", () =>
            {
                const int n = 1024;
                HadBoard.Board.FillFifos(n);
                ushort[] words = HadBoard.Board.CaptureFifoWords(n, 1);
                Assert.Equal(n, words.Length);
                // 14-bit two's complement in the low bits of each word, tone 10 MHz at 100 MSPS, -1 dBFS.
                double[] x = words.Select(w => (double)((short)(w << 2) >> 2)).ToArray();
                Assert.InRange(TestBlocks.PeakBin(x), 10.0 / 100 * n - 1, 10.0 / 100 * n + 1);
                Assert.InRange(x.Max(), 0.89 * 8191 - 10, 0.892 * 8191);
            });
        }
    }
}
