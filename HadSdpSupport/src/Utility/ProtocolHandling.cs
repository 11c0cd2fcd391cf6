// Imported by the Hadv6 and SdpH1 FPGA configuration handlers, whose FPGAFileType and FPGAProgMode come with the SDP
// API (namespace protocolHandling); nothing of this namespace is used.
namespace HadSdpSupport.Utility.ProtocolHandling
{
}
