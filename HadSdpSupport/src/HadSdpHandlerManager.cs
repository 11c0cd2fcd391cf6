/*
 * Creates the protocol handlers for one board and ties the board's connection to handler use.
 * DoLoadHandler maps a requested handler type to a concrete handler built with this manager. It
 * chooses the FPGA configuration class and a bus setting from the controller type. The open
 * notification connects the board when OpenedHandlers is empty at that moment, and the close
 * notification disconnects it under the same condition.
 */
namespace HadSdpSupport
{
    using System;
    using System.Linq;
    using HadSdpSupport.ProtocolHandlers;
    using HadSdpSupport.ProtocolHandlers.Fifo;
    using HadSdpSupport.ProtocolHandlers.Fpga;
    using HadSdpSupport.ProtocolHandlers.I2C;
    using HadSdpSupport.ProtocolHandlers.Sdp;
    using HadSdpSupport.ProtocolHandlers.Spi;
    using sdpApi1.Exceptions;

    internal class HadSdpHandlerManager : ProtocolHandlerManager
    {
        private const int DefaultEbiuAmbCtl0 = 0x22542254;
        private const int ADS7EbiuAmbCtl0 = 0x22152215;
        /// <summary>
        /// Fixed at construction; it decides both the bus setting and the FPGA configuration class.
        /// </summary>
        private sdpApi1.SdpControllerType controllerType;

        public HadSdpHandlerManager(HadSupportSdpBoard board, sdpApi1.SdpControllerType controllerType)
        {
            this.Board = board;
            this.controllerType = controllerType;
        }

        internal HadSupportSdpBoard Board { get; private set; }
        
        protected override ProtocolHandler DoLoadHandler(Type handlerType)
        {
            ProtocolHandler protocolHandler = null;
            int ebiuAmbCtl0 = 0;

            // ADS7 and BeFmc1Raldaren get the ADS7 bus setting, and every other type gets the default
            // one.
            if (this.controllerType == sdpApi1.SdpControllerType.ADS7 ||
                this.controllerType == sdpApi1.SdpControllerType.BeFmc1Raldaren) {
                ebiuAmbCtl0 = ADS7EbiuAmbCtl0;
            } else {
                ebiuAmbCtl0 = DefaultEbiuAmbCtl0;
            }

            // Each branch matches the exact requested type with Equals, so a subclass of a listed
            // type is not matched, and an unlisted type returns null.
            if (handlerType.Equals(typeof(FpgaConfigurationHandler)))
            {
                protocolHandler = this.GetFpgaConfigurationHandler();
            }
            else if (handlerType.Equals(typeof(FpgaControlHandler)))
            {
                protocolHandler = new Hadv6FpgaControlHandler(this);
            }
            else if (handlerType.Equals(typeof(FpgaDataReadHandler)))
            {
                // Only the FPGA data read and write handlers receive the bus setting.
                protocolHandler = new Hadv6FpgaDataReadHandler(this, ebiuAmbCtl0);
            }
            else if (handlerType.Equals(typeof(FpgaDataWriteHandler)))
            {
                protocolHandler = new Hadv6FpgaDataWriteHandler(this, ebiuAmbCtl0);
            }
            else if (handlerType.Equals(typeof(SpiMaster)))
            {
                protocolHandler = new SpiMaster(this);
            }
            else if (handlerType.Equals(typeof(FifoDataReadHandler)))
            {
                protocolHandler = new FifoDataReadHandler(this);
            }
            else if (handlerType.Equals(typeof(SdpFirmwareHandler)))
            {
                protocolHandler = new SdpFirmwareHandler(this);
            }
            else if (handlerType.Equals(typeof(SdpSystemHandler)))
            {
                protocolHandler = new SdpSystemHandler(this);
            }
            else if (handlerType.Equals(typeof(I2cProtocolHandler)))
            {
                protocolHandler = new I2cProtocolHandler(this);
            }

            return protocolHandler;
        }

        protected override void DoNotifyOpenHandler(ProtocolHandler handler)
        {
            // A first connect can trigger a firmware check or update inside the board before this
            // returns.
            if (!this.OpenedHandlers.Any())
            {
                try
                {
                    this.Board.Connect();
                }
                catch (sdpApi1.Exceptions.SdpApiErrEx e)
                {
                    // The message carries the SDP text and error number, e.g. "Error connecting to
                    // board. <message> (<number>)".
                    var errorString = string.Format("Error connecting to board. {0} ({1})", e.Message, e.number);
                    throw new ProtocolHandlerConnectException(errorString, e);
                }
                catch (sdpApi1.Exceptions.SdpDriverInterfaceException e)
                {
                    var errorString = string.Format("Error connecting to board. {0} ({1})", e.Message, e.number);
                    throw new ProtocolHandlerConnectException(errorString, e);
                }
            }
        }

        protected override void DoNotifyCloseHandler(ProtocolHandler handler)
        {
            if (!this.OpenedHandlers.Any())
            {
                // Disconnect only unlocks the SDP and the board keeps its wrapped objects, so a
                // later open reconnects by relocking.
                this.Board.Disconnect();
            }
        }

        /// <summary>
        /// Hadv6 and Hadv6Fmc use the default FPGA configuration handler. SdpH1, ADS7,
        /// BeFmc1Raldaren and any other type use the FMC handler.
        /// </summary>
        private ProtocolHandler GetFpgaConfigurationHandler()
        {
            ProtocolHandler protocolHandler = null;

            switch (this.controllerType)
            {
                case sdpApi1.SdpControllerType.Hadv6:
                case sdpApi1.SdpControllerType.Hadv6Fmc:
                    {
                        protocolHandler = new DefaultFpgaConfigurationHandler(this);
                        break;
                    }

                default:
                    {
                        protocolHandler = new FmcConfigurationHandler(this);
                        break;
                    }
            }

            return protocolHandler;
        }
    }
}
