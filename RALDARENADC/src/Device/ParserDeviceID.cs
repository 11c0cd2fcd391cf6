/*
 * Device identifiers; Default is zero and each later name counts up by one.
 */
namespace RALDAREN.ADC.Device
{
    public enum ParserDeviceID
    {
        Default = 0,
        ADntfs,
        AD9262,
        AD9267,
        AD9239,
        AD6657,
        AD6656,
        AD9434,
        AD9644,
        AD6641,
    }
}
