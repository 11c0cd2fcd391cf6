/*
 * Describes a four-channel ADC with eight capture keys: one data key and one overrange key per
 * channel, with overrange keys handled as one-bit signals. OnStartCapture records the requested
 * sources in order and sends any pre-capture register writes that LoadININode loaded. Each
 * OnCapturing call then tells the FPGA which source to route, fills, and forces the board's RAM
 * path on; OnCaptured restores that setting. A nested normal mode shows a modeless settings form,
 * and its gain changes flow through a GainChanged event to a handler that programs FPGA registers.
 * The device reports itself configurable only on a C_GX board whose FPGA file exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;

using RALDAREN.Signal;
using RALDAREN.Signal.Capture;

namespace RALDAREN.ADC.Device
{
    public class AD9239 : ADCBase
    {
        #region -- Enums --
        /// <summary>
        /// Keys 0–3 are channel data and keys 4–7 the matching overrange signals; GetParseMethod
        /// relies on this split at 3.
        /// </summary>
        enum CaptureKey
        {
            Ch_A_Data,
            Ch_B_Data,
            Ch_C_Data,
            Ch_D_Data,
            Ch_A_Overrange,
            Ch_B_Overrange,
            Ch_C_Overrange,
            Ch_D_Overrange
        }

        enum ParseMethods
        {
            Data,
            Overrange
        }

        /// <summary>
        /// Values 0–3 match the source IDs added in the constructor.
        /// </summary>
        enum SourceID
        {
            A,
            B,
            C,
            D
        }
        #endregion

        /// <summary>
        /// Source IDs of the current capture list, in request order. OnCapturing reads one per call
        /// and advances _source_index, so captures must arrive in the same order as the headers.
        /// </summary>
        byte[] _sources;
        int _source_index;

        /// <summary>
        /// Parallel arrays of register address and value, taken from the pre_cap_reg INI attribute
        /// and written in order at capture start; index i of one pairs with index i of the other.
        /// </summary>
        short[] _reg_addr;
        byte[] _reg_data;

        /// <summary>
        /// Board UseRAM value saved in OnCapturing and put back in OnCaptured.
        /// </summary>
        bool _use_ram;

        #region -- Class _NormalOpMode --

        /// <summary>
        /// Normal operating mode holding the gain word edited in the settings form; the owning
        /// device listens to GainChanged to push each new value to hardware.
        /// </summary>
        class _NormalOpMode : OpModeBase
        {
            frmAD9239Settings _frm_settings;
            int _gain_word;
            string _device_name;

            public _NormalOpMode(string device_name)
            {
                _frm_settings = null;
                _gain_word = 0;
                _device_name = device_name;
            }

            /// <summary>
            /// Raised with the form's value each time the form reports a gain change.
            /// </summary>
            public event EventHandler<ValueEventArgs<int>> GainChanged;

            public override bool HasSettingsForm
            {
                get { return true; }
            }

            public int GainWord
            {
                get { return _gain_word; }
                set { _gain_word = value; }
            }

            /// <summary>
            /// Show returns at once, so a second call while the form is open reaches Activate and
            /// brings the form forward. Closed disposes the form and clears the field so the next
            /// call builds a new one; the form's title uses the device name.
            /// </summary>
            public override void ShowSettingsForm(Form owner_form)
            {
                if (_frm_settings == null)
                {
                    _frm_settings = new frmAD9239Settings();
                    _frm_settings.LoadingSettings += new CancelEventHandler(_frm_settings_LoadingSettings);
                    _frm_settings.GainChanged += new EventHandler<ValueEventArgs<int>>(_frm_settings_GainChanged);
                    _frm_settings.Closed += new EventHandler(_frm_settings_Closed);
                    _frm_settings.Text = String.Format("{0} Settings", _device_name);
                    _frm_settings.Show();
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

            public override System.Collections.IList CaptureData(ISignalProvider sp)
            {
                return null;
            }

            #region -- IXMLFormattable Members --

            /// <summary>
            /// Only the base data is read and written here; the gain word is not part of the XML.
            /// </summary>
            public override bool FromXmlNode(XmlDocument doc, XmlElement node)
            {
                if (base.FromXmlNode(doc, node))
                {
                    return true;
                }
                return false;
            }

            public override bool ToXmlNode(XmlDocument doc, XmlElement node)
            {
                if (base.ToXmlNode(doc, node))
                {
                    return true;
                }
                return false;
            }

            #endregion
            void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
            {
                _frm_settings.GainWord = _gain_word;
            }

            /// <summary>
            /// Stores the value first so later form loads show it, then forwards the same arguments
            /// to subscribers.
            /// </summary>
            void _frm_settings_GainChanged(object sender, ValueEventArgs<int> e)
            {
                _gain_word = e.Value;
                if (GainChanged != null)
                    GainChanged(this, e);
            }

            void _frm_settings_Closed(object sender, EventArgs e)
            {
                _frm_settings.Dispose();
                _frm_settings = null;
            }
        }

        #endregion

        /// <summary>
        /// Used as the String.Format provider, it maps each integer key to a channel name.
        /// Undefined values land on the default case, and non-integer arguments become
        /// ArgumentException.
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
                    CaptureKey key = (CaptureKey)arg;

                    switch (key)
                    {
                        case CaptureKey.Ch_A_Data:
                            return "Ch. A Data";
                        case CaptureKey.Ch_B_Data:
                            return "Ch. B Data";
                        case CaptureKey.Ch_C_Data:
                            return "Ch. C Data";
                        case CaptureKey.Ch_D_Data:
                            return "Ch. D Data";
                        case CaptureKey.Ch_A_Overrange:
                            return "Ch. A Overrange";
                        case CaptureKey.Ch_B_Overrange:
                            return "Ch. B Overrange";
                        case CaptureKey.Ch_C_Overrange:
                            return "Ch. C Overrange";
                        case CaptureKey.Ch_D_Overrange:
                        default:
                            return "Ch. D Overrange";
                    }
                }
                catch (System.InvalidCastException)
                {
                    throw (new ArgumentException("Object to format must be a AD9239.CaptureKey enumeration.", "arg"));
                }
            }

            #endregion

            #region IFormatProvider Members

            public object GetFormat(Type formatType)
            {
                if (formatType.Equals(typeof(ICustomFormatter)))
                    return this;
                else
                    return null;
            }

            #endregion
        }

        _NormalOpMode _normal_mode;

        public AD9239(string name, int device_id, DeviceProgramMethod program_method)
            : base(device_id, ParserDeviceID.AD9239, program_method)
        {
            this.Name = name;
            this.ClockFrequency = 100 * RALDAREN.Math.SI.GetPrefixValue(RALDAREN.Math.SI.Prefixes.M_mega);

            // Source IDs 0 to 3 are SourceID.A to D.
            this.SourceList.AddRange(new SourceHeader[] { new SourceHeader(0), new SourceHeader(1), new SourceHeader(2), new SourceHeader(3) });
            this.KeyFormatter = new _KeyFormatProvider();
            int[] keys = GetKeys();
            // The device starts with a single header for key 0, Ch_A_Data.
            Headers.Add(GetHeader(keys[0]));

            _normal_mode = new _NormalOpMode(name);
            OpModeID = OperationModeID.Normal;

            // Subscribed once the mode exists, so gain edits from the form reach
            // _normal_mode_GainChanged.
            _normal_mode.GainChanged += new EventHandler<ValueEventArgs<int>>(_normal_mode_GainChanged);
        }

        public AD9239(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI)
        {
        }

        public AD9239(string name)
            : this(name, -1, DeviceProgramMethod.None)
        {
        }

        /// <summary>
        /// True only when a board is attached, it is the C_GX type, and FPGAFile names an existing
        /// file; the null check guards the BoardType read.
        /// </summary>
        public override bool Configurable
        {
            get
            {
                return Board != null && Board.BoardType == ADCEvalBase.EvalBoardType.C_GX && File.Exists(FPGAFile);
            }
        }

        #region --ICaptureDevice Members --

        /// <summary>
        /// Returns every CaptureKey value in declaration order, 0 through 7.
        /// </summary>
        public override int[] GetKeys()
        {
            Array ids = Enum.GetValues(typeof(CaptureKey));
            int[] keys = new int[ids.Length];
            for (int i = 0; i < ids.Length; i++)
                keys[i] = (int)ids.GetValue(i);
            return keys;
        }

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
        /// Parses pre_cap_reg as comma-separated address:value pairs in hex. Example: "a:5,1b:ff"
        /// gives addresses 0x0A and 0x1B with values 0x05 and 0xFF. Without the attribute, or when
        /// the base fails, both arrays are set empty so OnStartCapture skips the writes.
        /// </summary>
        public override bool LoadININode(XmlDocument doc, XmlElement node)
        {
            if (base.LoadININode(doc, node))
            {
                if (node.HasAttribute("pre_cap_reg"))
                {
                    string[] cmds = node.GetAttribute("pre_cap_reg").Split(new char[] { ',' });
                    _reg_addr = new short[cmds.Length];
                    _reg_data = new byte[cmds.Length];
                    for (int i = 0; i < cmds.Length; i++)
                    {
                        string[] pair = cmds[i].Split(new char[] { ':' });
                        // Converting with base 16 throws on text that is not hex or does not fit
                        // Int16 or byte; a pair without a colon makes pair[1] throw
                        // IndexOutOfRangeException.
                        _reg_addr[i] = Convert.ToInt16(pair[0], 16);
                        _reg_data[i] = Convert.ToByte(pair[1], 16);
                    }
                }
                else
                {
                    _reg_addr = new short[0];
                    _reg_data = new byte[0];
                }
                return true;
            }
            else
            {
                _reg_addr = new short[0];
                _reg_data = new byte[0];
                return false;
            }
        }

        /// <summary>
        /// The op_mode child is optional; when it is missing, the mode is left as it was and the
        /// method still returns true.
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
        /// The op_mode child is appended only when both the base and the mode serialize
        /// successfully.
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
            // Keys 0–3 parse as data and keys 4–7 as overrange; for example, key 5
            // (Ch_B_Overrange) gives Overrange.
            return (uint)(header.Key <= 3 ? ParseMethods.Data : ParseMethods.Overrange);
        }

        /// <summary>
        /// Overrange keys are one-bit signals; data keys take the base resolution.
        /// </summary>
        protected override ushort GetResolution(SignalHeader header)
        {
            switch ((CaptureKey)header.Key)
            {
                case CaptureKey.Ch_A_Overrange:
                case CaptureKey.Ch_B_Overrange:
                case CaptureKey.Ch_C_Overrange:
                case CaptureKey.Ch_D_Overrange:
                    return 1;
                default:
                    return base.GetResolution(header);
            }
        }

        /// <summary>
        /// Overrange keys get an alignment of 1, while data keys keep the base alignment.
        /// </summary>
        protected override ushort GetAlignment(SignalHeader header)
        {
            switch ((CaptureKey)header.Key)
            {
                case CaptureKey.Ch_A_Overrange:
                case CaptureKey.Ch_B_Overrange:
                case CaptureKey.Ch_C_Overrange:
                case CaptureKey.Ch_D_Overrange:
                    return 1;
                default:
                    return base.GetAlignment(header);
            }
        }

        protected override bool CheckHeader(SignalHeader header)
        {
            return Enum.IsDefined(typeof(CaptureKey), header.Key);
        }

        /// <summary>
        /// Each source yields its data key and its overrange key, four apart: source C (2) yields 2
        /// and 6. IDs above 3 fall through to D's keys.
        /// </summary>
        protected override int[] GetKeys(SourceHeader source_header)
        {
            SourceID id = (SourceID)source_header.SourceID;
            switch (id)
            {
                case SourceID.A:
                    return new int[] { 0, 4 };
                case SourceID.B:
                    return new int[] { 1, 5 };
                case SourceID.C:
                    return new int[] { 2, 6 };
                case SourceID.D:
                default:
                    return new int[] { 3, 7 };
            }
        }

        /// <summary>
        /// Records the source ID of every requested header, casting each one to SourceHeader and
        /// then to byte, and resets the read position used by OnCapturing.
        /// </summary>
        protected override void OnStartCapture(CaptureListEventArgs e)
        {
            _sources = new byte[e.Headers.Count];
            _source_index = 0;
            for (int i = 0; i < e.Headers.Count; i++)
            {
                _sources[i] = (byte)(e.Headers[i] as SourceHeader).SourceID;
            }

            // Pre-capture writes go out only when the INI supplied pairs and the device is
            // programmed over SPI; the ADC chip select is chosen first so the writes reach the
            // converter.
            if (_reg_addr.Length != 0 && ProgramMethod == DeviceProgramMethod.SPI)
            {
                Board.Select(GetChipSelect(Board.BoardType));
                for (int i = 0; i < _reg_addr.Length; i++)
                {
                    Board.Write(_reg_addr[i], _reg_data[i]);
                }
            }

            base.OnStartCapture(e);
        }

        protected override void OnCapturing(CaptureEventArgs e)
        {
            // Per-capture FPGA routing happens only on an ADCEvalC board. Other boards skip
            // straight to the base, though the source index still advances.
            ADCEvalC c = Board as ADCEvalC;
            if (c != null)
            {
                byte source = _sources[_source_index];
                // FIFO B is always used here; the FPGA is told which ADC channel to route by the
                // source ID written to its register 0.
                c.Channel = ADCEvalBase.FIFOChannel.B;
                c.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
                c.Write(0, source);
                c.Select(GetChipSelect(c.BoardType));

                Fill();

                // The board's RAM setting is saved before it is forced on, and OnCaptured restores
                // it, so each OnCapturing must be paired with an OnCaptured.
                _use_ram = c.UseRAM;
                c.UseRAM = true;
            }

            _source_index++;

            base.OnCapturing(e);
        }

        protected override void OnCaptured(CaptureEventArgs e)
        {
            ADCEvalC c = Board as ADCEvalC;
            if (c != null)
            {
                c.UseRAM = _use_ram;
            }

            base.OnCaptured(e);
        }

        /// <summary>
        /// Writes the gain to FPGA register 0x3, then writes 1 and 2 in turn to register 0x2, and
        /// reselects the ADC chip select. The byte cast keeps only the low 8 bits, so a gain word
        /// of 300 is written as 44.
        /// </summary>
        void _normal_mode_GainChanged(object sender, ValueEventArgs<int> e)
        {
            Board.Select(ADCEvalBase.SPIChipSelect.CS_FPGA);
            Board.Write(0x3, (byte)e.Value);
            Board.Write(0x2, (byte)1);
            Board.Write(0x2, (byte)2);
            Board.Select(GetChipSelect(Board.BoardType));
        }
    }
}
