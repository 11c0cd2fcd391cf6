/*
 * Device settings panel that adds an output-mode drop-down and three option check boxes to the
 * standard FPGA controls it inherits. The constructor lays out the widgets, flags initialization
 * as complete, fills the drop-down with a fixed list of combinations of encode rate, lane count,
 * data mode and RF decimator, and only then hooks change events. Each drop-down item's index keys
 * a Mode record. The read-only mode properties turn the current selection back into enum values,
 * and SetMode does the reverse lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BaseBlockControls;
using RALDAREN.Forms;
using System.ComponentModel;
using RALDAREN.ADC;
using System.Reflection;

namespace RALDAREN.ADC.Device.Settings
{
    internal class CabrilloControl : ADCStandardFPGAControl
    {

        #region Mode-related Nested Types
        /// <summary>
        /// createEntry joins the Description text of each member into the drop-down labels, so
        /// every member needs one: createEntry reads element 0 of the attribute array, which would
        /// be empty without it.
        /// </summary>
        public enum EncodeType
        {
            [Description("Disabled")]
            Disabled,
            [Description("40 MHz")]
            _40MSPS,
            [Description("65 MHz")]
            _65MSPS,
            [Description("80 MHz")]
            _80MSPS,
            [Description("125 MHz")]
            _125MSPS,
        }

        public enum NumberOfLanesType
        {
            [Description("Disabled")]
            Disabled,
            [Description("2 Lanes")]
            _2Lanes,
            [Description("4 Lanes")]
            _4Lanes
        }

        public enum DataModeType
        {
            [Description("Disabled")]
            Disabled,
            [Description("Real Mode")]
            _Real,
            [Description("I/Q Mode")]
            _I_Q
        }

        /// <summary>
        /// No Mode holds a Disabled member of these enums; the mode properties return Disabled only
        /// when the Disabled drop-down item is selected.
        /// </summary>
        public enum RFDecimatorType
        {
           [Description("Disabled")]
            Disabled,
            [Description("RF Decimator ON")]
            _ON,
            [Description("RF Decimator OFF")]
            _OFF
        }

        /// <summary>
        /// Immutable record of one drop-down choice. Its four values are fixed at construction, and
        /// SetMode matches them as a whole.
        /// </summary>
        public class Mode
        {
            public Mode(EncodeType encode, NumberOfLanesType lanes, DataModeType dataMode, RFDecimatorType decimator)
            {
                Encode = encode;
                Lanes = lanes;
                Datamode = dataMode;
                Decimator = decimator;
            }

            public EncodeType Encode { get; private set; }
            public DataModeType Datamode { get; private set; }
            public NumberOfLanesType Lanes { get; private set; }
            public RFDecimatorType Decimator { get; private set; }
        }
        #endregion


        /// <summary>
        /// Drop-down index of the Disabled item. It is 0 because that item is added first, and it
        /// has no entry in m_modes.
        /// </summary>
        int m_disabled_index;
        /// <summary>
        /// Maps each drop-down index (1 through 17 after InitializeModeComponent) to the Mode that
        /// item stands for.
        /// </summary>
        Dictionary<Int32, Mode> m_modes = new Dictionary<int, Mode>();

        private IContainer components;
        private Panel panelUseOldZeroSettings;
        private FlowLayoutPanel flowLayoutPanelAdditionalCheckBoxes;
        private CheckBox chkUseOldZeroSettings;
        private Panel panelEncodeMeasureBypass;
        private CheckBox chkEncodeMeasureBypass;
        private Panel panelEncode;
        private CheckBox chkEncode;
        private Label outputModeLabel;
        private ComboBox cmbMode;

        /// <summary>
        /// Order matters here. Event handlers are attached last, so filling the drop-down and
        /// selecting Disabled in InitializeModeComponent do not raise the shared change
        /// notification.
        /// </summary>
        public CabrilloControl(bool isInternal) : base(isInternal)
        {
            InitializeComponent();
            SetInitializationComplete();
            InitializeModeComponent();
            InitializeEventHandlers();
        }

        #region Overrides

        /// <summary>
        /// Sealed, so the constructor's direct call cannot reach a subclass override; it only sets
        /// the base control's InitializationCompleted flag.
        /// </summary>
        protected sealed override void SetInitializationComplete()
        {
            InitializationCompleted = true;
        }
        #endregion

        #region Public Interface

        public bool UseOldZeroSettings
        {
            get { return chkUseOldZeroSettings.Checked; }
            set { chkUseOldZeroSettings.Checked = value; }
        }

        public bool IsZeroSettingsVisible
        {
            get { return chkUseOldZeroSettings.Visible; }
            set { chkUseOldZeroSettings.Visible = value; }
        }

        public bool EncodeMeasureBypass
        {
            get { return chkEncodeMeasureBypass.Checked; }
            set { chkEncodeMeasureBypass.Checked = value; }
        }

        public bool IsEncodeMeasureBypassVisible
        {
            get { return chkEncodeMeasureBypass.Visible; }
            set { chkEncodeMeasureBypass.Visible = value; }
        }

        public bool Encode
        {
            get { return chkEncode.Checked; }
            set { chkEncode.Checked = value; }
        }

        public bool IsEncodeVisible
        {
            get { return chkEncode.Visible; }
            set { chkEncode.Visible = value; }
        }

        /// <summary>
        /// Shows or hides the drop-down and its label together; the getter reports the drop-down
        /// alone.
        /// </summary>
        public bool IsOutputModeVisible
        {
            get { return cmbMode.Visible; }
            set
            {
                cmbMode.Visible = value;
                outputModeLabel.Visible = value;
            }
        }

        /// <summary>
        /// The Disabled item is checked first because it has no Mode in m_modes. Any other
        /// selection is looked up by index; for example, index 7 yields _65MSPS.
        /// </summary>
        public EncodeType EncodeVal
        {
            get 
            { 
                if (cmbMode.SelectedIndex == m_disabled_index)
                    return EncodeType.Disabled;
                else
                    return m_modes[cmbMode.SelectedIndex].Encode;
            }
        }

        public NumberOfLanesType NumberOfLanes
        {
            get 
            {
                if (cmbMode.SelectedIndex == m_disabled_index)
                    return NumberOfLanesType.Disabled;
                else
                    return m_modes[cmbMode.SelectedIndex].Lanes;
            }
        }

        public DataModeType DataMode
        {
            get 
            {
                if (cmbMode.SelectedIndex == m_disabled_index)
                    return DataModeType.Disabled;
                else
                    return m_modes[cmbMode.SelectedIndex].Datamode;
            }
        }

        /// <summary>
        /// Follows the same pattern as EncodeVal. For example, index 17 gives _ON, which every 80
        /// MHz and 125 MHz item carries.
        /// </summary>
        public RFDecimatorType DecimatorType
        {
            get 
            {
                if (cmbMode.SelectedIndex == m_disabled_index)
                    return RFDecimatorType.Disabled;
                else
                    return m_modes[cmbMode.SelectedIndex].Decimator;
            }
        }

        /// <summary>
        /// Raw drop-down index, where 0 means Disabled. Its meaning depends on the insertion order
        /// in InitializeModeComponent, so reordering entries changes which mode a given number
        /// stands for.
        /// </summary>
        public Int32 OutputModeIndex
        {
            get 
            {
                return cmbMode.SelectedIndex;
            }
        }

        #endregion

        #region GUI Event Handlers

        /// <summary>
        /// All four inputs share one handler. Any change, including one made through the public
        /// setters or SetMode, raises the same notification when the value actually changes.
        /// </summary>
        private void InitializeEventHandlers()
        {
            chkUseOldZeroSettings.CheckedChanged += SendSettingsChangedNotification;
            chkEncodeMeasureBypass.CheckedChanged += SendSettingsChangedNotification;
            chkEncode.CheckedChanged += SendSettingsChangedNotification;
            cmbMode.SelectedIndexChanged += SendSettingsChangedNotification;
        }
        #endregion

        /// <summary>
        /// Linear search for the entry whose four values all match; the first hit becomes the
        /// selection. With no match the selection is left as it was, so passing Disabled values
        /// never selects the Disabled item. Example: (_80MSPS, _4Lanes, _I_Q, _ON) selects index
        /// 14.
        /// </summary>
        public void SetMode(EncodeType encode, NumberOfLanesType lanes, DataModeType datamode, RFDecimatorType decimator)
        {
            foreach (Int32 key in m_modes.Keys)
            {
                Mode mode = m_modes[key];
                if (mode.Encode == encode && mode.Lanes == lanes && datamode == mode.Datamode && decimator == mode.Decimator)
                {
                    cmbMode.SelectedIndex = key;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds 18 drop-down items in a fixed order. Disabled is at 0. 40 MHz fills 1–6: Real
        /// off, Real on and I/Q off, for 2 lanes and then 4 lanes. 65 MHz fills 7–11, with no I/Q
        /// at 2 lanes. 80 MHz fills 12–14 and 125 MHz fills 15–17, all with the decimator on.
        /// </summary>
        private void InitializeModeComponent()
        {
            m_disabled_index = cmbMode.Items.Add("Disabled");

            EncodeType encode = EncodeType._40MSPS;
            // Enum.GetValues returns members in value order, so the 2 Lanes items come before the
            // 4 Lanes items.
            foreach (NumberOfLanesType lanes in Enum.GetValues(typeof(NumberOfLanesType)))
            {
                if (lanes != NumberOfLanesType.Disabled)
                {
                    DataModeType datamode = DataModeType._Real;
                    RFDecimatorType decimator = RFDecimatorType._OFF;
                    createEntry(encode, lanes, datamode, decimator);
                    decimator = RFDecimatorType._ON;
                    createEntry(encode, lanes, datamode, decimator);
                    datamode = DataModeType._I_Q;
                    decimator = RFDecimatorType._OFF;
                    createEntry(encode, lanes, datamode, decimator);
                }
            }

            // At 65 MHz, 2 lanes gets only the two Real entries, while 4 lanes gets the same three
            // entries as 40 MHz.
            encode = EncodeType._65MSPS;
            NumberOfLanesType _lanes = NumberOfLanesType._2Lanes;
            DataModeType _datamode = DataModeType._Real;
            RFDecimatorType _decimator = RFDecimatorType._OFF;
            createEntry(encode, _lanes, _datamode, _decimator);
            _decimator = RFDecimatorType._ON;
            createEntry(encode, _lanes, _datamode, _decimator);

            _lanes = NumberOfLanesType._4Lanes;
            _datamode = DataModeType._Real;
            _decimator = RFDecimatorType._OFF;
            createEntry(encode, _lanes, _datamode, _decimator);
            _decimator = RFDecimatorType._ON;
            createEntry(encode, _lanes, _datamode, _decimator);
            _datamode = DataModeType._I_Q;
            _decimator = RFDecimatorType._OFF;
            createEntry(encode, _lanes, _datamode, _decimator);

            foreach (EncodeType _encode in Enum.GetValues(typeof(EncodeType)))
            {
                // Skips Disabled and the two rates already added above, leaving only 80 and 125
                // MHz.
                if ((_encode != EncodeType.Disabled) && (_encode != EncodeType._40MSPS) && (_encode != EncodeType._65MSPS))
                {
                     foreach (NumberOfLanesType _lanesLoop in Enum.GetValues(typeof(NumberOfLanesType)))
                    {
                         if (_lanesLoop == NumberOfLanesType._2Lanes)
                         {
                             DataModeType _modeLoop = DataModeType._Real;
                             RFDecimatorType _decimatorType = RFDecimatorType._ON;
                             createEntry(_encode, _lanesLoop, _modeLoop, _decimatorType);
                         }
                         else if (_lanesLoop == NumberOfLanesType._4Lanes)
                         {
                             RFDecimatorType _decimatorType = RFDecimatorType._ON;
                             DataModeType _modeLoop = DataModeType._Real;
                             createEntry(_encode, _lanesLoop, _modeLoop, _decimatorType);
                             _modeLoop = DataModeType._I_Q;
                             createEntry(_encode, _lanesLoop, _modeLoop, _decimatorType);
                         }
                    }
                }
            }
            // Starts on Disabled, so the mode properties have a valid selection to read before
            // anything else is chosen.
            cmbMode.SelectedIndex = m_disabled_index;
        }

        /// <summary>
        /// Builds the label by joining the four Description texts with spaces, for example "40 MHz
        /// 2 Lanes Real Mode RF Decimator OFF". It stores the Mode under the index that Items.Add
        /// returns; items are only ever appended, so that index matches the item's position.
        /// </summary>
        private void createEntry(EncodeType encode, NumberOfLanesType lanes, DataModeType datamode, RFDecimatorType decimator)
        {
            DescriptionAttribute[] encodeType = null;
            DescriptionAttribute[] lanesDesc = null;
            DescriptionAttribute[] datamodeDesc = null;
            DescriptionAttribute[] decimatorDesc = null;
            // Reflection looks up the enum field whose name matches the value's ToString and reads
            // its Description attributes without searching inherited ones.
            encodeType =
                (DescriptionAttribute[])encode.GetType().GetField(encode.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute),false);
            lanesDesc =
                (DescriptionAttribute[])lanes.GetType().GetField(lanes.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            datamodeDesc =
                (DescriptionAttribute[])datamode.GetType().GetField(datamode.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            decimatorDesc =
                (DescriptionAttribute[])decimator.GetType().GetField(decimator.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            Mode mode = new Mode(encode, lanes, datamode, decimator);
            Int32 key;
            key = cmbMode.Items.Add(encodeType[0].Description + " " + lanesDesc[0].Description + " " + datamodeDesc[0].Description + " " + decimatorDesc[0].Description);
            m_modes[key] = mode;
        }

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then lets the base control
        /// release everything else.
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
        /// Places the label and drop-down in the inherited top panel. It stacks the three check-box
        /// panels top-down in a flow panel that fills the inherited bottom panel. It also sets
        /// inherited capture and feature options on the base control. Layout is suspended during
        /// setup and resumed at the end, so positions are computed once.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelUseOldZeroSettings = new Panel();
            this.chkUseOldZeroSettings = new CheckBox();
            this.flowLayoutPanelAdditionalCheckBoxes = new FlowLayoutPanel();
            this.panelEncode = new Panel();
            this.chkEncode = new CheckBox();
            this.panelEncodeMeasureBypass = new Panel();
            this.chkEncodeMeasureBypass = new CheckBox();
            this.cmbMode = new ComboBox();
            this.outputModeLabel = new Label();
            this.panelAdditionalControls.SuspendLayout();
            this.panelAdditionalControlsBottom.SuspendLayout();
            this.panelUseOldZeroSettings.SuspendLayout();
            this.flowLayoutPanelAdditionalCheckBoxes.SuspendLayout();
            this.panelEncode.SuspendLayout();
            this.panelEncodeMeasureBypass.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.Controls.Add(this.outputModeLabel);
            this.panelAdditionalControls.Controls.Add(this.cmbMode);
            this.panelAdditionalControls.Size = new Size(461, 28);
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.AutoSize = false;
            this.panelAdditionalControlsBottom.Controls.Add(this.flowLayoutPanelAdditionalCheckBoxes);
            this.panelAdditionalControlsBottom.Location = new Point(0, 249);
            this.panelAdditionalControlsBottom.Size = new Size(461, 63);
            // 
            // panelUseOldZeroSettings
            // 
            this.panelUseOldZeroSettings.Controls.Add(this.chkUseOldZeroSettings);
            this.panelUseOldZeroSettings.Location = new Point(3, 0);
            this.panelUseOldZeroSettings.Margin = new Padding(3, 0, 3, 0);
            this.panelUseOldZeroSettings.Name = "panelUseOldZeroSettings";
            this.panelUseOldZeroSettings.Size = new Size(458, 20);
            this.panelUseOldZeroSettings.TabIndex = 48;
            // 
            // chkUseOldZeroSettings
            // 
            this.chkUseOldZeroSettings.AutoSize = true;
            this.chkUseOldZeroSettings.Location = new Point(119, 2);
            this.chkUseOldZeroSettings.Name = "chkUseOldZeroSettings";
            this.chkUseOldZeroSettings.Size = new Size(124, 17);
            this.chkUseOldZeroSettings.TabIndex = 45;
            this.chkUseOldZeroSettings.Text = "Use old zero settings";
            this.chkUseOldZeroSettings.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanelAdditionalCheckBoxes
            // 
            this.flowLayoutPanelAdditionalCheckBoxes.AutoSize = true;
            this.flowLayoutPanelAdditionalCheckBoxes.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanelAdditionalCheckBoxes.Controls.Add(this.panelUseOldZeroSettings);
            this.flowLayoutPanelAdditionalCheckBoxes.Controls.Add(this.panelEncode);
            this.flowLayoutPanelAdditionalCheckBoxes.Controls.Add(this.panelEncodeMeasureBypass);
            this.flowLayoutPanelAdditionalCheckBoxes.Dock = DockStyle.Fill;
            this.flowLayoutPanelAdditionalCheckBoxes.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanelAdditionalCheckBoxes.Location = new Point(0, 0);
            this.flowLayoutPanelAdditionalCheckBoxes.Name = "flowLayoutPanelAdditionalCheckBoxes";
            this.flowLayoutPanelAdditionalCheckBoxes.Size = new Size(461, 63);
            this.flowLayoutPanelAdditionalCheckBoxes.TabIndex = 49;
            // 
            // panelEncode
            // 
            this.panelEncode.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelEncode.Controls.Add(this.chkEncode);
            this.panelEncode.Location = new Point(3, 20);
            this.panelEncode.Margin = new Padding(3, 0, 3, 0);
            this.panelEncode.Name = "panelEncode";
            this.panelEncode.Size = new Size(458, 20);
            this.panelEncode.TabIndex = 51;
            // 
            // chkEncode
            // 
            this.chkEncode.AutoSize = true;
            this.chkEncode.Location = new Point(119, 3);
            this.chkEncode.Name = "chkEncode";
            this.chkEncode.Size = new Size(118, 17);
            this.chkEncode.TabIndex = 47;
            this.chkEncode.Text = "Encode > 62.5MHz";
            this.chkEncode.UseVisualStyleBackColor = true;
            // 
            // panelEncodeMeasureBypass
            // 
            this.panelEncodeMeasureBypass.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelEncodeMeasureBypass.Controls.Add(this.chkEncodeMeasureBypass);
            this.panelEncodeMeasureBypass.Location = new Point(3, 40);
            this.panelEncodeMeasureBypass.Margin = new Padding(3, 0, 3, 0);
            this.panelEncodeMeasureBypass.Name = "panelEncodeMeasureBypass";
            this.panelEncodeMeasureBypass.Size = new Size(458, 20);
            this.panelEncodeMeasureBypass.TabIndex = 50;
            // 
            // chkEncodeMeasureBypass
            // 
            this.chkEncodeMeasureBypass.AutoSize = true;
            this.chkEncodeMeasureBypass.Location = new Point(119, 3);
            this.chkEncodeMeasureBypass.Name = "chkEncodeMeasureBypass";
            this.chkEncodeMeasureBypass.Size = new Size(144, 17);
            this.chkEncodeMeasureBypass.TabIndex = 46;
            this.chkEncodeMeasureBypass.Text = "Encode Measure Bypass";
            this.chkEncodeMeasureBypass.UseVisualStyleBackColor = true;
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMode.FormattingEnabled = true;
            this.cmbMode.Location = new Point(104, 4);
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.Size = new Size(326, 21);
            this.cmbMode.TabIndex = 0;
            // 
            // outputModeLabel
            // 
            this.outputModeLabel.AutoSize = true;
            this.outputModeLabel.Location = new Point(23, 7);
            this.outputModeLabel.Name = "outputModeLabel";
            this.outputModeLabel.Size = new Size(75, 13);
            this.outputModeLabel.TabIndex = 1;
            this.outputModeLabel.Text = "Output Mode :";
            // 
            // CabrilloControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.IsAltRefClkControlEnabled = true;
            this.IsGtxRxEqualizationControlEnabled = true;
            this.Name = "CabrilloControl";
            this.Size = new Size(461, 312);
            this.panelAdditionalControls.ResumeLayout(false);
            this.panelAdditionalControls.PerformLayout();
            this.panelAdditionalControlsBottom.ResumeLayout(false);
            this.panelAdditionalControlsBottom.PerformLayout();
            this.panelUseOldZeroSettings.ResumeLayout(false);
            this.panelUseOldZeroSettings.PerformLayout();
            this.flowLayoutPanelAdditionalCheckBoxes.ResumeLayout(false);
            this.panelEncode.ResumeLayout(false);
            this.panelEncode.PerformLayout();
            this.panelEncodeMeasureBypass.ResumeLayout(false);
            this.panelEncodeMeasureBypass.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
