/*
 * VAdjust override settings: an enable flag and the value to use.
 */
namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    public interface IVAdjustOverride
    {
        bool IsVAdjustOverrideEnabled { get; set; }
        float VAdjust { get; set; }
    }
}
