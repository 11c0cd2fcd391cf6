/*
 * Presents the settings of one evaluation board as a user control and maps typed properties onto
 * its combo boxes, radio buttons and check boxes. The constructor fills the combo boxes, then
 * records the designer positions of the capture controls and uses them as layout slots to
 * rearrange the visible controls for the board type. Every user edit funnels into
 * OnNotifySettingsChanged, so a single subscriber to NotifySettingsChanged hears about every
 * change. Turning on the data capture controls turns off test file use, and the other way round.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RALDAREN.ADC.Device.Settings
{
    internal partial class Kanas2BControl : UserControl, ISettingsControl
    {
        #region Fields

        /// <summary>
        /// Designer positions saved by the constructor; InitializeComponentVisibility uses them as
        /// fixed vertical slots when it moves controls around, so they must be read before anything
        /// is repositioned.
        /// </summary>
        private Point m_data_format_mode_location;
        private Point m_system_clock_location;
        private Point m_bus_power_down_location;
        private Point m_kilopass_fuse_location;
        private Point m_external_trigger_default_location;
        private Point m_debug_ramp_default_location;
        private Point m_spi_clock_rate_default_location;
        /// <summary>
        /// Shared by both ping and pong combo boxes; the order must match SelectionType because the
        /// selected index is cast straight to that enum.
        /// </summary>
        private string[] m_sub_channels = new string[] {"All Channels", "Sub-channel 0 Only", 
            "Sub-channel 1 Only", "Sub-channel 2 Only", "None"};

        #endregion

        #region Enums

        /// <summary>
        /// Values line up with m_sub_channels by index: All is 0 for "All Channels" and None is 4
        /// for "None".
        /// </summary>
        public enum SelectionType
        {
            All,
            Ch0,
            Ch1,
            Ch2,
            None
        };

        /// <summary>
        /// Values are combo box indexes in the order InitializeDataFormatMode adds the items;
        /// DualDDR (3) exists only when HasDebugData is true.
        /// </summary>
        public enum DataFormatModeType
        {
            SingleDDRRiseFall = 0,
            SingleDDREvenOdd = 1,
            DualSDR = 2,
            DualDDR = 3
        };

        public enum SystemClockType
        {
            J2,
            J3,
        };

        public enum SPIClockRateType
        {
            Slow,
            Fast,
        };

        #endregion
        
        #region Constructors

        public Kanas2BControl(bool hasDebugData, bool isInternal, ADCEvalBase.EvalBoardType type) 
        {
            // Must run first, because HasDebugData, set just below, decides in
            // InitializeDataFormatMode whether the fourth format item is added.
            this.InitializeComponent();

            this.HasDebugData = hasDebugData;
            this.IsInternal = isInternal;
            this.BoardType = type;

            this.InitializeDataFormatMode();
            this.InitializePingPongSelection();
            this.InitializeTestFileComponent();

            // save default locations
            this.m_data_format_mode_location = this.pnlDataFormatMode.Location;
            this.m_system_clock_location = this.pnlSystemClock.Location;
            this.m_bus_power_down_location = this.pnlBusPowerDown.Location;
            this.m_kilopass_fuse_location = this.chkEnableKilopassFuse.Location;
            this.m_external_trigger_default_location = this.chkIsTriggerEnabled.Location;
            this.m_debug_ramp_default_location = this.chkIsRampEnabled.Location;
            this.m_spi_clock_rate_default_location = this.pnlSPIClockRate.Location;

            // Runs after the locations are saved so that each move reads the untouched designer
            // coordinates.
            InitializeComponentVisibility();
        }
        
        #endregion

        #region ISettingsControl Members

        #region Properties

        public bool HasDebugData { get; private set; }

        public bool IsInternal { get; private set; }

        public ADCEvalBase.EvalBoardType BoardType { get; private set; }       

        public bool EnableKilopassFuse 
        {
            get { return chkEnableKilopassFuse.Checked; }
            set { chkEnableKilopassFuse.Checked = value; }
        }

        public SelectionType PingSelection
        {
            // An empty selection gives SelectedIndex -1, which casts to a value outside the enum.
            get { return (SelectionType)this.cmbPingSelection.SelectedIndex; }
            // An index outside the five items makes the combo box throw
            // ArgumentOutOfRangeException.
            set { this.cmbPingSelection.SelectedIndex = (int)value; }
        }

        public SelectionType PongSelection
        {
            get { return (SelectionType)this.cmbPongSelection.SelectedIndex; }
            set { this.cmbPongSelection.SelectedIndex = (int)value; }
        }    

        public DataFormatModeType DataFormatMode
        {
            get { return (DataFormatModeType)this.cmbDataFormatMode.SelectedIndex; }
            // Setting DualDDR without debug data throws, because the list then holds only three
            // items.
            set { this.cmbDataFormatMode.SelectedIndex = (int)value; }
        }

        public SystemClockType SystemClock
        {
            get 
            { 
                // Any state other than J2 checked reads as J3, including neither button checked.
                if (this.btnSystemClockJ2.Checked) {
                    return SystemClockType.J2;
                } else {
                    return SystemClockType.J3;
                }
            }
            set 
            {
                if (value == SystemClockType.J2) {
                    this.btnSystemClockJ2.Checked = true;
                    this.btnSystemClockJ3.Checked = false;
                } else {
                    this.btnSystemClockJ2.Checked = false;
                    this.btnSystemClockJ3.Checked = true;
                }
            }
        }

        public bool BusPowerDown 
        {
            get { return this.btnBusPowerDownJ2.Checked; }
            set
            {
                // Both buttons are set explicitly; each change of Checked can raise its
                // CheckedChanged handler and so a settings notification.
                this.btnBusPowerDownNone.Checked = !value;
                this.btnBusPowerDownJ2.Checked = value;
            }
        }

        public bool EnableDataCaptureControls 
        {
            get { return this.ckbEnableDataCaptureControls.Checked; }
            set 
            { 
                this.ckbEnableDataCaptureControls.Checked = value;
                // Assigning Checked only fires enableDataCaptureControlsChanged when the value
                // changes, so this call keeps the group in step even when it does not.
                updateDataCaptureControls();
            }
        }

        public bool IsRampEnabled
        {
            get { return chkIsRampEnabled.Checked; }
            set { chkIsRampEnabled.Checked = value; }
        }

        public bool IsTriggerEnabled
        {
            get { return chkIsTriggerEnabled.Checked; }
            set { chkIsTriggerEnabled.Checked = value; }
        }

        public SPIClockRateType SPIClockRate
        {
            get
            {
                if (this.btnSPIClockRateSlow.Checked)
                {
                    return SPIClockRateType.Slow;
                }
                else
                {
                    return SPIClockRateType.Fast;
                }
            }
            set
            {
                // Fast is always the opposite of Slow, so the pair never ends up both checked or
                // both clear through this setter.
                this.btnSPIClockRateSlow.Checked = value == SPIClockRateType.Slow;
                this.btnSPIClockRateFast.Checked = !this.btnSPIClockRateSlow.Checked;
            }
        }

        #endregion

        #region Events

        public event EventHandler NotifySettingsChanged;
        protected void OnNotifySettingsChanged(EventArgs e)
        {
            // No subscribers leaves the event null, so the check avoids a NullReferenceException.
            if (this.NotifySettingsChanged != null)
                this.NotifySettingsChanged(this, e);
        }

        #endregion
        
        #region Methods

        public Control AsControl()
        {
            return this;
        }

        #endregion

        #endregion

        #region Private Functions
        private void InitializeDataFormatMode()
        {
            // Item order must match DataFormatModeType indexes 0 to 2.
            this.cmbDataFormatMode.Items.AddRange(new object[] { "Single Bus DDR Rise/Fall", 
                "Single Bus DDR Even/Odd", "Dual Bus SDR" });

            if (this.HasDebugData) {
                this.cmbDataFormatMode.Items.Add("Dual Bus DDR");
                // With debug data the default is Dual Bus DDR (index 3); otherwise it is Single
                // Bus DDR Rise/Fall (index 0).
                this.cmbDataFormatMode.SelectedIndex = 3;
            } else {
                this.cmbDataFormatMode.SelectedIndex = 0;
            }
        }

        private void InitializePingPongSelection()
        {
            this.cmbPingSelection.Items.AddRange((object[])this.m_sub_channels);
            this.cmbPingSelection.SelectedIndex = 0;
            this.cmbPongSelection.Items.AddRange((object[])this.m_sub_channels);
            this.cmbPongSelection.SelectedIndex = 0;
        }

        private void InitializeTestFileComponent()
        {
            this.testFileControl.DefaultExt = "*.dat";
            // Replaces the filter set in the designer with a three-entry list that leaves out Xml
            // files.
            this.testFileControl.Filter = "Data Files|*.dat|Text Files|*.txt|All Files|*.*";
        }

        private void InitializeEventHandlers()
        {
            this.testFileControl.NotifySettingsChanged += new EventHandler(testFileControlSettingsChanged);
        }

        private void InitializeComponentVisibility()
        {            
            this.chkIsRampEnabled.Visible = true;
            this.chkIsTriggerEnabled.Visible = true;

            // Board C keeps the format, clock and bus panels at their designer slots, hides the
            // fuse and SPI controls, and moves the ramp check box up into the fuse slot (Y 106)
            // and the trigger check box into the ramp slot (Y 128).
            if (this.BoardType == ADCEvalBase.EvalBoardType.C)
            {
                this.chkEnableKilopassFuse.Visible = false;
                this.pnlSPIClockRate.Visible = false;
                this.pnlBusPowerDown.Visible = true;
                this.pnlSystemClock.Visible = true;
                this.pnlDataFormatMode.Visible = true;
                this.Reposition(this.pnlDataFormatMode, this.m_data_format_mode_location);
                this.Reposition(this.pnlSystemClock, this.m_system_clock_location);
                this.Reposition(this.pnlBusPowerDown, this.m_bus_power_down_location);
                this.Reposition(this.chkIsRampEnabled, this.m_kilopass_fuse_location);
                this.Reposition(this.chkIsTriggerEnabled, this.m_debug_ramp_default_location);
                this.grpDataCaptureControls.Height = 150;
            }
            else {
                // Other boards hide the three panels and stack the fuse, ramp and trigger check
                // boxes in the slots they freed: Y 17, 46 and 74 with the designer layout.
                this.chkEnableKilopassFuse.Visible = true;
                this.pnlSPIClockRate.Visible = true;
                this.pnlBusPowerDown.Visible = false;
                this.pnlSystemClock.Visible = false;
                this.pnlDataFormatMode.Visible = false;
                this.Reposition(this.chkEnableKilopassFuse, this.m_data_format_mode_location);
                this.Reposition(this.chkIsRampEnabled, this.m_system_clock_location);
                this.Reposition(this.chkIsTriggerEnabled, this.m_bus_power_down_location);

                // The SPI panel goes 10 pixels above the saved fuse slot, so with the designer
                // fuse at Y 106 it lands at Y 96 and fits inside the 125-pixel group.
                Point location = this.m_kilopass_fuse_location;
                location.Y = location.Y - 10;
                this.Reposition(this.pnlSPIClockRate, location);

                this.grpDataCaptureControls.Height = 125;
            }
        }

        /// <summary>
        /// Only the vertical position is taken from the slot; X stays as it was. For example, the
        /// fuse check box at (107, 106) moved to the format slot (1, 17) ends up at (107, 17).
        /// </summary>
        private void Reposition(Control control, Point point)
        {
            point.X = control.Location.X;
            control.Location = point;
        }
        #endregion

        #region Event Handlers

        private void testFileControlSettingsChanged(object sender, EventArgs e)
        {
            // Using a test file and enabling the capture controls exclude each other, so this
            // clears the capture check box, whose own handler then runs too.
            if (this.testFileControl.chkUseTestDataFile.Checked)
                this.ckbEnableDataCaptureControls.Checked = false;

            this.updateDataCaptureControls();
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void enableDataCaptureControlsChanged(object sender, EventArgs e)
        {
            // The reverse of the rule in testFileControlSettingsChanged: enabling capture controls
            // switches off test file use.
            if (this.ckbEnableDataCaptureControls.Checked)
                this.testFileControl.chkUseTestDataFile.Checked = false;

            this.updateDataCaptureControls();

            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void updateDataCaptureControls()
        {
            // The group is usable only when the check box is both enabled and checked, so
            // disabling the check box from elsewhere also locks the group.
            this.grpDataCaptureControls.Enabled = this.ckbEnableDataCaptureControls.Enabled && 
                this.ckbEnableDataCaptureControls.Checked;
        }

        #endregion

        #region UI Event Handlers

        /// <summary>
        /// Each handler in this region only forwards the change as a settings notification; nothing
        /// here reads the new value.
        /// </summary>
        private void cmbPingSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void cmbPongSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void cmbDataFormatMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }                

        /// <summary>
        /// Switching between the two clock buttons fires both handlers, one for the button cleared
        /// and one for the button set, so subscribers get two notifications for one change.
        /// </summary>
        private void btnSystemClockJ3_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void btnSystemClockJ2_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        /// <summary>
        /// As with the clock buttons, one switch of bus power down raises two notifications.
        /// </summary>
        private void btnBusPowerDownNone_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void btnBusPowerDownJ2_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void chkEnableKilopassFuse_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        /// <summary>
        /// Ramp and trigger check boxes notify on every toggle, whether the user or a property
        /// setter changed them.
        /// </summary>
        private void chkIsRampEnabled_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void chkIsTriggerEnabled_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        /// <summary>
        /// The slow and fast handlers pair up the same way, so setting SPIClockRate to a new value
        /// can notify twice.
        /// </summary>
        private void btnSPIClockRateSlow_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        private void btnSPIClockRateFast_CheckedChanged(object sender, EventArgs e)
        {
            this.OnNotifySettingsChanged(new EventArgs());
        }

        #endregion
}
       
}
