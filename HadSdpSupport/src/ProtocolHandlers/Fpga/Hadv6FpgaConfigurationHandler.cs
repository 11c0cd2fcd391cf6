/*
 * Configures this board's FPGA through sdpApi1: programming loads an MCS file in vlink SPI mode,
 * and the status check reads configuration status on IO pin 2.
 */
using HadSdpSupport.Utility.ProtocolHandling;
using protocolHandling;
using sdpApi1;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
	// Alpha v6 handler
	internal class Hadv6FpgaConfigurationHandler : FpgaConfigurationHandler
	{
		// IO2
		private const int FpgaConfigStatusPin = 2;
		private const FPGAProgMode FpgaProgMode = FPGAProgMode.FPGA_vlink_spi;
		private const FPGAFileType FpgaFileType = FPGAFileType.MCS_file;

		internal Hadv6FpgaConfigurationHandler(HadSdpHandlerManager manager) : base(manager) { }

		private sdpApi1.Fpga Fpga
		{
			get { return (sdpApi1.Fpga)((HadSdpHandlerManager)Manager).Board.WrappedFpga; }
		}

		protected override bool GetConfigureStatus()
		{
			bool fpgaConfigStat;
			// The status comes back through the out argument; whatever fpgaConfigStatus returns is
			// ignored.
			Fpga.fpgaConfigStatus(FpgaConfigStatusPin, out fpgaConfigStat);
			return fpgaConfigStat;
		}

		protected override void DoConfigure(string filePath)
		{
			// Configure fpga with new file
			Fpga.programFpga(filePath, FpgaFileType, FpgaProgMode);
		}
	}
}
