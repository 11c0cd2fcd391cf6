using System;
using System.Collections;
using RALDAREN.Math;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    /// <summary>Describes the properties of a AD6649 device.</summary>
    public class AD6649 : ADCBase
    {
        #region Private Constants
        /// <summary>
        /// Longest signal that fits when both channels share the FIFO. If any requested signal is
        /// longer (or longer than _SRAM_DUAL_MAX when the board uses RAM), the capture switches to
        /// one FPGA setup and Fill per source.
        /// </summary>
        const int _FIFO_DUAL_MAX = 32 * 1024;
        const int _SRAM_DUAL_MAX = 2 * 1024 * 1024;
        const int _FPGA_ADDRESS = 0x63;
        #endregion

        #region Private Members
        byte[] _sources;
        int _source_index;
        bool _allow_settings = false;
        bool _do_ch_sel = true;    // True if DoChannelSelect should write to the FPGA.
        /// <summary>
        /// Set by OnStartCapture. When true, OnCapturing programs the FPGA and calls Fill for each
        /// source instead of once for all.
        /// </summary>
        bool _bigCapture = false;
        #endregion

        #region Constructors
        /// <summary>Constructor.</summary>
        /// <param name="name">Instance name.</param>
        /// <param name="device_id">Identify with an analog device.</param>
        /// <param name="program_method">The programmable method(s) to set the device.</param>
        public AD6649(string name, int device_id, DeviceProgramMethod program_method) :
            base(device_id, ParserDeviceID.Default, program_method)
        {
            Name = name;
            ClockFrequency = 100 * SI.GetPrefixValue(SI.Prefixes.M_mega);
            SourceList.AddRange(new SourceHeader[]
            {
                new SourceHeader((int)SourceID.A),
                new SourceHeader((int)SourceID.B),
            });

            KeyFormatter = new _KeyFormatProvider();
            int[] keys = GetKeys();
            // The first key is Ch_A_Data because of the CaptureKey order, so channel A is the
            // default header.
            Headers.Add(GetHeader(keys[0]));

            _allow_settings = false;
            _do_ch_sel = true;
            _bigCapture = false;

            IsHardwareHistAllowed = true;
        }

        /// <summary>Constructor for evaluation boards.</summary>
        /// <param name="name">Instance name.</param>
        /// <param name="device_id">Identify with an analog device.</param>
        public AD6649(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>Constructor for custom boards.</summary>
        /// <param name="name">Instance name.</param>
        public AD6649(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }
        #endregion

        #region Public Properties
        /// <summary>The AD6649 capture routine selects the channel in normal output mode.</summary>
        public bool DoChannelSelect
        {
            [Scriptable(Name = "GetDoChannelSelect",
                Description = "Gets whether the AD6649 capture routine selects the channel in normal output mode.")]
            get { return _do_ch_sel; }

            [Scriptable(Name = "SetDoChannelSelect",
                Description = "Sets whether the AD6649 capture routine selects the channel in normal output mode.")]
            set { _do_ch_sel = value; }
        }
        #endregion

        #region Protected Methods
        /// <summary>Gets the method to be used when parsing captured data.</summary>
        /// <param name="header">Header representing signal requesting parse method.</param>
        /// <remarks>The resulting value is used when calling the ParseMethod scripting command.</remarks>
        protected override uint GetParseMethod(SignalHeader header)
        {
            return (uint)ParseMethods.Data;
        }

        /// <summary>Checks first signal header in captured header list.</summary>
        /// <param name="header">Header in list to be checked.</param>
        /// <returns>True if valid signal header.</returns>
        /// <remarks>This method is an override.</remarks>
        protected override bool CheckHeader(SignalHeader header)
        {
            // If header key is specified.
            return (Enum.IsDefined(typeof(CaptureKey), header.Key));
        }

        /// <summary>Gets keys from capture source header.</summary>
        protected override int[] GetKeys(SourceHeader source_header)
        {
            SourceID sid = (SourceID)source_header.SourceID;

            // Any source ID other than A, including an undefined one, maps to channel B.
            if (sid == SourceID.A)
                return new int[] { (int)CaptureKey.Ch_A_Data };
            else
                return new int[] { (int)CaptureKey.Ch_B_Data };
        }
        #endregion

        #region Public Methods
        /// <summary>Gets keys from source.</summary>
        public override int[] GetKeys()
        {
            CaptureKey[] keys = (CaptureKey[]) Enum.GetValues(typeof(CaptureKey));
           
            int[] ints = new int[keys.Length];

            for (int i = 0; i < keys.Length; i++)
                ints[i] = (int)keys[i];

            return ints;
        }

        /// <summary>Gets header from key.</summary>
        public override SignalHeader GetHeader(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return new SignalHeader(string.Format(KeyFormatter, "{0}", key), key, 65536);
            else
                return null;
        }

        /// <summary>Gets lengths for key.</summary>
        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return DataCaptureBase.GetLengthArray(9, 23);
            else
                return null;
        }
        #endregion

        #region Board Software Protected Overrides
        /// <summary>Overridden: Occurs before every capture.</summary>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            int sram_max = _FIFO_DUAL_MAX; // Converter word/es.
            // One entry per header, kept in header order. OnCapturing reads them through
            // _source_index, so it expects one call per header in the same order.
            _sources = new byte[e.Headers.Count];
            _source_index = 0;
            _bigCapture = false;

            ADCEvalC evalc = (Board as ADCEvalC);
            if (evalc != null && evalc.UseRAM)
                sram_max = _SRAM_DUAL_MAX;

            for (int i=0;i<e.Headers.Count;i++)
            {
                SourceHeader header = (e.Headers[i] as SourceHeader);
                _sources[i] = (byte)header.SourceID;

                foreach (SignalHeader item in header.SignalHeaders)
                {
                    // This break leaves only the inner loop. The outer loop still runs, so every
                    // _sources entry is filled.
                    if (item.Length > sram_max)
                    {
                        _bigCapture = true;
                        break;
                    }
                }
            }

            if (!_bigCapture)
            {
				if(Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
				{
					byte value;

					// Must make sure the FIFO channel matches FPGA value.
					evalc.Channel = ADCEvalBase.FIFOChannel.B;

					if(_do_ch_sel)
					{
						// Bits 5 and 4 give 0x30. OnCapturing instead ORs the source ID into bit 0
						// (0x20 or 0x21).
						value = (1 << 5) | (1 << 4); // Dual interface.

						evalc.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
						evalc.Write(_FPGA_ADDRESS, value);
						// Switch back to the converter's chip select so later SPI accesses stop
						// going to the FPGA.
						evalc.Select(GetChipSelect(evalc.BoardType));
					}
				}
				else
                    Board.Channel = ADCEvalBase.FIFOChannel.A;

				// Outside big-capture mode, memory is filled once here for all sources.
				Fill();
            }
			base.OnStartCapture(e);
        }

        /// <summary>Overridden: Occurs before every source has been captured.</summary>
        protected override void OnCapturing(CaptureEventArgs e)
        {
            if (_bigCapture)
            {
                if (Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
                {
                    ADCEvalC evalc = (ADCEvalC)Board;
                    evalc.Channel = ADCEvalBase.FIFOChannel.B;

                    if (_do_ch_sel)
                    {
                        // Source A gives 0x20 and source B gives 0x21, so only one channel is
                        // routed per capture.
                        byte value = (byte)((1 << 5) | _sources[_source_index]); // Dual interface.

                        evalc.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                        evalc.Write(_FPGA_ADDRESS, value);
                        evalc.Select(GetChipSelect(evalc.BoardType));
                    }

                    _source_index++;
                }
                else
                    Board.Channel = ADCEvalBase.FIFOChannel.A;

                Fill();
            }
            else if (Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
            {
                // Must set channels straight as capture is performed; otherwise, 
                //  codes would assign both sources to one channel of the FIFO.
                Board.Channel = _sources[_source_index] == 0 ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A;
                _source_index++;
            }
            else
            {
                // On other boards, source 0 goes to FIFO A. On C-type boards the mapping is
                // reversed.
                Board.Channel = _sources[_source_index] == 0 ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B;
                _source_index++;
            }

            base.OnCapturing(e);
        }

        /// <summary>Overridden: Derived class must override this method and return a list of captured data.</summary>
        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            IList captured_list;

            ADCEvalC evalc = (Board as ADCEvalC);
			// The RAM override is off only while capturing. If base.Capture throws, it stays off.
			if(evalc != null)
                evalc.IsRamOverrideEnabled = false;

			if(Board.BoardType == ADCEvalBase.EvalBoardType.C || Board.BoardType == ADCEvalBase.EvalBoardType.C_GX)
			{
				if (OpModeID == OperationModeID.Histogram && IsHardwareHistEnabled)
				{
					IList captured = base.Capture(source_header, signal_header_list);
					captured_list = new ArrayList();

					foreach (DigitalData item in captured)
					{
						// The hardware histogram delivers each 32-bit count as two 16-bit words,
						// high word first, so the length halves.
						SignalHeader newHeader = new SignalHeader(item.Header.Name, item.Header.Key, item.Header.Length / 2);

						int[] old = (int[])item.Data;

						int[] samples = new int[old.Length / 2];

						// Example: old[i]=0x0001 and old[i+1]=0x2345 give 0x00012345. With an odd
						// word count, the last word is dropped.
						for (int h = 0, i = 0; h < samples.Length; h++, i += 2)
							samples[h] = ((old[i] & 0xFFFF) << 16) | (old[i + 1] & 0xFFFF);

						captured_list.Add(new DigitalData(newHeader, samples, item.Format, item.SampleFrequency, item.Resolution, item.Alignment));
					}
				}
				else
				{
					captured_list = base.Capture(source_header, signal_header_list);
				}
			}
			else
			{
				captured_list = base.Capture(source_header, signal_header_list);
			}

			if (evalc != null)
				evalc.IsRamOverrideEnabled = true;

			return captured_list;
        }
        #endregion

        #region Private Structures
        class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                    throw new ArgumentNullException("arg");

                CaptureKey key;
                try
                {
                    // GetHeader passes a boxed int. Unboxing to an int-based enum succeeds, and
                    // any value other than Ch_A_Data formats as channel B.
                    key = (CaptureKey)arg;
                    switch (key)
                    {
                        case CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        default:
                            return "Ch. B Data";
                    }
                }
                catch (InvalidCastException)
                {
                    // Any arg that is not an int or a CaptureKey ends up here.
                    throw new ArgumentException("Object to format must be a AD6649.CaptureKey enumeration.", "arg");
                }
            }

            public object GetFormat(Type formatType)
            {
                // Returning itself for ICustomFormatter makes string.Format route "{0}" through
                // Format above.
                if (formatType.Equals(typeof(ICustomFormatter)))
                    return this;
                return null;
            }
        }
        #endregion

        #region Private Enumerations
        /// <summary>
        /// GetKeys returns these in declaration order. The constructor relies on Ch_A_Data coming
        /// first.
        /// </summary>
        enum CaptureKey
        {
            /// <summary>Channel A data.</summary>
            Ch_A_Data,
            /// <summary>Channel B data.</summary>
            Ch_B_Data,
        }

        enum ParseMethods
        {
            /// <summary>Internal conversion method. Outputs direct ADC samples.</summary>
            Data,
        }

        enum SourceID
        {
            /// <summary>Identifies Channel A source type.</summary>
            A,
            /// <summary>Identifies Channel B source type.</summary>
            B,
        }
        #endregion
    }
}
