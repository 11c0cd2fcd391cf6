/*
 * Gives access to I2C peripherals on the SDP board that the owning HadSdpHandlerManager wraps.
 * GetI2c passes the connector, bus, slave address, clock frequency and duty cycle to newI2c and
 * returns the peripheral it fills in.
 */
using sdpApi1;
using sdpApi1.Enum;
using I2cPeripheral = sdpApi1.Peripherals.II2c;

namespace HadSdpSupport.ProtocolHandlers.I2C
{
    public class I2cProtocolHandler : ProtocolHandler
    {
        internal I2cProtocolHandler(HadSdpHandlerManager manager)
            : base(manager)
        {
        }

        private SdpBase Sdp
        {
            get
            {
                // The cast holds because the internal constructor only accepts a
                // HadSdpHandlerManager as the manager.
                return ((HadSdpHandlerManager)Manager).Board.WrappedSdp;
            }
        }

        public I2cPeripheral GetI2c(
            SdpConnector connector, byte bus, byte slaveAddress, int sclFrequency, int dutyCycle)
        {
            I2cPeripheral i2c = null;
            Sdp.newI2c(connector, bus, slaveAddress, sclFrequency, dutyCycle, ref i2c);
            return i2c;
        }
    }
}
