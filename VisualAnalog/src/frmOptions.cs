/*
 * Shows an options dialog, built on SettingsForm, that edits the shared
 * BaseBlockControls.userSettingsContainer on Canvas, Printing and ADC Devices tabs. The
 * constructor builds the controls and fills them from the stored values, and Load then snapshots
 * node height and width. The node-size radio buttons write nodeSizem at once while the dialog is
 * open. The other controls are written back only when the base class raises ValidatingSettings,
 * which ends with NotifySettingsChanged. On CancelledSettings only the snapshotted node height and
 * width are put back.
 */
namespace VisualAnalog
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    [CLSCompliant(false)]
    public class frmOptions : RALDAREN.Forms.SettingsForm
    {
        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// Snapshot taken in onLoad and written back by onCancelledSettings, together with
        /// nodeWidthTemp, to undo node-size changes made live by the radio buttons.
        /// </summary>
        private int nodeHeightTemp;
        private int nodeWidthTemp;
        /// <summary>
        /// Radio buttons exclude each other only within their parent: the four node sizes in
        /// GroupBox2, the five print modes in PrntItemsOptsGrpBx, the two prompt modes in
        /// PageSettingsGrpBx and the three ADC modes in gbADCAutoConfig.
        /// </summary>
        internal RadioButton ActiveCanPrntRBtn;
        internal TabPage ADCDevicesPage;
        internal RadioButton AllCanPrntRBtn;
        internal RadioButton AllSelCanPrntRBtn;
        internal CheckBox CanvasRunChkBx;
        internal TabPage CanvasPage;
        internal TabPage PrintingPage;
        internal FlowLayoutPanel captureSettingsFlwPnl;
        internal GroupBox captureSettingsGroupBox;
        internal TextBox delayContinousCaptureTxtBx;
        internal Label delayContinousCapturesLbl;
        internal CheckBox editModeChkBx;
        internal CheckBox ExMOInfoEnChkBx;
        private FlowLayoutPanel flowLayoutPanel1;
        internal FlowLayoutPanel flowLayoutPanel3;
        internal GroupBox gbADCAutoConfig;
        internal GroupBox GroupBox1;
        internal GroupBox GroupBox2;
        internal RadioButton LargeNodeBtn;
        internal RadioButton MediumNodeBtn;
        internal TabControl OptionsTabControl;
        internal CheckBox OpenPrintOptsChkBx;
        internal GroupBox PageSettingsGrpBx;
        internal CheckBox PrintAreaSelChkBx;
        internal GroupBox PrntItemsOptsGrpBx;
        internal CheckBox PrntToFileChkBx;
        internal RadioButton PromptAlotRBtn;
        internal RadioButton PromptOnceRBtn;
        internal RadioButton rbADCConfigAuto;
        internal RadioButton rbADCConfigDialog;
        internal RadioButton rbADCConfigOff;
        internal RadioButton SelAreaRBtn;
        internal RadioButton SelBlksRBtn;
        internal CheckBox showBallonOnStartUpChkBx;
        internal RadioButton smallNodeBtn;
        internal CheckBox stopCaptureOnError;
        internal RadioButton XLNodeBtn;

        /// <summary>
        /// Setting Checked on a node-size button below runs its CheckedChanged handler, so building
        /// the dialog already writes nodeSizem before Load takes its snapshot.
        /// </summary>
        public frmOptions()
        {
            // This must run first, because it creates every control and hooks the CheckedChanged
            // handlers that the assignments below depend on.
            this.InitializeComponent();
            // Maps the stored height to the nearest preset at or above it: height 6 gives Small,
            // 12 gives Medium (8x12), 18 gives Large (10x16), and anything taller gives Extra
            // Large (12x20).
            if (BaseBlockControls.userSettingsContainer.nodeHeightm <= 6)
            {
                this.smallNodeBtn.Checked = true;
            }
            else if (BaseBlockControls.userSettingsContainer.nodeHeightm <= 12)
            {
                this.MediumNodeBtn.Checked = true;
            }
            else if (BaseBlockControls.userSettingsContainer.nodeHeightm <= 0x12)
            {
                this.LargeNodeBtn.Checked = true;
            }
            else
            {
                this.XLNodeBtn.Checked = true;
            }
            // Any printModem that is not one of the four compared values selects SelBlksRBtn.
            // onValidatedSettings turns that button back into SelectedControl, so that mode
            // survives a round trip through the dialog.
            if (BaseBlockControls.userSettingsContainer.printModem == BaseBlockControls.userSettingsContainer.printAreaOptions.ActiveCanvas)
            {
                this.ActiveCanPrntRBtn.Checked = true;
            }
            else if (BaseBlockControls.userSettingsContainer.printModem == BaseBlockControls.userSettingsContainer.printAreaOptions.AllCanvases)
            {
                this.AllCanPrntRBtn.Checked = true;
            }
            else if (BaseBlockControls.userSettingsContainer.printModem == BaseBlockControls.userSettingsContainer.printAreaOptions.AllSelectedCanvases)
            {
                this.AllSelCanPrntRBtn.Checked = true;
            }
            else if (BaseBlockControls.userSettingsContainer.printModem == BaseBlockControls.userSettingsContainer.printAreaOptions.SelectedArea)
            {
                this.SelAreaRBtn.Checked = true;
            }
            else
            {
                this.SelBlksRBtn.Checked = true;
            }
            // Only PromptOnceRBtn is set from the stored flag. PromptAlotRBtn is not set here.
            this.PromptOnceRBtn.Checked = BaseBlockControls.userSettingsContainer.promptOnceOnPrintm;
            // The area-selection box shows as checked only when print options also open on print,
            // matching the enable rule in OpenPrintOptsChkBx_OnCheckedChanged.
            this.PrintAreaSelChkBx.Checked =  BaseBlockControls.userSettingsContainer.enableAreaSelWhileOptsOpenm && BaseBlockControls.userSettingsContainer.openPrintOptionsonPrintm;
            // When the stored flag is true this changes Checked from its default and so runs
            // OpenPrintOptsChkBx_OnCheckedChanged, which enables PrintAreaSelChkBx.
            this.OpenPrintOptsChkBx.Checked =  BaseBlockControls.userSettingsContainer.openPrintOptionsonPrintm;
            this.PrntToFileChkBx.Checked =  BaseBlockControls.userSettingsContainer.printToFilem;
            this.ExMOInfoEnChkBx.Checked = BaseBlockControls.userSettingsContainer.extendedMouseoverDatam;
            this.CanvasRunChkBx.Checked =  BaseBlockControls.userSettingsContainer.runOnlyTopCanm;
            this.editModeChkBx.Checked =  BaseBlockControls.userSettingsContainer.enableEditModem;
            this.showBallonOnStartUpChkBx.Checked = BaseBlockControls.userSettingsContainer.showBubblem;
            this.stopCaptureOnError.Checked = BaseBlockControls.userSettingsContainer.stopCaptureOnErrorm;
            // The delay is shown as its plain ToString text, so the box starts with whatever
            // number is stored.
            this.delayContinousCaptureTxtBx.Text =  BaseBlockControls.userSettingsContainer.continousCaptureDelay.ToString();
            // Selected Blocks stays selectable from code but not by the user, so the dialog can
            // show this mode but the user cannot choose it.
            this.SelBlksRBtn.Enabled = false;
        }

        /// <summary>
        /// Called with disposing true from Dispose(). Managed members such as the component
        /// container are released only in that case, and base.Dispose then frees the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control, suspending layout on each container while children are added and
        /// sized, then resuming it. It also wires the CheckedChanged handlers and the
        /// ValidatingSettings, CancelledSettings and Load events. Sizes are in pixels, written in
        /// hex: the body panel is 0x206 by 0x13D, that is 518 by 317, and the client area is 534 by
        /// 371.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.gbADCAutoConfig = new GroupBox();
            this.rbADCConfigOff = new RadioButton();
            this.rbADCConfigAuto = new RadioButton();
            this.rbADCConfigDialog = new RadioButton();
            this.editModeChkBx = new CheckBox();
            this.CanvasRunChkBx = new CheckBox();
            this.ExMOInfoEnChkBx = new CheckBox();
            this.GroupBox2 = new GroupBox();
            this.XLNodeBtn = new RadioButton();
            this.LargeNodeBtn = new RadioButton();
            this.MediumNodeBtn = new RadioButton();
            this.smallNodeBtn = new RadioButton();
            this.OptionsTabControl = new TabControl();
            this.CanvasPage = new TabPage();
            this.captureSettingsGroupBox = new GroupBox();
            this.captureSettingsFlwPnl = new FlowLayoutPanel();
            this.delayContinousCapturesLbl = new Label();
            this.delayContinousCaptureTxtBx = new TextBox();
            this.stopCaptureOnError = new CheckBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.GroupBox1 = new GroupBox();
            this.flowLayoutPanel3 = new FlowLayoutPanel();
            this.showBallonOnStartUpChkBx = new CheckBox();
            this.PrintingPage = new TabPage();
            this.PrntToFileChkBx = new CheckBox();
            this.PrintAreaSelChkBx = new CheckBox();
            this.PageSettingsGrpBx = new GroupBox();
            this.PromptAlotRBtn = new RadioButton();
            this.PromptOnceRBtn = new RadioButton();
            this.PrntItemsOptsGrpBx = new GroupBox();
            this.SelBlksRBtn = new RadioButton();
            this.ActiveCanPrntRBtn = new RadioButton();
            this.AllSelCanPrntRBtn = new RadioButton();
            this.AllCanPrntRBtn = new RadioButton();
            this.SelAreaRBtn = new RadioButton();
            this.OpenPrintOptsChkBx = new CheckBox();
            this.ADCDevicesPage = new TabPage();
            this.pnlBody.SuspendLayout();
            this.gbADCAutoConfig.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.OptionsTabControl.SuspendLayout();
            this.CanvasPage.SuspendLayout();
            this.captureSettingsGroupBox.SuspendLayout();
            this.captureSettingsFlwPnl.SuspendLayout();
            this.GroupBox1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.PrintingPage.SuspendLayout();
            this.PageSettingsGrpBx.SuspendLayout();
            this.PrntItemsOptsGrpBx.SuspendLayout();
            this.ADCDevicesPage.SuspendLayout();
            base.SuspendLayout();
            this.pnlBody.Controls.Add(this.OptionsTabControl);
            this.pnlBody.Size = new Size(0x206, 0x13d);
            this.pnlFooter.Location = new Point(8, 0x155);
            this.pnlFooter.Size = new Size(0x206, 0x18);
            this.gbADCAutoConfig.Controls.Add(this.rbADCConfigOff);
            this.gbADCAutoConfig.Controls.Add(this.rbADCConfigAuto);
            this.gbADCAutoConfig.Controls.Add(this.rbADCConfigDialog);
            this.gbADCAutoConfig.Location = new Point(8, 8);
            this.gbADCAutoConfig.Name = "gbADCAutoConfig";
            this.gbADCAutoConfig.Size = new Size(0x1f0, 90);
            this.gbADCAutoConfig.TabIndex = 0;
            this.gbADCAutoConfig.TabStop = false;
            this.gbADCAutoConfig.Text = "HSC-ADC-EVAL FPGA Configuration";
            this.rbADCConfigOff.AutoSize = true;
            this.rbADCConfigOff.Location = new Point(8, 0x40);
            this.rbADCConfigOff.Name = "rbADCConfigOff";
            this.rbADCConfigOff.Size = new Size(0x94, 0x11);
            this.rbADCConfigOff.TabIndex = 2;
            this.rbADCConfigOff.Text = "Disable auto-configuration";
            this.rbADCConfigOff.CheckedChanged += this.rb_CheckedChanged;
            this.rbADCConfigAuto.AutoSize = true;
            this.rbADCConfigAuto.Location = new Point(8, 0x10);
            this.rbADCConfigAuto.Name = "rbADCConfigAuto";
            this.rbADCConfigAuto.Size = new Size(0xe5, 0x11);
            this.rbADCConfigAuto.TabIndex = 1;
            this.rbADCConfigAuto.Text = "Automatically configure for device selection";
            this.rbADCConfigAuto.CheckedChanged += this.rb_CheckedChanged;
            this.rbADCConfigDialog.AutoSize = true;
            this.rbADCConfigDialog.Location = new Point(8, 40);
            this.rbADCConfigDialog.Name = "rbADCConfigDialog";
            this.rbADCConfigDialog.Size = new Size(0x10c, 0x11);
            this.rbADCConfigDialog.TabIndex = 0;
            this.rbADCConfigDialog.Text = "Display dialog to ask before automatic configuration";
            this.rbADCConfigDialog.CheckedChanged += this.rb_CheckedChanged;
            this.editModeChkBx.AutoSize = true;
            this.editModeChkBx.Location = new Point(3, 3);
            this.editModeChkBx.Name = "editModeChkBx";
            this.editModeChkBx.Padding = new Padding(3, 0, 0, 0);
            this.editModeChkBx.Size = new Size(0xa4, 0x11);
            this.editModeChkBx.TabIndex = 3;
            this.editModeChkBx.Text = "Open canvases in edit mode";
            this.editModeChkBx.UseVisualStyleBackColor = true;
            this.CanvasRunChkBx.AutoSize = true;
            this.CanvasRunChkBx.Location = new Point(3, 0x1d);
            this.CanvasRunChkBx.Name = "CanvasRunChkBx";
            this.CanvasRunChkBx.Padding = new Padding(3, 0, 0, 0);
            this.CanvasRunChkBx.Size = new Size(0x98, 0x11);
            this.CanvasRunChkBx.TabIndex = 2;
            this.CanvasRunChkBx.Text = "Run selected canvas only";
            this.CanvasRunChkBx.UseVisualStyleBackColor = true;
            this.ExMOInfoEnChkBx.AutoSize = true;
            this.ExMOInfoEnChkBx.Location = new Point(3, 0x31);
            this.ExMOInfoEnChkBx.Name = "ExMOInfoEnChkBx";
            this.ExMOInfoEnChkBx.Padding = new Padding(3, 0, 0, 0);
            this.ExMOInfoEnChkBx.Size = new Size(0xdd, 0x11);
            this.ExMOInfoEnChkBx.TabIndex = 1;
            this.ExMOInfoEnChkBx.Text = "Enable extended mouse-over information";
            this.ExMOInfoEnChkBx.UseVisualStyleBackColor = true;
            this.GroupBox2.Controls.Add(this.XLNodeBtn);
            this.GroupBox2.Controls.Add(this.LargeNodeBtn);
            this.GroupBox2.Controls.Add(this.MediumNodeBtn);
            this.GroupBox2.Controls.Add(this.smallNodeBtn);
            this.GroupBox2.Location = new Point(8, 8);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new Size(0x13a, 0x2a);
            this.GroupBox2.TabIndex = 0;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "Node Size";
            this.XLNodeBtn.AutoSize = true;
            this.XLNodeBtn.Location = new Point(0xe0, 0x10);
            this.XLNodeBtn.Name = "XLNodeBtn";
            this.XLNodeBtn.Size = new Size(0x4f, 0x11);
            this.XLNodeBtn.TabIndex = 4;
            this.XLNodeBtn.TabStop = true;
            this.XLNodeBtn.Text = "Extra Large";
            this.XLNodeBtn.UseVisualStyleBackColor = true;
            this.XLNodeBtn.CheckedChanged += this.setNodeSizeXL;
            this.LargeNodeBtn.AutoSize = true;
            this.LargeNodeBtn.Location = new Point(0x98, 0x10);
            this.LargeNodeBtn.Name = "LargeNodeBtn";
            this.LargeNodeBtn.Size = new Size(0x34, 0x11);
            this.LargeNodeBtn.TabIndex = 3;
            this.LargeNodeBtn.TabStop = true;
            this.LargeNodeBtn.Text = "Large";
            this.LargeNodeBtn.UseVisualStyleBackColor = true;
            this.LargeNodeBtn.CheckedChanged += this.setNodeSizeLarge;
            this.MediumNodeBtn.AutoSize = true;
            this.MediumNodeBtn.Location = new Point(80, 0x10);
            this.MediumNodeBtn.Name = "MediumNodeBtn";
            this.MediumNodeBtn.Size = new Size(0x3e, 0x11);
            this.MediumNodeBtn.TabIndex = 2;
            this.MediumNodeBtn.TabStop = true;
            this.MediumNodeBtn.Text = "Medium";
            this.MediumNodeBtn.UseVisualStyleBackColor = true;
            this.MediumNodeBtn.CheckedChanged += this.setNodeSizeMedium;
            this.smallNodeBtn.AutoSize = true;
            this.smallNodeBtn.Location = new Point(8, 0x10);
            this.smallNodeBtn.Name = "smallNodeBtn";
            this.smallNodeBtn.Size = new Size(50, 0x11);
            this.smallNodeBtn.TabIndex = 1;
            this.smallNodeBtn.TabStop = true;
            this.smallNodeBtn.Text = "Small";
            this.smallNodeBtn.UseVisualStyleBackColor = true;
            this.smallNodeBtn.CheckedChanged += this.setNodeSizeSmall;
            this.OptionsTabControl.Controls.Add(this.CanvasPage);
            this.OptionsTabControl.Controls.Add(this.PrintingPage);
            this.OptionsTabControl.Controls.Add(this.ADCDevicesPage);
            this.OptionsTabControl.Dock = DockStyle.Fill;
            this.OptionsTabControl.Location = new Point(0, 0);
            this.OptionsTabControl.Name = "OptionsTabControl";
            this.OptionsTabControl.SelectedIndex = 0;
            this.OptionsTabControl.Size = new Size(0x206, 0x13d);
            this.OptionsTabControl.TabIndex = 2;
            this.CanvasPage.Controls.Add(this.captureSettingsGroupBox);
            this.CanvasPage.Controls.Add(this.GroupBox1);
            this.CanvasPage.Controls.Add(this.GroupBox2);
            this.CanvasPage.Location = new Point(4, 0x16);
            this.CanvasPage.Name = "CanvasPage";
            this.CanvasPage.Padding = new Padding(3);
            this.CanvasPage.Size = new Size(0x1fe, 0x123);
            this.CanvasPage.TabIndex = 1;
            this.CanvasPage.Text = "Canvas";
            this.CanvasPage.UseVisualStyleBackColor = true;
            this.captureSettingsGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.captureSettingsGroupBox.Controls.Add(this.captureSettingsFlwPnl);
            this.captureSettingsGroupBox.Controls.Add(this.flowLayoutPanel1);
            this.captureSettingsGroupBox.Location = new Point(8, 0x9a);
            this.captureSettingsGroupBox.Name = "captureSettingsGroupBox";
            this.captureSettingsGroupBox.Size = new Size(0x13a, 0x60);
            this.captureSettingsGroupBox.TabIndex = 7;
            this.captureSettingsGroupBox.TabStop = false;
            this.captureSettingsGroupBox.Text = "Capture Settings";
            this.captureSettingsFlwPnl.Controls.Add(this.delayContinousCapturesLbl);
            this.captureSettingsFlwPnl.Controls.Add(this.delayContinousCaptureTxtBx);
            this.captureSettingsFlwPnl.Controls.Add(this.CanvasRunChkBx);
            this.captureSettingsFlwPnl.Controls.Add(this.stopCaptureOnError);
            this.captureSettingsFlwPnl.Dock = DockStyle.Fill;
            this.captureSettingsFlwPnl.Location = new Point(3, 0x10);
            this.captureSettingsFlwPnl.Name = "captureSettingsFlwPnl";
            this.captureSettingsFlwPnl.Size = new Size(0x134, 0x4d);
            this.captureSettingsFlwPnl.TabIndex = 10;
            this.delayContinousCapturesLbl.AutoSize = true;
            this.delayContinousCapturesLbl.Location = new Point(3, 0);
            this.delayContinousCapturesLbl.Name = "delayContinousCapturesLbl";
            this.delayContinousCapturesLbl.Padding = new Padding(0, 7, 0, 0);
            this.delayContinousCapturesLbl.Size = new Size(170, 20);
            this.delayContinousCapturesLbl.TabIndex = 6;
            this.delayContinousCapturesLbl.Text = "Delay between continous run (ms):";
            this.delayContinousCaptureTxtBx.Location = new Point(0xb3, 3);
            this.delayContinousCaptureTxtBx.Name = "delayContinousCaptureTxtBx";
            this.delayContinousCaptureTxtBx.Size = new Size(0x42, 20);
            this.delayContinousCaptureTxtBx.TabIndex = 7;
            this.stopCaptureOnError.AutoSize = true;
            this.stopCaptureOnError.Location = new Point(3, 0x34);
            this.stopCaptureOnError.Name = "stopCaptureOnError";
            this.stopCaptureOnError.Padding = new Padding(3, 0, 0, 0);
            this.stopCaptureOnError.Size = new Size(0x9d, 0x11);
            this.stopCaptureOnError.TabIndex = 5;
            this.stopCaptureOnError.Text = "Stop continous run on error";
            this.stopCaptureOnError.UseVisualStyleBackColor = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Location = new Point(6, 0x11);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(0, 0);
            this.flowLayoutPanel1.TabIndex = 9;
            this.GroupBox1.Controls.Add(this.flowLayoutPanel3);
            this.GroupBox1.Location = new Point(8, 0x38);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new Size(0x13a, 0x5c);
            this.GroupBox1.TabIndex = 6;
            this.GroupBox1.TabStop = false;
            this.flowLayoutPanel3.Controls.Add(this.editModeChkBx);
            this.flowLayoutPanel3.Controls.Add(this.showBallonOnStartUpChkBx);
            this.flowLayoutPanel3.Controls.Add(this.ExMOInfoEnChkBx);
            this.flowLayoutPanel3.Dock = DockStyle.Fill;
            this.flowLayoutPanel3.Location = new Point(3, 0x10);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new Size(0x134, 0x49);
            this.flowLayoutPanel3.TabIndex = 0;
            this.showBallonOnStartUpChkBx.AutoSize = true;
            this.showBallonOnStartUpChkBx.Location = new Point(3, 0x1a);
            this.showBallonOnStartUpChkBx.Name = "showBallonOnStartUpChkBx";
            this.showBallonOnStartUpChkBx.Padding = new Padding(3, 0, 0, 0);
            this.showBallonOnStartUpChkBx.Size = new Size(0xcd, 0x11);
            this.showBallonOnStartUpChkBx.TabIndex = 4;
            this.showBallonOnStartUpChkBx.Text = "Show \"New Canvas\" balloon on load";
            this.showBallonOnStartUpChkBx.UseVisualStyleBackColor = true;
            this.PrintingPage.Controls.Add(this.PrntToFileChkBx);
            this.PrintingPage.Controls.Add(this.PrintAreaSelChkBx);
            this.PrintingPage.Controls.Add(this.PageSettingsGrpBx);
            this.PrintingPage.Controls.Add(this.PrntItemsOptsGrpBx);
            this.PrintingPage.Controls.Add(this.OpenPrintOptsChkBx);
            this.PrintingPage.Location = new Point(4, 0x16);
            this.PrintingPage.Name = "PrintingPage";
            this.PrintingPage.Padding = new Padding(3);
            this.PrintingPage.Size = new Size(0x1fe, 0x123);
            this.PrintingPage.TabIndex = 2;
            this.PrintingPage.Text = "Printing";
            this.PrintingPage.UseVisualStyleBackColor = true;
            this.PrntToFileChkBx.AutoSize = true;
            this.PrntToFileChkBx.Location = new Point(0xb0, 0x80);
            this.PrntToFileChkBx.Name = "PrntToFileChkBx";
            this.PrntToFileChkBx.Size = new Size(0x52, 0x11);
            this.PrntToFileChkBx.TabIndex = 9;
            this.PrntToFileChkBx.Text = "Print To File";
            this.PrntToFileChkBx.UseVisualStyleBackColor = true;
            this.PrintAreaSelChkBx.AutoSize = true;
            this.PrintAreaSelChkBx.Location = new Point(0xb0, 0x68);
            this.PrintAreaSelChkBx.Name = "PrintAreaSelChkBx";
            this.PrintAreaSelChkBx.Size = new Size(0xe5, 0x11);
            this.PrintAreaSelChkBx.TabIndex = 8;
            this.PrintAreaSelChkBx.Text = "Enable Area Selection While Options Open";
            this.PrintAreaSelChkBx.UseVisualStyleBackColor = true;
            this.PageSettingsGrpBx.Controls.Add(this.PromptAlotRBtn);
            this.PageSettingsGrpBx.Controls.Add(this.PromptOnceRBtn);
            this.PageSettingsGrpBx.Location = new Point(0xa8, 8);
            this.PageSettingsGrpBx.Name = "PageSettingsGrpBx";
            this.PageSettingsGrpBx.Size = new Size(0xb2, 0x42);
            this.PageSettingsGrpBx.TabIndex = 7;
            this.PageSettingsGrpBx.TabStop = false;
            this.PageSettingsGrpBx.Text = "Page Settings";
            this.PromptAlotRBtn.AutoSize = true;
            this.PromptAlotRBtn.Location = new Point(8, 40);
            this.PromptAlotRBtn.Name = "PromptAlotRBtn";
            this.PromptAlotRBtn.Size = new Size(0x84, 0x11);
            this.PromptAlotRBtn.TabIndex = 3;
            this.PromptAlotRBtn.TabStop = true;
            this.PromptAlotRBtn.Text = "Prompt For Each Page";
            this.PromptAlotRBtn.UseVisualStyleBackColor = true;
            this.PromptOnceRBtn.AutoSize = true;
            this.PromptOnceRBtn.Location = new Point(8, 0x10);
            this.PromptOnceRBtn.Name = "PromptOnceRBtn";
            this.PromptOnceRBtn.Size = new Size(0x98, 0x11);
            this.PromptOnceRBtn.TabIndex = 2;
            this.PromptOnceRBtn.TabStop = true;
            this.PromptOnceRBtn.Text = "Prompt Once For All Pages";
            this.PromptOnceRBtn.UseVisualStyleBackColor = true;
            this.PrntItemsOptsGrpBx.Controls.Add(this.SelBlksRBtn);
            this.PrntItemsOptsGrpBx.Controls.Add(this.ActiveCanPrntRBtn);
            this.PrntItemsOptsGrpBx.Controls.Add(this.AllSelCanPrntRBtn);
            this.PrntItemsOptsGrpBx.Controls.Add(this.AllCanPrntRBtn);
            this.PrntItemsOptsGrpBx.Controls.Add(this.SelAreaRBtn);
            this.PrntItemsOptsGrpBx.Location = new Point(8, 8);
            this.PrntItemsOptsGrpBx.Name = "PrntItemsOptsGrpBx";
            this.PrntItemsOptsGrpBx.Size = new Size(0x9a, 0x8a);
            this.PrntItemsOptsGrpBx.TabIndex = 1;
            this.PrntItemsOptsGrpBx.TabStop = false;
            this.PrntItemsOptsGrpBx.Text = "Print Selection";
            this.SelBlksRBtn.AutoSize = true;
            this.SelBlksRBtn.Location = new Point(8, 0x70);
            this.SelBlksRBtn.Name = "SelBlksRBtn";
            this.SelBlksRBtn.Size = new Size(0x66, 0x11);
            this.SelBlksRBtn.TabIndex = 6;
            this.SelBlksRBtn.TabStop = true;
            this.SelBlksRBtn.Text = "Selected Blocks";
            this.SelBlksRBtn.UseVisualStyleBackColor = true;
            this.ActiveCanPrntRBtn.AutoSize = true;
            this.ActiveCanPrntRBtn.Location = new Point(8, 0x58);
            this.ActiveCanPrntRBtn.Name = "ActiveCanPrntRBtn";
            this.ActiveCanPrntRBtn.Size = new Size(0x5e, 0x11);
            this.ActiveCanPrntRBtn.TabIndex = 5;
            this.ActiveCanPrntRBtn.TabStop = true;
            this.ActiveCanPrntRBtn.Text = "Active Canvas";
            this.ActiveCanPrntRBtn.UseVisualStyleBackColor = true;
            this.AllSelCanPrntRBtn.AutoSize = true;
            this.AllSelCanPrntRBtn.Location = new Point(8, 0x40);
            this.AllSelCanPrntRBtn.Name = "AllSelCanPrntRBtn";
            this.AllSelCanPrntRBtn.Size = new Size(0x83, 0x11);
            this.AllSelCanPrntRBtn.TabIndex = 4;
            this.AllSelCanPrntRBtn.TabStop = true;
            this.AllSelCanPrntRBtn.Text = "All Selected Canvases";
            this.AllSelCanPrntRBtn.UseVisualStyleBackColor = true;
            this.AllCanPrntRBtn.AutoSize = true;
            this.AllCanPrntRBtn.Location = new Point(8, 40);
            this.AllCanPrntRBtn.Name = "AllCanPrntRBtn";
            this.AllCanPrntRBtn.Size = new Size(0x56, 0x11);
            this.AllCanPrntRBtn.TabIndex = 3;
            this.AllCanPrntRBtn.TabStop = true;
            this.AllCanPrntRBtn.Text = "All Canvases";
            this.AllCanPrntRBtn.UseVisualStyleBackColor = true;
            this.SelAreaRBtn.AutoSize = true;
            this.SelAreaRBtn.Location = new Point(8, 0x10);
            this.SelAreaRBtn.Name = "SelAreaRBtn";
            this.SelAreaRBtn.Size = new Size(0x5c, 0x11);
            this.SelAreaRBtn.TabIndex = 2;
            this.SelAreaRBtn.TabStop = true;
            this.SelAreaRBtn.Text = "Selected Area";
            this.SelAreaRBtn.UseVisualStyleBackColor = true;
            this.OpenPrintOptsChkBx.AutoSize = true;
            this.OpenPrintOptsChkBx.Location = new Point(0xb0, 0x50);
            this.OpenPrintOptsChkBx.Name = "OpenPrintOptsChkBx";
            this.OpenPrintOptsChkBx.Size = new Size(0x9c, 0x11);
            this.OpenPrintOptsChkBx.TabIndex = 0;
            this.OpenPrintOptsChkBx.Text = "Open Print Options On Print";
            this.OpenPrintOptsChkBx.UseVisualStyleBackColor = true;
            this.OpenPrintOptsChkBx.CheckedChanged += this.OpenPrintOptsChkBx_OnCheckedChanged;
            this.ADCDevicesPage.Controls.Add(this.gbADCAutoConfig);
            this.ADCDevicesPage.Location = new Point(4, 0x16);
            this.ADCDevicesPage.Name = "ADCDevicesPage";
            this.ADCDevicesPage.Padding = new Padding(3);
            this.ADCDevicesPage.Size = new Size(0x1fe, 0x123);
            this.ADCDevicesPage.TabIndex = 0;
            this.ADCDevicesPage.Text = "ADC Devices";
            this.ADCDevicesPage.UseVisualStyleBackColor = true;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.ClientSize = new Size(0x216, 0x173);
            base.Name = "frmOptions";
            base.ShowApply = false;
            this.Text = "Options";
            base.ValidatingSettings += this.onValidatedSettings;
            base.CancelledSettings += this.onCancelledSettings;
            this.Load += this.onLoad;
            this.pnlBody.ResumeLayout(false);
            this.gbADCAutoConfig.ResumeLayout(false);
            this.gbADCAutoConfig.PerformLayout();
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox2.PerformLayout();
            this.OptionsTabControl.ResumeLayout(false);
            this.CanvasPage.ResumeLayout(false);
            this.captureSettingsGroupBox.ResumeLayout(false);
            this.captureSettingsGroupBox.PerformLayout();
            this.captureSettingsFlwPnl.ResumeLayout(false);
            this.captureSettingsFlwPnl.PerformLayout();
            this.GroupBox1.ResumeLayout(false);
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.PrintingPage.ResumeLayout(false);
            this.PrintingPage.PerformLayout();
            this.PageSettingsGrpBx.ResumeLayout(false);
            this.PageSettingsGrpBx.PerformLayout();
            this.PrntItemsOptsGrpBx.ResumeLayout(false);
            this.PrntItemsOptsGrpBx.PerformLayout();
            this.ADCDevicesPage.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The node-size handlers apply a size to the live settings as soon as a button is clicked,
        /// so cancelling must put back the height and width captured in onLoad.
        /// </summary>
        private void onCancelledSettings(object Sender, EventArgs e)
        {
            // Only these two members are restored. nodeSizem is not reassigned here.
            BaseBlockControls.userSettingsContainer.nodeHeightm = this.nodeHeightTemp;
            BaseBlockControls.userSettingsContainer.nodeWidthm = this.nodeWidthTemp;
        }

        /// <summary>
        /// Runs after the constructor has already applied its node-size selection, so the snapshot
        /// holds that size and not necessarily the raw stored one.
        /// </summary>
        private void onLoad(object Sender, EventArgs e)
        {
            this.nodeHeightTemp = BaseBlockControls.userSettingsContainer.nodeHeightm;
            this.nodeWidthTemp = BaseBlockControls.userSettingsContainer.nodeWidthm;
        }

        /// <summary>
        /// Writes every control back into the shared settings and then notifies listeners. The node
        /// sizes here must match the per-button handlers below, or OK would give a different size
        /// from the live preview.
        /// </summary>
        private void onValidatedSettings(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Each check box maps straight to one flag. The node size and print mode that follow
            // are chosen by testing buttons in order.
            BaseBlockControls.userSettingsContainer.runOnlyTopCanm = this.CanvasRunChkBx.Checked;
            BaseBlockControls.userSettingsContainer.extendedMouseoverDatam = this.ExMOInfoEnChkBx.Checked;
            BaseBlockControls.userSettingsContainer.enableEditModem = this.editModeChkBx.Checked;
            BaseBlockControls.userSettingsContainer.showBubblem = this.showBallonOnStartUpChkBx.Checked;
            BaseBlockControls.userSettingsContainer.stopCaptureOnErrorm = this.stopCaptureOnError.Checked;
            BaseBlockControls.userSettingsContainer.promptOnceOnPrintm = this.PromptOnceRBtn.Checked;
            BaseBlockControls.userSettingsContainer.enableAreaSelWhileOptsOpenm = this.PrintAreaSelChkBx.Checked;
            BaseBlockControls.userSettingsContainer.openPrintOptionsonPrintm = this.OpenPrintOptsChkBx.Checked;
            BaseBlockControls.userSettingsContainer.printToFilem = this.PrntToFileChkBx.Checked;
            // The first checked button wins, and Extra Large is the fallback when none of the
            // first three is checked. The heights written (6, 12, 16, 20) each fall in the
            // constructor's matching band. For example, 16 is above 12 and at most 18, so it
            // reopens as Large.
            if (this.smallNodeBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(6, 6);
            }
            else if (this.MediumNodeBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(8, 12);
            }
            else if (this.LargeNodeBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(10, 0x10);
            }
            else
            {
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(12, 0x14);
            }
            // SelBlksRBtn is disabled, so it can be checked only when the constructor selected it
            // for an unmatched stored mode.
            if (this.ActiveCanPrntRBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.printModem = BaseBlockControls.userSettingsContainer.printAreaOptions.ActiveCanvas;
            }
            else if (this.AllCanPrntRBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.printModem = BaseBlockControls.userSettingsContainer.printAreaOptions.AllCanvases;
            }
            else if (this.AllSelCanPrntRBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.printModem = BaseBlockControls.userSettingsContainer.printAreaOptions.AllSelectedCanvases;
            }
            else if (this.SelAreaRBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.printModem = BaseBlockControls.userSettingsContainer.printAreaOptions.SelectedArea;
            }
            else
            {
                BaseBlockControls.userSettingsContainer.printModem = BaseBlockControls.userSettingsContainer.printAreaOptions.SelectedControl;
            }
            // Called after all fields are written, so listeners see the complete new set of
            // values.
            base.NotifySettingsChanged();
        }

        /// <summary>
        /// Area selection while options are open only matters when the options dialog opens on
        /// print, so its box is usable only in that case.
        /// </summary>
        private void OpenPrintOptsChkBx_OnCheckedChanged(object sender, EventArgs e)
        {
            // This runs only when Checked actually changes, so setting the box to its current
            // value leaves PrintAreaSelChkBx's enabled state as it was.
            if (this.OpenPrintOptsChkBx.Checked)
            {
                this.PrintAreaSelChkBx.Enabled = true;
            }
            else
            {
                this.PrintAreaSelChkBx.Enabled = false;
            }
        }

        /// <summary>
        /// Changing an ADC configuration choice only raises the change notification. No value is
        /// stored here.
        /// </summary>
        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            base.NotifySettingsChanged();
        }

        /// <summary>
        /// Each size handler acts only on the button that became checked. The unchecking button
        /// raises the same event and must not overwrite the size.
        /// </summary>
        private void setNodeSizeLarge(object sender, EventArgs e)
        {
            if (this.LargeNodeBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(10, 0x10);
            }
        }

        /// <summary>
        /// Medium is 8 wide and 12 tall, the same Size that onValidatedSettings writes for
        /// MediumNodeBtn.
        /// </summary>
        private void setNodeSizeMedium(object sender, EventArgs e)
        {
            if (this.MediumNodeBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(8, 12);
            }
        }

        /// <summary>
        /// Small is 6 by 6, so its height of 6 reopens as Small under the constructor's first
        /// threshold.
        /// </summary>
        private void setNodeSizeSmall(object sender, EventArgs e)
        {
            if (this.smallNodeBtn.Checked)
            {
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(6, 6);
            }
        }

        /// <summary>
        /// Extra Large is 12 wide and 20 tall. Its height of 20 is above 18, so the constructor
        /// reopens it as XLNodeBtn.
        /// </summary>
        private void setNodeSizeXL(object sender, EventArgs e)
        {
            if (this.XLNodeBtn.Checked)
            {
                // 20 is the same value as the 0x14 used for Extra Large in onValidatedSettings.
                BaseBlockControls.userSettingsContainer.nodeSizem = new Size(12, 20);
            }
        }
    }
}
