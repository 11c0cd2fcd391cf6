/*
 * Drives an eight-source channel-select ADC through an evaluation board and exposes each source as
 * one signal key. The constructor registers sources A–H, the key-name formatter, a default header
 * and the single normal operation mode. At capture start, the source IDs of the requested headers
 * are copied into _sources and the board's FIFO channel is set by board type. Each later capturing
 * step uses the next entry, and on board C it first writes a channel-select byte to the FPGA. The
 * sync-channels flag and the output width are persisted through XML and INI nodes.
 */
using System;
using System.Collections;

namespace RALDAREN.ADC.Device
{
    /// <summary>
    /// A class to initialize the modes on RALDAREN's Channel Select class of ADC
    /// </summary>
    public class ChannelSelectADC : ADCBase
    {
        /// <summary>
        /// The one op-mode object returned for Normal; its SyncChannels flag decides how capture
        /// fills the FIFOs.
        /// </summary>
        private ChannelSelectADC._NormalOpMode _normal_mode;

        /// <summary>
        /// Source IDs of the headers passed to OnStartCapture, in the same order; OnCapturing reads
        /// them one per call.
        /// </summary>
        private byte[] _sources;

        /// <summary>
        /// Position in _sources for the next OnCapturing call; OnStartCapture resets it to 0, so
        /// that must run first.
        /// </summary>
        private int _source_index;

        /// <summary>
        /// Starts as 16-bit words and changes only when an INI node is loaded; GetParseMethod
        /// reports it and board B derives its FIFO output width from it.
        /// </summary>
        private ChannelSelectADC.ParseMethods _parse_method;
        /// <summary>
        /// Creates a new instance of the ChannelSelectADC class.
        /// </summary>
        /// <param name="name">Name of the ADC object instance</param>
        /// <param name="device_id">Device ID of the ADC within the eval-board.  This corresponds to the SPIChipSelect.</param>
        /// <param name="program_method">
        /// SPI - Devices uses the SPI port to configure.  A valid Device ID must exist.
        /// None - Device does not use a SPI port to configure.  Zero or less for Device ID is acceptable.
        /// </param>
        public ChannelSelectADC(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.Default, program_method)
        {
            this.Name = name;
            // The SI mega prefix is 10^6, so this sets a 100 MHz clock.
            this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);
            // Source IDs are 0–7 in SourceID order, and GetKeys(source_header) maps each one to
            // the capture key of the same letter.
            this.SourceList.AddRange(new RALDAREN.Signal.SourceHeader[]
            {
                new RALDAREN.Signal.SourceHeader((int)SourceID.A),
                new RALDAREN.Signal.SourceHeader((int)SourceID.B),
                new RALDAREN.Signal.SourceHeader((int)SourceID.C),
                new RALDAREN.Signal.SourceHeader((int)SourceID.D),
                new RALDAREN.Signal.SourceHeader((int)SourceID.E),
                new RALDAREN.Signal.SourceHeader((int)SourceID.F),
                new RALDAREN.Signal.SourceHeader((int)SourceID.G),
                new RALDAREN.Signal.SourceHeader((int)SourceID.H),
            });
            // Must be assigned before GetHeader is called, because GetHeader builds the header
            // name through this formatter.
            this.KeyFormatter = new _KeyFormatProvider();
            // setup
            int[] k = this.GetKeys();
            // GetKeys returns the keys in ascending value order, so k[0] is Ch_A_Data and channel
            // A data becomes the default header.
            this.Headers.Add(this.GetHeader(k[0]));


