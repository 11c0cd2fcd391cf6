/*
 * Puts a FIFO board's capture on screen as a source block with two real-waveform outputs, slot 0
 * for channel A and slot 1 for channel B. The controls hold the settings: sample frequency, sample
 * count, channel checkboxes and device. The validation handlers check each value and raise a
 * data-change notice; the values themselves are read from the controls when needed. ProcessData
 * fills the board once for all checked channels, then reads each channel into its output while
 * change events are held off. One FIFO4x object holds device index, fill mode and delay; the
 * settings dialog shares it and the XML save and load read and write it.
 */
using System;
using Microsoft.VisualBasic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using RALDAREN.ADC;
using BaseBlockControls;
using DotNETRoutines;
using CustomForms;
using WireDataTypes;
using CustomDrawing;


namespace EvalADC.Blocks
{
    [RALDAREN.DisplayInfo("FIFO4.x Interface", "Provides an interface to Example Instruments' FIFO4 or FIFO4.1 Board.", "Board Interfaces")]
    public class SB_FIFO4x : SourceBlock
    {

        #region "Constructors / Destructor"
        /// <summary>
        /// The order matters: the controls must exist before the checkboxes and combos are set, and
        /// mFIFO must exist before RefreshDeviceNames reads its DeviceIndex.
        /// </summary>
        public SB_FIFO4x() : base()
        {
            // Two outputs are made: slot 0 for channel A and slot 1 for channel B. These match the
            // fixed node count of 2 on pnlOutput.
            mO_Samples = new WD_Samples[2];
            InitializeComponent();
            mFIFO = new FIFO4x();
            mFIFO.Channel = FIFO4x.FIFOChannel.A;
            mFIFO.DeviceIndex = 0;
            mFIFO.FillMode = FIFO4x.FIFOFillMode.NoSuspend;
            mFIFO.FillDelay = 20;
            mFIFO.OutputWidth = FIFO4x.FIFOOutputWidth.OW_16Bit;
            mFIFO.ShowErrorMessages = true;
            RefreshDeviceNames();
            chkChannelA.Checked = Convert.ToBoolean(Convert.ToInt32(mFIFO.Channel) & Convert.ToInt32(true));
            chkChannelB.Checked = Convert.ToBoolean(Convert.ToInt32(mFIFO.Channel) & Convert.ToInt32(FIFO4x.FIFOChannel.B));
            mO_Samples[0] = new WD_WaveformReal();
            mO_Samples[1] = new WD_WaveformReal();
            // The frequency box starts with the default rate of a new waveform, shown in MHz.
            txtFSamp.Text = mO_Samples[0].get_SampleFreq(DotNETRoutines.Constants.FreqUnits.MHz).ToString();
            // The list starts at 2^SAMPLE_MIN_POW, which is 1024 samples, selected.
            SetupCombo(cmbSamples, Convert.ToInt32(System.Math.Pow(2, SAMPLE_MIN_POW)), SAMPLE_MIN_POW, SAMPLE_MAX_POW, true);
        }

        /// <summary>
        /// Disposing the designer container also frees the two flat buttons and the tooltip,
        /// because each was created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region "Windows Form Designer generated code"

        internal ComboBox cmbDevice;
        internal TextBox txtFSamp;
        internal Label lblFSamp;
        internal ComboBox cmbSamples;
        internal Label lblSamples;
        internal GroupBox gbDevice;
        internal ToolTip ttFIFO;
        internal CustomForms.FlatButton btnRefresh;
        internal CustomForms.FlatButton btnSettings;
        /// <summary>
        /// Owns btnRefresh, btnSettings and ttFIFO, which are passed it at creation, so Dispose
        /// frees them as a group.
        /// </summary>
        private Container components;
        internal GroupBox gbChannel;
        internal CheckBox chkChannelB;
        internal CheckBox chkChannelA;

