/*
 * Programs the FPGA with an SVF file in active-high programming mode, and reads configuration
 * status on IO pin 1, where the master is connected.
 */
using HadSdpSupport.Utility.ProtocolHandling;
using protocolHandling;
using sdpApi1;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
	// Beta/Production v1 handler
	internal class SdpH1FpgaConfigurationHandler : FpgaConfigurationHandler
	{
		// SledTop/SledBottom connected to IO2
		// Master connected to IO1
		private const int FpgaConfigStatusPin = 1;

		private const FPGAProgMode FpgaProgMode = FPGAProgMode.FPGA_prog_active_high;
		/// <summary>
		/// Both constants are passed to programFpga, so the file given to DoConfigure must be an
		/// SVF file.
		/// </summary>
		private const FPGAFileType FpgaFileType = FPGAFileType.SVF_file;

		internal SdpH1FpgaConfigurationHandler(HadSdpHandlerManager manager) : base(manager) { }

		private sdpApi1.Fpga Fpga
		{
			// Both casts run on each access, so a manager or FPGA of another type throws
			// InvalidCastException here.
			get { return (sdpApi1.Fpga)((HadSdpHandlerManager)Manager).Board.WrappedFpga; }
		}

		protected override bool GetConfigureStatus()
		{
			bool fpgaConfigStat;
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