            _parse_method = ParseMethods._16BitWords;
            _normal_mode = new _NormalOpMode();
            // Set after _normal_mode exists, so GetOpMode can return it for this ID.
            this.OpModeID = RALDAREN.Signal.Capture.OperationModeID.Normal;
        }
        /// <summary>
        /// Creates a new instance of the ChannelSelectADC class using SPI with default CS
        /// </summary>
        /// <param name="name">Name of the ADC object instance</param>
        /// <param name="device_id">Device ID of the ADC within the eval-board.  This corresponds to the SPIChipSelect.</param>
        public ChannelSelectADC(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }
        /// <summary>
        /// Creates a new instance of the ChannelSelectADC class without using SPI
        /// </summary>
        /// <param name="name">Name of the ADC object instance</param>
        public ChannelSelectADC(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }
        #region ADCBase Implementation
        /// <summary>
        /// Get a specific OpMode object using its ID
        /// </summary>
        /// <param name="op_mode_id">ID of the desired op_mode</param>
        /// <returns>If the ID is Normal then the normal op_mode is returned else the base's GetOpMode(op_mode_id) is returned</returns>
        protected override RALDAREN.Signal.Capture.OpModeBase GetOpMode(RALDAREN.Signal.Capture.OperationModeID op_mode_id)
        {
            // Normal is the only mode held by this class; any other ID is resolved by the base
            // class.
            if (op_mode_id == RALDAREN.Signal.Capture.OperationModeID.Normal)
            {
                return _normal_mode;
            }
            else
            {
                return base.GetOpMode(op_mode_id);
            }
        }
        /// <summary>
        /// Returns the Word Size used by the Board for the ParseMethod
        /// </summary>
        /// <returns></returns>
        protected override uint GetParseMethod(RALDAREN.Signal.SignalHeader header)
        {
            // Ignores the header and returns the same enum value (0, 1 or 2) for every signal.
            return (uint)_parse_method;
        }
        /// <summary>
        /// Checks the SignalHeader for one that is valid for the ADC object
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        protected override bool CheckHeader(RALDAREN.Signal.SignalHeader header)
        {
            // Accepts only the eight CaptureKey values 0–7.
            return Enum.IsDefined(typeof(ChannelSelectADC.CaptureKey), header.Key);
        }

        /// <summary>
        /// Any ID not listed below, including H, falls through to Ch_H_Data; for example, a source
        /// ID of 9 maps to the H key.
        /// </summary>
        protected override int[] GetKeys(RALDAREN.Signal.SourceHeader source_header)
        {
            // this maps specific sources to specific keys
            switch ((ChannelSelectADC.SourceID)(source_header.SourceID))
            {
                case SourceID.A:
                    return new int[] { (int)CaptureKey.Ch_A_Data };
                case SourceID.B:
                    return new int[] { (int)CaptureKey.Ch_B_Data };
                case SourceID.C:
                    return new int[] { (int)CaptureKey.Ch_C_Data };
                case SourceID.D:
                    return new int[] { (int)CaptureKey.Ch_D_Data };
                case SourceID.E:
                    return new int[] { (int)CaptureKey.Ch_E_Data };
                case SourceID.F:
                    return new int[] { (int)CaptureKey.Ch_F_Data };
                case SourceID.G:
                    return new int[] { (int)CaptureKey.Ch_G_Data };
            }
            return new int[] { (int)CaptureKey.Ch_H_Data };
        }
        /// <summary>
        /// Requests a list of the signal ID's available using the current OpMode
        /// </summary>
        public override int[] GetKeys()
        {
            // Enum.GetValues returns the members sorted by value, so the result is { 0, 1, ..., 7
            // }.
            CaptureKey[] all_keys = (CaptureKey[])Enum.GetValues(typeof(CaptureKey));
            int[] ids = new int[all_keys.Length];
            for (int i = 0; i < all_keys.Length; i++)
                ids[i] = (int)all_keys[i];
            return ids;
        }

        public override RALDAREN.Signal.SignalHeader GetHeader(int key)
        {
            // Keys outside CaptureKey produce null instead of a header.
            if (Enum.IsDefined(typeof(ChannelSelectADC.CaptureKey), key))
            {
                // string.Format asks KeyFormatter for an ICustomFormatter and routes "{0}" to
                // _KeyFormatProvider.Format, so key 2 is named "Ch. C Data".
                return new RALDAREN.Signal.SignalHeader(string.Format(this.KeyFormatter, "{0}", key), key, 16384);
            }
            return null;
        }

