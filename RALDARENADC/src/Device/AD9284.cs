/*
 * Describes a single-source ADC whose 16-bit words pack two 8-bit channels, with A in the low byte
 * and B in the high byte. The source exposes A, B and an interleaved A/B signal. Capture lets the
 * base class read raw words and then rebuilds each requested signal through _GetData, which moves
 * each byte into bits 8 to 15. ConfirmConnection checks the chip by comparing register 0x02 with a
 * grade value that LoadININode reads as hex from the INI node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using System.Xml;
using RALDAREN.Scripting;

namespace RALDAREN.ADC.Device
{
    public class AD9284 : ADCBase
    {
        /// <summary>
        /// Values run 0, 1, 2 in order; all three are offered for the single source.
        /// </summary>
        private enum CaptureKey : int
        {
            Ch_A_Data = 0,
            Ch_B_Data,
            Interleaved_A_B
        }

        private enum ParseMethods : int
        {
            _16BitWords = 0
        }

        private enum SourceID : int
        {
            ChannelA = 1
        }

        /// <summary>
        /// Expected contents of register 0x02; it stays 0 unless the INI node supplies gradeValue.
        /// </summary>
        private byte _gradeValue;

        #region Constructors
        public AD9284(string name, Int32 device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            this.Name = name;
            this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);
            this.SourceList.AddRange(new SourceHeader[]
				{
					new SourceHeader((int)SourceID.ChannelA)
				});
            //This is a KeyFormatProvider to supply nicer source names... nothing special.
            this.KeyFormatter = new _KeyFormatProvider();
            //Let's default the capture signals
            int[] keys = this.GetKeys();
            // Only channel A's header is selected by default.
            base.Headers.Add(GetHeader(keys[0]));
        }

        public AD9284(string name, Int32 device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        { }

        public AD9284(string name)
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
                    AD9284.CaptureKey key = (AD9284.CaptureKey)arg;
                    switch (key)
                    {
                        case AD9284.CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case AD9284.CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case AD9284.CaptureKey.Interleaved_A_B:
                        default:
                            return "Interleaved (A, B)";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a AD9284.CaptureKey enumeration.", "arg");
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

        #region Overrides
        public override bool ConfirmConnection(ADCEvalBase board)
        {
            bool success = false;
            board.Select(this.GetChipSelect(board.BoardType));
            // The chip select is set before the read so that register 0x02 comes from this
            // converter; a mismatch reports no connection.
            if (board.Read(0x02) == this._gradeValue)
            {
                success = true;
            }
            return success;
        }

		protected override uint GetParseMethod(SignalHeader header)
		{
			return (uint)ParseMethods._16BitWords;
		}

        protected override UInt16 GetResolution(SignalHeader header)
        {
            // Every signal reports 8 bits, since each channel occupies one byte of the 16-bit
            // word.
            return 8;
        }

		protected override bool CheckHeader(SignalHeader header)
		{
			return Enum.IsDefined(typeof(CaptureKey), header.Key);
		}

        protected override int[] GetKeys(SourceHeader source_header)
        {
            // The single source carries all three keys, so the per-source list equals the full
            // list.
            return this.GetKeys();
        }

		public override int[] GetKeys()
		{
			CaptureKey[] keys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
			int[] ikeys = new int[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				ikeys[i] = (int)keys[i];
			}
			return ikeys;
		}

		public override SignalHeader GetHeader(int key)
		{
			if (Enum.IsDefined(typeof(CaptureKey), key))
			{
                // Headers start at 65536 samples and are labelled through KeyFormatter; undefined
                // keys give null.
                return new SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 65536);
			}
			return null;
		}

        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            return null;
        }

        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // FIFO channel B is selected before the fill.
            this.Board.Channel = ADCEvalBase.FIFOChannel.B;
            //fill
            this.Fill();
            base.OnStartCapture(e);
        }

        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            // The base capture must return one DigitalData per requested header in the same order,
            // since entry i is matched with header i.
            IList returnme = base.Capture(source_header, signal_header_list);
            List<DigitalData> ilist = new List<DigitalData>();
            for (int i = 0; i < signal_header_list.Count; i++)
            {
                SignalHeader header = signal_header_list[i] as SignalHeader;
                int[] data = (int[])(returnme[i] as DigitalData).Data;

                // The rebuilt data keeps the header's format and sample frequency; no resolution
                // or alignment is passed here.
                ilist.Add(
                     new DigitalData(header, this._GetData((AD9284.CaptureKey)header.Key, data), this.GetFormat(header), this.GetSampleFrequency(header)));
            }

            return ilist;
        }

        private int[] _GetData(AD9284.CaptureKey key, int[] data)
        {
            // Only the first half of the raw words is used, using integer division; for 4 words, A
            // and B are each decoded from words 0 and 1 and then merged by ArrayMethods.Interleave
            // with A passed first.
            if (key == CaptureKey.Interleaved_A_B)
            {
                int[] a = new int[data.Length / 2];
                Array.ConstrainedCopy(data, 0, a, 0, a.Length);
                return (int[])ArrayMethods.Interleave(this._GetData(AD9284.CaptureKey.Ch_A_Data, a),
                    this._GetData(AD9284.CaptureKey.Ch_B_Data, a));
            }
            else
            {
                int[] a = new int[data.Length];
                // Channel A sits in the low byte and is shifted up by 8, while B already sits in
                // the high byte. For the word 0x12AB, A gives 0xAB00 and B gives 0x1200.
                int shift = (key == CaptureKey.Ch_A_Data) ? 8 : 0;
                for (int i = 0; i < data.Length; i++)
                {
                    a[i] = (data[i] << shift) & 0xFF00;
                }
                return a;
            }
        }
        #endregion

        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            bool success = false;
            if (base.LoadININode(doc, node))
            {
                //we need to check for the confirmation value to be saved in the confirm...
                if (node.HasAttribute("gradeValue"))
                {
                    // The attribute is parsed as hexadecimal, so "1A" becomes 26; text that is not
                    // valid hex, or a value above 0xFF, throws.
                    this._gradeValue = Convert.ToByte(node.GetAttribute("gradeValue"), 16);
                }
                // Success depends only on the base load; a missing gradeValue leaves the current
                // value in place.
                success = true;
            }
            return success;
        }
    }
}
