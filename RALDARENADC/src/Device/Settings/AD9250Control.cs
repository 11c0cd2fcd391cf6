/*
 * Builds the AD9250 settings panel: a test data file picker on top and, below it, a checkbox that
 * gates a group holding the standard FPGA data capture controls. The two options are mutually
 * exclusive, because checking either one clears the other. Each change refreshes the group's
 * Enabled state and then raises NotifySettingsChanged for whoever hosts the panel. With isInternal
 * false, the file picker is hidden and the checkbox and group move up into its space. Callers read
 * the result through EnableDataCaptureControls, AdcStandardFpgaControl and the public
 * testFileControl.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>Control for manipulating AD9250 settings.</summary>
    internal class AD9250Control : UserControl, ISettingsControl
    {
        #region Event Handlers
        /// <summary>
        /// Backing delegate for the NotifySettingsChanged accessors; only OnNotifySettingsChanged
        /// invokes it.
        /// </summary>
        event EventHandler _changed;
        #endregion


        #region Components
        private System.ComponentModel.IContainer components;
        private GroupBox grpDataCaptureControls;
        private CheckBox chkEnableDataCaptureControls;
        public TestFileControl testFileControl;
        private ADCStandardFPGAControl adcStandardFPGAControl;
        #endregion


        #region Component Designer
        /// <summary>
        /// Creates and places the child controls. The group starts disabled to match the unchecked
        /// checkbox, and the xml filter set here is later overwritten by
        /// InitializeTestFileComponent.
        /// </summary>
        private void InitializeComponent() {
            this.grpDataCaptureControls = new System.Windows.Forms.GroupBox();
            this.chkEnableDataCaptureControls = new System.Windows.Forms.CheckBox();
            this.testFileControl = new RALDAREN.ADC.Device.Settings.TestFileControl();
            this.adcStandardFPGAControl = new RALDAREN.ADC.Device.Settings.ADCStandardFPGAControl();
            this.grpDataCaptureControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDataCaptureControls
            // 
            this.grpDataCaptureControls.Controls.Add(this.adcStandardFPGAControl);
            this.grpDataCaptureControls.Enabled = false;
            this.grpDataCaptureControls.Location = new System.Drawing.Point(8, 88);
            this.grpDataCaptureControls.Name = "grpDataCaptureControls";
            this.grpDataCaptureControls.Size = new System.Drawing.Size(452, 95);
            this.grpDataCaptureControls.TabIndex = 14;
            this.grpDataCaptureControls.TabStop = false;
            this.grpDataCaptureControls.Text = "Data Capture Controls";
            // 
            // chkEnableDataCaptureControls
            // 
            this.chkEnableDataCaptureControls.AutoSize = true;
            this.chkEnableDataCaptureControls.Location = new System.Drawing.Point(105, 65);
            this.chkEnableDataCaptureControls.Name = "chkEnableDataCaptureControls";
            this.chkEnableDataCaptureControls.Size = new System.Drawing.Size(166, 17);
            this.chkEnableDataCaptureControls.TabIndex = 15;
            this.chkEnableDataCaptureControls.Text = "Enable Data Capture Controls";
            this.chkEnableDataCaptureControls.UseVisualStyleBackColor = true;
            this.chkEnableDataCaptureControls.CheckedChanged += new System.EventHandler(this.enableDataCaptureControlsChanged);
            // 
            // testFileControl
            // 
            this.testFileControl.DefaultExt = "*.xml";
            this.testFileControl.Filter = "(*.xml)|*.xml";
            this.testFileControl.Location = new System.Drawing.Point(0, 1);
            this.testFileControl.Name = "testFileControl";
            this.testFileControl.Size = new System.Drawing.Size(460, 59);
            this.testFileControl.TabIndex = 16;
            this.testFileControl.TestDataFile = "";
            this.testFileControl.UseTestDataFile = false;
            // 
            // adcStandardFPGAControl
            // 
            this.adcStandardFPGAControl.DataCaptureControls = RALDAREN.ADC.Device.Settings.ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.adcStandardFPGAControl.IsRampEnabled = false;
            this.adcStandardFPGAControl.IsTriggerEnabled = false;
            this.adcStandardFPGAControl.Location = new System.Drawing.Point(6, 19);
            this.adcStandardFPGAControl.Name = "adcStandardFPGAControl";
            this.adcStandardFPGAControl.Size = new System.Drawing.Size(238, 71);
            this.adcStandardFPGAControl.SPIClockRate = RALDAREN.ADC.Device.Settings.ADCStandardFPGAControl.SPIClockRateType.Slow;
            this.adcStandardFPGAControl.TabIndex = 0;
            // 
            // AD9250Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.testFileControl);
            this.Controls.Add(this.chkEnableDataCaptureControls);
            this.Controls.Add(this.grpDataCaptureControls);
            this.Name = "AD9250Control";
            this.Size = new System.Drawing.Size(466, 189);
            this.grpDataCaptureControls.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        public AD9250Control(bool isInternal)
        {
            // Initialization order matters. The filter override and the layout moves both need the
            // designer controls to exist.
            InitializeComponent();
            // Subscribing needs testFileControl to exist already, so this call cannot come before
            // InitializeComponent.
            InitializeEventHandlers();
            InitializeTestFileComponent();
            InitializeComponentVisibility(isInternal);
        }

        /// <summary>
        /// Reference to the DataCaptureControls.
        /// </summary>
        public ADCStandardFPGAControl AdcStandardFpgaControl
        {
            // The same instance sits inside grpDataCaptureControls, so it is disabled in the UI
            // whenever that group is.
            get { return adcStandardFPGAControl; }
        }

        /// <summary>
        /// Gets/Sets the internal data capture controls.
        /// </summary>
        public bool EnableDataCaptureControls
        {
            get
            {
                return chkEnableDataCaptureControls.Checked;
            }
            set
            {
                // Assigning the current value raises no CheckedChanged, so the group is refreshed
                // here directly.
                chkEnableDataCaptureControls.Checked = value;
                updateDataCaptureControls();
            }
        }

        #region Private Methods

        private void InitializeEventHandlers()
        {
            // Routes the file picker's change notices into this panel's exclusivity rule and on to
            // its own NotifySettingsChanged.
            testFileControl.NotifySettingsChanged += testFileControlSettingsChanged;
        }

        private void InitializeComponentVisibility(bool isInternal)
        {
            testFileControl.Visible = isInternal;
            if (!isInternal)
            {
                // Adjust the data capture control to match the vertical position of the test file control.
                var dataCaptureLocation = grpDataCaptureControls.Location;
                // Only Y moves, to take the place left by the hidden test file panel.
                dataCaptureLocation.Y = testFileControl.pnlTestDataFile.Location.Y;
                grpDataCaptureControls.Location = dataCaptureLocation;

                // Move the Enable Data Capture Controls to where the Use Test Data File checkbox was located.
                chkEnableDataCaptureControls.Location = testFileControl.chkUseTestDataFile.Location;
            }
        }

        private void InitializeTestFileComponent()
        {
            // Replaces the designer's "*.xml" filter with text files.
            testFileControl.DefaultExt = "*.txt";
            testFileControl.Filter = "Text Files|*.txt|All Files|*.*";
        }

        #endregion

        #region Event Handling

        private void testFileControlSettingsChanged(object sender, EventArgs e)
        {
            // Only one of UseTestDataFile or EnableDataCaptureControls should be selected.
            if (testFileControl.chkUseTestDataFile.Checked)
                chkEnableDataCaptureControls.Checked = false;

            // Trace: data capture is on and a notice arrives here with the test file checked.
            // Unchecking chkEnableDataCaptureControls runs its handler first, and that handler
            // raises one notification. Then this line and the next run and raise a second one, so
            // listeners receive two events for one change.
            updateDataCaptureControls();
            OnNotifySettingsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Checking this box clears the test data file option. The re-entry from that change sees
        /// it unchecked and stops.
        /// </summary>
        private void enableDataCaptureControlsChanged(object sender, EventArgs e)
        {
            if (chkEnableDataCaptureControls.Checked)
            {
                testFileControl.chkUseTestDataFile.Checked = false;
            }

            updateDataCaptureControls();
            OnNotifySettingsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Shared by both handlers and the EnableDataCaptureControls setter, so the group never
        /// lags behind the checkbox.
        /// </summary>
        private void updateDataCaptureControls()
        {
            // Both Enabled and Checked are required. Disabling the checkbox also disables the
            // group.
            grpDataCaptureControls.Enabled = chkEnableDataCaptureControls.Enabled && chkEnableDataCaptureControls.Checked;
        }

        protected void OnNotifySettingsChanged(EventArgs e)
        {
            // Copying the delegate to a local before the null test keeps a concurrent unsubscribe
            // from making it null between the test and the call.
            var handler = _changed;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region ISettingsControl Members

        public Control AsControl()
        {
            return this;
        }

        /// <summary>
        /// Explicit accessors keep subscribers in _changed, so every notice from this panel goes
        /// through OnNotifySettingsChanged.
        /// </summary>
        public event System.EventHandler NotifySettingsChanged
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }
        #endregion
    }
}
