/*
 * Describes a two-channel ADC for a capture framework. It exposes two data keys, maps the
 * requested sources onto evaluation-board FIFO channels, and keeps the board's FPGA data format in
 * step with the converter. A capture first runs OnStartCapture, which sets a FIFO mask covering
 * every requested source and calls Fill. OnCapturing then runs per header and narrows the mask to
 * that header's FIFO. OnFilling picks standard or DDR format, either from the nested normal mode's
 * manual setting or by reading the ADC over SPI, and writes it to the FPGA. The nested mode also
 * owns the settings form and the XML state saved under an op_mode child element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;


namespace RALDAREN.ADC.Device
{
    public class AD9230 : ADCBase
    {
        /// <summary>
        /// Register on the ADC that is read during auto-readback; _DDR_MODE_BIT is the mask tested
        /// in the value it returns.
        /// </summary>
        const Int16 _DDR_MODE_ADDRESS = 0x14;
        const byte _DDR_MODE_BIT = 0x8;

        /// <summary>
        /// Last format value written to FPGA register 0 by OnFilling; it holds one of the
        /// _FPGA_Format values.
        /// </summary>
        byte _fpga_reg;

        /// <summary>
        /// The single normal operating mode instance, returned by GetOpMode and persisted by the
        /// XML methods; OnFilling reads its manual-control flag and chosen format.
        /// </summary>
        _NormalOpMode _normal_mode;

        public AD9230(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            this.Name = name;
            // The default clock is 100 times the SI mega prefix value.
            this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);

            // Source IDs 1 and 2 match SourceID.ChannelA and ChannelB; GetKeys(SourceHeader) maps
            // them to capture keys.
            this.SourceList.AddRange(new SourceHeader[2] { new SourceHeader(1), new SourceHeader(2) });
            this.KeyFormatter = new _KeyFormatProvider();
            int[] keys = GetKeys();
            // The device starts with a single header for the first key, Ch_A_Data.
            Headers.Add(GetHeader(keys[0]));

            _normal_mode = new _NormalOpMode();
            OpModeID = OperationModeID.Normal;
        }

        public AD9230(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        /// <summary>
        /// Name-only construction uses device ID -1 and DeviceProgramMethod.None.
        /// </summary>
        public AD9230(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        /// <summary>
        /// Returns the shared _normal_mode for Normal, so settings edited through it are the ones
        /// OnFilling reads; other modes are resolved by the base.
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

        #region -- Enums --

        enum CaptureKey
        {
            Ch_A_Data,
            Ch_B_Data
        }

        enum ParseMethods
        {
            _16BitWords,
            _32BitWords
        }

        /// <summary>
        /// GetKeys(SourceHeader) sends Dual, like any unlisted ID, to the channel B key.
        /// </summary>
        enum SourceID
        {
            ChannelA = 1,
            ChannelB,
            Dual
        }

        /// <summary>
        /// Values written to FPGA register 0 to select the capture data format.
        /// </summary>
        enum _FPGA_Format
        {
            Standard = 0x0,
            DDR = 0x2
        } 

        #endregion

        /// <summary>
        /// Every header uses the 16-bit word parse method, whatever its key.
        /// </summary>
        protected override uint GetParseMethod(SignalHeader header)
        {
            return (uint)ParseMethods._16BitWords;
        }

        protected override bool CheckHeader(SignalHeader header)
        {
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }

        /// <summary>
        /// Source 1 yields key 0 (Ch_A_Data); source 2 and any other ID, Dual included, fall
        /// through to key 1 (Ch_B_Data).
        /// </summary>
        protected override int[] GetKeys(SourceHeader source_header)
        {
            SourceID id = (SourceID)source_header.SourceID;
            switch (id)
            {
                case SourceID.ChannelA:
                    return new int[] { 0 };
                case SourceID.ChannelB:
                default:
                    return new int[] { 1 };
            }
        }

        #region --ICaptureDevice Members --

        public override int[] GetKeys()
        {
            return new int[] { 0, 1 };
        }

        /// <summary>
        /// Key 0 gets the name "Ch. A Data" through _KeyFormatProvider; keys outside CaptureKey,
        /// such as 2, return null.
        /// </summary>
        public override SignalHeader GetHeader(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return new SignalHeader(String.Format(base.KeyFormatter, "{0}", key), key, 16384);
            else
                return null;
        }

        public override int[] GetLengths(int key)
        {
            if (Enum.IsDefined(typeof(CaptureKey), key))
                return DataCaptureBase.GetLengthArray(9, 23);
            else
                return null;
        }

        #endregion

        /// <summary>
        /// Turns a capture key into its display name when it is passed as the provider to
        /// String.Format, as GetHeader does.
        /// </summary>
        class _KeyFormatProvider : ICustomFormatter, IFormatProvider
        {
            #region ICustomFormatter Members

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if (arg == null)
                    throw new ArgumentNullException("arg");

                try
                {
                    // A boxed int unboxes directly to CaptureKey, so the integer keys from
                    // GetHeader work; an argument of another type throws InvalidCastException,
                    // which is rethrown below as ArgumentException.
                    CaptureKey key = (CaptureKey)arg;

                    switch (key)
                    {
                        case CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case CaptureKey.Ch_B_Data:
                        // Undefined integer values also reach this default and are named as
                        // channel B.
                        default:
                            return "Ch. B Data";
                    }
                }
                catch (System.InvalidCastException)
                {
                    throw (new ArgumentException("Object to format must be a AD9230.CaptureKey enumeration.", "arg"));
                }
            }

            #endregion

            #region IFormatProvider Members

            /// <summary>
            /// String.Format asks for ICustomFormatter; returning this routes every argument
            /// through Format above.
            /// </summary>
            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                    return this;
                else
                    return null;
            }

            #endregion
        }

        /// <summary>
        /// Builds one FIFO mask covering every requested source, with the mapping swapped on board
        /// type C. Example: sources 1 and 2 on a type C board give FIFO B | A, while source 1 alone
        /// on another board type gives FIFO A only.
        /// </summary>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            ADCEvalBase.FIFOChannel channel = ADCEvalBase.FIFOChannel.None;
            foreach (SourceHeader h in e.Headers)
                if (h.SourceID == (int)SourceID.ChannelA)
                    channel |= Board.BoardType == ADCEvalBase.EvalBoardType.C ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A;
                else
                    channel |= Board.BoardType == ADCEvalBase.EvalBoardType.C ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B;
            Board.Channel = channel;

            // Fill runs after the channel mask is set and before the base start-capture handling.
            Fill();

            base.OnStartCapture(e);
        }

        /// <summary>
        /// The FPGA format write happens only on board type C, and only when DeviceID is not the
        /// pin-compatible ID; every other case goes straight to the base.
        /// </summary>
        protected override void OnFilling(EventArgs e)
        {
            if (Board.BoardType == ADCEvalBase.EvalBoardType.C && DeviceID != (int)ADCEvalBase.DevID.Pin_compatible)
            {
                if (_normal_mode.ManualControl)
                {
                    // Under manual control the format picked in the settings form is used, and the
                    // ADC is not queried.
                    if (_normal_mode.FPGAFormat == _FPGA_Format.DDR)
                        _fpga_reg = (byte)_FPGA_Format.DDR;
                    else
                        _fpga_reg = (byte)_FPGA_Format.Standard;
                }
                else //Auto-readback
                {
                    Board.Select(this.GetChipSelect(Board.BoardType));
                    // Example: a read value of 0x0C has _DDR_MODE_BIT (0x8) set, so DDR (0x2) is
                    // chosen; 0x04 gives Standard (0x0).
                    if ((Board.Read(_DDR_MODE_ADDRESS) & _DDR_MODE_BIT) > 0)
                        _fpga_reg = (byte)_FPGA_Format.DDR;
                    else
                        _fpga_reg = (byte)_FPGA_Format.Standard;
                }

                // The format goes to FPGA register 0; the ADC chip select is restored afterwards
                // so later SPI accesses reach the converter again.
                Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                Board.Write(0, _fpga_reg);

                Board.Select(this.GetChipSelect(Board.BoardType));
            }

            base.OnFilling(e);
        }

        protected override void OnCapturing(CaptureEventArgs e)
        {
            SourceID sid = (SourceID)e.Header.SourceID;

            // Uses the same mapping as OnStartCapture, but only for this header's source: on board
            // type C ChannelA reads FIFO B, otherwise it reads FIFO A.
            Board.Channel = Board.BoardType == ADCEvalBase.EvalBoardType.C ? (sid == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.B : ADCEvalBase.FIFOChannel.A) : (sid == SourceID.ChannelA ? ADCEvalBase.FIFOChannel.A : ADCEvalBase.FIFOChannel.B);

            base.OnCapturing(e);
        }

        #region -- Class _NormalOpMode --

        /// <summary>
        /// Normal operating mode state: whether the FPGA format is chosen by hand, which format is
        /// chosen, and the settings form that edits them.
        /// </summary>
        class _NormalOpMode : OpModeBase
        {
            bool _manual_control;
            _FPGA_Format _fpga_format;
            frmAD9230Settings _frm_settings;

            public _NormalOpMode()
            {
                _manual_control = false;
                _fpga_format = _FPGA_Format.Standard;
                _frm_settings = null;
            }

            public override bool HasSettingsForm
            {
                get { return true; }
            }

            public _FPGA_Format FPGAFormat
            {
                get { return _fpga_format; }
                set { _fpga_format = value; }
            }

            public bool ManualControl
            {
                get { return _manual_control; }
                set { _manual_control = value; }
            }

            /// <summary>
            /// Opens the form modally through ShowDialog after wiring its events. The Closed
            /// handler disposes the form and clears the field, so a later call builds a fresh form;
            /// a form that is still referenced is brought forward instead.
            /// </summary>
            public override void ShowSettingsForm(Form owner_form)
            {
                if (_frm_settings == null)
                {
                    _frm_settings = new frmAD9230Settings();
                    _frm_settings.LoadingSettings += new CancelEventHandler(_frm_settings_LoadingSettings);
                    _frm_settings.ValidatingSettings += new CancelEventHandler(_frm_settings_ValidatingSettings);
                    _frm_settings.Closed += new EventHandler(_frm_settings_Closed);
                    _frm_settings.ShowDialog();
                }
                else
                {
                    _frm_settings.Activate();
                }
            }

            public override void KillSettingsForm()
            {
                if (_frm_settings != null)
                {
                    _frm_settings.Close();
                }
            }

            /// <summary>
            /// Copies the stored state into the form, checking the SDR radio for Standard and the
            /// DDR radio otherwise.
            /// </summary>
            void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
            {
                _frm_settings.chkManualRate.Checked = _manual_control;
                if (_fpga_format == _FPGA_Format.Standard)
                    _frm_settings.rbSDR.Checked = true;
                else
                    _frm_settings.rbDDR.Checked = true;
            }

            /// <summary>
            /// Reads the form back, treating anything other than SDR as DDR, then raises
            /// NotifySettingsChanged so listeners see the new values.
            /// </summary>
            void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
            {
                _manual_control = _frm_settings.chkManualRate.Checked;
                if (_frm_settings.rbSDR.Checked)
                    this._fpga_format = _FPGA_Format.Standard;
                else
                    _fpga_format = _FPGA_Format.DDR;

                NotifySettingsChanged();
            }

            void _frm_settings_Closed(object sender, EventArgs e)
            {
                _frm_settings.Dispose();
                _frm_settings = null;
            }

            public override System.Collections.IList CaptureData(ISignalProvider sp)
            {
                return null;
            }

            #region -- IXMLFormattable Members --

            /// <summary>
            /// Reads manual_control and data_rate_mode only after the base accepts the node; the
            /// format attribute holds an enum name as written by ToXmlNode, such as "DDR".
            /// </summary>
            public override bool FromXmlNode(XmlDocument doc, XmlElement node)
            {
                if (base.FromXmlNode(doc, node))
                {
                    _manual_control = Convert.ToBoolean(node.GetAttribute("manual_control"));
                    _fpga_format = (_FPGA_Format)Enum.Parse(typeof(_FPGA_Format), node.GetAttribute("data_rate_mode"));
                    return true;
                }
                return false;
            }

            public override bool ToXmlNode(XmlDocument doc, XmlElement node)
            {
                if (base.ToXmlNode(doc, node))
                {
                    node.SetAttribute("manual_control", _manual_control.ToString());
                    node.SetAttribute("data_rate_mode", _fpga_format.ToString());
                    return true;
                }
                return false;
            }

            #endregion
        } 

        #endregion

        #region --IConfigurable Members --

        /// <summary>
        /// Mode settings are optional: a missing op_mode child leaves _normal_mode unchanged, and
        /// the method still returns true.
        /// </summary>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                XmlElement node_mode = node["op_mode"];
                if (node_mode != null)
                {
                    _normal_mode.FromXmlNode(doc, node_mode);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes an op_mode child named normal; the child is appended, and true returned, only
        /// when both the base and the mode serialize successfully.
        /// </summary>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {

                XmlElement node_mode = doc.CreateElement("op_mode");
                node_mode.SetAttribute("name", "normal");

                if (_normal_mode.ToXmlNode(doc, node_mode))
                {
                    node.AppendChild(node_mode);
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion
    }
}
