/*
 * Builds the Aether settings panel: a test data file picker, and a checkbox that gates a group of
 * standard FPGA data capture controls. The two choices exclude each other, because checking either
 * one clears the other. Every change re-evaluates the group's Enabled state and then raises
 * NotifySettingsChanged to the host. With isInternal false, the file picker is hidden and the
 * checkbox and group move up to fill its place. The host reads the outcome through
 * EnableDataCaptureControls, AdcStandardFpgaControl and the public testFileControl.
 */
using System;
using System.Windows.Forms;

namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>Control for manipulating Aether settings.</summary>
    internal class AetherControl : UserControl, ISettingsControl
    {
        #region Event Handlers
        /// <summary>
        /// Holds the subscribers added through NotifySettingsChanged; only OnNotifySettingsChanged
        /// calls it.
        /// </summary>
        event EventHandler _changed;
        #endregion


        #region Components
        private System.ComponentModel.IContainer components;
        private OpenFileDialog ofdOpenTestDataFile;
        #endregion

        private CheckBox chkEnableDataCaptureControls;
        private GroupBox grpDataCaptureControls;
        public TestFileControl testFileControl;
        private ADCStandardFPGAControl adcStandardFPGAControl;

        public AetherControl(bool isInternal) {
            InitializeComponent();
            InitializeEventHandlers();
            // Runs after InitializeComponent, so the text/data filter replaces the designer's
            // "*.xml" filter.
            InitializeTestFileComponent();
            // Must follow InitializeComponent because it reads the designer-set locations.
            InitializeComponentVisibility(isInternal);
        }

        /// <summary>
        /// Reference to the DataCaptureControls.
        /// </summary>
        public ADCStandardFPGAControl AdcStandardFpgaControl
        {
            // This instance lives inside grpDataCaptureControls, so the UI disables it together
            // with that group.
            get { return adcStandardFPGAControl; }
        }

        /// <summary>
        /// Gets/Sets the internal data capture controls.
        /// </summary>
        public bool EnableDataCaptureControls {
            get {
                return chkEnableDataCaptureControls.Checked;
            }
            set {
                chkEnableDataCaptureControls.Checked = value;
                // Setting Checked to the same value raises no CheckedChanged, so the group state
                // is refreshed explicitly.
                updateDataCaptureControls();
            }
        }

        #region Private Methods

        private void InitializeEventHandlers() {
            // Needs testFileControl to exist, so the constructor calls this only after
            // InitializeComponent.
            testFileControl.NotifySettingsChanged += testFileControlSettingsChanged;
        }

        private void InitializeDebugMode() {
        }

        private void InitializeTestFileComponent() {
            // Filter entries come in description|pattern pairs, giving three choices: text, data
            // and all files.
            testFileControl.DefaultExt = "*.txt";
            testFileControl.Filter = "Text Files|*.txt|Data Files|*.dat|All Files|*.*";
        }

        private void InitializeComponentVisibility(bool isInternal) {
            testFileControl.Visible = isInternal;
            if (!isInternal) {
                // Adjust the data capture control to match the vertical position of the test file control.
                var dataCaptureLocation = grpDataCaptureControls.Location;
                // Only Y changes. The designer's X position is kept.
                dataCaptureLocation.Y = testFileControl.pnlTestDataFile.Location.Y;
                grpDataCaptureControls.Location = dataCaptureLocation;
                
                // Move the Enable Data Capture Controls to where the Use Test Data File checkbox was located.
                chkEnableDataCaptureControls.Location = testFileControl.chkUseTestDataFile.Location;
            }
        }

        #endregion        

        #region Event Handling

        /// <summary>
        /// Unchecking chkEnableDataCaptureControls re-enters enableDataCaptureControlsChanged. That
        /// pass sees it unchecked, so the two handlers do not loop.
        /// </summary>
        private void testFileControlSettingsChanged(object sender, EventArgs e) {
            // Only one of UseTestDataFile or EnableDataCaptureControls should be selected.
            if (testFileControl.chkUseTestDataFile.Checked)
                chkEnableDataCaptureControls.Checked = false;

            // Trace: data capture is on and a change arrives with the test file checked. The
            // uncheck above runs enableDataCaptureControlsChanged, which notifies once. Then these
            // two lines run and notify again, so listeners see two events for one change.
            updateDataCaptureControls();
            OnNotifySettingsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Mirror of testFileControlSettingsChanged: checking this box clears the test data file
        /// option, so at most one is on.
        /// </summary>
        private void enableDataCaptureControlsChanged(object sender, EventArgs e) {
            if (chkEnableDataCaptureControls.Checked) {
                testFileControl.chkUseTestDataFile.Checked = false;
            }

            updateDataCaptureControls();
            OnNotifySettingsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Called by both handlers and the EnableDataCaptureControls setter, so the group always
        /// follows the checkbox.
        /// </summary>
        private void updateDataCaptureControls() {
            // A disabled checkbox keeps the group disabled even while checked.
            grpDataCaptureControls.Enabled = chkEnableDataCaptureControls.Enabled && chkEnableDataCaptureControls.Checked;
        }

        protected void OnNotifySettingsChanged(EventArgs e) {
            // The local copy keeps an unsubscribe on another thread from making the delegate null
            // between the check and the call.
            var handler = _changed;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region ISettingsControl Members

        public Control AsControl() {
            return this;
        }

        /// <summary>
        /// Subscribers land in _changed, so all notices from this panel go through
        /// OnNotifySettingsChanged.
        /// </summary>
        public event System.EventHandler NotifySettingsChanged {
            add { _changed += value; }
            remove { _changed -= value; }
        }
        #endregion

        #region Component Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>Creates the device interface.</summary>
        private void InitializeComponent()
        {
            this.ofdOpenTestDataFile = new System.Windows.Forms.OpenFileDialog();
            this.chkEnableDataCaptureControls = new System.Windows.Forms.CheckBox();
            this.grpDataCaptureControls = new System.Windows.Forms.GroupBox();
            this.testFileControl = new RALDAREN.ADC.Device.Settings.TestFileControl();
            this.adcStandardFPGAControl = new RALDAREN.ADC.Device.Settings.ADCStandardFPGAControl();
            this.grpDataCaptureControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // ofdOpenTestDataFile
            // 
            this.ofdOpenTestDataFile.DefaultExt = "*.xml";
            this.ofdOpenTestDataFile.Filter = "(*.xml)|*.xml";
            this.ofdOpenTestDataFile.Title = "Open Test Data File";
            // 
            // chkEnableDataCaptureControls
            // 
            this.chkEnableDataCaptureControls.AutoSize = true;
            this.chkEnableDataCaptureControls.Location = new System.Drawing.Point(102, 63);
            this.chkEnableDataCaptureControls.Name = "chkEnableDataCaptureControls";
            this.chkEnableDataCaptureControls.Size = new System.Drawing.Size(166, 17);
            this.chkEnableDataCaptureControls.TabIndex = 39;
            this.chkEnableDataCaptureControls.Text = "Enable Data Capture Controls";
            this.chkEnableDataCaptureControls.UseVisualStyleBackColor = true;
            this.chkEnableDataCaptureControls.CheckedChanged += new System.EventHandler(this.enableDataCaptureControlsChanged);
            // 
            // grpDataCaptureControls
            // 
            this.grpDataCaptureControls.Controls.Add(this.adcStandardFPGAControl);
            this.grpDataCaptureControls.Enabled = false;
            this.grpDataCaptureControls.Location = new System.Drawing.Point(6, 86);
            this.grpDataCaptureControls.Name = "grpDataCaptureControls";
            this.grpDataCaptureControls.Size = new System.Drawing.Size(452, 92);
            this.grpDataCaptureControls.TabIndex = 38;
            this.grpDataCaptureControls.TabStop = false;
            this.grpDataCaptureControls.Text = "Data Capture Controls";
            // 
            // testFileControl
            // 
            this.testFileControl.DefaultExt = "*.xml";
            this.testFileControl.Filter = "(*.xml)|*.xml";
            this.testFileControl.Location = new System.Drawing.Point(0, 4);
            this.testFileControl.Name = "testFileControl";
            this.testFileControl.Size = new System.Drawing.Size(460, 54);
            this.testFileControl.TabIndex = 40;
            this.testFileControl.TestDataFile = "";
            this.testFileControl.UseTestDataFile = false;
            // 
            // adcStandardFPGAControl
            // 
            this.adcStandardFPGAControl.DataCaptureControls = RALDAREN.ADC.Device.Settings.ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.adcStandardFPGAControl.IsRampEnabled = false;
            this.adcStandardFPGAControl.IsTriggerEnabled = false;
            this.adcStandardFPGAControl.Location = new System.Drawing.Point(5, 19);
            this.adcStandardFPGAControl.Name = "adcStandardFPGAControl";
            this.adcStandardFPGAControl.Size = new System.Drawing.Size(332, 66);
            this.adcStandardFPGAControl.SPIClockRate = RALDAREN.ADC.Device.Settings.ADCStandardFPGAControl.SPIClockRateType.Slow;
            this.adcStandardFPGAControl.TabIndex = 19;
            // 
            // AetherControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.testFileControl);
            this.Controls.Add(this.chkEnableDataCaptureControls);
            this.Controls.Add(this.grpDataCaptureControls);
            this.Name = "AetherControl";
            this.Size = new System.Drawing.Size(464, 188);
            this.grpDataCaptureControls.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
