/*
 * Serves FPGA control requests for the protocol handler base. DoControl passes data and readCount
 * to fpgaControl on the FPGA reached through the manager's board and returns the array that call
 * fills.
 */
using sdpApi1.Peripherals;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    internal class Hadv6FpgaControlHandler : FpgaControlHandler
    {
        internal Hadv6FpgaControlHandler(HadSdpHandlerManager manager)
            : base(manager)
        { }

        private IFpga Fpga
        {
            get { return ((HadSdpHandlerManager)(object)Manager).Board.WrappedFpga; }
        }

        protected override uint[] DoControl(uint[] data, int readCount)
        {
            uint[] readData;
            this.Fpga.fpgaControl(data, readCount, out readData);
            return readData;
        }
    }
}