        public override int[] GetLengths(int key)
        {
            // Every valid key gets the same length array; an unknown key gives null.
            if (Enum.IsDefined(typeof(ChannelSelectADC.CaptureKey), key))
            {
                return RALDAREN.Signal.Capture.DataCaptureBase.GetLengthArray(9, 23);
            }
            return null;
        }

        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            // Each header is read as a SourceHeader, and its 0–7 ID is stored as a byte for
            // OnCapturing.
            _sources = new byte[e.Headers.Count];
            _source_index = 0;
            for (int i = 0; i < e.Headers.Count; i++)
                _sources[i] = (byte)(e.Headers[i] as RALDAREN.Signal.SourceHeader).SourceID;
            // On board B the output width is 18-bit only for _18BitLSB; both other parse methods
            // select 16-bit. Both FIFOs are filled once here.
            if (Board.BoardType == ADCEvalBase.EvalBoardType.B)
            {
                ((ADCEvalB)Board).OutputWidth = (_parse_method == ParseMethods._18BitLSB) ? ADCEvalB.FIFOOutputWidth._18Bit : ADCEvalB.FIFOOutputWidth._16Bit;
                Board.Channel = ADCEvalBase.FIFOChannel.Dual;
                Fill();
            }
            else
            {
                // Board type None, or sync mode on another board, fills both FIFOs once here.
                // Board C without sync instead fills pair by pair in OnCapturing.
                if ((Board.BoardType == ADCEvalBase.EvalBoardType.None) || (_normal_mode.SyncChannels))
                {
                    Board.Channel = ADCEvalBase.FIFOChannel.Dual;
                    Fill();
                }
            }
            // Runs after the board channel and FIFOs are prepared.
            base.OnStartCapture(e);
        }

        protected override void OnCapturing(RALDAREN.Signal.Capture.CaptureEventArgs e)
        {
            if (Board.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                if (_normal_mode.SyncChannels)
                {
                    // Resolution is clamped to 8..14, and subtracting 8 gives 0..6, placed in bits
                    // 5–7 above the source ID. For example, resolution 12 with source 3 gives (4
                    // << 5) | 3 = 131.
                    byte sel_data_c = (byte)((System.Math.Min(System.Math.Max((ushort)Resolution, (ushort)8), (ushort)14) - 8) << 5 | _sources[_source_index]);
                    Board.Channel = ADCEvalBase.FIFOChannel.B;
                    // The byte goes to the FPGA chip select. When the device is SPI-programmed,
                    // the ADC's own chip select is restored afterwards so later SPI traffic
                    // reaches the ADC.
                    Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                    Board.Write((short)0, sel_data_c);
                    if (ProgramMethod == DeviceProgramMethod.SPI)
                        Board.Select(GetChipSelect(Board.BoardType));
                }
                else
                {
                    // Without sync, sources are handled in pairs. An even index programs and fills
                    // both FIFOs, and the following odd index only switches to channel A without
                    // writing or filling.
                    if (_source_index % 2 == 0)
                    {
                        byte sel_data_c = (byte)((System.Math.Min(System.Math.Max((ushort)Resolution, (ushort)8), (ushort)14) - 8) << 5 | _sources[_source_index]);
                        Board.Channel = ADCEvalBase.FIFOChannel.B;
                        // The second source of the pair goes into bits 3–5, so sources [2, 5] at
                        // resolution 12 give 128 | 2 | 40 = 170. An unpaired last source uses
                        // channel B alone.
                        if (_source_index + 1 < _sources.Length)
                        {
                            sel_data_c |= (byte)(_sources[_source_index + 1] << 3);
                            Board.Channel |= ADCEvalBase.FIFOChannel.A;
                        }
                        Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                        Board.Write((short)0, sel_data_c);
                        if (ProgramMethod == DeviceProgramMethod.SPI)
                            Board.Select(GetChipSelect(Board.BoardType));
                        // sample ch_a and ch_b
                        Fill();
                        // After filling both FIFOs, this even entry reads its own data from
                        // channel B.
                        Board.Channel = ADCEvalBase.FIFOChannel.B;
                    }
                    else
                        Board.Channel = ADCEvalBase.FIFOChannel.A;
                }
            }
            else
            {
                // On other boards, sources A–D are read from FIFO B and E–H from FIFO A.
                if (_sources[_source_index] >= 0 && _sources[_source_index] <= 3)
                    Board.Channel = ADCEvalBase.FIFOChannel.B;
                else
                    Board.Channel = ADCEvalBase.FIFOChannel.A;
            }
            // Advanced after use, so the next call handles the next requested source.
            _source_index++;
            base.OnCapturing(e);
        }

        public override bool LoadININode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            // If the base load fails, _parse_method keeps its previous value and false is
            // returned.
            if (base.LoadININode(doc, node))
            {
                // output width
                if (node.HasAttribute("ow"))
                    _parse_method = (node.GetAttribute("ow").Equals("18")) ? ParseMethods._18BitLSB : ParseMethods._16BitWords;
                else
                    _parse_method = ParseMethods._16BitWords;
                return true;
            }
            return false;
        }
        #endregion
        #region XML
        public override bool FromXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                // The op_mode child is optional; when it is absent, the current sync setting is
                // kept.
                System.Xml.XmlElement elem = node["op_mode"];
                if (elem != null)
                    _normal_mode.FromXmlNode(doc, elem);
                return true;
            }
            return false;
        }
        public override bool ToXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
        {
            if (base.ToXmlNode(doc, node))
            {
                // Written as an "op_mode" element named "normal". It is appended only if the mode
                // serializes, which is the element FromXmlNode reads back.
                System.Xml.XmlElement elem = doc.CreateElement("op_mode");
                elem.SetAttribute("name", "normal");
                if (_normal_mode.ToXmlNode(doc, elem))
                {
                    node.AppendChild(elem);
                    return true;
                }
                return false;
            }
            return false;
        }
        #endregion
        #region private _KeyFormatProvider class
        /// <summary>
        /// Acts as both provider and formatter, returning itself from GetFormat so string.Format
        /// sends keys to Format.
        /// </summary>
        private class _KeyFormatProvider : System.ICustomFormatter, System.IFormatProvider
        {
            #region ICustomFormatter Members
            public string Format(string format, object arg, System.IFormatProvider formatProvider)
            {
                // A null argument is rejected before the enum cast.
                if (arg == null)
                    throw new System.ArgumentNullException("arg");
                try
                {
                    // A boxed int unboxes to this int-based enum, and any value outside 0–6 is
                    // named "Ch. H Data". Arguments of other types raise InvalidCastException,
                    // which is rethrown as ArgumentException.
                    switch ((ChannelSelectADC.CaptureKey)(arg))
                    {
                        default:
                            return "Ch. H Data";
                        case CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case CaptureKey.Ch_C_Data:
                            return "Ch. C Data";
                        case CaptureKey.Ch_D_Data:
                            return "Ch. D Data";
                        case CaptureKey.Ch_E_Data:
                            return "Ch. E Data";
                        case CaptureKey.Ch_F_Data:
                            return "Ch. F Data";
                        case CaptureKey.Ch_G_Data:
                            return "Ch. G Data";
                    }
                }
                catch (InvalidCastException)
                {
                    throw new System.ArgumentException("Object to format must be a ChannelSelectADC.CaptureKey enumeration.", "arg");
                }
            }
            #endregion

            #region IFormatProvider Members
            public object GetFormat(System.Type formatType)
            {
                // Formatter requests of any other type get null, so the default formatting
                // applies.
                if (formatType.Equals(typeof(System.ICustomFormatter)))
                    return this;
                return null;
            }
            #endregion
        }
        #endregion
        #region OpModes
        #region Normal Operation Mode
        /// <summary>
        /// Holds the sync-channels flag and owns the settings form while it is open.
        /// </summary>
        private class _NormalOpMode : RALDAREN.Signal.Capture.OpModeBase
        {
            private bool _sync_channels;
            private frmChSelADCSettings _frm_settings;
            #region initializer
            public _NormalOpMode()
            {
                _sync_channels = false;
                _frm_settings = null;
            }
            #endregion
            #region Settings Form

            /// <summary>
            /// This mode has a settings form
            /// </summary>
            public override bool HasSettingsForm
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Get or set whether to sync the data channels
            /// </summary>
            /// <returns></returns>
            public bool SyncChannels
            {
                get
                {
                    return _sync_channels;
                }
                set
                {
                    _sync_channels = value;
                }
            }

            /// <summary>
            /// Shows the op_mode's seetting form
            /// </summary>
            /// <param name="owner_form">The form to show the settings form as modal to</param>
            public override void ShowSettingsForm(System.Windows.Forms.Form owner_form)
            {
                // Only one form exists at a time. Handlers are attached before the modal
                // ShowDialog so that loading fills the checkbox, and a later call while it exists
                // activates it instead.
                if (_frm_settings == null)
                {
                    _frm_settings = new frmChSelADCSettings();
                    _frm_settings.LoadingSettings += new System.ComponentModel.CancelEventHandler(_frm_settings_LoadingSettings);
                    _frm_settings.ValidatingSettings += new System.ComponentModel.CancelEventHandler(_frm_settings_ValidatingSettings);
                    _frm_settings.Closed += new System.EventHandler(_frm_settings_Closed);
                    _frm_settings.ShowDialog();
                }
                else
                    _frm_settings.Activate();
            }
            /// <summary>
            /// Closes the settings form
            /// </summary>
            public override void KillSettingsForm()
            {
                if (_frm_settings != null)
                    _frm_settings.Close();
            }
            // setting form event handlers
            private void _frm_settings_LoadingSettings(object sender, System.ComponentModel.CancelEventArgs e)
            {
                // Copies the stored flag into the checkbox when the form loads its settings.
                _frm_settings.chkSyncChannels.Checked = _sync_channels;
            }
            private void _frm_settings_ValidatingSettings(object sender, System.ComponentModel.CancelEventArgs e)
            {
                // Stores the checkbox state and notifies listeners that settings changed.
                _sync_channels = _frm_settings.chkSyncChannels.Checked;
                NotifySettingsChanged();
            }
            private void _frm_settings_Closed(object sender, System.EventArgs e)
            {
                // Disposing and clearing the reference lets the next ShowSettingsForm create a
                // fresh form.
                _frm_settings.Dispose();
                _frm_settings = null;
            }
            #endregion
            public override IList CaptureData(RALDAREN.Signal.Capture.ISignalProvider sp)
            {
                // Returns no data list.
                return null;
            }

            #region XML
            public override bool FromXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
            {
                if (base.FromXmlNode(doc, node))
                {
                    // Parses the text ToXmlNode writes ("True" or "False"). A missing attribute
                    // yields an empty string, which Convert.ToBoolean rejects with a
                    // FormatException.
                    _sync_channels = System.Convert.ToBoolean(node.GetAttribute("sync_channels"));
                    return true;
                }
                return false;
            }
            public override bool ToXmlNode(System.Xml.XmlDocument doc, System.Xml.XmlElement node)
            {
                if (base.ToXmlNode(doc, node))
                {
                    // bool.ToString writes "True" or "False", which FromXmlNode parses back.
                    node.SetAttribute("sync_channels", _sync_channels.ToString());
                    return true;
                }
                return false;
            }
            #endregion
        }
        #endregion
        #endregion
        #region private enums
        /// <summary>
        /// These numeric values are what GetParseMethod reports to the base class.
        /// </summary>
        private enum ParseMethods
        {
            _16BitWords = 0,
            _32BitWords = 1,
            _18BitLSB = 2
        }
        /// <summary>
        /// Values 0–7 fit in three bits, which the select byte relies on for both source fields.
        /// </summary>
        private enum SourceID
        {
            A, B, C, D, E, F, G, H
        }
        /// <summary>
        /// Values 0–7 serve as signal keys and follow the same letter order as SourceID.
        /// </summary>
        private enum CaptureKey : int
        {
            Ch_A_Data,
            Ch_B_Data,
            Ch_C_Data,
            Ch_D_Data,
            Ch_E_Data,
            Ch_F_Data,
            Ch_G_Data,
            Ch_H_Data
        }
        #endregion
    }
}
