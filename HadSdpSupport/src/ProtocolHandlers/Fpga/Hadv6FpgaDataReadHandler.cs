/*
 * Reads 16-bit words from an FPGA data interface address through the board's wrapped FPGA
 * peripheral, checking the address, setting up the peripheral and trimming the padded transfer
 * with FpgaHelper.
 */
using sdpApi1.Peripherals;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    internal class Hadv6FpgaDataReadHandler : FpgaDataReadHandler
    {
        /// <summary>
        /// Set once by the constructor and passed to InitializeFpgaObject on every read.
        /// </summary>
        private int ebiuAMBCTL0 = 0;

        internal Hadv6FpgaDataReadHandler(HadSdpHandlerManager manager, int ebiuAMBCTL0)
            : base(manager)
        {
            this.ebiuAMBCTL0 = ebiuAMBCTL0;
        }

        private IFpga Fpga
        {
            get { return ((HadSdpHandlerManager)(object)Manager).Board.WrappedFpga; }
        }

        protected override ushort[] DoRead(int address, int readLength)
        {
            FpgaHelper.AssertDataInterfaceAddress(address);
            // Whole async transactions are read, as the write handler pads its writes, and only the words asked for
            // are returned.
            int totalTransferLength = FpgaHelper.CalculateTotalTransferLength(readLength);
            // Runs before each fpgaRead, so every read uses this handler's ebiuAMBCTL0 value.
            FpgaHelper.InitializeFpgaObject(this.Fpga, ebiuAMBCTL0);
            ushort[] allData;
            this.Fpga.fpgaRead(totalTransferLength, address, out allData);
            return FpgaHelper.GetData(allData, readLength);
        }
    }
}
