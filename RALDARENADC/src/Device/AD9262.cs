/*
 * Describes a two-channel ADC whose sources ChannelA and ChannelB each map to one data key, and
 * both keys get 32768-sample headers that are selected by default. A capture start fills the board
 * FIFO once in dual-channel mode. Each per-source read then switches the FIFO channel to A or B
 * before the base class reads it.
 */
using System;
using System.Collections.Generic;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    public class AD9262 : ADCBase
    {
        /// <summary>
        /// Keys 0 and 1 are the only values accepted by CheckHeader, GetHeader and GetLengths.
        /// </summary>
        private enum CaptureKey : int
        {
            Ch_A_Data = 0,
            Ch_B_Data = 1
        }

        /// <summary>
        /// Source IDs start at 1, unlike the keys, so a source maps to a key through
        /// GetKeys(SourceHeader) and not by value.
        /// </summary>
        private enum SourceID : int
        {
            ChannelA = 1,
            ChannelB = 2
        }

        #region Constructors
        public AD9262(string name, Int32 device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            this.Name = name;
            this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);
            //We have two sources
            this.SourceList.AddRange(new SourceHeader[]
				{
					new SourceHeader((int)SourceID.ChannelA),
					new SourceHeader((int)SourceID.ChannelB)
				});
            //This is a KeyFormatProvider to supply nicer source names... nothing special.
            this.KeyFormatter = new _KeyFormatProvider();
            //Let's default the capture signals
            int[] keys = this.GetKeys();
            base.Headers.Add(GetHeader(keys[0]));
            base.Headers.Add(GetHeader(keys[1]));
        }

        public AD9262(string name, Int32 device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        { }

        public AD9262(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }
        #endregion

        private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                {
                    throw new ArgumentNullException("arg");
                }
                try
                {
                    // The boxed int from string.Format unboxes into this int-based enum; any other
                    // argument type becomes an ArgumentException.
                    AD9262.CaptureKey key = (AD9262.CaptureKey)arg;
                    switch (key)
                    {
                        case AD9262.CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case AD9262.CaptureKey.Ch_B_Data:
                        // Every key other than A, including undefined ones, is labelled as channel
                        // B.
                        default:
                            return "Ch. B Data";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a AD9262.CaptureKey enumeration.", "arg");
                }
            }
            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                {
                    return this;
                }
                else
                {
                    return null;
                }
            }
        }
        
        #region Private methods
		protected override uint GetParseMethod(SignalHeader header)
		{
            // Parse method 0 is used for every header.
            return (uint)0;
		}

		protected override bool CheckHeader(SignalHeader header)
		{
			return Enum.IsDefined(typeof(CaptureKey), header.Key);
		}

        protected override int[] GetKeys(SourceHeader source_header)
        {
            SourceID id = (SourceID)source_header.SourceID;
            // Only ChannelA maps to the A key; every other source ID, valid or not, gets the B
            // key.
            if (id == SourceID.ChannelA)
            {
                return new int[] { (int)CaptureKey.Ch_A_Data };
            }
            else
            {
                return new int[] { (int)CaptureKey.Ch_B_Data };
            }
        }

		public override int[] GetKeys()
		{
            return new int[] { (int)CaptureKey.Ch_A_Data, (int)CaptureKey.Ch_B_Data };
		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
                // Headers start at 32768 samples and are labelled through KeyFormatter; undefined
                // keys give null.
                return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 32768);
			}
			return null;
		}

        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // Both keys share the length choices from GetLengthArray(9, 23); undefined keys
                // give null.
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            return null;
        }

        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // Fill is called without a length, unlike the four-channel device, so the base class
            // chooses how much to fill.
            this.Fill();
            base.OnStartCapture(e);
        }

        protected override void OnFilling(EventArgs e)
        {
            // Filling uses the dual FIFO mode so that both channels are loaded together before any
            // per-channel read.
            this.Board.Channel = ADCEvalBase.FIFOChannel.Dual;
            base.OnFilling(e);
        }
 
        protected override void OnCapturing(CaptureEventArgs e)
        {
            //no need to check if they are valid because I check that they belong to SourceID
            SourceID id = (SourceID)e.Header.SourceID;
            // Each read switches the FIFO to the requesting source's channel; any ID other than
            // ChannelA reads FIFO B.
            this.Board.Channel = (id == SourceID.ChannelA) ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B;
            base.OnCapturing(e);
        }
        #endregion

    }
}
