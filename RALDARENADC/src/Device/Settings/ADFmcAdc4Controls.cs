/*
 * Builds a Windows Forms settings panel, on top of ADCStandardFPGAControl, whose main drop-down
 * lists ADC operating modes. The modes are made by combining enum values, and each entry's text is
 * read from the enums' Description attributes. Each mode item's combo index is mapped to a Mode
 * object. The public getters read that object, or return a Disabled or default value while the
 * "Disabled" item is selected. SetMode does the reverse lookup from values to an index. Every
 * checkbox and combo change goes to SendSettingsChangedNotification. A second, sealed control adds
 * no controls of its own; it only sets layout and a data capture type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace RALDAREN.ADC.Device.Settings
{
	// Note this control is only used in internally.
	internal class ADFmcAdc4EbzControl : ADCStandardFPGAControl
	{
        #region class Mode

        /// <summary>
        /// One selectable mode. M, F and K are fixed to the only values their enums have. N' and L
        /// are kept paired: 8 Bit goes with 2 Lanes and 16 Bit with 4 Lanes.
        /// </summary>
        public class Mode
        {
            /// <summary>
            /// NpFactor is set through its property setter, so LFactor is derived here. For
            /// example, new Mode(_800MSPS, _16Bit) yields LFactor _4Lanes. Passing
            /// NpFactorType.Disabled throws SystemException.
            /// </summary>
            public Mode(EncodeType encode, NpFactorType resolution, InputBufferCurrentType buffer_current = InputBufferCurrentType._1x)
            {
                EncodeRate = encode;
                NpFactor = resolution;
                MFactor = MFactorType._2Converters;
                FFactor = FFactorType._1Octet;
                KFactor = KFactorType._1Frame;
                InputBufferCurrentFactor = buffer_current;
            }
            public EncodeType EncodeRate { get; private set; }
            private NpFactorType m_resolution;
            public NpFactorType NpFactor
            {
                get
                {
                    return m_resolution;
                }
                set
				{
					m_resolution = value;
					// The setter writes the lane field directly instead of going through the
					// LFactor setter, so the two setters never call each other.
					switch (value)
					{
						case NpFactorType._8Bit:
							m_lanes = LFactorType._2Lanes;
							break;
						case NpFactorType._16Bit:
							m_lanes = LFactorType._4Lanes;
							break;
						default:
							throw new SystemException("internal error bad N' value");
					}
				}
            }
            private LFactorType m_lanes;
            public LFactorType LFactor
            {
                get
                {
                    return m_lanes;
                }
                set
				{
					m_lanes = value;
					// This mirrors the NpFactor setter. LFactorType.Disabled throws, and the
					// resolution field is written directly.
					switch (value)
					{
						case LFactorType._2Lanes:
							m_resolution = NpFactorType._8Bit;
							break;
						case LFactorType._4Lanes:
							m_resolution = NpFactorType._16Bit;
							break;
						default:
							throw new SystemException("internal error bad L value");
					}
				}
            }
            public KFactorType KFactor { get; private set; }
            public MFactorType MFactor { get; private set; }
            public FFactorType FFactor { get; private set; }

            public InputBufferCurrentType InputBufferCurrentFactor { get; private set; }

            /// <summary>
            /// Only EncodeRate changes here; NpFactor, LFactor and the buffer current keep their
            /// values.
            /// </summary>
            public void SetMode(EncodeType encode, NpFactorType resolution)
            {
                EncodeRate = encode;
            }
        } // public class Mode
        #endregion // class Mode


        #region enums

        /// <summary>
        /// The Description text becomes the first part of each mode's combo entry, and the declared
        /// order sets the entry order. InitializeModeComponent skips Disabled and _720MSPS.
        /// </summary>
        public enum EncodeType
		{
            [Description("Disabled")]
            Disabled,

           [Description("700MSPS")]
            _700MSPS,

            [Description("720MSPS")]
            _720MSPS,

            [Description("800MSPS")]
            _800MSPS,

            [Description("1000MSPS")]
            _1000MSPS,
		}

		/// <summary>
		/// InitializeModeComponent skips Disabled. It is also the one value the Mode setter
		/// rejects.
		/// </summary>
		public enum NpFactorType
		{
			[Description("Disabled")]
			Disabled,

			[Description("8 Bit")]
			_8Bit,

			[Description("16 Bit")]
			_16Bit,
		}

		public enum LFactorType
		{
			[Description("Disabled")]
			Disabled,

			[Description("2 Lanes")]
			_2Lanes,

			[Description("4 Lanes")]
			_4Lanes,
		}
		/// <summary>
		/// Single-valued enums like this one and the next two fill the fixed M, F and K factors of
		/// every Mode.
		/// </summary>
		public enum KFactorType
		{
			[Description("1 Frame/Multi-frame")]
			_1Frame,
		}


		public enum MFactorType
		{
			[Description("2 Converters")]
			_2Converters,
		}

		public enum FFactorType
		{
			[Description("1 Octet/Frame")]
			_1Octet,
		}

        /// <summary>
        /// Enum.GetValues returns these in ascending order (_1x, _4p5x, _6p5x), and that order sets
        /// the order of the buffer-current variants in the mode list.
        /// </summary>
        public enum InputBufferCurrentType
        {
            [System.ComponentModel.Description("1.0x Buffer Current")]
            _1x = 0,

            [System.ComponentModel.Description("4.5x Buffer Current")]
            _4p5x = (1 << 4) + (1 << 5) + (1 << 6), // 0x70

            [System.ComponentModel.Description("6.5x Buffer Current")]
            _6p5x = (1 << 4) + (1 << 5) + (1 << 7), // 0xB0
        }




        #endregion // enums

        /// <summary>
        /// Holds the index returned by Items.Add("Disabled"). It is 0 because the combo is empty
        /// when InitializeModeComponent runs. The getters below compare SelectedIndex against it
        /// before touching m_modes.
        /// </summary>
        private int m_mode_disabled_index;
        /// <summary>
        /// Each of these four holds the index of the "Disabled" entry in the matching amp gain
        /// combo.
        /// </summary>
        private int m_amp_a_gain_disabled_index;
        private int m_amp_b_gain_disabled_index;
        private int m_amp_c_gain_disabled_index;
        private int m_amp_d_gain_disabled_index;




        /// <summary>
        /// Maps a cmbMode item index to its Mode. Every item except "Disabled" gets an entry, so
        /// lookups must first rule out the disabled index.
        /// </summary>
        Dictionary<int, Mode> m_modes = new Dictionary<int, Mode>();
        /// <summary>
        /// InitializeComponent must run first, because the later steps use the controls it creates.
        /// Handlers are attached before the combos are filled. Selecting the default items then
        /// raises SelectedIndexChanged, so the notification handler already runs during
        /// construction, after InitializationCompleted is set.
        /// </summary>
        public ADFmcAdc4EbzControl()
            : base(true)
        {
			InitializeComponent();

			SetInitializationComplete();
			InitializeEventHandlers();
            InitializeModeComponent();
            InitializeAmpComponents();
        }

		/// <summary>
		/// Sealed, so classes derived from this control can't change how the flag is set.
		/// </summary>
		protected sealed override void SetInitializationComplete()
		{
			InitializationCompleted = true;
		}

        public bool EnableClockGeneratorControls
        {
            get { return chkEnableClockGeneratorControls.Checked; }
            // Setting Checked to a different value raises CheckedChanged, which sends the
            // settings-changed notification.
            set { chkEnableClockGeneratorControls.Checked = value; }
        }

        public bool EnableAdcJesdControls
        {
            get { return chkEnableAdcJesdControls.Checked; }
            set { chkEnableAdcJesdControls.Checked = value; }
        }


        // Disabled, 700MSPS, 720MSPS, 800MSPS, 1000MSPS
        public EncodeType EncodeRate
        {
            get
            {
                // For example, SelectedIndex 3 returns m_modes[3].EncodeRate, which is _800MSPS in
                // the list built by InitializeModeComponent. Index 0 returns Disabled without a
                // dictionary lookup.
                return cmbMode.SelectedIndex == m_mode_disabled_index ? EncodeType.Disabled : m_modes[cmbMode.SelectedIndex].EncodeRate;
            }
        }


        // Disabled, 8, 16
        public NpFactorType NpFactor
        {
            get
            {
                return cmbMode.SelectedIndex == m_mode_disabled_index ? NpFactorType.Disabled : m_modes[cmbMode.SelectedIndex].NpFactor;
            }
        }

        public LFactorType LFactor
        {
            get
            {
                return cmbMode.SelectedIndex == m_mode_disabled_index ? LFactorType.Disabled : m_modes[cmbMode.SelectedIndex].LFactor;
            }
        }

        public InputBufferCurrentType InputBufferCurrentFactor
        {
            get
            {
                // The buffer enum has no Disabled value, so the disabled mode reports _1x.
                return cmbMode.SelectedIndex == m_mode_disabled_index ? InputBufferCurrentType._1x : m_modes[cmbMode.SelectedIndex].InputBufferCurrentFactor;
            }
        }






        #region Amp Gains

        /// <summary>
        /// This enum has a single value. The getters below always return it, whatever is selected.
        /// The setters cast the value to an index, so Disabled (0) selects the one "Disabled" item
        /// added in InitializeAmpComponents.
        /// </summary>
        public enum AmplifierGainType
        {
            [Description("Disabled")]
            Disabled,
        }

        public AmplifierGainType AmpAGain { get { return AmplifierGainType.Disabled; } set { cmbAmpAGain.SelectedIndex = (int)value; } }
        public AmplifierGainType AmpBGain { get { return AmplifierGainType.Disabled; } set { cmbAmpBGain.SelectedIndex = (int)value; } }
        public AmplifierGainType AmpCGain { get { return AmplifierGainType.Disabled; } set { cmbAmpCGain.SelectedIndex = (int)value; } }
        public AmplifierGainType AmpDGain { get { return AmplifierGainType.Disabled; } set { cmbAmpDGain.SelectedIndex = (int)value; } }

        #endregion
        #region event handlers

        /// <summary>
        /// All seven controls share one handler, so any user change to this panel produces the same
        /// notification.
        /// </summary>
        private void InitializeEventHandlers()
        {
            chkEnableClockGeneratorControls.CheckedChanged += new System.EventHandler(SendSettingsChangedNotification);
            chkEnableAdcJesdControls.CheckedChanged += new System.EventHandler(SendSettingsChangedNotification);
            cmbAmpAGain.SelectedIndexChanged += new System.EventHandler(SendSettingsChangedNotification);
            cmbAmpBGain.SelectedIndexChanged += new System.EventHandler(SendSettingsChangedNotification);
            cmbAmpCGain.SelectedIndexChanged += new System.EventHandler(SendSettingsChangedNotification);
            cmbAmpDGain.SelectedIndexChanged += new System.EventHandler(SendSettingsChangedNotification);
            cmbMode.SelectedIndexChanged += new System.EventHandler(SendSettingsChangedNotification);
        }
        #endregion // event handlers

        #region convenience APIs

        /// <summary>
        /// Scans m_modes for the first Mode matching all three values and selects its index. If
        /// nothing matches, the current selection is left unchanged and no error is raised. For
        /// example, SetMode(_1000MSPS, _16Bit, _6p5x) selects "1000MSPS 16 Bit 4 Lanes (6.5x Buffer
        /// Current)".
        /// </summary>
        public void SetMode(EncodeType encode, NpFactorType resolution, InputBufferCurrentType buffer_current = InputBufferCurrentType._1x)
        {
            // Find the appropriate cell index for this particular mode
            foreach (int index in m_modes.Keys)
            {
                Mode mode = m_modes[index];
                if (mode.EncodeRate == encode && mode.NpFactor == resolution && mode.InputBufferCurrentFactor == buffer_current)
                {
                    // Changing SelectedIndex raises SelectedIndexChanged, so a successful SetMode
                    // also sends the settings-changed notification.
                    cmbMode.SelectedIndex = index;
                    return;
                }
            }
        }
        #endregion // convenience APIs

        /// <summary>
        /// Adds "Disabled" first, then one entry per valid combination. _700MSPS and _800MSPS each
        /// get 8 Bit and 16 Bit at _1x. _1000MSPS gets 8 Bit at _1x, plus 16 Bit at all three
        /// buffer currents. That gives 8 modes at indexes 1 to 8.
        /// </summary>
        private void InitializeModeComponent()
        {
            m_mode_disabled_index = cmbMode.Items.Add("Disabled");

            foreach (EncodeType encode in Enum.GetValues(typeof(EncodeType)))
            {
                switch(encode)
                {
                    case EncodeType.Disabled:
                        break;

                    case EncodeType._720MSPS:
                        break;

                    default:
                        // The Description attribute is read by reflection. An enum value without
                        // one is skipped, so it never appears in the list.
                        FieldInfo fi_encode = encode.GetType().GetField(encode.ToString());
                        DescriptionAttribute[] attributes_encode = null;
                        attributes_encode = (DescriptionAttribute[])fi_encode.GetCustomAttributes(typeof(DescriptionAttribute), false);

                        if (attributes_encode != null)
                        {
                            if (attributes_encode.Length != 0)
                            {
                                foreach (NpFactorType np in Enum.GetValues(typeof(NpFactorType)))
                                {
                                    switch (np)
                                    {
                                        case NpFactorType.Disabled:
                                            break;

                                        default:
                                            FieldInfo fi_np = np.GetType().GetField(np.ToString());
                                            DescriptionAttribute[] attributes_np = null;
                                            attributes_np = (DescriptionAttribute[])fi_np.GetCustomAttributes(typeof(DescriptionAttribute), false);

                                            if (attributes_np != null)
                                            {
                                                if (attributes_np.Length != 0)
                                                {

                                                    foreach (InputBufferCurrentType buffer_current in Enum.GetValues(typeof(InputBufferCurrentType)))
                                                    {
                                                        // Extra buffer-current variants are generated only
                                                        // for 1000MSPS with 16 Bit; every other combination
                                                        // is added once, with _1x.
                                                        if ((encode == EncodeType._1000MSPS && np == NpFactorType._16Bit) || buffer_current == InputBufferCurrentType._1x)
                                                        {
                                                            FieldInfo fi_current = buffer_current.GetType().GetField(buffer_current.ToString());
                                                            DescriptionAttribute[] attributes_current = null;
                                                            attributes_current = (DescriptionAttribute[])fi_current.GetCustomAttributes(typeof(DescriptionAttribute), false);

                                                            if (attributes_current != null)
                                                            {
                                                                if (attributes_current.Length != 0)
                                                                {

                                                                    // The Mode is built before the text so its derived
                                                                    // LFactor can supply the lanes description.
                                                                    Mode mode = new Mode(encode, np, buffer_current);

                                                                    FieldInfo fi_l = mode.LFactor.GetType().GetField(mode.LFactor.ToString());
                                                                    DescriptionAttribute[] attributes_l = null;
                                                                    attributes_l = (DescriptionAttribute[])fi_l.GetCustomAttributes(typeof(DescriptionAttribute), false);

                                                                    if (attributes_l != null)
                                                                    {
                                                                        if (attributes_l.Length != 0)
                                                                        {
                                                                            // For example, _700MSPS with _8Bit gives "700MSPS 8
                                                                            // Bit 2 Lanes". Only non-default buffer currents add
                                                                            // a suffix in parentheses.
                                                                            String description = attributes_encode[0].Description + " " + attributes_np[0].Description + " " + attributes_l[0].Description;
                                                                            if (buffer_current != InputBufferCurrentType._1x)
                                                                            {
                                                                                description += " (" + attributes_current[0].Description + ")";
                                                                            }
                                                                            // Items.Add returns the new item's index. Using it
                                                                            // as the key keeps m_modes in step with the combo
                                                                            // order.
                                                                            int index = cmbMode.Items.Add(description);
                                                                            m_modes[index] = mode;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }


                              

                                            break;
                                    }
                                }
                            }
                        }

                        break;
                }
            }
            // Select the "Disabled" mode as the default..
            cmbMode.SelectedIndex = m_mode_disabled_index;
        }

        /// <summary>
        /// Each chained assignment adds the single "Disabled" item, stores its index and selects
        /// it. Selecting it raises SelectedIndexChanged, because the index moves from -1 to 0.
        /// </summary>
        private void InitializeAmpComponents()
        {
            cmbAmpAGain.SelectedIndex = m_amp_a_gain_disabled_index = cmbAmpAGain.Items.Add("Disabled");
            cmbAmpBGain.SelectedIndex = m_amp_b_gain_disabled_index = cmbAmpBGain.Items.Add("Disabled");
            cmbAmpCGain.SelectedIndex = m_amp_c_gain_disabled_index = cmbAmpCGain.Items.Add("Disabled");
            cmbAmpDGain.SelectedIndex = m_amp_d_gain_disabled_index = cmbAmpDGain.Items.Add("Disabled");
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cmbMode;
        private System.Windows.Forms.Label lblMode;
        private System.Windows.Forms.CheckBox chkEnableClockGeneratorControls;
        private System.Windows.Forms.CheckBox chkEnableAdcJesdControls;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbAmpAGain;
        private System.Windows.Forms.ComboBox cmbAmpBGain;
        private System.Windows.Forms.ComboBox cmbAmpCGain;
        private System.Windows.Forms.ComboBox cmbAmpDGain;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Disposes the designer container, if one exists, and then lets the base control release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places panel1, which holds every control in this panel, inside the base class's
        /// panelAdditionalControls. Layout stays suspended until all properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkEnableClockGeneratorControls = new System.Windows.Forms.CheckBox();
            this.chkEnableAdcJesdControls = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbAmpAGain = new System.Windows.Forms.ComboBox();
            this.cmbAmpBGain = new System.Windows.Forms.ComboBox();
            this.cmbAmpCGain = new System.Windows.Forms.ComboBox();
            this.cmbAmpDGain = new System.Windows.Forms.ComboBox();
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.lblMode = new System.Windows.Forms.Label();
            this.panelAdditionalControls.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.Controls.Add(this.panel1);
            this.panelAdditionalControls.Location = new System.Drawing.Point(0, 0);
            this.panelAdditionalControls.Size = new System.Drawing.Size(465, 171);
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 284);
            this.panelAdditionalControlsBottom.Size = new System.Drawing.Size(465, 0);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkEnableClockGeneratorControls);
            this.panel1.Controls.Add(this.chkEnableAdcJesdControls);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.cmbAmpAGain);
            this.panel1.Controls.Add(this.cmbAmpBGain);
            this.panel1.Controls.Add(this.cmbAmpCGain);
            this.panel1.Controls.Add(this.cmbAmpDGain);
            this.panel1.Controls.Add(this.cmbMode);
            this.panel1.Controls.Add(this.lblMode);
            this.panel1.Location = new System.Drawing.Point(0, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(462, 165);
            this.panel1.TabIndex = 0;
            // 
            // chkEnableClockGeneratorControls
            // 
            this.chkEnableClockGeneratorControls.Location = new System.Drawing.Point(104, 48);
            this.chkEnableClockGeneratorControls.Name = "chkEnableClockGeneratorControls";
            this.chkEnableClockGeneratorControls.Size = new System.Drawing.Size(192, 16);
            this.chkEnableClockGeneratorControls.TabIndex = 0;
            this.chkEnableClockGeneratorControls.Text = "Enable Clock Generator Controls";
            // 
            // chkEnableAdcJesdControls
            // 
            this.chkEnableAdcJesdControls.Location = new System.Drawing.Point(104, 31);
            this.chkEnableAdcJesdControls.Name = "chkEnableAdcJesdControls";
            this.chkEnableAdcJesdControls.Size = new System.Drawing.Size(241, 17);
            this.chkEnableAdcJesdControls.TabIndex = 0;
            this.chkEnableAdcJesdControls.Text = "Enable ADC/JESD204B Controls";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 21);
            this.label1.TabIndex = 0;
            this.label1.Text = "Amp A Gain:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 92);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "Amp B Gain:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 116);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 20);
            this.label3.TabIndex = 0;
            this.label3.Text = "Amp C Gain:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(27, 139);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 21);
            this.label4.TabIndex = 0;
            this.label4.Text = "Amp D Gain:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbAmpAGain
            // 
            this.cmbAmpAGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAmpAGain.Location = new System.Drawing.Point(104, 68);
            this.cmbAmpAGain.Name = "cmbAmpAGain";
            this.cmbAmpAGain.Size = new System.Drawing.Size(350, 21);
            this.cmbAmpAGain.TabIndex = 0;
            // 
            // cmbAmpBGain
            // 
            this.cmbAmpBGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAmpBGain.Location = new System.Drawing.Point(104, 92);
            this.cmbAmpBGain.Name = "cmbAmpBGain";
            this.cmbAmpBGain.Size = new System.Drawing.Size(350, 21);
            this.cmbAmpBGain.TabIndex = 0;
            // 
            // cmbAmpCGain
            // 
            this.cmbAmpCGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAmpCGain.Location = new System.Drawing.Point(104, 115);
            this.cmbAmpCGain.Name = "cmbAmpCGain";
            this.cmbAmpCGain.Size = new System.Drawing.Size(350, 21);
            this.cmbAmpCGain.TabIndex = 0;
            // 
            // cmbAmpDGain
            // 
            this.cmbAmpDGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAmpDGain.Location = new System.Drawing.Point(104, 139);
            this.cmbAmpDGain.Name = "cmbAmpDGain";
            this.cmbAmpDGain.Size = new System.Drawing.Size(350, 21);
            this.cmbAmpDGain.TabIndex = 0;
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.Location = new System.Drawing.Point(104, 6);
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.Size = new System.Drawing.Size(350, 21);
            this.cmbMode.TabIndex = 0;
            // 
            // lblMode
            // 
            this.lblMode.Location = new System.Drawing.Point(34, 4);
            this.lblMode.Name = "lblMode";
            this.lblMode.Size = new System.Drawing.Size(66, 23);
            this.lblMode.TabIndex = 0;
            this.lblMode.Text = "App Mode:";
            this.lblMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ADFmcAdc4EbzControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoSize = true;
            this.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71Internal;
            this.EnableDataCaptureControls = true;
            this.IsTestFileControlVisible = false;
            this.Name = "ADFmcAdc4EbzControl";
            this.Size = new System.Drawing.Size(465, 284);
            this.panelAdditionalControls.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }


    #region DefaultADCStandardFPGAControl
    /// <summary>
    /// A variant with no extra controls. It only sizes the inherited panels and picks the
    /// HADv6Internal data capture type; isInternal is passed straight to the base.
    /// </summary>
    public sealed class DefaultADCStandardFPGAControl : ADCStandardFPGAControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Layout is set up before the initialization flag is raised, in the same order the control
        /// above uses.
        /// </summary>
        public DefaultADCStandardFPGAControl(bool isInternal) : base(isInternal)
        {
            InitializeComponent();
            SetInitializationComplete();
        }

        /// <summary>
        /// Sealed, like the override in the control above; it only raises the base flag.
        /// </summary>
        protected sealed override void SetInitializationComplete()
        {
            InitializationCompleted = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The bottom panel is placed at y = 171, the same as the control's height, and the
        /// additional-controls panel grows and shrinks with its (empty) contents.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 171);
            // 
            // DefaultADCStandardFPGAControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.Name = "DefaultADCStandardFPGAControl";
            this.Size = new System.Drawing.Size(461, 171);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    #endregion


}
