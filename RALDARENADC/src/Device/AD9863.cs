/*
 * Device adapter for a two-channel part with one capture key per channel, where a nested formatter
 * names each key's signal header. OnStartCapture ORs together the FIFO channels of every requested
 * source, and on board type C it swaps A and B. Capture then selects the FIFO for a single source
 * and asks the base for twice each requested length. When the first word's LSB differs from the
 * RXSYNC polarity held by the normal op mode, Capture exchanges each pair of 16-bit words. That
 * polarity is edited through a settings form owned by the op mode and saved as an attribute of an
 * "op_mode" child element.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Analysis;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    ///  AD9863 Communications Subsystem Device
    /// </summary>
    public class AD9863 : ADCBase
    {
        /// <summary>
        /// Values start at 1; cast to int, they are the SourceHeader IDs added in the constructor
        /// and compared in OnStartCapture and Capture.
        /// </summary>
        private enum SourceID
        {
            ChannelA = 1,
            ChannelB = 2
        }

        /// <summary>
        /// Values 0 and 1; CheckHeader, GetHeader and GetLengths accept a key only when
        /// Enum.IsDefined finds it here.
        /// </summary>
        private enum CaptureKey
        {
            Ch_A_Data,
            Ch_B_Data
        }

        /// <summary>
        /// Installed as KeyFormatter; GetHeader passes it to String.Format to turn an int key into
        /// a header name.
        /// </summary>
        private class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            #region <<< ICustomFormatter Methods >>>

            // Formats the argument according to the specified format and format provider.
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                // check argument
                if (arg == null)
                    throw new ArgumentNullException("arg");

                AD9863.CaptureKey key;

                try
                {
                    // A boxed int, as GetHeader supplies, unboxes to this int-based enum; any
                    // other boxed type throws InvalidCastException, rethrown as ArgumentException.
                    key = (AD9863.CaptureKey)arg;
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException("Object to format must be a AD9863.CaptureKey enumeration.",
                        "arg");
                }

                // determine the header
                if (key == CaptureKey.Ch_A_Data)
                    return "Ch. A Data";
                else
                    return "Ch. B Data";
            }

            #endregion

            #region <<< IFormatProvider Methods >>>

            // The method returns an object that provides formatting services for the specified type.
            public object GetFormat(Type formatType)
            {
                // Returning itself only for ICustomFormatter makes String.Format route each
                // argument through Format; any other requested type gets null.
                if (formatType.Equals(typeof(ICustomFormatter)))
                {
                    return this;
                }
                return null;
            }

            #endregion
        }

        /// <summary>
        /// Only one parse method exists, so GetParseMethod returns 0 for every header.
        /// </summary>
        enum ParseMethods
        {
            _16BitWords
        }

        // class of "normal operation mode"
        private class _NormalOpMode : OpModeBase
        {
            #region <<< Private Member >>>

            /// <summary>
            /// Compared with the LSB of the first captured word in Capture; the form sets only 0 or
            /// 1, but FromXmlNode can load any integer.
            /// </summary>
            private int _rxsync_polarity;
            /// <summary>
            /// Null while no form is open; ShowSettingsForm creates it and the Closed handler
            /// disposes and clears it.
            /// </summary>
            private frmAD9863Settings _frm_settings;

            #endregion

            public _NormalOpMode()
            {
                // init members
                _rxsync_polarity = 0;
                _frm_settings = null;
            }

            #region <<< OpModeBase Methods >>>

            public override bool HasSettingsForm
            {
                get
                {
                    return true;
                }
            }

            public int RXSYNC_Polarity
            {
                get
                {
                    return _rxsync_polarity;
                }
                set
                {
                    _rxsync_polarity = value;
                }
            }

            /// <summary>
            /// Creates and wires a new form only when none exists; otherwise it just brings the
            /// existing one forward.
            /// </summary>
            public override void ShowSettingsForm(Form owner_form)
            {
                if (_frm_settings == null)
                {
                    _frm_settings = new frmAD9863Settings();
                    _frm_settings.LoadingSettings += new CancelEventHandler(_frm_settings_LoadingSettings);
                    _frm_settings.ValidatingSettings += new CancelEventHandler(_frm_settings_ValidatingSettings);
                    _frm_settings.Closed += new EventHandler(_frm_settings_Closed);
                    // ShowDialog is modal and blocks until the form closes.
                    _frm_settings.ShowDialog();
                }
                else
                {
                    _frm_settings.Activate();
                }
            }

            /// <summary>
            /// Closing raises Closed, whose handler disposes the form and nulls the field; nothing
            /// happens when no form is open.
            /// </summary>
            public override void KillSettingsForm()
            {
                if (_frm_settings != null)
                {
                    _frm_settings.Close();
                }
            }

            // event handler for setting form's LoadingSettings event
            private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
            {
                // Any nonzero polarity selects the second radio button.
                if (_rxsync_polarity == 0)
                {
                    _frm_settings.rbRXSYNC_0.Checked = true;
                }
                else
                {
                    _frm_settings.rbRXSYNC_1.Checked = true;
                }
            }

            // event handler for setting form's ValidatingSettings event
            private void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
            {
                // Any state other than the first button checked stores 1; NotifySettingsChanged
                // runs on every validation, even when the value is unchanged.
                if (_frm_settings.rbRXSYNC_0.Checked)
                {
                    _rxsync_polarity = 0;
                }
                else
                {
                    _rxsync_polarity = 1;
                }

                // notify of settings changes
                NotifySettingsChanged();
            }

            // event handler for form's Closed event
            private void _frm_settings_Closed(object sender, EventArgs e)
            {
                // Nulling the field lets the next ShowSettingsForm build a fresh form instead of
                // activating a disposed one.
                _frm_settings.Dispose();
                _frm_settings = null;
            }

            public override IList CaptureData(ISignalProvider sp)
            {
                return null;
            }

            #endregion

            #region <<< Xml Serialization Methods >>>

            /// <summary>
            /// The polarity is read only after the base succeeds; a missing attribute makes
            /// GetAttribute return an empty string, which Convert.ToInt32 rejects with
            /// FormatException.
            /// </summary>
            public override bool FromXmlNode(XmlDocument doc, XmlElement node)
            {
                // let the base handle the generic stuff
                if (base.FromXmlNode(doc, node))
                {
                    // load member attributes
                    _rxsync_polarity = Convert.ToInt32(node.GetAttribute("rxsync_polarity"));

                    return true;
                }
                return false;
            }

            public override bool ToXmlNode(XmlDocument doc, XmlElement node)
            {
                // let the base handle the generic stuff
                if (base.ToXmlNode(doc, node))
                {
                    // save member attributes
                    node.SetAttribute("rxsync_polarity", _rxsync_polarity.ToString());

                    return true;
                }
                return false;
            }

            #endregion
        }

        #region <<< Private Members >>>

        /// <summary>
        /// The single normal-mode instance: GetOpMode returns it, Capture reads its polarity, and
        /// the XML methods load and save it.
        /// </summary>
        private _NormalOpMode _normal_mode;

        #endregion

        #region <<< Constructors >>>

        public AD9863(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            // initialize default properties
            this.Name = name;
            // 100 times the mega prefix gives a default clock of 100 MHz.
            this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);

            // add sources
            this.SourceList.AddRange(new SourceHeader[] { new SourceHeader((int)SourceID.ChannelA),
                                                          new SourceHeader((int)SourceID.ChannelB) });

            // set key string formatter
            this.KeyFormatter = new _KeyFormatProvider();

            // adds the first signal header to the list
            int[] keys = this.GetKeys();
            // GetKeys yields keys in enum order, so keys[0] is Ch_A_Data and the device starts
            // with a channel A header of length 16384.
            this.Headers.Add(this.GetHeader(keys[0]));

            // Created before OpModeID is set to Normal, the ID that GetOpMode maps to this
            // instance.
            _normal_mode = new _NormalOpMode();
            this.OpModeID = OperationModeID.Normal;
        }

        /// <summary>
        /// Defaults the programming method to SPI.
        /// </summary>
        public AD9863(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Device ID -1 with no programming method.
        /// </summary>
        public AD9863(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        #endregion
        
        /// <summary>
        /// Only Normal is served here; every other mode ID is delegated to the base.
        /// </summary>
        protected override OpModeBase GetOpMode(OperationModeID op_mode_id)
        {
            if (op_mode_id == OperationModeID.Normal)
            {
                return _normal_mode;
            }
            else
            {
                return base.GetOpMode(op_mode_id);
            }
        }

        protected override uint GetParseMethod(SignalHeader header)
        {
            return (uint)ParseMethods._16BitWords;
        }

        // returns true if the specified header is a valid AD9863 header
        protected override bool CheckHeader(SignalHeader header)
        {
            // Only keys 0 and 1 pass.
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }

		protected override int[] GetKeys(SourceHeader source_header)
		{
			// Any ID other than ChannelA, including an undefined one, maps to the channel B key.
			SourceID id = (SourceID)source_header.SourceID;
			if (id == SourceID.ChannelA)
			{
				return new int[] {(int)CaptureKey.Ch_A_Data};
			}
			else
			{
				return new int[] {(int)CaptureKey.Ch_B_Data};
			}
		}

		// return all keys that are supported by this device
		public override int[] GetKeys()
		{
			// Enum.GetValues returns the values sorted, so the result is [0, 1].
			CaptureKey[] keys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
			int[] int_keys = new int[keys.Length];

			for (int i = 0; i < keys.Length; i++)
			{
				int_keys[i] = (int)keys[i];
			}

			return int_keys;
		}

		// returns the header associated with an AD9863 specific key
        public override SignalHeader GetHeader(int key)
        {
            // check key validity
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // create and return the applicable header
                return new SignalHeader(String.Format(KeyFormatter, "{0}", key),
                                        key,
                                        16384);
            }
            else
            {
                // Defined keys get a header named through KeyFormatter with length 16384; any
                // other key yields null.
                return null;
            }
        }

        // returns an array of valid lengths for the specified key
        public override int[] GetLengths(int key)
        {
            // check key validity
            if (Enum.IsDefined(typeof(CaptureKey), key))
            {
                // Both keys share the same set of allowed lengths.
                return DataCaptureBase.GetLengthArray(9, 23);
            }
            else
            {
                return null;
            }
        }

        // perform actions before data capture
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            // determine channel
            ADCEvalBase.FIFOChannel channel = ADCEvalBase.FIFOChannel.None;
            // Requesting both sources sets A|B; on board type C, requesting ChannelA alone selects
            // FIFO B.
            foreach (SourceHeader header in e.Headers)
            {
				if (header.SourceID == (int)SourceID.ChannelA)
				{
                    channel |= ((Board.BoardType == ADCEvalBase.EvalBoardType.C) ? ADCEvalBase.FIFOChannel.B : 
                                ADCEvalBase.FIFOChannel.A);
				}
				else
				{
                    channel |= ((Board.BoardType == ADCEvalBase.EvalBoardType.C) ? ADCEvalBase.FIFOChannel.A :
                                ADCEvalBase.FIFOChannel.B);
				}
            }

            // set channel
            Board.Channel = channel;

            // Fill runs after the FIFO channel is set and before the base start-capture handling.
            Fill();

            // let the base do the rest
            base.OnStartCapture(e);
        }

        /// <summary>
        /// Captures one source, doubling each requested length, then realigns word pairs when the
        /// polarity check fails.
        /// </summary>
        protected override IList Capture(SourceHeader source_header, IList signal_header_list)
        {
            // determine FIFO channel
            SourceID id = (SourceID)source_header.SourceID;
            // Overrides the combined mask from OnStartCapture with the single FIFO for this
            // source, using the same board-type swap.
            if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                Board.Channel = (id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A);
            }
            else
            {
                Board.Channel = (id == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B);
            }

			IList capture_headers = new ArrayList();

			// create capture header list
			foreach (SignalHeader sh in signal_header_list)
			{
				// Each length is doubled for the raw capture; a 16384 request asks the base for
				// 32768 words.
				capture_headers.Add(new SignalHeader(sh.Name, sh.Key, 2 * sh.Length));
			}

            // capture AD9863 data
            IList digital_list = base.Capture(source_header, capture_headers);

            // create signal data list
            IList data_list = new ArrayList();

            foreach (DigitalData d in digital_list)
            {
				// check captured data
				int[] ds = (int[])d.Data;

				// The realignment step reads ds[0], so a null or empty array is rejected with
				// ADCException instead.
				if (ds != null && ds.Length > 0)
				{
					// LSB indicates whether 16-bit words are aligned differently than expected
					if ((ds[0] & 0x1) != _normal_mode.RXSYNC_Polarity)
					{
						// need to re-align
						// -- save data
						int N = ds.Length;
						// Example: N = 8 gives Nh = 4 words per half.
						int Nh = N / 2;
						int[] temp0 = new int[Nh];
						int[] temp1 = new int[Nh];

						// temp0 takes the words at offset 1 and temp1 those at offset 0, each with
						// step 2.
						adianalysis.DeInterleave(ref temp0[0], Nh, ref ds[0], N, 1, 2, 1);
						adianalysis.DeInterleave(ref temp1[0], Nh, ref ds[0], N, 0, 2, 1);

						// -- re-arrange data
						adianalysis.Interleave(ref ds[0], N, ref temp0[0], Nh, 0, 2, 1);
						// Writing temp0 back at offset 0 and temp1 at offset 1 exchanges the two
						// words of every pair in place.
						adianalysis.Interleave(ref ds[0], N, ref temp1[0], Nh, 1, 2, 1);
					}

					// make signal data
					data_list.Add(new DigitalData(d.Header, ds, SignalFormat.ParallelOffsetBinary, d.SampleFrequency));
				}
				else
				{
					throw new ADCException("Null or zero-length arrays not permitted when capturing data.");
				}
			}

			// Each entry is a new DigitalData tagged ParallelOffsetBinary that keeps the captured
			// header and sample frequency.
			return data_list;
        }

        // initialize this object from the specified XmlNode
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            // let the base handle the generic stuff first
            if (base.FromXmlNode(doc, node))
            {
                // load op mode (normal)
                XmlElement op_node = node["op_mode"];    // normal
                // Without an op_mode element the polarity keeps its current value and loading
                // still succeeds; the element's name attribute is not checked.
                if (op_node != null)
                {
                    _normal_mode.FromXmlNode(doc, op_node);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        // create an XmlNode from this object
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            // let the base handle the generic stuff
            if (base.ToXmlNode(doc, node))
            {
                // save normal op mode settings
                XmlElement op_node = doc.CreateElement("op_mode");
                // The op-mode element is appended only when the op mode serializes successfully;
                // otherwise the whole save returns false.
                op_node.SetAttribute("name", "normal");
                if (_normal_mode.ToXmlNode(doc, op_node))
                {
                    node.AppendChild(op_node);

                    return true;
                }
                else
                    return false;
            }
            else
            {
                return false;
            }
        }
    }
}
