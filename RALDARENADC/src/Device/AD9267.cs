/*
 * Describes a two-channel ADC whose sources ChannelA and ChannelB each carry a data signal plus a
 * one-bit overrange signal. A capture start fills the FIFO once in dual mode, and each source read
 * then selects FIFO A or B before the base class reads it. Overrange keys pass CheckHeader and get
 * headers, but the key listings never offer them. They report a resolution and alignment of one
 * bit.
 */
using System;
using System.Collections.Generic;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Scripting;
using RALDAREN.ADC.Device.Settings;

namespace RALDAREN.ADC.Device
{
    public class AD9267 : ADCBase
    {
        /// <summary>
        /// Keys 0 and 1 are data and keys 2 and 3 are the overrange bits; all four pass
        /// CheckHeader.
        /// </summary>
        private enum CaptureKey : int
        {
            Ch_A_Data = 0,
            Ch_B_Data = 1,
            Ch_A_OVR = 2,
            Ch_B_OVR = 3
        }

        /// <summary>
        /// Source IDs start at 1, so sources map to keys only through GetKeys(SourceHeader).
        /// </summary>
        private enum SourceID : int
        {
            ChannelA = 1,
            ChannelB = 2,
        }

        private enum FormatMode : int
        {
            Normal = 0,
            Serialized = 1
        }

        /// <summary>
        /// Only ever assigned Normal in the constructor, so GetFormatMode reports 0 for every
        /// header.
        /// </summary>
        private FormatMode _format_mode;

        #region Constructors
        public AD9267(string name, Int32 device_id, DeviceProgramMethod program_method)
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

            //Initialize format mode...
            _format_mode = FormatMode.Normal;
        }

        public AD9267(string name, Int32 device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        { }

        public AD9267(string name)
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
                    // The boxed int key unboxes into this int-based enum; other argument types are
                    // rethrown as ArgumentException.
                    AD9267.CaptureKey key = (AD9267.CaptureKey)arg;
                    switch (key)
                    {
                        case AD9267.CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case AD9267.CaptureKey.Ch_B_Data:                            
                            return "Ch. B Data";
                        case AD9267.CaptureKey.Ch_A_OVR:
                            return "Ch. A Overrange";
                        case AD9267.CaptureKey.Ch_B_OVR:
                        // Any key not matched above, defined or not, is labelled "Ch. B
                        // Overrange".
                        default:
                            return "Ch. B Overrange";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a AD9267.CaptureKey enumeration.", "arg");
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
        
        #region Private variables/methods
		protected override uint GetParseMethod(SignalHeader header)
		{
            // Parse method 0 is used for every header.
            return (uint)0;
		}

        protected override UInt16 GetResolution(SignalHeader header)
        {
            CaptureKey key = (CaptureKey)header.Key;
            // Overrange keys are single-bit flags, so they report 1; data keys use the base class
            // resolution.
            if (key == CaptureKey.Ch_A_OVR || key == CaptureKey.Ch_B_OVR)
            {
                return 1;
            }
            return base.GetResolution(header);
        }

        protected override UInt16 GetAlignment(SignalHeader header)
        {
            CaptureKey key = (CaptureKey)header.Key;
            // Overrange flags are also aligned to 1 bit, while data keys keep the base alignment.
            if (key == CaptureKey.Ch_A_OVR || key == CaptureKey.Ch_B_OVR)
            {
                return 1;
            }
            return base.GetAlignment(header);
        }

		protected override bool CheckHeader(SignalHeader header)
		{
			return Enum.IsDefined(typeof(CaptureKey), header.Key);
		}

        protected override uint GetFormatMode(SignalHeader header)
        {
            return (uint)this._format_mode;
        }

        protected override int[] GetKeys(SourceHeader source_header)
        {
            SourceID id = (SourceID)source_header.SourceID;
            // A source never yields its overrange key here; only ChannelA maps to A data, and
            // every other ID maps to B data.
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
            //It doesn't make any sense to return the noise from the
            //over range bits, so it's excluded here.
            return new int[] { (int)CaptureKey.Ch_A_Data, (int)CaptureKey.Ch_B_Data };
		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
                // Every defined key, overrange included, starts with a 32768-sample header
                // labelled through KeyFormatter; undefined keys give null.
                return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 32768);
			}
			return null;
		}

        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // All four keys share the length choices from GetLengthArray(9, 23).
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            return null;
        }

        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // Fill runs without a length argument before the base class starts capturing.
            this.Fill();
            base.OnStartCapture(e);
        }

        protected override void OnFilling(EventArgs e)
        {
            // Both channels are filled together in dual FIFO mode before the per-source reads.
            this.Board.Channel = ADCEvalBase.FIFOChannel.Dual;
            base.OnFilling(e);
        }
 
        protected override void OnCapturing(CaptureEventArgs e)
        {
            //no need to check if they are valid because I check that they belong to SourceID
            SourceID id = (SourceID)e.Header.SourceID;
            // Selects FIFO A for ChannelA and FIFO B for any other source before the base read.
            this.Board.Channel = (id == SourceID.ChannelA) ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B;
            base.OnCapturing(e);
        }
        #endregion
    }
}