        /// <summary>
        /// Each handler is attached right after its control is made. pnlOutput, pnlClient,
        /// pnlResizer, pnlOutline and pnlHeader come from the base block and are only placed and
        /// sized here. The sample combo's tab index reuses SAMPLE_MIN_POW, which is 10.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SB_FIFO4x));
            this.cmbDevice = new System.Windows.Forms.ComboBox();
            this.cmbDevice.Validated += new System.EventHandler(this.cmbDevice_Validated);
            this.txtFSamp = new System.Windows.Forms.TextBox();
            this.txtFSamp.Validating += new System.ComponentModel.CancelEventHandler(this.txtFSamp_Validating);
            this.lblFSamp = new System.Windows.Forms.Label();
            this.cmbSamples = new System.Windows.Forms.ComboBox();
            this.cmbSamples.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSamples_Validating);
            this.lblSamples = new System.Windows.Forms.Label();
            this.gbDevice = new System.Windows.Forms.GroupBox();
            this.gbChannel = new System.Windows.Forms.GroupBox();
            this.chkChannelB = new System.Windows.Forms.CheckBox();
            this.chkChannelB.Validated += new System.EventHandler(this.chkChannel_Validated);
            this.chkChannelA = new System.Windows.Forms.CheckBox();
            this.chkChannelA.Validated += new System.EventHandler(this.chkChannel_Validated);
            this.btnRefresh = new CustomForms.FlatButton(this.components);
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            this.btnSettings = new CustomForms.FlatButton(this.components);
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            this.ttFIFO = new System.Windows.Forms.ToolTip(this.components);
            this.pnlClient.SuspendLayout();
            this.pnlOutline.SuspendLayout();
            this.gbDevice.SuspendLayout();
            this.gbChannel.SuspendLayout();
            this.SuspendLayout();
            //
            //pnlOutput
            //
            this.pnlOutput.Location = new System.Drawing.Point(206, 15);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.NodeCount = 2;
            this.pnlOutput.NodeMaxCount = 2;
            this.pnlOutput.NodeMinCount = 2;
            this.pnlOutput.Size = new System.Drawing.Size(17, 216);
            //
            //pnlClient
            //
            this.pnlClient.Controls.Add(this.cmbSamples);
            this.pnlClient.Controls.Add(this.lblSamples);
            this.pnlClient.Controls.Add(this.txtFSamp);
            this.pnlClient.Controls.Add(this.lblFSamp);
            this.pnlClient.Controls.Add(this.gbDevice);
            this.pnlClient.Controls.Add(this.btnSettings);
            this.pnlClient.Location = new System.Drawing.Point(-1, 15);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(208, 216);
            //
            //pnlResizer
            //
            this.pnlResizer.Location = new System.Drawing.Point(64, 156);
            this.pnlResizer.Name = "pnlResizer";
            //
            //pnlOutline
            //
            this.pnlOutline.Name = "pnlOutline";
            this.pnlOutline.Size = new System.Drawing.Size(224, 232);
            //
            //pnlHeader
            //
            this.pnlHeader.Caption = "FIFO4.x Interface";
            this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(224, 17);
            //
            //cmbDevice
            //
            this.cmbDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevice.Location = new System.Drawing.Point(8, 24);
            this.cmbDevice.Name = "cmbDevice";
            this.cmbDevice.Size = new System.Drawing.Size(144, 21);
            this.cmbDevice.TabIndex = 2;
            this.ttFIFO.SetToolTip(this.cmbDevice, "Select FIFO4 or FIFO4.1 Device");
            //
            //txtFSamp
            //
            this.txtFSamp.BackColor = System.Drawing.SystemColors.Window;
            this.txtFSamp.Location = new System.Drawing.Point(120, 16);
            this.txtFSamp.Name = "txtFSamp";
            this.txtFSamp.Size = new System.Drawing.Size(80, 20);
            this.txtFSamp.TabIndex = 6;
            this.txtFSamp.Text = "";
            //
            //lblFSamp
            //
            this.lblFSamp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblFSamp.Location = new System.Drawing.Point(8, 8);
            this.lblFSamp.Name = "lblFSamp";
            this.lblFSamp.Size = new System.Drawing.Size(96, 32);
            this.lblFSamp.TabIndex = 7;
            this.lblFSamp.Text = "Sample Frequency (MHz):";
            //
            //cmbSamples
            //
            this.cmbSamples.BackColor = System.Drawing.SystemColors.Window;
            this.cmbSamples.Location = new System.Drawing.Point(72, 48);
            this.cmbSamples.Name = "cmbSamples";
            this.cmbSamples.Size = new System.Drawing.Size(96, 21);
            this.cmbSamples.TabIndex = SAMPLE_MIN_POW;
            //
            //lblSamples
            //
            this.lblSamples.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSamples.Location = new System.Drawing.Point(8, 48);
            this.lblSamples.Name = "lblSamples";
            this.lblSamples.Size = new System.Drawing.Size(56, 16);
            this.lblSamples.TabIndex = 11;
            this.lblSamples.Text = "Samples:";
            //
            //gbDevice
            //
            this.gbDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbDevice.Controls.Add(this.gbChannel);
            this.gbDevice.Controls.Add(this.btnRefresh);
            this.gbDevice.Controls.Add(this.cmbDevice);
            this.gbDevice.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbDevice.Location = new System.Drawing.Point(8, 88);
            this.gbDevice.Name = "gbDevice";
            this.gbDevice.Size = new System.Drawing.Size(192, 120);
            this.gbDevice.TabIndex = 12;
            this.gbDevice.TabStop = false;
            this.gbDevice.Text = "Device";
            //
            //gbChannel
            //
            this.gbChannel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbChannel.Controls.Add(this.chkChannelB);
            this.gbChannel.Controls.Add(this.chkChannelA);
            this.gbChannel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbChannel.Location = new System.Drawing.Point(8, 56);
            this.gbChannel.Name = "gbChannel";
            this.gbChannel.Size = new System.Drawing.Size(176, 56);
            this.gbChannel.TabIndex = 4;
            this.gbChannel.TabStop = false;
            this.gbChannel.Text = "Channel Select";
            //
            //chkChannelB
            //
            this.chkChannelB.Location = new System.Drawing.Point(88, 24);
            this.chkChannelB.Name = "chkChannelB";
            this.chkChannelB.Size = new System.Drawing.Size(72, 16);
            this.chkChannelB.TabIndex = 1;
            this.chkChannelB.Text = "B : U101";
            this.ttFIFO.SetToolTip(this.chkChannelB, "FIFO Channel B");
            //
            //chkChannelA
            //
            this.chkChannelA.Location = new System.Drawing.Point(8, 24);
            this.chkChannelA.Name = "chkChannelA";
            this.chkChannelA.Size = new System.Drawing.Size(72, 16);
            this.chkChannelA.TabIndex = 0;
            this.chkChannelA.Text = "A : U201";
            this.ttFIFO.SetToolTip(this.chkChannelA, "FIFO Channel A");
            //
            //btnRefresh
            //
            this.btnRefresh.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnRefresh.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btnRefresh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnRefresh.Image = ((System.Drawing.Image)resources.GetObject("btnRefresh.Image"));
            this.btnRefresh.ImageHoverColor = System.Drawing.Color.Orange;
            this.btnRefresh.ImageHoverStyle = CustomForms.FlatButton.FlatButtonImageHoverStyle.ColorizedImage;
            this.btnRefresh.Location = new System.Drawing.Point(160, 24);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(24, 24);
            this.btnRefresh.TabIndex = 3;
            this.btnRefresh.Text = "FlatButton1";
            this.btnRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRefresh.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.0F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)), System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
            this.btnRefresh.TextHoverColor = System.Drawing.Color.Orange;
            this.btnRefresh.TextHoverStyle = CustomForms.FlatButton.FlatButtonTextHoverStyle.ColorizedText;
            this.ttFIFO.SetToolTip(this.btnRefresh, "Refresh");
            //
            //btnSettings
            //
            this.btnSettings.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnSettings.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btnSettings.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSettings.Image = ((System.Drawing.Image)resources.GetObject("btnSettings.Image"));
            this.btnSettings.ImageHoverColor = System.Drawing.Color.Orange;
            this.btnSettings.ImageHoverStyle = CustomForms.FlatButton.FlatButtonImageHoverStyle.ColorizedImage;
            this.btnSettings.Location = new System.Drawing.Point(176, 48);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(24, 24);
            this.btnSettings.TabIndex = 4;
            this.btnSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSettings.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.0F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)), System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
            this.btnSettings.TextHoverColor = System.Drawing.Color.Orange;
            this.btnSettings.TextHoverStyle = CustomForms.FlatButton.FlatButtonTextHoverStyle.ColorizedText;
            this.ttFIFO.SetToolTip(this.btnSettings, "Settings");
            //
            //SB_FIFO4x
            //
            this.Name = "SB_FIFO4x";
            this.Size = new System.Drawing.Size(224, 232);
            this.pnlClient.ResumeLayout(false);
            this.pnlOutline.ResumeLayout(false);
            this.gbDevice.ResumeLayout(false);
            this.gbChannel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region "Events"
        protected override void pnlClient_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Draws a divider 8 pixels above the device group, spanning its width.
            Routines.DrawDividerLine(e.Graphics, new Point(gbDevice.Left, gbDevice.Top - 8), new Point(gbDevice.Right - 1, gbDevice.Top - 8), Color.Gray, LineStyle.Fixed3DThin);
            // The divider is drawn before the base painting runs.
            base.pnlClient_Paint(sender, e);
        }

        private void btnRefresh_Click(System.Object sender, System.EventArgs e)
        {
            // Rescans the boards and rebuilds the list. A stored index past the new end is pulled
            // back.
            RefreshDeviceNames();
        }

        private void btnSettings_Click(System.Object sender, System.EventArgs e)
        {
            // The dialog edits mFIFO directly, so fill mode and delay changes take effect with no
            // copy-back.
            frmFIFO4x frmFIFO = new frmFIFO4x(mFIFO);
            // The dialog is modal and owned by the host form, so the block waits until it closes.
            frmFIFO.ShowDialog(this.ParentForm);
        }

        /// <summary>
        /// Shared by both checkboxes. No channel value is stored here; GetChannelID reads the boxes
        /// again at capture and save time.
        /// </summary>
        private void chkChannel_Validated(System.Object sender, System.EventArgs e)
        {
            // Any checkbox change marks the block's data as changed.
            base.NotifyDataChange();
        }

        private void cmbDevice_Validated(System.Object sender, System.EventArgs e)
        {
            // The chosen list position goes straight into the board object, so the next fill and
            // capture use that device.
            mFIFO.DeviceIndex = Convert.ToInt16(cmbDevice.SelectedIndex);
            base.NotifyDataChange();
        }

        private void cmbSamples_Validating(object sender, CancelEventArgs e)
        {
            int samples = 0;
            try
            {
                // Text such as "abc", "1.5" or a value beyond the int range throws here and is
                // caught below.
                samples = Convert.ToInt32(cmbSamples.Text);
            }
            catch (Exception)
            {
                e.Cancel = true;
            }
            if (!e.Cancel)
            {
                // Clamps the typed count to the range 1 to 2^SAMPLE_MAX_POW. For example, 300000
                // becomes 262144 and 0 becomes 1. Text that will not parse keeps focus in the box.
                SetupCombo(cmbSamples, Convert.ToInt32(System.Math.Min(System.Math.Max(samples, 1), System.Math.Pow(2, SAMPLE_MAX_POW))), SAMPLE_MIN_POW, SAMPLE_MAX_POW, false);
                base.NotifyDataChange();
            }
        }

        private void txtFSamp_Validating(object sender, CancelEventArgs e)
        {
            double fSamp;
            // Only a positive number is accepted. Zero, negatives and text that will not parse
            // keep focus in the box.
            e.Cancel = !double.TryParse(txtFSamp.Text, out fSamp) || fSamp <= 0;
            if (!e.Cancel)
            {
                base.NotifyDataChange();
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Keeps the sample-count list sorted. With clear set, it rebuilds the list as powers of
        /// two from 2^min_pow_2 to 2^max_pow_2. For 10..18 that gives 1024 up to 262144.
        /// </summary>
        private void SetupCombo(ComboBox combo_box, int samples, int min_pow_2, int max_pow_2, bool clear)
        {
            double test;
            int i;
            // Items added in clear mode are doubles from Math.Pow, and custom entries are ints, so
            // every comparison below goes through Convert.ToInt32.
            ComboBox combo = combo_box;
            if (clear)
            {
                combo.Items.Clear();
                for (i = min_pow_2; i <= max_pow_2; i++)
                    combo.Items.Add(System.Math.Pow(2, i));
            }
            // A value already in the list is just selected and nothing is added or removed.
            for (i = 0; i <= combo.Items.Count - 1; i++)
            {
                if (samples == Convert.ToInt32(combo.Items[i]))
                {
                    combo.SelectedIndex = i;
                    return;
                }
            }
            // At most one entry can be a custom value. It is the first one that is not a power of
            // two in range, and it is dropped before a new custom value is added.
            if (!clear)
            {
                for (i = 0; i <= combo.Items.Count - 1; i++)
                {
                    // Log2 of 3000 is about 11.55, which is not whole, so 3000 counts as custom.
                    // Log2 of 2048 is 11, so 2048 stays. Log2 of 1 is 0, which is below 10, so 1
                    // is custom too.
                    test = DotNETRoutines.Math.Log2(Convert.ToDouble(combo.Items[i]));
                    // Int rounds down, so any fractional log marks the entry as custom.
                    if (test < min_pow_2 | test > max_pow_2 | test != Conversion.Int(test))
                    {
                        combo.Items.RemoveAt(i);
                        break;
                    }
                }
            }
            // Inserts samples before the first larger entry, so 3000 lands between 2048 and 4096.
            // Callers clamp samples to at most 2^max_pow_2, so a larger entry or an equal one
            // always exists.
            for (i = 0; i <= combo.Items.Count - 1; i++)
            {
                if (samples < Convert.ToInt32(combo.Items[i]))
                {
                    combo.Items.Insert(i, samples);
                    combo.SelectedIndex = i;
                    return;
                }
                else if (samples == Convert.ToInt32(combo.Items[i]))
                {
                    combo.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Index is the output slot, 0 or 1, matching the two fixed nodes on pnlOutput.
        /// </summary>
        public override BaseBlockControls.WireData GetOutputData(int Index)
        {
            return mO_Samples[Index];
        }

        public override System.Drawing.Color GetOutputDataColor(int Index)
        {
            return ((WireData)mO_Samples[Index]).WireColor;
        }

        public override bool GetOutputDataReady(int Index)
        {
            return ((WireData)mO_Samples[Index]).DataReady;
        }

        public override System.Type GetOutputDataType(int Index)
        {
            return mO_Samples[Index].GetType();
        }

        private FIFO4x.FIFOChannel GetChannelID()
        {
            // Both boxes unchecked gives 0, with no channel bit set.
            return (chkChannelA.Checked ? FIFO4x.FIFOChannel.A : 0) | (chkChannelB.Checked ? FIFO4x.FIFOChannel.B : 0);
        }

        /// <summary>
        /// Does the reverse of GetChannelID: each box follows its own bit in the saved channel set.
        /// </summary>
        private void SetChannelChecks(FIFO4x.FIFOChannel Channel)
        {
            chkChannelA.Checked = (Channel & FIFO4x.FIFOChannel.A) > 0;
            chkChannelB.Checked = (Channel & FIFO4x.FIFOChannel.B) > 0;
        }

        private void RefreshDeviceNames()
        {
            string[] DevNames;
            // Asks the board driver afresh on every call. The old entries are cleared so the list
            // matches the result.
            DevNames = FIFO4x.FindDeviceNames();
            cmbDevice.Items.Clear();
            if (DevNames.Length != 0)
            {
                for (int i = 0; i <= DevNames.Length - 1; i++)
                    cmbDevice.Items.Add(DevNames[i]);
                // A device index beyond the new list is moved to the last device found.
                if (mFIFO.DeviceIndex >= cmbDevice.Items.Count)
                    mFIFO.DeviceIndex = Convert.ToInt16(cmbDevice.Items.Count - 1);
                // For example, with a stored index of 3 and two devices found, the index becomes 1
                // and the second device is selected.
                cmbDevice.SelectedIndex = mFIFO.DeviceIndex;
            }
            else
            {
                // With no boards, a placeholder entry is shown and the index goes back to 0, so
                // the combo always has a selection.
                cmbDevice.Items.Add("No Devices Present");
                cmbDevice.SelectedIndex = 0;
                mFIFO.DeviceIndex = 0;
            }
        }

        /// <summary>
        /// Captures the checked channels in order A then B. When neither box is checked, minChannel
        /// is B and maxChannel is A, so minChannel &gt; maxChannel and the method returns false
        /// without touching the board. The index i - 1 assumes each channel value is one above its
        /// output slot in mO_Samples.
        /// </summary>
        public override bool ProcessData()
        {
            bool retVal;
            int[] samps;
            int i;
            int minChannel = Convert.ToInt32(chkChannelA.Checked ? FIFO4x.FIFOChannel.A : FIFO4x.FIFOChannel.B);
            int maxChannel = Convert.ToInt32(chkChannelB.Checked ? FIFO4x.FIFOChannel.B : FIFO4x.FIFOChannel.A);
            if (minChannel <= maxChannel)
            {
                mFIFO.Channel = GetChannelID();
                // Lets the board object post its own progress to the block's status sink.
                mFIFO.SetNotify(StatusNotify);
                // SetMessage hands back the message it replaces; that is kept in tmp and restored
                // after the capture.
                StatusMessage tmp = StatusNotify.SetMessage(new StatusMessage("Filling FIFO(s)...", StatusConstants.Busy));
                if (retVal = mFIFO.FillFIFOs())
                {
                    // Change events are held off while the frequency and samples are written. They
                    // are switched back on only after every selected channel has been captured.
                    for (i = minChannel; i <= maxChannel; i++)
                    {
                        mO_Samples[i - 1].ThrowDataChangedEvent = false;
                        // The frequency is the MHz text as typed, read with Val, which takes the
                        // leading number.
                        mO_Samples[i - 1].SampleFreq = Conversion.Val(txtFSamp.Text);
                    }
                    for (i = minChannel; i <= maxChannel; i++)
                    {
                        StatusNotify.SetMessage(new StatusMessage("Capturing " + cmbSamples.Text + " samples from FIFO Channel " + (i == Convert.ToInt32(FIFO4x.FIFOChannel.A) ? "A" : "B") + "...", StatusConstants.Busy));
                        // The board is told about all selected channels for the fill. Each capture
                        // then reads one channel at a time.
                        mFIFO.Channel = (FIFO4x.FIFOChannel)i;
                        // The count is taken from the combo text, e.g. "1024". Validating has
                        // already clamped it to a whole number between 1 and 262144.
                        samps = mFIFO.CaptureFIFO(Convert.ToInt32(Conversion.Val(cmbSamples.Text)));
                        mO_Samples[i - 1].InitData(samps);
                        // An empty capture leaves that output not ready, so downstream blocks can
                        // tell it holds no data.
                        mO_Samples[i - 1].SetDataReady(samps.Length > 0);
                    }
                    for (i = minChannel; i <= maxChannel; i++)
                    {
                        mO_Samples[i - 1].ThrowDataChangedEvent = true;
                    }
                    // Puts back the status message that was showing before the fill began.
                    StatusNotify.SetMessage(tmp);
                    retVal = true;
                }
                else
                {
                    // The fill failed, so the outputs keep their earlier data and ready state.
                    retVal = false;
                }
            }
            else
            {
                // No channel is checked, so nothing is sent to the board.
                retVal = false;
            }
            return retVal;
        }

        public override bool CheckSetup()
        {
            // Uses non-short-circuit &, so the device count is always queried even when a text
            // value is invalid.
            return FIFO4x.GetDeviceCount() >= 1 & Conversion.Val(txtFSamp.Text) > 0 & Conversion.Val(cmbSamples.Text) > 0;
        }

        protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            bool retVal = false;
            // Any missing element or bad value throws and returns false. Settings read before that
            // point stay applied.
            if (base.OnLoadConfig(xmlConfig, xmlElem))
            {
                try
                {
                    // The file stores the frequency in Hz while the box shows MHz. The value is
                    // divided by FreqUnits.MHz here and multiplied by it on save.
                    txtFSamp.Text = (Conversion.Val(xmlElem["SampleFrequency"].FirstChild.Value) / Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz)).ToString();
                    // A non-integer count throws here. The frequency set on the line above stays
                    // applied.
                    int Samples = Convert.ToInt32(xmlElem["Samples"].FirstChild.Value);
                    SetupCombo(cmbSamples, Convert.ToInt32(System.Math.Min(System.Math.Max(Samples, 1), System.Math.Pow(2, SAMPLE_MAX_POW))), SAMPLE_MIN_POW, SAMPLE_MAX_POW, false);
                    // Expects the enum name as OnSaveConfig writes it. An unknown name throws.
                    SetChannelChecks((FIFO4x.FIFOChannel)Enum.Parse(typeof(FIFO4x.FIFOChannel), xmlElem["Channel"].FirstChild.Value));
                    string Device = xmlElem["Device"].FirstChild.Value;
                    // A saved device that is no longer listed is ignored, and the current
                    // selection is kept.
                    if (cmbDevice.Items.Contains(Device))
                        cmbDevice.SelectedItem = Device;
                    // Set from whatever is now selected, so a saved device that is not listed
                    // leaves the board on the current selection.
                    mFIFO.DeviceIndex = Convert.ToInt16(cmbDevice.SelectedIndex);
                    mFIFO.FillMode = (FIFO4x.FIFOFillMode)Enum.Parse(typeof(FIFO4x.FIFOFillMode), xmlElem["FillMode"].FirstChild.Value);
                    // Val then Int keeps only the whole part of the delay.
                    mFIFO.FillDelay = Convert.ToInt32(Conversion.Int(Conversion.Val(xmlElem["FillDelay"].FirstChild.Value)));
                    retVal = true;
                }
                catch (Exception)
                {
                }
            }
            return retVal;
        }

        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
        {
            XmlElement node;
            // The base block writes its own elements first. Loading looks each element up by name,
            // so order doesn't matter there.
            base.OnSaveConfig(xmlConfig, xmlElem);
            node = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("SampleFrequency"));
            node.AppendChild(xmlConfig.CreateTextNode((Conversion.Val(txtFSamp.Text) * Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz)).ToString()));
            node = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Samples"));
            // This writes the selected list entry and not the text. Validating must have run first
            // so the two agree.
            node.AppendChild(xmlConfig.CreateTextNode(cmbSamples.SelectedItem.ToString()));
            node = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Channel"));
            // The channel set is written by enum name and read back with Enum.Parse.
            node.AppendChild(xmlConfig.CreateTextNode(GetChannelID().ToString()));
            node = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Device"));
            // The visible text is saved. With no boards this is the placeholder, which matches
            // again on load only if the list shows the placeholder then too.
            node.AppendChild(xmlConfig.CreateTextNode(cmbDevice.Text));
            node = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("FillMode"));
            node.AppendChild(xmlConfig.CreateTextNode(mFIFO.FillMode.ToString()));
            node = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("FillDelay"));
            node.AppendChild(xmlConfig.CreateTextNode(mFIFO.FillDelay.ToString()));
            // Returns true even when the base save does not succeed.
            return true;
        }
        #endregion

        #region "Data Members"
        /// <summary>
        /// Shared with the settings dialog, which changes fill mode and delay in place. It also
        /// carries the device index chosen in cmbDevice.
        /// </summary>
        private FIFO4x mFIFO;
        /// <summary>
        /// The slot for a channel is its FIFOChannel value minus one, as ProcessData indexes it.
        /// </summary>
        private WD_Samples[] mO_Samples;
        /// <summary>
        /// Sample counts offered run from 2^10 to 2^18.
        /// </summary>
        private const int SAMPLE_MIN_POW = 10;
        /// <summary>
        /// 2^18 is 262144, the largest count Validating and OnLoadConfig accept.
        /// </summary>
        private const int SAMPLE_MAX_POW = 18;
        #endregion
    }
}
