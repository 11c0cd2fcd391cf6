/*
 * A WinForms settings panel for the AD9656 converter that extends the standard FPGA control with
 * an output-mode drop-down and two clock-control checkboxes. The drop-down is filled with every
 * allowed pairing of sample rate and lane count, and a dictionary maps each item's index back to
 * that pairing. The Encode and NumberOfLanes properties read the mapping, and SetMode writes it.
 * The constructor fills the list before wiring events, so only later user or SetMode changes raise
 * the settings-changed notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    internal class AD9656Control : ADCStandardFPGAControl
    {
        /// <summary>
        /// The Description text of each value becomes part of the drop-down labels; Disabled is
        /// skipped when pairs are built and is shown as its own single item.
        /// </summary>
        public enum EncodeType
        {
            [DescriptionAttribute("Disabled")]
            Disabled,
            [DescriptionAttribute("40MSPS")]
            _40MSPS,
            [DescriptionAttribute("50MSPS")]
            _50MSPS,
            [DescriptionAttribute("65MSPS")]
            _65MSPS,
            [DescriptionAttribute("80MSPS")]
            _80MSPS,
            [DescriptionAttribute("90MSPS")]
            _90MSPS,
            [DescriptionAttribute("100MSPS")]
            _100MSPS,
            [DescriptionAttribute("120MSPS")]
            _120MSPS,
            [DescriptionAttribute("125MSPS")]
            _125MSPS,
        }

        public enum NumberOfLanesType
        {
            [DescriptionAttribute("Disabled")]
            Disabled,
            [DescriptionAttribute("1 Lane")]
            _1Lane,
            [DescriptionAttribute("2 Lanes")]
            _2Lanes,
            [DescriptionAttribute("4 Lanes")]
            _4Lanes
        }

        /// <summary>
        /// One selectable output mode; both values are fixed at construction because the setters
        /// are private.
        /// </summary>
        public class Mode
        {
            public Mode(EncodeType encode, NumberOfLanesType lanes)
            {
                this.Encode = encode;
                this.Lanes = lanes;
            }
            public EncodeType Encode
            {
                get;
                private set;
            }
            public NumberOfLanesType Lanes
            {
                get;
                private set;
            }
        }
        /// <summary>
        /// Keys are drop-down item indices; the Disabled item has no entry, so lookups must first
        /// check m_disabled_index.
        /// </summary>
        private Dictionary<int, AD9656Control.Mode> m_modes = new Dictionary<int,Mode>();
        /// <summary>
        /// Set to 0 in practice because "Disabled" is the first item added to the empty list.
        /// </summary>
        private int m_disabled_index = 0;
        /// <summary>
        /// Order matters: the designer must create cmbMode before it is filled, and handlers are
        /// attached last so the initial selection raises no notification.
        /// </summary>
        public AD9656Control(ADCEvalBase.EvalBoardType boardType, bool isInternal)
            : base(isInternal)
        {
            InitializeComponent();
            SetInitializationComplete();
            InitializeModeComponent(boardType);
            InitializeEventHandlers();
        }

        protected sealed override void SetInitializationComplete()
        {
            InitializationCompleted = true;
        }

        #region Public Properties

        public bool EnableClockDividerControls
        {
            get { return this.chkEnableClockDividerControls.Checked; }
            set { this.chkEnableClockDividerControls.Checked = value; }
        }

        public bool EnableClockMultiplierControls
        {
            get { return this.chkEnableClockMultiplierControls.Checked; }
            set { this.chkEnableClockMultiplierControls.Checked = value; }
        }

        /// <summary>
        /// Returns Disabled for the Disabled item, otherwise the pair stored for the selected
        /// index.
        /// </summary>
        public EncodeType Encode
        {
            get {
                if (cmbMode.SelectedIndex == m_disabled_index)
                {
                    return EncodeType.Disabled;
                }
                else
                {
                    return m_modes[cmbMode.SelectedIndex].Encode;
                }            
            }
        }

        public NumberOfLanesType NumberOfLanes
        {
            get
            {
                if (cmbMode.SelectedIndex == m_disabled_index)
                {
                    return NumberOfLanesType.Disabled;
                }
                else
                {
                    return m_modes[cmbMode.SelectedIndex].Lanes;
                }
               
            }
        }
        #endregion

        #region Additional functionality
        private void InitializeEventHandlers()
        {
            chkEnableClockDividerControls.CheckedChanged += SendSettingsChangedNotification;
            chkEnableClockMultiplierControls.CheckedChanged += SendSettingsChangedNotification;
            cmbMode.SelectedIndexChanged += SendSettingsChangedNotification;
        }

        /// <summary>
        /// Selects the first item whose pair matches. A pair that is not in the map, such as one
        /// containing Disabled, leaves the selection unchanged. A real change of index raises the
        /// settings-changed notification through the wired handler.
        /// </summary>
        public void SetMode(EncodeType encode, NumberOfLanesType lanes)
        {
            foreach (int mode in m_modes.Keys)
            {
                Mode mapped_mode = m_modes[mode];
                if (mapped_mode.Encode == encode && mapped_mode.Lanes == lanes)
                {
                    cmbMode.SelectedIndex = mode;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one item per rate and lane pair in enum order, for example "40MSPS 1 Lane" at
        /// index 1. Eight rates times three lane counts gives 24 pairs. Dropping 1 Lane for 120 and
        /// 125 MSPS leaves 22, or 21 on an HADv6 board, plus the Disabled item.
        /// </summary>
        private void InitializeModeComponent(ADCEvalBase.EvalBoardType boardType)
        {
            m_disabled_index = cmbMode.Items.Add("Disabled");
            foreach (EncodeType encode in Enum.GetValues(typeof(EncodeType)))
            {
                if (encode != EncodeType.Disabled)
                {
                    System.Reflection.FieldInfo fi = encode.GetType().GetField(encode.ToString());
                    DescriptionAttribute[] encode_attributes = null;
                    encode_attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    if (encode_attributes != null && encode_attributes.Length > 0)
                    {
                        foreach (NumberOfLanesType lanes in Enum.GetValues(typeof(NumberOfLanesType)))
                        {
                            if (lanes != NumberOfLanesType.Disabled)
                            {
                                // Keeps every 2-lane and 4-lane pair, but excludes 1 Lane at 120
                                // and 125 MSPS, and at 100 MSPS when the board is HADv6.
                                if (lanes != NumberOfLanesType._1Lane || (encode != EncodeType._125MSPS && encode != EncodeType._120MSPS &&
                                        (encode != EncodeType._100MSPS || boardType != ADCEvalBase.EvalBoardType.HADv6)))
                                {
                                    fi = lanes.GetType().GetField(lanes.ToString());
                                    DescriptionAttribute[] lane_attributes = null;
                                    lane_attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                                    // Only values with a Description get an item, because the
                                    // label is built from that text.
                                    if (lane_attributes != null && lane_attributes.Length > 0)
                                    {
                                        AD9656Control.Mode mode = new AD9656Control.Mode(encode, lanes);
                                        // Items.Add returns the new item's position, which becomes
                                        // the dictionary key, so keys and list order stay aligned
                                        // while the list is unsorted.
                                        int idx = cmbMode.Items.Add((encode_attributes[0]).Description + " " + (lane_attributes[0]).Description);
                                        m_modes[idx] = mode;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Starts on Disabled; this runs before InitializeEventHandlers, so it sends no
            // notification.
            cmbMode.SelectedIndex = m_disabled_index;
        }
        #endregion

        #region Designer generated code

        /// <summary>
        /// Disposes the designer container when one exists, then lets the base control release
        /// everything else.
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkEnableClockDividerControls = new System.Windows.Forms.CheckBox();
            this.chkEnableClockMultiplierControls = new System.Windows.Forms.CheckBox();
            this.lblControl = new System.Windows.Forms.Label();
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelAdditionalControls.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.Controls.Add(this.panel1);
            this.panelAdditionalControls.Location = new System.Drawing.Point(0, 0);
            this.panelAdditionalControls.Size = new System.Drawing.Size(457, 79);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(0, 0);
            this.flowLayoutPanel1.TabIndex = 42;
            // 
            // chkEnableClockDividerControls
            // 
            this.chkEnableClockDividerControls.AutoSize = true;
            this.chkEnableClockDividerControls.Checked = true;
            this.chkEnableClockDividerControls.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkEnableClockDividerControls.Location = new System.Drawing.Point(103, 32);
            this.chkEnableClockDividerControls.Name = "chkEnableClockDividerControls";
            this.chkEnableClockDividerControls.Size = new System.Drawing.Size(166, 17);
            this.chkEnableClockDividerControls.TabIndex = 40;
            this.chkEnableClockDividerControls.Text = "Enable Clock Divider Controls";
            this.chkEnableClockDividerControls.UseVisualStyleBackColor = true;
            // 
            // chkEnableClockMultiplierControls
            // 
            this.chkEnableClockMultiplierControls.AutoSize = true;
            this.chkEnableClockMultiplierControls.Checked = true;
            this.chkEnableClockMultiplierControls.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkEnableClockMultiplierControls.Location = new System.Drawing.Point(102, 55);
            this.chkEnableClockMultiplierControls.Name = "chkEnableClockMultiplierControls";
            this.chkEnableClockMultiplierControls.Size = new System.Drawing.Size(174, 17);
            this.chkEnableClockMultiplierControls.TabIndex = 41;
            this.chkEnableClockMultiplierControls.Text = "Enable Clock Multiplier Controls";
            this.chkEnableClockMultiplierControls.UseVisualStyleBackColor = true;
            // 
            // lblControl
            // 
            this.lblControl.AutoSize = true;
            this.lblControl.Location = new System.Drawing.Point(24, 6);
            this.lblControl.Name = "lblControl";
            this.lblControl.Size = new System.Drawing.Size(72, 13);
            this.lblControl.TabIndex = 28;
            this.lblControl.Text = "Output Mode:";
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.FormattingEnabled = true;
            this.cmbMode.Location = new System.Drawing.Point(103, 3);
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.Size = new System.Drawing.Size(325, 21);
            this.cmbMode.TabIndex = 27;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbMode);
            this.panel1.Controls.Add(this.lblControl);
            this.panel1.Controls.Add(this.chkEnableClockMultiplierControls);
            this.panel1.Controls.Add(this.chkEnableClockDividerControls);
            this.panel1.Location = new System.Drawing.Point(2, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(447, 73);
            this.panel1.TabIndex = 43;
            // 
            // AD9656Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.IsAltRefClkControlEnabled = true;
            this.IsAltRefClkEnabled = true;
            this.IsGtxRxEqualizationControlEnabled = true;
            this.IsTestFileControlVisible = false;
            this.Name = "AD9656Control";
            this.Size = new System.Drawing.Size(457, 242);
            this.panelAdditionalControls.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbMode;
        private System.Windows.Forms.Label lblControl;
        private System.Windows.Forms.CheckBox chkEnableClockMultiplierControls;
        private System.Windows.Forms.CheckBox chkEnableClockDividerControls;

        #endregion
    }
}
