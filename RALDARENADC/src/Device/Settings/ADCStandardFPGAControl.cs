/*
 * Shows capture settings (GTX RX equalization, alternate REFCLK, debug ramp, external trigger, SPI
 * clock rate) and an optional test data file, and reports every change through
 * NotifySettingsChanged. The public properties read and write the child controls directly, and
 * most of them then call UpdateControls. UpdateControls works out visibility and the group's
 * enabled state from the stored capture type and the per-control flags, but only after
 * InitializationCompleted is true. Data capture and the test file exclude each other: each handler
 * clears the other side before sending its notification. The constructor's order matters, since
 * IsInternal must be set before InitializeComponent, and InitializeComponent must run before the
 * visibility, handler and test-file steps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>
    /// Hosts the controls for ISettingsControl users through AsControl, and reports changes through
    /// NotifySettingsChanged.
    /// </summary>
    public class ADCStandardFPGAControl : UserControl, ISettingsControl
    {
        #region Construction

        /// <summary>
        /// Chains with isInternal true, so the designer shows the internal layout, including the
        /// test file control.
        /// </summary>
        public ADCStandardFPGAControl() :
            this(true)
        {
            // The chained constructor has already built every child control before this check
            // runs.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)  // This exception is being thrown, likely when the Visual Studio designer is used to regenerate the InitializeComponent method.  Additionally, external problems creating the designer interface will also result in this exception.
                throw new InvalidOperationException("Cannot use the ADCStandardFPGAControl in default state. Please use the DefaultADCStandardFPGAControl.");

            // Only reached at design time, because the check above throws otherwise.
            InitializationCompleted = true;
        }

        /// <summary>
        /// Leaves InitializationCompleted false, so every UpdateControls call made while these
        /// steps run returns at once.
        /// </summary>
        public ADCStandardFPGAControl(Boolean isInternal)
        {
            // Must be set before InitializeComponentVisibility, which reads it to decide whether
            // the test file control is shown.
            IsInternal = isInternal;
            // The controls must exist before the visibility setters below touch them.
            InitializeComponent(); ;
            InitializeComponentVisibility();
            InitializeEventHandlers();
            InitializeTestFileComponent();
        }

        #endregion

        // Some members must be initialized once the child class has been initialized.
        // To do this, the child class calls SetInitializationComplete.
        protected virtual void SetInitializationComplete()
        {
            // The base version only throws when a debugger is attached. Otherwise it does nothing.
            if (System.Diagnostics.Debugger.IsAttached)
                throw new Exception("The 'SetInitializationComplete' in 'ADCStandardFPGAControl is not intended to be used." +
                    "Please use the 'DefaultADCStandardFPGAControl' or explicityly override this function.");
        }

        #region Properites

        private bool m_initialization_complete;
        /// <summary>
        /// The setter calls UpdateControls even when the value does not change. Setting it true
        /// therefore applies, in one pass, all the visibility requested while it was false.
        /// </summary>
        protected bool InitializationCompleted
        {
            get { return m_initialization_complete; }
            set
            {
                m_initialization_complete = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Writing Checked raises the checkbox's CheckedChanged only when the value actually
        /// changes, which runs enableDataCaptureControlsChanged. UpdateControls then runs again
        /// here in either case.
        /// </summary>
        public bool EnableDataCaptureControls
        {
            get
            {
                return chkEnableDataCaptureControls.Checked;
            }

            set
            {
                chkEnableDataCaptureControls.Checked = value;
                UpdateControls();
            }
        }

        public int GtxRxEqualization
        {
            // Convert.ToInt32 on a null SelectedItem returns 0, so no selection reads as 0.
            get { return Convert.ToInt32(cmbGtxRxEqualization.SelectedItem); }
            // Matches by text against the items "0" to "7". A value not in the list leaves the
            // current selection unchanged.
            set
            {
                int count = 0;
                // Compares as strings, so value 5 matches item "5" at index 5. A value of 8 or -1
                // matches no item.
                foreach (object eq_mode in cmbGtxRxEqualization.Items)
                {
                    if (eq_mode.ToString() == value.ToString())
                    {
                        // Changing the index raises SelectedIndexChanged, which sends a settings
                        // notification. Choosing the already selected index raises nothing.
                        cmbGtxRxEqualization.SelectedIndex = count;
                        break;
                    }
                    count++;
                }
            }
        }

        /// <summary>
        /// Holds the caller's wish to show the alternate clock checkbox. UpdateControls applies it
        /// only for the HADv6 and ADSv71 types; the FIFO5 types always hide the checkbox.
        /// </summary>
        private bool m_alternate_refclk_visibility = true;
        public bool IsAltRefClkControlEnabled
        {
            get
            {
                return m_alternate_refclk_visibility;
            }
            set
            {
                m_alternate_refclk_visibility = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Setting Checked to a new value raises the checkbox's CheckedChanged and so a settings
        /// notification. UpdateControls still decides whether the box is visible.
        /// </summary>
        public bool IsAltRefClkEnabled
        {
            get
            {
                return chkIsAltRefClkEnabled.Checked;
            }
            set
            {
                chkIsAltRefClkEnabled.Checked = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Saved so the caption can be put back when the checkbox panel is shown again. It matches
        /// the group's initial text.
        /// </summary>
        private String m_data_capture_controls_text = "Data Capture Controls";

        public bool IsEnableDataCaptureControlsCheckBoxVisible
        {
            get
            {
                return panelEnableDataCaptureControls.Visible;
            }

            set
            {
                panelEnableDataCaptureControls.Visible = value;
                // With the checkbox hidden, the group caption is cleared.
                if (value == true)
                    grpDataCaptureControls.Text = m_data_capture_controls_text;
                else
                    grpDataCaptureControls.Text = "";
                
                UpdateControls();
            }
        }

        private bool m_gtx_rx_equalization_visibility = true;
        /// <summary>
        /// The panel's visibility is set here directly, and that value holds while
        /// InitializationCompleted is false. After that, UpdateControls overrides it: the FIFO5 and
        /// ADSv71 types always hide the panel, and the HADv6 types show it only when this flag is
        /// true.
        /// </summary>
        public bool IsGtxRxEqualizationControlEnabled
        {
            get
            {
                return m_gtx_rx_equalization_visibility;
            }
            set
            {
                m_gtx_rx_equalization_visibility = value;
                pnlGtxRxEqualization.Visible = value;
                UpdateControls();
            }
        }

        public bool IsRampEnabled
        {
            get
            {
                return chkIsRampEnabled.Checked;
            }
            // Does not call UpdateControls. The checkbox's own CheckedChanged sends the settings
            // notification.
            set
            {
                chkIsRampEnabled.Checked = value;
            }
        }

        /// <summary>
        /// UpdateControls never touches the test file control. The visibility set here is therefore
        /// final, whatever the capture type.
        /// </summary>
        public bool IsTestFileControlVisible
        {
            get
            {
                return testFileControl.Visible;
            }
            set
            {
                testFileControl.Visible = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// UpdateControls never hides the trigger checkbox, so it is shown for every capture type.
        /// This setter does not call UpdateControls; the checkbox's CheckedChanged sends the
        /// settings notification.
        /// </summary>
        public bool IsTriggerEnabled
        {
            get
            {
                return chkIsTriggerEnabled.Checked;
            }
            set
            {
                chkIsTriggerEnabled.Checked = value;
            }
        }

        /// <summary>
        /// The members must stay in plain/Internal pairs, with the Internal one right after. The
        /// DataCaptureControls setter moves between the two by adding or subtracting 1.
        /// </summary>
        public enum DataCaptureControlsType
        {
            FIFO5,
            FIFO5Internal,
            HADv6,
            HADv6Internal,
            ADSv71,
            ADSv71Internal,
        }
        /// <summary>
        /// Starts as FIFO5, because it holds the enum's default value, even in an internal build.
        /// Only the DataCaptureControls setter converts a type to match IsInternal.
        /// </summary>
        private DataCaptureControlsType m_data_capture_controls;
        public DataCaptureControlsType DataCaptureControls
        {
            get
            {
                return m_data_capture_controls;
            }
            set
            {
                m_data_capture_controls = value;

                switch (m_data_capture_controls)
                {
                    case DataCaptureControlsType.FIFO5:
                    case DataCaptureControlsType.HADv6:
                    case DataCaptureControlsType.ADSv71:
                        // Raising a plain type to its Internal twin by adding 1 depends on each
                        // Internal member directly following its plain one in the enum. For
                        // example, HADv6 (2) + 1 gives HADv6Internal (3). The stored type
                        // therefore always matches IsInternal, whichever form the caller passed.
                        if (IsInternal) m_data_capture_controls = m_data_capture_controls + 1;
                        break;
                    case DataCaptureControlsType.FIFO5Internal:
                    case DataCaptureControlsType.HADv6Internal:
                    case DataCaptureControlsType.ADSv71Internal:
                        // Lowers an Internal type to its plain member by subtracting 1, for the
                        // same reason.
                        if (!IsInternal) m_data_capture_controls = m_data_capture_controls - 1;
                        break;
                    default:
                        // Reached only for an integer cast to this enum that names no member.
                        throw new Exception("Unknown Data Capture Control type detected.");
                }

                UpdateControls();
            }
        }

        /// <summary>
        /// Forwards to testFileControl. The capture checkbox is cleared only in
        /// testFileControlSettingsChanged, not here.
        /// </summary>
        public bool UseTestDataFile
        {
            get { return testFileControl.UseTestDataFile; }
            set { testFileControl.UseTestDataFile = value; }
        }

        public string ApplyTestDataFile
        {
            get { return testFileControl.ApplyTestDataFile; }
            set { testFileControl.ApplyTestDataFile = value; }
        }

        public string TestDataFile
        {
            set { testFileControl.TestDataFile = value; }
        }

        public string TestDataFileDefaultExt
        {
            get { return testFileControl.DefaultExt; }
            set { testFileControl.DefaultExt = value; }
        }

        public string TestDataFileFilter
        {
            get { return testFileControl.Filter; }
            set { testFileControl.Filter = value; }
        }

        public enum SPIClockRateType
        {
            Slow,
            Fast
        }
        public SPIClockRateType SPIClockRate
        {
            get
            {
                // Any state other than Slow checked reads as Fast.
                if (btnSPIClockRateSlow.Checked) return SPIClockRateType.Slow; else return SPIClockRateType.Fast;
            }
            set
            {
                // Both radio buttons are set explicitly, so exactly one ends up checked.
                btnSPIClockRateSlow.Checked = (value == SPIClockRateType.Slow) ? true : false;
                // Checking one radio button also unchecks the other in the same panel, and both
                // raise CheckedChanged. One change of rate can therefore send two settings
                // notifications.
                btnSPIClockRateFast.Checked = !btnSPIClockRateSlow.Checked;
            }
        }

        /// <summary>
        /// Set only by the constructor. The DataCaptureControls setter and
        /// InitializeComponentVisibility read it.
        /// </summary>
        protected bool IsInternal { get; private set; }

        #endregion

        /// <summary>
        /// Raised only from the checkbox's change handler. It fires after UpdateControls and before
        /// the general NotifySettingsChanged.
        /// </summary>
        public event EventHandler EnableDataCaptureControlsChanged;
        /// <summary>
        /// Always reports this control as the sender, whatever raised the change.
        /// </summary>
        protected void SendSettingsChangedNotification(Object sender, EventArgs e)
        {
            // The incoming sender and arguments are dropped, and a fresh EventArgs is passed on.
            OnNotifySettingsChanged(new EventArgs());
        }

        #region EventHandlers

        /// <summary>
        /// Runs on every CheckedChanged of the capture checkbox, whether the user or the
        /// EnableDataCaptureControls setter changed it. The test file is cleared before
        /// UpdateControls, so listeners of both events see the two options already exclusive.
        /// </summary>
        private void enableDataCaptureControlsChanged(object sender, EventArgs e)
        {
            if (chkEnableDataCaptureControls.Checked)
            {
                // Capture and test-file input exclude each other, so checking capture turns the
                // test file off.
                testFileControl.UseTestDataFile = false;
            }

            UpdateControls();

            if (EnableDataCaptureControlsChanged != null)
            {
                // Passes this control as the sender and the checkbox's own EventArgs.
                EnableDataCaptureControlsChanged(this, e);
            }

            SendSettingsChangedNotification(sender, e);
        }

        /// <summary>
        /// Example: the user turns the test file on while capture is checked. Capture is cleared,
        /// enableDataCaptureControlsChanged raises EnableDataCaptureControlsChanged and one
        /// settings notification, and the line below then sends a second one.
        /// </summary>
        private void testFileControlSettingsChanged(object sender, EventArgs e)
        {
            if (testFileControl.UseTestDataFile)
            {
                // Clearing the checkbox raises enableDataCaptureControlsChanged, which sends its
                // own notification. It leaves the test file alone because the box is now
                // unchecked, so this does not loop back here.
                EnableDataCaptureControls = false;
            }

            SendSettingsChangedNotification(sender, e);
        }

        #endregion

        #region Control Initilzations

        /// <summary>
        /// Each setter calls UpdateControls, which returns early at this point. Only the visibility
        /// written directly takes effect now: the checkbox panel, the equalization panel and the
        /// test file control. The alternate REFCLK flag is only stored.
        /// </summary>
        private void InitializeComponentVisibility()
        {
            IsAltRefClkControlEnabled = false;
            IsAltRefClkEnabled = false;
            IsEnableDataCaptureControlsCheckBoxVisible = true;
            IsGtxRxEqualizationControlEnabled = true;
            // The test file control is shown only for internal builds.
            IsTestFileControlVisible = IsInternal;
        }

        private void InitializeEventHandlers()
        {
            // The capture checkbox and the other child controls are wired in InitializeComponent.
            // The test file control is wired here because its event is not part of that method.
            testFileControl.NotifySettingsChanged += new EventHandler(testFileControlSettingsChanged);
        }

        private void InitializeTestFileComponent()
        {
            // Replaces the designer's XML defaults with text and data files.
            testFileControl.DefaultExt = "*.txt";
            testFileControl.Filter = "Text Files|*.txt|Data Files|*.dat|All Files|*.*";
        }

        private void UpdateControls()
        {
            // Does nothing until InitializationCompleted is set. The isInternal constructor never
            // sets it, so the visibility it requests only takes effect once the flag turns true.
            if (InitializationCompleted == false)
                return;

            // The group stays disabled unless its checkbox is both enabled and checked.
            grpDataCaptureControls.Enabled = (chkEnableDataCaptureControls.Enabled && chkEnableDataCaptureControls.Checked);

            // Switches on the stored field, which the DataCaptureControls setter has already
            // matched to IsInternal. Only the Internal types show the ramp checkbox. Only the
            // HADv6 types honour the equalization flag. The HADv6 and ADSv71 types show the SPI
            // clock panel and honour the alternate REFCLK flag, while the FIFO5 types hide all
            // three. Example: a non-internal ADSv71 with IsAltRefClkControlEnabled true shows the
            // REFCLK box and the SPI panel and hides the ramp and the equalization panel.
            switch (m_data_capture_controls)
            {
                case DataCaptureControlsType.FIFO5:
                    chkIsAltRefClkEnabled.Visible = false;
                    chkIsRampEnabled.Visible = false;
                    pnlGtxRxEqualization.Visible = false;
                    pnlSPIClockRate.Visible = false;
                    break;
                case DataCaptureControlsType.FIFO5Internal:
                    chkIsAltRefClkEnabled.Visible = false;
                    chkIsRampEnabled.Visible = true;
                    pnlGtxRxEqualization.Visible = false;
                    pnlSPIClockRate.Visible = false;
                    break;
                case DataCaptureControlsType.HADv6:
                    chkIsAltRefClkEnabled.Visible = IsAltRefClkControlEnabled;
                    chkIsRampEnabled.Visible = false;
                    pnlGtxRxEqualization.Visible = IsGtxRxEqualizationControlEnabled;
                    pnlSPIClockRate.Visible = true;
                    break;
                case DataCaptureControlsType.HADv6Internal:
                    chkIsAltRefClkEnabled.Visible = IsAltRefClkControlEnabled;
                    chkIsRampEnabled.Visible = true;
                    pnlGtxRxEqualization.Visible = IsGtxRxEqualizationControlEnabled;
                    pnlSPIClockRate.Visible = true;
                    break;
                case DataCaptureControlsType.ADSv71:
                    chkIsAltRefClkEnabled.Visible = IsAltRefClkControlEnabled;
                    chkIsRampEnabled.Visible = false;
                    pnlGtxRxEqualization.Visible = false;
                    pnlSPIClockRate.Visible = true;
                    break;
                case DataCaptureControlsType.ADSv71Internal:
                    chkIsAltRefClkEnabled.Visible = IsAltRefClkControlEnabled;
                    chkIsRampEnabled.Visible = true;
                    pnlGtxRxEqualization.Visible = false;
                    pnlSPIClockRate.Visible = true;
                    break;
                default:
                    // Reached only when a cast integer that names no member is stored in the
                    // field.
                    throw new Exception("Unknown Data Capture Control type detected.");
            }
        }

        #endregion

        /// <summary>
        /// Lets ISettingsControl users host this panel as a control.
        /// </summary>
        public System.Windows.Forms.Control AsControl()
        {
            return this;
        }

        /// <summary>
        /// Raised for changes on every child control, always with this control as sender. The
        /// capture checkbox path also raises EnableDataCaptureControlsChanged first.
        /// </summary>
        public event System.EventHandler NotifySettingsChanged;
        private void OnNotifySettingsChanged(EventArgs e)
        {
            if (NotifySettingsChanged != null)
            {
                NotifySettingsChanged(this, e);
            }
        }

        #region Windows Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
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
        /// Builds a top-down flow panel holding, in order, testFileControl,
        /// panelAdditionalControls, the capture flow panel and panelAdditionalControlsBottom. The
        /// capture group starts disabled, the test file control starts hidden, and Slow starts
        /// checked. The CheckedChanged and SelectedIndexChanged handlers are attached here, so any
        /// property write made after this call can send notifications.
        /// </summary>
        private void InitializeComponent()
        {
            this.testFileControl = new RALDAREN.ADC.Device.Settings.TestFileControl();
            this.panelAdditionalControls = new System.Windows.Forms.Panel();
            this.flowLayoutPanelDataCaptureControls = new System.Windows.Forms.FlowLayoutPanel();
            this.panelEnableDataCaptureControls = new System.Windows.Forms.Panel();
            this.chkEnableDataCaptureControls = new System.Windows.Forms.CheckBox();
            this.grpDataCaptureControls = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanelGroupBox = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlGtxRxEqualization = new System.Windows.Forms.Panel();
            this.cmbGtxRxEqualization = new System.Windows.Forms.ComboBox();
            this.labelGtxRxEqualization = new System.Windows.Forms.Label();
            this.flowLayoutPanelCheckBoxGroup = new System.Windows.Forms.FlowLayoutPanel();
            this.chkIsAltRefClkEnabled = new System.Windows.Forms.CheckBox();
            this.chkIsRampEnabled = new System.Windows.Forms.CheckBox();
            this.chkIsTriggerEnabled = new System.Windows.Forms.CheckBox();
            this.pnlSPIClockRate = new System.Windows.Forms.Panel();
            this.btnSPIClockRateFast = new System.Windows.Forms.RadioButton();
            this.lblSPIClockRate = new System.Windows.Forms.Label();
            this.btnSPIClockRateSlow = new System.Windows.Forms.RadioButton();
            this.panelAdditionalControlsBottom = new System.Windows.Forms.Panel();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMain = new System.Windows.Forms.FlowLayoutPanel();
            flowLayoutPanelMain.SuspendLayout();
            this.flowLayoutPanelDataCaptureControls.SuspendLayout();
            this.panelEnableDataCaptureControls.SuspendLayout();
            this.grpDataCaptureControls.SuspendLayout();
            this.flowLayoutPanelGroupBox.SuspendLayout();
            this.pnlGtxRxEqualization.SuspendLayout();
            this.flowLayoutPanelCheckBoxGroup.SuspendLayout();
            this.pnlSPIClockRate.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanelMain
            // 
            flowLayoutPanelMain.AutoSize = true;
            flowLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanelMain.Controls.Add(this.testFileControl);
            flowLayoutPanelMain.Controls.Add(this.panelAdditionalControls);
            flowLayoutPanelMain.Controls.Add(this.flowLayoutPanelDataCaptureControls);
            flowLayoutPanelMain.Controls.Add(this.panelAdditionalControlsBottom);
            flowLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanelMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            flowLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
            flowLayoutPanelMain.Name = "flowLayoutPanelMain";
            flowLayoutPanelMain.Size = new System.Drawing.Size(465, 226);
            flowLayoutPanelMain.TabIndex = 53;
            // 
            // testFileControl
            // 
            this.testFileControl.ApplyTestDataFile = "";
            this.testFileControl.AutoSize = true;
            this.testFileControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.testFileControl.DefaultExt = "*.xml";
            this.testFileControl.Filter = "(*.xml)|*.xml";
            this.testFileControl.Location = new System.Drawing.Point(0, 0);
            this.testFileControl.Margin = new System.Windows.Forms.Padding(0);
            this.testFileControl.Name = "testFileControl";
            this.testFileControl.Size = new System.Drawing.Size(461, 58);
            this.testFileControl.TabIndex = 51;
            this.testFileControl.TestDataFile = "";
            this.testFileControl.UseTestDataFile = false;
            this.testFileControl.Visible = false;
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAdditionalControls.AutoSize = true;
            this.panelAdditionalControls.Location = new System.Drawing.Point(0, 58);
            this.panelAdditionalControls.Margin = new System.Windows.Forms.Padding(0);
            this.panelAdditionalControls.Name = "panelAdditionalControls";
            this.panelAdditionalControls.Size = new System.Drawing.Size(461, 0);
            this.panelAdditionalControls.TabIndex = 53;
            // 
            // flowLayoutPanelDataCaptureControls
            // 
            this.flowLayoutPanelDataCaptureControls.AutoSize = true;
            this.flowLayoutPanelDataCaptureControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanelDataCaptureControls.Controls.Add(this.panelEnableDataCaptureControls);
            this.flowLayoutPanelDataCaptureControls.Controls.Add(this.grpDataCaptureControls);
            this.flowLayoutPanelDataCaptureControls.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelDataCaptureControls.Location = new System.Drawing.Point(1, 59);
            this.flowLayoutPanelDataCaptureControls.Margin = new System.Windows.Forms.Padding(1);
            this.flowLayoutPanelDataCaptureControls.Name = "flowLayoutPanelDataCaptureControls";
            this.flowLayoutPanelDataCaptureControls.Size = new System.Drawing.Size(455, 161);
            this.flowLayoutPanelDataCaptureControls.TabIndex = 47;
            // 
            // panelEnableDataCaptureControls
            // 
            this.panelEnableDataCaptureControls.AutoSize = true;
            this.panelEnableDataCaptureControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelEnableDataCaptureControls.Controls.Add(this.chkEnableDataCaptureControls);
            this.panelEnableDataCaptureControls.Location = new System.Drawing.Point(0, 0);
            this.panelEnableDataCaptureControls.Margin = new System.Windows.Forms.Padding(0);
            this.panelEnableDataCaptureControls.Name = "panelEnableDataCaptureControls";
            this.panelEnableDataCaptureControls.Size = new System.Drawing.Size(272, 17);
            this.panelEnableDataCaptureControls.TabIndex = 46;
            // 
            // chkEnableDataCaptureControls
            // 
            this.chkEnableDataCaptureControls.AutoSize = true;
            this.chkEnableDataCaptureControls.Location = new System.Drawing.Point(103, 0);
            this.chkEnableDataCaptureControls.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.chkEnableDataCaptureControls.Name = "chkEnableDataCaptureControls";
            this.chkEnableDataCaptureControls.Size = new System.Drawing.Size(166, 17);
            this.chkEnableDataCaptureControls.TabIndex = 39;
            this.chkEnableDataCaptureControls.Text = "Enable Data Capture Controls";
            this.chkEnableDataCaptureControls.UseVisualStyleBackColor = true;
            this.chkEnableDataCaptureControls.CheckedChanged += new System.EventHandler(this.enableDataCaptureControlsChanged);
            // 
            // grpDataCaptureControls
            // 
            this.grpDataCaptureControls.AutoSize = true;
            this.grpDataCaptureControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpDataCaptureControls.BackColor = System.Drawing.SystemColors.Control;
            this.grpDataCaptureControls.Controls.Add(this.flowLayoutPanelGroupBox);
            this.grpDataCaptureControls.Enabled = false;
            this.grpDataCaptureControls.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.grpDataCaptureControls.Location = new System.Drawing.Point(0, 17);
            this.grpDataCaptureControls.Margin = new System.Windows.Forms.Padding(0);
            this.grpDataCaptureControls.Name = "grpDataCaptureControls";
            this.grpDataCaptureControls.Padding = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.grpDataCaptureControls.Size = new System.Drawing.Size(455, 144);
            this.grpDataCaptureControls.TabIndex = 39;
            this.grpDataCaptureControls.TabStop = false;
            this.grpDataCaptureControls.Text = "Data Capture Controls";
            // 
            // flowLayoutPanelGroupBox
            // 
            this.flowLayoutPanelGroupBox.AutoSize = true;
            this.flowLayoutPanelGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanelGroupBox.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayoutPanelGroupBox.Controls.Add(this.pnlGtxRxEqualization);
            this.flowLayoutPanelGroupBox.Controls.Add(this.flowLayoutPanelCheckBoxGroup);
            this.flowLayoutPanelGroupBox.Controls.Add(this.pnlSPIClockRate);
            this.flowLayoutPanelGroupBox.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelGroupBox.Location = new System.Drawing.Point(3, 15);
            this.flowLayoutPanelGroupBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.flowLayoutPanelGroupBox.Name = "flowLayoutPanelGroupBox";
            this.flowLayoutPanelGroupBox.Size = new System.Drawing.Size(450, 113);
            this.flowLayoutPanelGroupBox.TabIndex = 48;
            // 
            // pnlGtxRxEqualization
            // 
            this.pnlGtxRxEqualization.Controls.Add(this.cmbGtxRxEqualization);
            this.pnlGtxRxEqualization.Controls.Add(this.labelGtxRxEqualization);
            this.pnlGtxRxEqualization.Location = new System.Drawing.Point(0, 0);
            this.pnlGtxRxEqualization.Margin = new System.Windows.Forms.Padding(0);
            this.pnlGtxRxEqualization.Name = "pnlGtxRxEqualization";
            this.pnlGtxRxEqualization.Size = new System.Drawing.Size(450, 31);
            this.pnlGtxRxEqualization.TabIndex = 40;
            // 
            // cmbGtxRxEqualization
            // 
            this.cmbGtxRxEqualization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGtxRxEqualization.FormattingEnabled = true;
            this.cmbGtxRxEqualization.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            this.cmbGtxRxEqualization.Location = new System.Drawing.Point(120, 6);
            this.cmbGtxRxEqualization.Margin = new System.Windows.Forms.Padding(0);
            this.cmbGtxRxEqualization.Name = "cmbGtxRxEqualization";
            this.cmbGtxRxEqualization.Size = new System.Drawing.Size(326, 21);
            this.cmbGtxRxEqualization.TabIndex = 22;
            this.cmbGtxRxEqualization.SelectedIndexChanged += new System.EventHandler(this.SendSettingsChangedNotification);
            // 
            // labelGtxRxEqualization
            // 
            this.labelGtxRxEqualization.AutoSize = true;
            this.labelGtxRxEqualization.Location = new System.Drawing.Point(3, 9);
            this.labelGtxRxEqualization.Margin = new System.Windows.Forms.Padding(0);
            this.labelGtxRxEqualization.Name = "labelGtxRxEqualization";
            this.labelGtxRxEqualization.Size = new System.Drawing.Size(110, 13);
            this.labelGtxRxEqualization.TabIndex = 21;
            this.labelGtxRxEqualization.Text = "GTX RX Equalization:";
            // 
            // flowLayoutPanelCheckBoxGroup
            // 
            this.flowLayoutPanelCheckBoxGroup.AutoSize = true;
            this.flowLayoutPanelCheckBoxGroup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanelCheckBoxGroup.Controls.Add(this.chkIsAltRefClkEnabled);
            this.flowLayoutPanelCheckBoxGroup.Controls.Add(this.chkIsRampEnabled);
            this.flowLayoutPanelCheckBoxGroup.Controls.Add(this.chkIsTriggerEnabled);
            this.flowLayoutPanelCheckBoxGroup.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelCheckBoxGroup.Location = new System.Drawing.Point(0, 31);
            this.flowLayoutPanelCheckBoxGroup.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanelCheckBoxGroup.MinimumSize = new System.Drawing.Size(450, 0);
            this.flowLayoutPanelCheckBoxGroup.Name = "flowLayoutPanelCheckBoxGroup";
            this.flowLayoutPanelCheckBoxGroup.Size = new System.Drawing.Size(450, 57);
            this.flowLayoutPanelCheckBoxGroup.TabIndex = 49;
            // 
            // chkIsAltRefClkEnabled
            // 
            this.chkIsAltRefClkEnabled.AutoSize = true;
            this.chkIsAltRefClkEnabled.Location = new System.Drawing.Point(120, 1);
            this.chkIsAltRefClkEnabled.Margin = new System.Windows.Forms.Padding(120, 1, 3, 1);
            this.chkIsAltRefClkEnabled.Name = "chkIsAltRefClkEnabled";
            this.chkIsAltRefClkEnabled.Size = new System.Drawing.Size(148, 17);
            this.chkIsAltRefClkEnabled.TabIndex = 15;
            this.chkIsAltRefClkEnabled.Text = "Enable Alternate REFCLK";
            this.chkIsAltRefClkEnabled.UseVisualStyleBackColor = true;
            this.chkIsAltRefClkEnabled.CheckedChanged += new System.EventHandler(this.SendSettingsChangedNotification);
            // 
            // chkIsRampEnabled
            // 
            this.chkIsRampEnabled.AutoSize = true;
            this.chkIsRampEnabled.Location = new System.Drawing.Point(120, 20);
            this.chkIsRampEnabled.Margin = new System.Windows.Forms.Padding(120, 1, 3, 1);
            this.chkIsRampEnabled.Name = "chkIsRampEnabled";
            this.chkIsRampEnabled.Size = new System.Drawing.Size(125, 17);
            this.chkIsRampEnabled.TabIndex = 8;
            this.chkIsRampEnabled.Text = "Enable Debug Ramp";
            this.chkIsRampEnabled.UseVisualStyleBackColor = true;
            this.chkIsRampEnabled.CheckedChanged += new System.EventHandler(this.SendSettingsChangedNotification);
            // 
            // chkIsTriggerEnabled
            // 
            this.chkIsTriggerEnabled.AutoSize = true;
            this.chkIsTriggerEnabled.Location = new System.Drawing.Point(120, 39);
            this.chkIsTriggerEnabled.Margin = new System.Windows.Forms.Padding(120, 1, 3, 1);
            this.chkIsTriggerEnabled.Name = "chkIsTriggerEnabled";
            this.chkIsTriggerEnabled.Size = new System.Drawing.Size(136, 17);
            this.chkIsTriggerEnabled.TabIndex = 9;
            this.chkIsTriggerEnabled.Text = "Enable External Trigger";
            this.chkIsTriggerEnabled.UseVisualStyleBackColor = true;
            this.chkIsTriggerEnabled.CheckedChanged += new System.EventHandler(this.SendSettingsChangedNotification);
            // 
            // pnlSPIClockRate
            // 
            this.pnlSPIClockRate.Controls.Add(this.btnSPIClockRateFast);
            this.pnlSPIClockRate.Controls.Add(this.lblSPIClockRate);
            this.pnlSPIClockRate.Controls.Add(this.btnSPIClockRateSlow);
            this.pnlSPIClockRate.Location = new System.Drawing.Point(0, 88);
            this.pnlSPIClockRate.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSPIClockRate.MinimumSize = new System.Drawing.Size(450, 0);
            this.pnlSPIClockRate.Name = "pnlSPIClockRate";
            this.pnlSPIClockRate.Size = new System.Drawing.Size(450, 25);
            this.pnlSPIClockRate.TabIndex = 50;
            // 
            // btnSPIClockRateFast
            // 
            this.btnSPIClockRateFast.AutoSize = true;
            this.btnSPIClockRateFast.Location = new System.Drawing.Point(174, 4);
            this.btnSPIClockRateFast.Margin = new System.Windows.Forms.Padding(0);
            this.btnSPIClockRateFast.Name = "btnSPIClockRateFast";
            this.btnSPIClockRateFast.Size = new System.Drawing.Size(45, 17);
            this.btnSPIClockRateFast.TabIndex = 11;
            this.btnSPIClockRateFast.Text = "Fast";
            this.btnSPIClockRateFast.UseVisualStyleBackColor = true;
            this.btnSPIClockRateFast.CheckedChanged += new System.EventHandler(this.SendSettingsChangedNotification);
            // 
            // lblSPIClockRate
            // 
            this.lblSPIClockRate.AutoSize = true;
            this.lblSPIClockRate.Location = new System.Drawing.Point(30, 6);
            this.lblSPIClockRate.Margin = new System.Windows.Forms.Padding(0);
            this.lblSPIClockRate.Name = "lblSPIClockRate";
            this.lblSPIClockRate.Size = new System.Drawing.Size(83, 13);
            this.lblSPIClockRate.TabIndex = 0;
            this.lblSPIClockRate.Text = "SPI Clock Rate:";
            // 
            // btnSPIClockRateSlow
            // 
            this.btnSPIClockRateSlow.AutoSize = true;
            this.btnSPIClockRateSlow.Checked = true;
            this.btnSPIClockRateSlow.Location = new System.Drawing.Point(120, 4);
            this.btnSPIClockRateSlow.Margin = new System.Windows.Forms.Padding(0);
            this.btnSPIClockRateSlow.Name = "btnSPIClockRateSlow";
            this.btnSPIClockRateSlow.Size = new System.Drawing.Size(48, 17);
            this.btnSPIClockRateSlow.TabIndex = 10;
            this.btnSPIClockRateSlow.TabStop = true;
            this.btnSPIClockRateSlow.Text = "Slow";
            this.btnSPIClockRateSlow.UseVisualStyleBackColor = true;
            this.btnSPIClockRateSlow.CheckedChanged += new System.EventHandler(this.SendSettingsChangedNotification);
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAdditionalControlsBottom.AutoSize = true;
            this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 221);
            this.panelAdditionalControlsBottom.Margin = new System.Windows.Forms.Padding(0);
            this.panelAdditionalControlsBottom.Name = "panelAdditionalControlsBottom";
            this.panelAdditionalControlsBottom.Size = new System.Drawing.Size(461, 0);
            this.panelAdditionalControlsBottom.TabIndex = 54;
            // 
            // ADCStandardFPGAControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(flowLayoutPanelMain);
            this.Name = "ADCStandardFPGAControl";
            this.Size = new System.Drawing.Size(465, 226);
            flowLayoutPanelMain.ResumeLayout(false);
            flowLayoutPanelMain.PerformLayout();
            this.flowLayoutPanelDataCaptureControls.ResumeLayout(false);
            this.flowLayoutPanelDataCaptureControls.PerformLayout();
            this.panelEnableDataCaptureControls.ResumeLayout(false);
            this.panelEnableDataCaptureControls.PerformLayout();
            this.grpDataCaptureControls.ResumeLayout(false);
            this.grpDataCaptureControls.PerformLayout();
            this.flowLayoutPanelGroupBox.ResumeLayout(false);
            this.flowLayoutPanelGroupBox.PerformLayout();
            this.pnlGtxRxEqualization.ResumeLayout(false);
            this.pnlGtxRxEqualization.PerformLayout();
            this.flowLayoutPanelCheckBoxGroup.ResumeLayout(false);
            this.flowLayoutPanelCheckBoxGroup.PerformLayout();
            this.pnlSPIClockRate.ResumeLayout(false);
            this.pnlSPIClockRate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private Panel panelEnableDataCaptureControls;
        private CheckBox chkEnableDataCaptureControls;
        private FlowLayoutPanel flowLayoutPanelGroupBox;
        private Panel pnlGtxRxEqualization;
        private ComboBox cmbGtxRxEqualization;
        private Label labelGtxRxEqualization;
        private FlowLayoutPanel flowLayoutPanelCheckBoxGroup;
        private CheckBox chkIsAltRefClkEnabled;
        /// <summary>
        /// Exposed so subclasses can show or hide the SPI clock rate panel.
        /// </summary>
        protected internal Panel pnlSPIClockRate;
        /// <summary>
        /// Its Enabled state is changed only by UpdateControls, apart from its starting value. Its
        /// caption is changed only by IsEnableDataCaptureControlsCheckBoxVisible.
        /// </summary>
        private GroupBox grpDataCaptureControls;
        private CheckBox chkIsTriggerEnabled;
        private CheckBox chkIsRampEnabled;
        private RadioButton btnSPIClockRateFast;
        private Label lblSPIClockRate;
        private RadioButton btnSPIClockRateSlow;
        /// <summary>
        /// Lets subclasses add controls between the test file control and the capture group.
        /// </summary>
        protected Panel panelAdditionalControls;
        private FlowLayoutPanel flowLayoutPanelDataCaptureControls;
        /// <summary>
        /// Read and written directly by the test-file properties and by both exclusion handlers.
        /// </summary>
        private TestFileControl testFileControl;
        /// <summary>
        /// Lets subclasses add controls below the capture group.
        /// </summary>
        protected Panel panelAdditionalControlsBottom;
        #endregion

    }
}
