/*
 * Captures data into an FPGA FIFO and reads it back through two other handlers loaded from the
 * same manager. StartFill sends the capture size and then a start-capture value. Read checks a
 * status bit and fetches data only when it is set. Every register access is one control word sent
 * through the FPGA control handler.
 */
using HadSdpSupport.ProtocolHandlers.Fpga;
using sdpApi1.Peripherals;

namespace HadSdpSupport.ProtocolHandlers.Fifo
{
    public class FifoDataReadHandler : ProtocolHandler
    {
        private const uint DefaultAddressOffset = 16777216;
        /// <summary>
        /// A control word with the top bit set is a register read rather than a write.
        /// </summary>
        private const uint ReadIndicator = 0x80000000;
        private const uint MinExpValue = 8;
        private const uint StartDataCaptureValue = 2;
        private const uint ReadReadyFlagValue = 8;

        private FifoAddress fifoAddress;

        public FifoDataReadHandler(ProtocolHandlerManager manager) :
            base(manager)
        {
            fifoAddress = new FifoAddress(DefaultAddressOffset);
        }

        public bool IsReadyForRead
        {
            get { return GetIsReadyForRead(); }
        }

        private FpgaControlHandler FpgaControl { get; set; }
        private FpgaDataReadHandler FpgaDataRead { get; set; }

        public void StartFill(int fillLength)
        {
            WriteFillLength(fillLength);
            WriteRegister(fifoAddress.Resets, StartDataCaptureValue);
        }

        public ushort[] Read(int address, int readLength)
        {
            ushort[] readData;
            // Readiness is checked once with no waiting, so callers should poll IsReadyForRead
            // before calling Read.
            if (GetIsReadyForRead())
            {
                readData = FpgaDataRead.Read(address, readLength);
            }
            else
            {
                throw new System.InvalidOperationException("Read cannot be performed because FIFO is not ready for readback.");
            }
            return readData;
        }

        /// <summary>
        /// DoInitialize must run before StartFill, Read or IsReadyForRead, because both handlers
        /// stay null until then; as also yields null if the manager returns another type.
        /// </summary>
        protected override void DoInitialize()
        {
            FpgaControl = Manager.LoadHandler(typeof(FpgaControlHandler)) as FpgaControlHandler;
            FpgaDataRead = Manager.LoadHandler(typeof(FpgaDataReadHandler)) as FpgaDataReadHandler;
        }

        private bool GetIsReadyForRead()
        {
            bool isReadyForRead = false;
            uint status = ReadRegister(fifoAddress.Status);
            // Bit 3 (value 8) of the low 16 status bits flags that data can be read.
            if ((status & ReadReadyFlagValue) != 0)
            {
                isReadyForRead = true;
            }
            return isReadyForRead;
        }

        private void WriteFillLength(int fillLength)
        {
            if (fillLength > 0)
            {
                // The register takes max(ceil(log2 n), 8) - 8: a fill of 1000 gives ceil(9.97) =
                // 10, so 2 is written; any fill up to 256 writes 0.
                double fillExponent = System.Math.Log((double)fillLength, 2);
                uint fillExponentTemp = (uint)System.Math.Ceiling(fillExponent);
                fillExponentTemp = System.Math.Max(fillExponentTemp, MinExpValue);
                fillExponentTemp -= MinExpValue;
                WriteRegister(fifoAddress.CaptureSizeExponent, fillExponentTemp);
            }
            else
            {
                throw new System.ArgumentException("Fill length must be greater than zero.", "fillLength");
            }
        }

        private void WriteRegister(uint address, uint data)
        {
            uint[] writeReg = new uint[1];
            // Address and value are ORed into one word, so the value must not overlap the address
            // bits.
            writeReg[0] = address | data;
            FpgaControl.Control(writeReg, 1);
        }

        private uint ReadRegister(uint address)
        {
            uint[] readReg = new uint[1];
            readReg[0] = ReadIndicator | address;
            uint[] readValue = FpgaControl.Control(readReg, 1);
            // Only the low 16 bits of the reply are kept.
            return (readValue[0] & 0xFFFF);
        }
    }
}
