/*
 * Writes ushort data to an FPGA data interface address: it checks the address, pads the data to
 * whole 256-word transactions, resets the IFpga address mode and bus control value, and then calls
 * fpgaWrite.
 */
using HadSdpSupport.ProtocolHandlers;
using HadSdpSupport.ProtocolHandlers.Fpga;
using sdpApi1.Peripherals;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    internal class Hadv6FpgaDataWriteHandler : FpgaDataWriteHandler
    {
        private int ebiuAMBCTL0 = 0;

        internal Hadv6FpgaDataWriteHandler(HadSdpHandlerManager manager, int ebiuAMBCTL0)
            : base(manager)
        {
            // Fixed for this handler's lifetime and applied again on every write.
            this.ebiuAMBCTL0 = ebiuAMBCTL0;
        }

        private IFpga Fpga
        {
            get { return ((HadSdpHandlerManager)(object)Manager).Board.WrappedFpga; }
        }

        protected override void DoWrite(int address, ushort[] data)
        {
            // Qualify request length by SDP async transaction flow control size.
            FpgaHelper.AssertDataInterfaceAddress(address);
            int totalTransferLength = FpgaHelper.CalculateTotalTransferLength(data.Length);
            // For example, 300 words become 512, with 212 zero words appended.
            ushort[] allData = FpgaHelper.GetData(data, totalTransferLength);
            FpgaHelper.InitializeFpgaObject(this.Fpga, ebiuAMBCTL0);
            this.Fpga.fpgaWrite(allData, address);
        }
    }
}
