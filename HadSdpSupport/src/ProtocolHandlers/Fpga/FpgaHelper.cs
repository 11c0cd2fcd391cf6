/*
 * Helpers for FPGA data transfers: they round a request length up to whole async transactions,
 * resize a buffer to that length, check data interface addresses, and set the IFpga object's
 * address mode and bus control value before a transfer.
 */
using System;
using sdpApi1.Peripherals;

namespace HadSdpSupport.ProtocolHandlers.Fpga
{
    internal static class FpgaHelper
    {
        #region Internal Constants

        private const int DefaultAsyncTransactionSize = 256;
        private const int DefaultMinAsyncUsbTransferSize = 512;
        private const int DefaultMaxAsyncUsbTransferSize = 65536; //64K
        private const int DefaultMaxDataInterfaceAddress = 15;

        #endregion

        #region Internal Properties

        public static int AsyncTransactionSize
        {
            get { return DefaultAsyncTransactionSize; }
        }

        public static int MinAsyncUsbTransferSize
        {
            get { return DefaultMinAsyncUsbTransferSize; }
        }

        public static int MaxAsyncUsbTransferSize
        {
            get { return DefaultMaxAsyncUsbTransferSize; }
        }

        public static int MaxDataInterfaceAddress
        {
            get { return DefaultMaxDataInterfaceAddress; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gives a multiple of 256 that is at least 256: 300 gives ceil(300/256) = 2, so 512; 512
        /// stays 512; zero or any negative length gives 256.
        /// </summary>
        public static int CalculateTotalTransferLength(int requestedTransferLength)
        {
            // Qualify request length by SDP async transaction flow control size.
            // the async size must be a multiple if AsyncTransactionSize, and also at least AsyncTransactionSize.
            int totalTransferLength;
            if (requestedTransferLength % AsyncTransactionSize > 0)
            {
                int asyncTransactionRequests =
                    (int)Math.Ceiling((double)requestedTransferLength / DefaultAsyncTransactionSize);
                totalTransferLength = asyncTransactionRequests * AsyncTransactionSize;
            }
            else
                totalTransferLength = Math.Max(requestedTransferLength, DefaultAsyncTransactionSize);

            return totalTransferLength;
        }
        
        public static T[] GetData<T>(T[] data, int newLength)
        {
            T[] newData;
            // An equal length returns the input array itself rather than a copy.
            if (newLength == data.Length)
            {
                newData = data;
            }
            else
            {
                // A shorter target truncates, and a longer one is padded with default(T), which is
                // zero for ushort.
                newData = new T[newLength];
                Array.Copy(data, newData, Math.Min(data.Length, newData.Length));
            }
            return newData;
        }

        public static void AssertDataInterfaceAddress(int address)
        {
            // Only 0 to 15 inclusive pass; anything else throws ArgumentOutOfRangeException
            // carrying the value.
            if (address < 0 | address > DefaultMaxDataInterfaceAddress)
            {
                throw new ArgumentOutOfRangeException("address", address,
                    string.Format("Address must be within the range {0} and {1}, inclusive.",
                    0, MaxDataInterfaceAddress));
            }
        }

        internal static void InitializeFpgaObject(IFpga fpgaObject, int ebiuAMBCTL0)
        {
            // Both settings are written to the shared IFpga object and replace whatever an earlier
            // transfer left there.
            fpgaObject.addressMode = (int)FpgaAddressMode.Fixed;
            fpgaObject.ebiuAMBCTL0 = ebiuAMBCTL0;
        }

        #endregion
    }
}
