/*
 * Builds the settings panel for an FPGA-based ADC board on top of ADCStandardFPGAControl. It adds
 * a debug-mode drop-down and two check boxes, and exposes them as typed properties. The
 * constructor runs in a fixed order. It builds the controls and marks initialization complete,
 * then wires change events. Only after that does it fill the drop-down and set which controls are
 * visible. Every user edit is routed to the base SendSettingsChangedNotification. The base
 * NotifySettingsChanged event drives SettingsChanged, which enables the debug-mode panel only
 * while a test data file is in use.
 */
using RALDAREN.Signal;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    partial class Cheetah1Control : ADCStandardFPGAControl
    {
        /// <summary>
        /// Each member's numeric value is its index in the drop-down list filled by
        /// InitializeDebugMode, from 0 to 7. Both lists must keep the same order. For example,
        /// Mode0x5XD is index 5, the second of the two 0x5X entries.
        /// </summary>
        public enum DebugModeType
        {
            Mode0x00,
            Mode0x2X,
            Mode0x3X,
            Mode0x4X,
            Mode0x5XC,
            Mode0x5XD,
            Mode0x6X,
            Mode0x7X
        }

        public Cheetah1Control(bool isInternal)
            : base(isInternal)
        {
            InitializeComponent();
            SetInitializationComplete();

            InitializeEventHandlers();

            // Runs after the handlers are wired, so setting index 0 there already raises
            // SelectedIndexChanged and reaches SendSettingsChangedNotification.
            InitializeDebugMode();
            InitializeComponentVisibility();
        }

        protected sealed override void SetInitializationComplete()
        {
            InitializationCompleted = true;
        }

        public DebugModeType DebugMode
        {
            // A plain cast of SelectedIndex. If nothing is selected, -1 becomes a value that
            // matches no named member.
            get { return (DebugModeType)cmbDebugMode.SelectedIndex; }
            set { cmbDebugMode.SelectedIndex = (int)value; }
        }
        
        public bool DivClkBy5
        {
            get { return chkDIVCLKDivideBy5.Checked; }
            set { chkDIVCLKDivideBy5.Checked = value; }
        }

        public bool Enable4WiredSpi
        {
            get { return chkEnable4WiredSpi.Checked; }
            set { chkEnable4WiredSpi.Checked = value; }
        }

        private void InitializeEventHandlers()
        {
            NotifySettingsChanged += SettingsChanged;
            chkDIVCLKDivideBy5.CheckedChanged += SendSettingsChangedNotification;
            chkEnable4WiredSpi.CheckedChanged += SendSettingsChangedNotification;
            cmbDebugMode.SelectedIndexChanged += SendSettingsChangedNotification;
        }

        private void InitializeDebugMode()
        {
            cmbDebugMode.Items.AddRange(new object[]
                                            {
                                                "Mode 0  (0x00) - Normal Data", 
                                                "Mode 2  (0x2X) - Full Raw Debug", 
                                                "Mode 3  (0x3X) - Single Stage Debug", 
                                                "Mode 4  (0x4X) - DCAL Debug", 
                                                "Mode 5C (0x5X) - Two Channel Reorder Debug Fast Detect (Stages 1-2)", 
                                                "Mode 5D (0x5X) - Two Channel Reorder Debug Fast Detect (Stages 2-3)", 
                                                "Mode 6  (0x6X) - All or Single Channel Reorder Debug", 
                                                "Mode 7  (0x7X) - All or Single Channel Reorder Debug with Digital Offset"
                                            });
            cmbDebugMode.SelectedIndex = 0;
        }

        private void InitializeComponentVisibility()
        {
            // Chained assignment. Both the test-file control and the debug-mode panel become
            // visible only for an internal control.
            IsTestFileControlVisible = pnlDebugMode.Visible = IsInternal;
        }

        private void SettingsChanged(object sender, System.EventArgs e)
        {
            // The designer starts this panel disabled. It stays disabled until a settings change
            // reports UseTestDataFile as true.
            pnlDebugMode.Enabled = UseTestDataFile;
        }
    }
}
