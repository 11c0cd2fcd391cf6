/*
 * A settings dialog for a graph: it edits a list of GraphDataSettings items and a list of
 * PlotSettings items, plus general options for saving, refreshing and the graph window. The caller
 * fills both lists through the public properties. On load, each list is bound to its combo box.
 * Picking an entry loads it into a working object and its controls. Control handlers write edits
 * back into that working object and call NotifySettingsChanged. Switching entries or validating
 * the form stores the working object back into its list slot.
 */
using DataTypes;
namespace ResultsBlockControls
{

public class frmGraphSettings : CustomForms.SettingsForm
{
/// <summary>
/// Holds the form's AcceptButton while the comments box has focus, so it can be put back on Leave.
/// </summary>
private System.Windows.Forms.IButtonControl _accept_button;
/// <summary>
/// Plot list, the entry being edited, its list index (-1 until one is chosen) and a flag that stops
/// plot handlers writing back while _SelectPlot fills the controls.
/// </summary>
private System.Collections.ArrayList _plot_settings_list;
private PlotSettings _plot_settings;
private int _plot_settings_index;
private bool _plot_changing;
/// <summary>
/// Same scheme for the data list: while _data_changing is true, the data handlers only update
/// enable states and leave _data_settings untouched.
/// </summary>
private System.Collections.ArrayList _data_settings_list;
private GraphDataSettings _data_settings;
private int _data_settings_index;
private bool _data_changing;
private PlotSettings _radius_settings;
private int _radius_settings_index;
private bool _radius_changing;

private System.ComponentModel.Container components;
internal System.Windows.Forms.TabControl tcSettings;
internal System.Windows.Forms.TabPage tpData;
internal System.Windows.Forms.TabPage tpPlot;
internal System.Windows.Forms.Label lblPlot;
internal System.Windows.Forms.Label lblRadius;
internal System.Windows.Forms.Label lblPixel;
internal System.Windows.Forms.ComboBox cmbPlot;
internal System.Windows.Forms.GroupBox gbPlot;
internal System.Windows.Forms.GroupBox gbData;
internal System.Windows.Forms.ComboBox cmbData;
internal System.Windows.Forms.Label lblData;
internal System.Windows.Forms.GroupBox gbDataPlot;
internal System.Windows.Forms.RadioButton rbPlotAuto;
internal System.Windows.Forms.RadioButton rbPlot1;
internal System.Windows.Forms.RadioButton rbPlot2;
internal System.Windows.Forms.GroupBox gbResults;
internal System.Windows.Forms.Button btnResults;
internal System.Windows.Forms.TextBox txtResults;
internal System.Windows.Forms.CheckBox chkResults;
internal System.Windows.Forms.OpenFileDialog ofdResults;
internal System.Windows.Forms.CheckBox chkHighlights;
internal System.Windows.Forms.CheckBox chkLabels;
internal System.Windows.Forms.CheckBox chkCirclePts;
internal System.Windows.Forms.ComboBox cmbRadius;
internal System.Windows.Forms.Label lblDataName;
internal System.Windows.Forms.TextBox txtDataName;
internal System.Windows.Forms.TabPage tpGeneral;
internal System.Windows.Forms.TextBox txtDisplayName;
internal System.Windows.Forms.Label lblDisplayName;
internal System.Windows.Forms.CheckBox chkAppendDate;
internal System.Windows.Forms.CheckBox chkAppendTime;
internal System.Windows.Forms.TextBox txtDevice;
internal System.Windows.Forms.Label lblDevice;
internal System.Windows.Forms.Label lblComments;
internal System.Windows.Forms.TextBox txtComments;
internal System.Windows.Forms.CheckBox chkAutoAppend;
internal System.Windows.Forms.GroupBox gbGenDisplay;
internal System.Windows.Forms.Label lblDisplayAppend;
internal System.Windows.Forms.CheckBox chkAutoPic;
internal System.Windows.Forms.Button btnAutoPicFile;
internal System.Windows.Forms.TextBox txtAutoPicFile;
internal System.Windows.Forms.Label lblAutoPicFile;
internal System.Windows.Forms.CheckBox chkAutoPicDateTime;
internal System.Windows.Forms.Panel pnlAutoPicFile;
internal System.Windows.Forms.CheckBox chkFloatFirst;
internal System.Windows.Forms.OpenFileDialog ofdAutoPicFile;
internal System.Windows.Forms.TabPage tpForm;
internal System.Windows.Forms.RadioButton rbAutoPicUpdate;
internal System.Windows.Forms.RadioButton rbAutoPicControl;
internal System.Windows.Forms.Panel pnlAutoAppend;
internal System.Windows.Forms.RadioButton rbAutoAppendUpdate;
internal System.Windows.Forms.RadioButton rbAutoAppendControl;
internal System.Windows.Forms.GroupBox gbGraph;
internal System.Windows.Forms.Panel pnlGraphRefresh;
internal System.Windows.Forms.Label lblRefresh;
internal System.Windows.Forms.RadioButton rbGraphRefreshControl;
internal System.Windows.Forms.RadioButton rbGraphRefreshUpdate;
internal System.Windows.Forms.GroupBox gbSaveResults;
internal System.Windows.Forms.GroupBox gbSaveData;
internal System.Windows.Forms.CheckBox chkAutoSave;
internal System.Windows.Forms.Panel pnlAutoSave;
internal System.Windows.Forms.RadioButton rbAutoSaveControl;
internal System.Windows.Forms.RadioButton rbAutoSaveUpdate;
internal System.Windows.Forms.GroupBox gbDataFile;
internal System.Windows.Forms.CheckBox chkData;
internal System.Windows.Forms.Button btnData;
internal System.Windows.Forms.TextBox txtData;
internal System.Windows.Forms.OpenFileDialog ofdData;
internal System.Windows.Forms.CheckBox chkDataDateTime;

/// <summary>
/// Returns the live list, not a copy. The caller adds GraphDataSettings items before settings are
/// loaded, because _SetupData binds the list only once.
/// </summary>
public System.Collections.ArrayList DataSettingsList
{
get { return _data_settings_list; }
}

public System.Collections.ArrayList PlotSettingsList
{
get { return _plot_settings_list; }
}

public frmGraphSettings() : base()
{
    this.InitializeComponent();

    _data_settings_list = new System.Collections.ArrayList();
    _data_settings_index = - 1;
    _plot_settings_list = new System.Collections.ArrayList();
    _plot_settings_index = - 1;
    _radius_settings_index = - 1;
    // The items are boxed ints 1 to 10, and cmbRadius_SelectedIndexChanged converts them back to
    // numbers.
    cmbRadius.Items.AddRange(new object[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10});
    cmbRadius.SelectedIndex = 0;
    // The Tag is the plot index that rbPlot_CheckedChanged stores: -1 for auto-select, 0 for Plot
    // 1 and 1 for Plot 2.
    rbPlotAuto.Tag = - 1;
    rbPlot1.Tag = 0;
    rbPlot2.Tag = 1;
    _data_changing = false;
    _plot_changing = false;
    _radius_changing = false;
}

protected override void Dispose(bool disposing)
{
    if (disposing && components != null)
    {
        components.Dispose();
    }
    base.Dispose(disposing);
}

[System.Diagnostics.DebuggerStepThrough]
private void InitializeComponent()
{
    this.tcSettings = new System.Windows.Forms.TabControl();
    this.tpGeneral = new System.Windows.Forms.TabPage();
    this.gbSaveData = new System.Windows.Forms.GroupBox();
    this.chkAutoSave = new System.Windows.Forms.CheckBox();
    this.pnlAutoSave = new System.Windows.Forms.Panel();
    this.rbAutoSaveControl = new System.Windows.Forms.RadioButton();
    this.rbAutoSaveUpdate = new System.Windows.Forms.RadioButton();
    this.gbGraph = new System.Windows.Forms.GroupBox();
    this.lblRefresh = new System.Windows.Forms.Label();
    this.pnlGraphRefresh = new System.Windows.Forms.Panel();
    this.rbGraphRefreshControl = new System.Windows.Forms.RadioButton();
    this.rbGraphRefreshUpdate = new System.Windows.Forms.RadioButton();
    this.gbGenDisplay = new System.Windows.Forms.GroupBox();
    this.lblDisplayAppend = new System.Windows.Forms.Label();
    this.lblDisplayName = new System.Windows.Forms.Label();
    this.txtDisplayName = new System.Windows.Forms.TextBox();
    this.chkAppendDate = new System.Windows.Forms.CheckBox();
    this.chkAppendTime = new System.Windows.Forms.CheckBox();
    this.gbSaveResults = new System.Windows.Forms.GroupBox();
    this.chkAutoAppend = new System.Windows.Forms.CheckBox();
    this.pnlAutoAppend = new System.Windows.Forms.Panel();
    this.rbAutoAppendControl = new System.Windows.Forms.RadioButton();
    this.rbAutoAppendUpdate = new System.Windows.Forms.RadioButton();
    this.tpForm = new System.Windows.Forms.TabPage();
    this.chkAutoPic = new System.Windows.Forms.CheckBox();
    this.chkFloatFirst = new System.Windows.Forms.CheckBox();
    this.pnlAutoPicFile = new System.Windows.Forms.Panel();
    this.chkAutoPicDateTime = new System.Windows.Forms.CheckBox();
    this.btnAutoPicFile = new System.Windows.Forms.Button();
    this.lblAutoPicFile = new System.Windows.Forms.Label();
    this.txtAutoPicFile = new System.Windows.Forms.TextBox();
    this.rbAutoPicUpdate = new System.Windows.Forms.RadioButton();
    this.rbAutoPicControl = new System.Windows.Forms.RadioButton();
    this.tpData = new System.Windows.Forms.TabPage();
    this.gbData = new System.Windows.Forms.GroupBox();
    this.gbDataFile = new System.Windows.Forms.GroupBox();
    this.chkDataDateTime = new System.Windows.Forms.CheckBox();
    this.chkData = new System.Windows.Forms.CheckBox();
    this.btnData = new System.Windows.Forms.Button();
    this.txtData = new System.Windows.Forms.TextBox();
    this.lblComments = new System.Windows.Forms.Label();
    this.txtComments = new System.Windows.Forms.TextBox();
    this.txtDevice = new System.Windows.Forms.TextBox();
    this.lblDevice = new System.Windows.Forms.Label();
    this.txtDataName = new System.Windows.Forms.TextBox();
    this.lblDataName = new System.Windows.Forms.Label();
    this.gbResults = new System.Windows.Forms.GroupBox();
    this.chkResults = new System.Windows.Forms.CheckBox();
    this.btnResults = new System.Windows.Forms.Button();
    this.txtResults = new System.Windows.Forms.TextBox();
    this.gbDataPlot = new System.Windows.Forms.GroupBox();
    this.rbPlot2 = new System.Windows.Forms.RadioButton();
    this.rbPlot1 = new System.Windows.Forms.RadioButton();
    this.rbPlotAuto = new System.Windows.Forms.RadioButton();
    this.cmbData = new System.Windows.Forms.ComboBox();
    this.lblData = new System.Windows.Forms.Label();
    this.tpPlot = new System.Windows.Forms.TabPage();
    this.gbPlot = new System.Windows.Forms.GroupBox();
    this.chkLabels = new System.Windows.Forms.CheckBox();
    this.chkHighlights = new System.Windows.Forms.CheckBox();
    this.chkCirclePts = new System.Windows.Forms.CheckBox();
    this.cmbRadius = new System.Windows.Forms.ComboBox();
    this.lblRadius = new System.Windows.Forms.Label();
    this.lblPixel = new System.Windows.Forms.Label();
    this.cmbPlot = new System.Windows.Forms.ComboBox();
    this.lblPlot = new System.Windows.Forms.Label();
    this.ofdResults = new System.Windows.Forms.OpenFileDialog();
    this.ofdAutoPicFile = new System.Windows.Forms.OpenFileDialog();
    this.ofdData = new System.Windows.Forms.OpenFileDialog();
    this.pnlBody.SuspendLayout();
    this.pnlFooter.SuspendLayout();
    this.tcSettings.SuspendLayout();
    this.tpGeneral.SuspendLayout();
    this.gbSaveData.SuspendLayout();
    this.pnlAutoSave.SuspendLayout();
    this.gbGraph.SuspendLayout();
    this.pnlGraphRefresh.SuspendLayout();
    this.gbGenDisplay.SuspendLayout();
    this.gbSaveResults.SuspendLayout();
    this.pnlAutoAppend.SuspendLayout();
    this.tpForm.SuspendLayout();
    this.pnlAutoPicFile.SuspendLayout();
    this.tpData.SuspendLayout();
    this.gbData.SuspendLayout();
    this.gbDataFile.SuspendLayout();
    this.gbResults.SuspendLayout();
    this.gbDataPlot.SuspendLayout();
    this.tpPlot.SuspendLayout();
    this.gbPlot.SuspendLayout();
    this.SuspendLayout();
    //
    // pnlBody
    //
    this.pnlBody.Controls.Add(this.tcSettings);
    this.pnlBody.Size = new System.Drawing.Size(600, 368);
    //
    // pnlFooter
    //
    this.pnlFooter.Location = new System.Drawing.Point(8, 392);
    this.pnlFooter.Size = new System.Drawing.Size(600, 24);
    //
    // btnApply
    //
    this.btnApply.Location = new System.Drawing.Point(520, 0);
    //
    // btnCancel
    //
    this.btnCancel.Location = new System.Drawing.Point(432, 0);
    //
    // btnOK
    //
    this.btnOK.Location = new System.Drawing.Point(344, 0);
    //
    // tcSettings
    //
    this.tcSettings.Controls.Add(this.tpGeneral);
    this.tcSettings.Controls.Add(this.tpForm);
    this.tcSettings.Controls.Add(this.tpData);
    this.tcSettings.Controls.Add(this.tpPlot);
    this.tcSettings.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tcSettings.Location = new System.Drawing.Point(0, 0);
    this.tcSettings.Name = "tcSettings";
    this.tcSettings.SelectedIndex = 0;
    this.tcSettings.Size = new System.Drawing.Size(600, 368);
    this.tcSettings.TabIndex = 0;
    //
    // tpGeneral
    //
    this.tpGeneral.Controls.Add(this.gbSaveData);
    this.tpGeneral.Controls.Add(this.gbGraph);
    this.tpGeneral.Controls.Add(this.gbGenDisplay);
    this.tpGeneral.Controls.Add(this.gbSaveResults);
    this.tpGeneral.Location = new System.Drawing.Point(4, 22);
    this.tpGeneral.Name = "tpGeneral";
    this.tpGeneral.Size = new System.Drawing.Size(592, 342);
    this.tpGeneral.TabIndex = 2;
    this.tpGeneral.Text = "General";
    //
    // gbSaveData
    //
    this.gbSaveData.Controls.Add(this.chkAutoSave);
    this.gbSaveData.Controls.Add(this.pnlAutoSave);
    this.gbSaveData.Location = new System.Drawing.Point(8, 200);
    this.gbSaveData.Name = "gbSaveData";
    this.gbSaveData.Size = new System.Drawing.Size(576, 56);
    this.gbSaveData.TabIndex = 13;
    this.gbSaveData.TabStop = false;
    this.gbSaveData.Text = "Data Files";
    //
    // chkAutoSave
    //
    this.chkAutoSave.Location = new System.Drawing.Point(8, 20);
    this.chkAutoSave.Name = "chkAutoSave";
    this.chkAutoSave.Size = new System.Drawing.Size(224, 24);
    this.chkAutoSave.TabIndex = 38;
    this.chkAutoSave.Text = "Save file(s) automatically on:";
    this.chkAutoSave.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
    //
    // pnlAutoSave
    //
    this.pnlAutoSave.Controls.Add(this.rbAutoSaveControl);
    this.pnlAutoSave.Controls.Add(this.rbAutoSaveUpdate);
    this.pnlAutoSave.Location = new System.Drawing.Point(256, 12);
    this.pnlAutoSave.Name = "pnlAutoSave";
    this.pnlAutoSave.Size = new System.Drawing.Size(312, 32);
    this.pnlAutoSave.TabIndex = 39;
    //
    // rbAutoSaveControl
    //
    this.rbAutoSaveControl.Location = new System.Drawing.Point(136, 8);
    this.rbAutoSaveControl.Name = "rbAutoSaveControl";
    this.rbAutoSaveControl.Size = new System.Drawing.Size(176, 24);
    this.rbAutoSaveControl.TabIndex = 36;
    this.rbAutoSaveControl.Text = "Non-zero control value";
    this.rbAutoSaveControl.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // rbAutoSaveUpdate
    //
    this.rbAutoSaveUpdate.Location = new System.Drawing.Point(0, 8);
    this.rbAutoSaveUpdate.Name = "rbAutoSaveUpdate";
    this.rbAutoSaveUpdate.Size = new System.Drawing.Size(136, 24);
    this.rbAutoSaveUpdate.TabIndex = 35;
    this.rbAutoSaveUpdate.Text = "Every update";
    this.rbAutoSaveUpdate.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // gbGraph
    //
    this.gbGraph.Controls.Add(this.lblRefresh);
    this.gbGraph.Controls.Add(this.pnlGraphRefresh);
    this.gbGraph.Location = new System.Drawing.Point(8, 72);
    this.gbGraph.Name = "gbGraph";
    this.gbGraph.Size = new System.Drawing.Size(576, 56);
    this.gbGraph.TabIndex = 12;
    this.gbGraph.TabStop = false;
    this.gbGraph.Text = "Graph";
    //
    // lblRefresh
    //
    this.lblRefresh.Location = new System.Drawing.Point(8, 24);
    this.lblRefresh.Name = "lblRefresh";
    this.lblRefresh.Size = new System.Drawing.Size(224, 23);
    this.lblRefresh.TabIndex = 39;
    this.lblRefresh.Text = "Refresh graph data on:";
    this.lblRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    //
    // pnlGraphRefresh
    //
    this.pnlGraphRefresh.Controls.Add(this.rbGraphRefreshControl);
    this.pnlGraphRefresh.Controls.Add(this.rbGraphRefreshUpdate);
    this.pnlGraphRefresh.Location = new System.Drawing.Point(256, 16);
    this.pnlGraphRefresh.Name = "pnlGraphRefresh";
    this.pnlGraphRefresh.Size = new System.Drawing.Size(312, 32);
    this.pnlGraphRefresh.TabIndex = 38;
    //
    // rbGraphRefreshControl
    //
    this.rbGraphRefreshControl.Location = new System.Drawing.Point(136, 8);
    this.rbGraphRefreshControl.Name = "rbGraphRefreshControl";
    this.rbGraphRefreshControl.Size = new System.Drawing.Size(176, 24);
    this.rbGraphRefreshControl.TabIndex = 36;
    this.rbGraphRefreshControl.Text = "Non-zero control value";
    this.rbGraphRefreshControl.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // rbGraphRefreshUpdate
    //
    this.rbGraphRefreshUpdate.Location = new System.Drawing.Point(0, 8);
    this.rbGraphRefreshUpdate.Name = "rbGraphRefreshUpdate";
    this.rbGraphRefreshUpdate.Size = new System.Drawing.Size(136, 24);
    this.rbGraphRefreshUpdate.TabIndex = 35;
    this.rbGraphRefreshUpdate.Text = "Every update";
    this.rbGraphRefreshUpdate.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // gbGenDisplay
    //
    this.gbGenDisplay.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.gbGenDisplay.Controls.Add(this.lblDisplayAppend);
    this.gbGenDisplay.Controls.Add(this.lblDisplayName);
    this.gbGenDisplay.Controls.Add(this.txtDisplayName);
    this.gbGenDisplay.Controls.Add(this.chkAppendDate);
    this.gbGenDisplay.Controls.Add(this.chkAppendTime);
    this.gbGenDisplay.Location = new System.Drawing.Point(8, 8);
    this.gbGenDisplay.Name = "gbGenDisplay";
    this.gbGenDisplay.Size = new System.Drawing.Size(576, 56);
    this.gbGenDisplay.TabIndex = 11;
    this.gbGenDisplay.TabStop = false;
    this.gbGenDisplay.Text = "Display";
    //
    // lblDisplayAppend
    //
    this.lblDisplayAppend.Location = new System.Drawing.Point(296, 24);
    this.lblDisplayAppend.Name = "lblDisplayAppend";
    this.lblDisplayAppend.Size = new System.Drawing.Size(72, 23);
    this.lblDisplayAppend.TabIndex = 8;
    this.lblDisplayAppend.Text = "Append:";
    this.lblDisplayAppend.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    //
    // lblDisplayName
    //
    this.lblDisplayName.Location = new System.Drawing.Point(8, 24);
    this.lblDisplayName.Name = "lblDisplayName";
    this.lblDisplayName.Size = new System.Drawing.Size(80, 24);
    this.lblDisplayName.TabIndex = 6;
    this.lblDisplayName.Text = "Text:";
    //
    // txtDisplayName
    //
    this.txtDisplayName.Location = new System.Drawing.Point(88, 24);
    this.txtDisplayName.Name = "txtDisplayName";
    this.txtDisplayName.Size = new System.Drawing.Size(160, 20);
    this.txtDisplayName.TabIndex = 7;
    this.txtDisplayName.TextChanged += new System.EventHandler(this.txtDisplayName_TextChanged);
    //
    // chkAppendDate
    //
    this.chkAppendDate.Location = new System.Drawing.Point(392, 24);
    this.chkAppendDate.Name = "chkAppendDate";
    this.chkAppendDate.Size = new System.Drawing.Size(72, 24);
    this.chkAppendDate.TabIndex = 0;
    this.chkAppendDate.Text = "Date";
    this.chkAppendDate.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
    //
    // chkAppendTime
    //
    this.chkAppendTime.Location = new System.Drawing.Point(464, 24);
    this.chkAppendTime.Name = "chkAppendTime";
    this.chkAppendTime.Size = new System.Drawing.Size(72, 24);
    this.chkAppendTime.TabIndex = 1;
    this.chkAppendTime.Text = "Time";
    this.chkAppendTime.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
    //
    // gbSaveResults
    //
    this.gbSaveResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.gbSaveResults.Controls.Add(this.chkAutoAppend);
    this.gbSaveResults.Controls.Add(this.pnlAutoAppend);
    this.gbSaveResults.Location = new System.Drawing.Point(8, 136);
    this.gbSaveResults.Name = "gbSaveResults";
    this.gbSaveResults.Size = new System.Drawing.Size(576, 56);
    this.gbSaveResults.TabIndex = 10;
    this.gbSaveResults.TabStop = false;
    this.gbSaveResults.Text = "Results Files";
    //
    // chkAutoAppend
    //
    this.chkAutoAppend.Location = new System.Drawing.Point(8, 24);
    this.chkAutoAppend.Name = "chkAutoAppend";
    this.chkAutoAppend.Size = new System.Drawing.Size(224, 24);
    this.chkAutoAppend.TabIndex = 9;
    this.chkAutoAppend.Text = "Append file(s) automatically on:";
    this.chkAutoAppend.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
    //
    // pnlAutoAppend
    //
    this.pnlAutoAppend.Controls.Add(this.rbAutoAppendControl);
    this.pnlAutoAppend.Controls.Add(this.rbAutoAppendUpdate);
    this.pnlAutoAppend.Location = new System.Drawing.Point(256, 16);
    this.pnlAutoAppend.Name = "pnlAutoAppend";
    this.pnlAutoAppend.Size = new System.Drawing.Size(312, 32);
    this.pnlAutoAppend.TabIndex = 37;
    //
    // rbAutoAppendControl
    //
    this.rbAutoAppendControl.Location = new System.Drawing.Point(136, 8);
    this.rbAutoAppendControl.Name = "rbAutoAppendControl";
    this.rbAutoAppendControl.Size = new System.Drawing.Size(176, 24);
    this.rbAutoAppendControl.TabIndex = 36;
    this.rbAutoAppendControl.Text = "Non-zero control value";
    this.rbAutoAppendControl.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // rbAutoAppendUpdate
    //
    this.rbAutoAppendUpdate.Location = new System.Drawing.Point(0, 8);
    this.rbAutoAppendUpdate.Name = "rbAutoAppendUpdate";
    this.rbAutoAppendUpdate.Size = new System.Drawing.Size(136, 24);
    this.rbAutoAppendUpdate.TabIndex = 35;
    this.rbAutoAppendUpdate.Text = "Every update";
    this.rbAutoAppendUpdate.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // tpForm
    //
    this.tpForm.Controls.Add(this.chkAutoPic);
    this.tpForm.Controls.Add(this.chkFloatFirst);
    this.tpForm.Controls.Add(this.pnlAutoPicFile);
    this.tpForm.Location = new System.Drawing.Point(4, 22);
    this.tpForm.Name = "tpForm";
    this.tpForm.Size = new System.Drawing.Size(592, 342);
    this.tpForm.TabIndex = 3;
    this.tpForm.Text = "Graph Window";
    //
    // chkAutoPic
    //
    this.chkAutoPic.Location = new System.Drawing.Point(8, 40);
    this.chkAutoPic.Name = "chkAutoPic";
    this.chkAutoPic.Size = new System.Drawing.Size(216, 24);
    this.chkAutoPic.TabIndex = 11;
    this.chkAutoPic.Text = "Save form automatically on:";
    this.chkAutoPic.CheckedChanged += new System.EventHandler(this.chkAutoPic_CheckedChanged);
    //
    // chkFloatFirst
    //
    this.chkFloatFirst.Location = new System.Drawing.Point(8, 8);
    this.chkFloatFirst.Name = "chkFloatFirst";
    this.chkFloatFirst.Size = new System.Drawing.Size(336, 24);
    this.chkFloatFirst.TabIndex = 10;
    this.chkFloatFirst.Text = "Float automatically";
    this.chkFloatFirst.CheckedChanged += new System.EventHandler(this.chkFloatFirst_CheckedChanged);
    //
    // pnlAutoPicFile
    //
    this.pnlAutoPicFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.pnlAutoPicFile.Controls.Add(this.chkAutoPicDateTime);
    this.pnlAutoPicFile.Controls.Add(this.btnAutoPicFile);
    this.pnlAutoPicFile.Controls.Add(this.lblAutoPicFile);
    this.pnlAutoPicFile.Controls.Add(this.txtAutoPicFile);
    this.pnlAutoPicFile.Controls.Add(this.rbAutoPicUpdate);
    this.pnlAutoPicFile.Controls.Add(this.rbAutoPicControl);
    this.pnlAutoPicFile.Location = new System.Drawing.Point(24, 32);
    this.pnlAutoPicFile.Name = "pnlAutoPicFile";
    this.pnlAutoPicFile.Size = new System.Drawing.Size(560, 88);
    this.pnlAutoPicFile.TabIndex = 32;
    //
    // chkAutoPicDateTime
    //
    this.chkAutoPicDateTime.Location = new System.Drawing.Point(64, 64);
    this.chkAutoPicDateTime.Name = "chkAutoPicDateTime";
    this.chkAutoPicDateTime.Size = new System.Drawing.Size(216, 24);
    this.chkAutoPicDateTime.TabIndex = 31;
    this.chkAutoPicDateTime.Text = "Insert date/time in file name";
    this.chkAutoPicDateTime.CheckedChanged += new System.EventHandler(this.chkAutoPicDateTime_CheckedChanged);
    //
    // btnAutoPicFile
    //
    this.btnAutoPicFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
    this.btnAutoPicFile.Location = new System.Drawing.Point(480, 40);
    this.btnAutoPicFile.Name = "btnAutoPicFile";
    this.btnAutoPicFile.Size = new System.Drawing.Size(80, 24);
    this.btnAutoPicFile.TabIndex = 13;
    this.btnAutoPicFile.Text = "Browse...";
    this.btnAutoPicFile.Click += new System.EventHandler(this.btnAutoPicFile_Click);
    //
    // lblAutoPicFile
    //
    this.lblAutoPicFile.Location = new System.Drawing.Point(0, 40);
    this.lblAutoPicFile.Name = "lblAutoPicFile";
    this.lblAutoPicFile.Size = new System.Drawing.Size(64, 23);
    this.lblAutoPicFile.TabIndex = 14;
    this.lblAutoPicFile.Text = "File:";
    //
    // txtAutoPicFile
    //
    this.txtAutoPicFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.txtAutoPicFile.Location = new System.Drawing.Point(64, 40);
    this.txtAutoPicFile.Name = "txtAutoPicFile";
    this.txtAutoPicFile.Size = new System.Drawing.Size(408, 20);
    this.txtAutoPicFile.TabIndex = 12;
    this.txtAutoPicFile.TextChanged += new System.EventHandler(this.txtAutoPicFile_TextChanged);
    //
    // rbAutoPicUpdate
    //
    this.rbAutoPicUpdate.Location = new System.Drawing.Point(232, 8);
    this.rbAutoPicUpdate.Name = "rbAutoPicUpdate";
    this.rbAutoPicUpdate.Size = new System.Drawing.Size(136, 24);
    this.rbAutoPicUpdate.TabIndex = 33;
    this.rbAutoPicUpdate.Text = "Every update";
    this.rbAutoPicUpdate.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // rbAutoPicControl
    //
    this.rbAutoPicControl.Location = new System.Drawing.Point(368, 8);
    this.rbAutoPicControl.Name = "rbAutoPicControl";
    this.rbAutoPicControl.Size = new System.Drawing.Size(176, 24);
    this.rbAutoPicControl.TabIndex = 34;
    this.rbAutoPicControl.Text = "Non-zero control value";
    this.rbAutoPicControl.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
    //
    // tpData
    //
    this.tpData.Controls.Add(this.gbData);
    this.tpData.Controls.Add(this.cmbData);
    this.tpData.Controls.Add(this.lblData);
    this.tpData.Location = new System.Drawing.Point(4, 22);
    this.tpData.Name = "tpData";
    this.tpData.Size = new System.Drawing.Size(592, 342);
    this.tpData.TabIndex = 0;
    this.tpData.Text = "Data Settings";
    //
    // gbData
    //
    this.gbData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.gbData.Controls.Add(this.gbDataFile);
    this.gbData.Controls.Add(this.lblComments);
    this.gbData.Controls.Add(this.txtComments);
    this.gbData.Controls.Add(this.txtDevice);
    this.gbData.Controls.Add(this.lblDevice);
    this.gbData.Controls.Add(this.txtDataName);
    this.gbData.Controls.Add(this.lblDataName);
    this.gbData.Controls.Add(this.gbResults);
    this.gbData.Controls.Add(this.gbDataPlot);
    this.gbData.Location = new System.Drawing.Point(8, 48);
    this.gbData.Name = "gbData";
    this.gbData.Size = new System.Drawing.Size(576, 288);
    this.gbData.TabIndex = 5;
    this.gbData.TabStop = false;
    this.gbData.Text = "Settings";
    //
    // gbDataFile
    //
    this.gbDataFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.gbDataFile.Controls.Add(this.chkDataDateTime);
    this.gbDataFile.Controls.Add(this.chkData);
    this.gbDataFile.Controls.Add(this.btnData);
    this.gbDataFile.Controls.Add(this.txtData);
    this.gbDataFile.Location = new System.Drawing.Point(8, 208);
    this.gbDataFile.Name = "gbDataFile";
    this.gbDataFile.Size = new System.Drawing.Size(560, 72);
    this.gbDataFile.TabIndex = 10;
    this.gbDataFile.TabStop = false;
    this.gbDataFile.Text = "Data File";
    //
    // chkDataDateTime
    //
    this.chkDataDateTime.Location = new System.Drawing.Point(120, 48);
    this.chkDataDateTime.Name = "chkDataDateTime";
    this.chkDataDateTime.Size = new System.Drawing.Size(216, 16);
    this.chkDataDateTime.TabIndex = 31;
    this.chkDataDateTime.Text = "Insert Date/Time in File Name";
    this.chkDataDateTime.CheckedChanged += new System.EventHandler(this.chkDataDateTime_CheckedChanged);
    //
    // chkData
    //
    this.chkData.Location = new System.Drawing.Point(8, 24);
    this.chkData.Name = "chkData";
    this.chkData.Size = new System.Drawing.Size(112, 20);
    this.chkData.TabIndex = 2;
    this.chkData.Text = "Save to File:";
    this.chkData.CheckedChanged += new System.EventHandler(this.chkData_CheckedChanged);
    //
    // btnData
    //
    this.btnData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
    this.btnData.Location = new System.Drawing.Point(472, 24);
    this.btnData.Name = "btnData";
    this.btnData.Size = new System.Drawing.Size(80, 24);
    this.btnData.TabIndex = 5;
    this.btnData.Text = "Browse...";
    this.btnData.Click += new System.EventHandler(this.btnData_Click);
    //
    // txtData
    //
    this.txtData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.txtData.Location = new System.Drawing.Point(120, 24);
    this.txtData.Name = "txtData";
    this.txtData.Size = new System.Drawing.Size(344, 20);
    this.txtData.TabIndex = 4;
    this.txtData.TextChanged += new System.EventHandler(this.txtData_TextChanged);
    //
    // lblComments
    //
    this.lblComments.Location = new System.Drawing.Point(8, 72);
    this.lblComments.Name = "lblComments";
    this.lblComments.Size = new System.Drawing.Size(88, 16);
    this.lblComments.TabIndex = 9;
    this.lblComments.Text = "Comments:";
    //
    // txtComments
    //
    this.txtComments.Location = new System.Drawing.Point(8, 88);
    this.txtComments.Multiline = true;
    this.txtComments.Name = "txtComments";
    this.txtComments.Size = new System.Drawing.Size(560, 48);
    this.txtComments.TabIndex = 8;
    this.txtComments.TextChanged += new System.EventHandler(this.txtComments_TextChanged);
    this.txtComments.Enter += new System.EventHandler(this.txtComments_Enter);
    this.txtComments.Leave += new System.EventHandler(this.txtComments_Leave);
    //
    // txtDevice
    //
    this.txtDevice.Location = new System.Drawing.Point(104, 48);
    this.txtDevice.Name = "txtDevice";
    this.txtDevice.Size = new System.Drawing.Size(160, 20);
    this.txtDevice.TabIndex = 7;
    this.txtDevice.TextChanged += new System.EventHandler(this.txtDevice_TextChanged);
    //
    // lblDevice
    //
    this.lblDevice.Location = new System.Drawing.Point(8, 48);
    this.lblDevice.Name = "lblDevice";
    this.lblDevice.Size = new System.Drawing.Size(88, 16);
    this.lblDevice.TabIndex = 6;
    this.lblDevice.Text = "Device:";
    //
    // txtDataName
    //
    this.txtDataName.Location = new System.Drawing.Point(104, 24);
    this.txtDataName.Name = "txtDataName";
    this.txtDataName.Size = new System.Drawing.Size(160, 20);
    this.txtDataName.TabIndex = 5;
    this.txtDataName.TextChanged += new System.EventHandler(this.txtDataName_TextChanged);
    //
    // lblDataName
    //
    this.lblDataName.Location = new System.Drawing.Point(8, 24);
    this.lblDataName.Name = "lblDataName";
    this.lblDataName.Size = new System.Drawing.Size(88, 16);
    this.lblDataName.TabIndex = 2;
    this.lblDataName.Text = "Display Name:";
    //
    // gbResults
    //
    this.gbResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.gbResults.Controls.Add(this.chkResults);
    this.gbResults.Controls.Add(this.btnResults);
    this.gbResults.Controls.Add(this.txtResults);
    this.gbResults.Location = new System.Drawing.Point(8, 144);
    this.gbResults.Name = "gbResults";
    this.gbResults.Size = new System.Drawing.Size(560, 56);
    this.gbResults.TabIndex = 1;
    this.gbResults.TabStop = false;
    this.gbResults.Text = "Results File";
    //
    // chkResults
    //
    this.chkResults.Location = new System.Drawing.Point(8, 24);
    this.chkResults.Name = "chkResults";
    this.chkResults.Size = new System.Drawing.Size(112, 20);
    this.chkResults.TabIndex = 2;
    this.chkResults.Text = "Append to File:";
    this.chkResults.CheckedChanged += new System.EventHandler(this.chkResults_CheckedChanged);
    //
    // btnResults
    //
    this.btnResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
    this.btnResults.Location = new System.Drawing.Point(472, 24);
    this.btnResults.Name = "btnResults";
    this.btnResults.Size = new System.Drawing.Size(80, 24);
    this.btnResults.TabIndex = 5;
    this.btnResults.Text = "Browse...";
    this.btnResults.Click += new System.EventHandler(this.btnResults_Click);
    //
    // txtResults
    //
    this.txtResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.txtResults.Location = new System.Drawing.Point(120, 24);
    this.txtResults.Name = "txtResults";
    this.txtResults.Size = new System.Drawing.Size(344, 20);
    this.txtResults.TabIndex = 4;
    this.txtResults.TextChanged += new System.EventHandler(this.txtResults_TextChanged);
    //
    // gbDataPlot
    //
    this.gbDataPlot.Controls.Add(this.rbPlot2);
    this.gbDataPlot.Controls.Add(this.rbPlot1);
    this.gbDataPlot.Controls.Add(this.rbPlotAuto);
    this.gbDataPlot.Location = new System.Drawing.Point(272, 16);
    this.gbDataPlot.Name = "gbDataPlot";
    this.gbDataPlot.Size = new System.Drawing.Size(296, 56);
    this.gbDataPlot.TabIndex = 0;
    this.gbDataPlot.TabStop = false;
    this.gbDataPlot.Text = "Select Plot";
    //
    // rbPlot2
    //
    this.rbPlot2.Location = new System.Drawing.Point(208, 24);
    this.rbPlot2.Name = "rbPlot2";
    this.rbPlot2.Size = new System.Drawing.Size(80, 20);
    this.rbPlot2.TabIndex = 2;
    this.rbPlot2.Text = "Plot 2";
    this.rbPlot2.CheckedChanged += new System.EventHandler(this.rbPlot_CheckedChanged);
    //
    // rbPlot1
    //
    this.rbPlot1.Location = new System.Drawing.Point(120, 24);
    this.rbPlot1.Name = "rbPlot1";
    this.rbPlot1.Size = new System.Drawing.Size(80, 20);
    this.rbPlot1.TabIndex = 1;
    this.rbPlot1.Text = "Plot 1";
    this.rbPlot1.CheckedChanged += new System.EventHandler(this.rbPlot_CheckedChanged);
    //
    // rbPlotAuto
    //
    this.rbPlotAuto.Location = new System.Drawing.Point(8, 24);
    this.rbPlotAuto.Name = "rbPlotAuto";
    this.rbPlotAuto.Size = new System.Drawing.Size(112, 20);
    this.rbPlotAuto.TabIndex = 0;
    this.rbPlotAuto.Text = "Auto-Select";
    this.rbPlotAuto.CheckedChanged += new System.EventHandler(this.rbPlot_CheckedChanged);
    //
    // cmbData
    //
    this.cmbData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.cmbData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cmbData.Location = new System.Drawing.Point(112, 16);
    this.cmbData.Name = "cmbData";
    this.cmbData.Size = new System.Drawing.Size(472, 21);
    this.cmbData.TabIndex = 4;
    this.cmbData.SelectedIndexChanged += new System.EventHandler(this.cmbData_SelectedIndexChanged);
    //
    // lblData
    //
    this.lblData.Location = new System.Drawing.Point(8, 16);
    this.lblData.Name = "lblData";
    this.lblData.Size = new System.Drawing.Size(104, 24);
    this.lblData.TabIndex = 3;
    this.lblData.Text = "Select Data:";
    //
    // tpPlot
    //
    this.tpPlot.Controls.Add(this.gbPlot);
    this.tpPlot.Controls.Add(this.cmbPlot);
    this.tpPlot.Controls.Add(this.lblPlot);
    this.tpPlot.Location = new System.Drawing.Point(4, 22);
    this.tpPlot.Name = "tpPlot";
    this.tpPlot.Size = new System.Drawing.Size(592, 342);
    this.tpPlot.TabIndex = 1;
    this.tpPlot.Text = "Plot Settings";
    //
    // gbPlot
    //
    this.gbPlot.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.gbPlot.Controls.Add(this.chkLabels);
    this.gbPlot.Controls.Add(this.chkHighlights);
    this.gbPlot.Controls.Add(this.chkCirclePts);
    this.gbPlot.Controls.Add(this.cmbRadius);
    this.gbPlot.Controls.Add(this.lblRadius);
    this.gbPlot.Controls.Add(this.lblPixel);
    this.gbPlot.Location = new System.Drawing.Point(8, 48);
    this.gbPlot.Name = "gbPlot";
    this.gbPlot.Size = new System.Drawing.Size(576, 296);
    this.gbPlot.TabIndex = 2;
    this.gbPlot.TabStop = false;
    this.gbPlot.Text = "Settings";
    //
    // chkLabels
    //
    this.chkLabels.Location = new System.Drawing.Point(8, 48);
    this.chkLabels.Name = "chkLabels";
    this.chkLabels.Size = new System.Drawing.Size(128, 24);
    this.chkLabels.TabIndex = 1;
    this.chkLabels.Text = "Show Labels";
    this.chkLabels.CheckedChanged += new System.EventHandler(this.chkLabels_CheckedChanged);
    //
    // chkHighlights
    //
    this.chkHighlights.Location = new System.Drawing.Point(8, 24);
    this.chkHighlights.Name = "chkHighlights";
    this.chkHighlights.Size = new System.Drawing.Size(128, 24);
    this.chkHighlights.TabIndex = 0;
    this.chkHighlights.Text = "Show Highlights";
    this.chkHighlights.CheckedChanged += new System.EventHandler(this.chkHighlights_CheckedChanged);
    //
    // chkCirclePts
    //
    this.chkCirclePts.Location = new System.Drawing.Point(8, 72);
    this.chkCirclePts.Name = "chkCirclePts";
    this.chkCirclePts.Size = new System.Drawing.Size(142, 24);
    this.chkCirclePts.TabIndex = 2;
    this.chkCirclePts.Text = "Circle points on graph";
    this.chkCirclePts.CheckedChanged += new System.EventHandler(this.chkCirclePts_CheckedChanged);
    //
    // cmbRadius
    //
    this.cmbRadius.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cmbRadius.Location = new System.Drawing.Point(73, 102);
    this.cmbRadius.Name = "cmbRadius";
    this.cmbRadius.Size = new System.Drawing.Size(54, 21);
    this.cmbRadius.TabIndex = 3;
    this.cmbRadius.SelectedIndexChanged += new System.EventHandler(this.cmbRadius_SelectedIndexChanged);
    //
    // lblRadius
    //
    this.lblRadius.Location = new System.Drawing.Point(23, 102);
    this.lblRadius.Name = "lblRadius";
    this.lblRadius.Size = new System.Drawing.Size(104, 24);
    this.lblRadius.TabIndex = 0;
    this.lblRadius.Text = "Radius:";
    this.lblRadius.Click += new System.EventHandler(this.lblRadius_Click);
    //
    // lblPixel
    //
    this.lblPixel.Location = new System.Drawing.Point(133, 102);
    this.lblPixel.Name = "lblPixel";
    this.lblPixel.Size = new System.Drawing.Size(104, 24);
    this.lblPixel.TabIndex = 0;
    this.lblPixel.Text = "pixels";
    this.lblPixel.Click += new System.EventHandler(this.lblPixel_Click);
    //
    // cmbPlot
    //
    this.cmbPlot.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.cmbPlot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cmbPlot.Location = new System.Drawing.Point(81, 16);
    this.cmbPlot.Name = "cmbPlot";
    this.cmbPlot.Size = new System.Drawing.Size(472, 21);
    this.cmbPlot.TabIndex = 1;
    this.cmbPlot.SelectedIndexChanged += new System.EventHandler(this.cmbPlot_SelectedIndexChanged);
    //
    // lblPlot
    //
    this.lblPlot.Location = new System.Drawing.Point(8, 16);
    this.lblPlot.Name = "lblPlot";
    this.lblPlot.Size = new System.Drawing.Size(104, 24);
    this.lblPlot.TabIndex = 0;
    this.lblPlot.Text = "Select Plot:";
    //
    // ofdResults
    //
    this.ofdResults.CheckFileExists = false;
    this.ofdResults.Filter = "CSV (Comma-Delimited) (*.csv) |*.csv";
    this.ofdResults.Title = "Select Results (.csv) File";
    this.ofdResults.FileOk += new System.ComponentModel.CancelEventHandler(this.ofdResults_FileOk);
    //
    // ofdAutoPicFile
    //
    this.ofdAutoPicFile.CheckFileExists = false;
    this.ofdAutoPicFile.Filter = "JPEG (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp|GIF(*.gif)|*.gif";
    this.ofdAutoPicFile.Title = "Select Image File";
    this.ofdAutoPicFile.FileOk += new System.ComponentModel.CancelEventHandler(this.ofdAutoPicFile_FileOk);
    //
    // ofdData
    //
    this.ofdData.CheckFileExists = false;
    this.ofdData.Filter = "CSV (Comma-Delimited) (*.csv) |*.csv";
    this.ofdData.Title = "Select Data (.csv) File";
    this.ofdData.FileOk += new System.ComponentModel.CancelEventHandler(this.ofdData_FileOk);
    //
    // frmGraphSettings
    //
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    this.ClientSize = new System.Drawing.Size(618, 424);
    this.Name = "frmGraphSettings";
    this.Text = "Graph Settings";
    this.pnlBody.ResumeLayout(false);
    this.pnlFooter.ResumeLayout(false);
    this.tcSettings.ResumeLayout(false);
    this.tpGeneral.ResumeLayout(false);
    this.gbSaveData.ResumeLayout(false);
    this.pnlAutoSave.ResumeLayout(false);
    this.gbGraph.ResumeLayout(false);
    this.pnlGraphRefresh.ResumeLayout(false);
    this.gbGenDisplay.ResumeLayout(false);
    this.gbGenDisplay.PerformLayout();
    this.gbSaveResults.ResumeLayout(false);
    this.pnlAutoAppend.ResumeLayout(false);
    this.tpForm.ResumeLayout(false);
    this.pnlAutoPicFile.ResumeLayout(false);
    this.pnlAutoPicFile.PerformLayout();
    this.tpData.ResumeLayout(false);
    this.gbData.ResumeLayout(false);
    this.gbData.PerformLayout();
    this.gbDataFile.ResumeLayout(false);
    this.gbDataFile.PerformLayout();
    this.gbResults.ResumeLayout(false);
    this.gbResults.PerformLayout();
    this.gbDataPlot.ResumeLayout(false);
    this.tpPlot.ResumeLayout(false);
    this.gbPlot.ResumeLayout(false);
    this.ResumeLayout(false);
}

/// <summary>
/// Sets the panel enable states from the check boxes, then binds both combo boxes, and only then
/// hands over to the base class.
/// </summary>
protected override void OnLoadedSettings(System.EventArgs e)
{
    _SetEnables();
    this._SetupData();
    base.OnLoadedSettings(e);
}

/// <summary>
/// Stores the entries being edited back into their lists before base validation, since edits
/// otherwise reach a list only when the selection changes. Each index still at -1 means nothing was
/// selected, so that commit is skipped.
/// </summary>
protected override void OnValidatingSettings(System.ComponentModel.CancelEventArgs e)
{
    if (_data_settings_index > - 1)
    {
        _CommitData(_data_settings_index);
    }
    if (_plot_settings_index > - 1)
    {
        _CommitPlot(_plot_settings_index);
    }
    if (_radius_settings_index > - 1)
    {
        _CommitPlot(_radius_settings_index);
    }
    base.OnValidatingSettings(e);
}

/// <summary>
/// If the box already holds a path, the dialog opens on it. If the box is empty and the dialog has
/// no earlier file name, it opens in the application's startup folder. Otherwise it keeps the last
/// chosen file.
/// </summary>
private void btnResults_Click(object sender, System.EventArgs e)
{
    if (!(txtResults.Text.Equals(string.Empty)))
    {
        ofdResults.FileName = txtResults.Text;
    }
    else if (ofdResults.FileName.Equals(string.Empty))
    {
        ofdResults.InitialDirectory = System.Windows.Forms.Application.StartupPath;
    }
    ofdResults.ShowDialog(this);
}

private void btnData_Click(object sender, System.EventArgs e)
{
    if (!(txtData.Text.Equals(string.Empty)))
    {
        ofdData.FileName = txtData.Text;
    }
    else if (ofdData.FileName.Equals(string.Empty))
    {
        ofdData.InitialDirectory = System.Windows.Forms.Application.StartupPath;
    }
    ofdData.ShowDialog(this);
}

private void chkFloatFirst_CheckedChanged(object sender, System.EventArgs e)
{
    NotifySettingsChanged();
}

private void chkAutoPic_CheckedChanged(object sender, System.EventArgs e)
{
    _SetEnables();
    NotifySettingsChanged();
}

private void chkAutoPicDateTime_CheckedChanged(object sender, System.EventArgs e)
{
    NotifySettingsChanged();
}

private void txtAutoPicFile_TextChanged(object sender, System.EventArgs e)
{
    NotifySettingsChanged();
}

/// <summary>
/// Unlike the other browse buttons, this one resets the start folder every time the box is empty,
/// even after an earlier pick.
/// </summary>
private void btnAutoPicFile_Click(object sender, System.EventArgs e)
{
    if (!(txtAutoPicFile.Text.Equals(string.Empty)))
    {
        ofdAutoPicFile.FileName = txtAutoPicFile.Text;
    }
    else
    {
        ofdAutoPicFile.InitialDirectory = System.Windows.Forms.Application.StartupPath;
    }
    ofdAutoPicFile.ShowDialog(this);
}

/// <summary>
/// Writing the text box raises txtAutoPicFile_TextChanged, which signals the change. The results
/// and data FileOk handlers work the same way through their own TextChanged handlers.
/// </summary>
private void ofdAutoPicFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
{
    txtAutoPicFile.Text = ofdAutoPicFile.FileName;
}

/// <summary>
/// Shared by chkAutoSave, chkAutoAppend, chkAppendDate and chkAppendTime: it refreshes panel
/// enables and signals a change.
/// </summary>
private void chk_CheckedChanged(object sender, System.EventArgs e)
{
    _SetEnables();
    NotifySettingsChanged();
}

/// <summary>
/// When _plot_changing is set, the control is being filled from _plot_settings, so writing back
/// would be redundant and would mark the form as changed.
/// </summary>
private void chkHighlights_CheckedChanged(object sender, System.EventArgs e)
{
    if (!_plot_changing)
    {
        _plot_settings.ShowHighlights = chkHighlights.Checked;
        NotifySettingsChanged();
    }
}

private void chkLabels_CheckedChanged(object sender, System.EventArgs e)
{
    if (!_plot_changing)
    {
        _plot_settings.ShowLabels = chkLabels.Checked;
        NotifySettingsChanged();
    }
}

/// <summary>
/// The radius controls follow the check box only on user edits. During _SelectPlot this block is
/// skipped, so _SelectPlot sets cmbRadius.Enabled itself.
/// </summary>
private void chkCirclePts_CheckedChanged(object sender, System.EventArgs e)
{
    if (!_plot_changing)
    {
        _plot_settings.ShowCircle = chkCirclePts.Checked;
        cmbRadius.Enabled = chkCirclePts.Checked;
        lblRadius.Enabled = chkCirclePts.Checked;
        lblPixel.Enabled = chkCirclePts.Checked;
        NotifySettingsChanged();
    }
}

/// <summary>
/// The enable state is updated outside the guard so it stays right while _SelectData loads an
/// entry.
/// </summary>
private void chkResults_CheckedChanged(object sender, System.EventArgs e)
{
    txtResults.Enabled = chkResults.Checked;
    if (!_data_changing)
    {
        _data_settings.ResultsOutputEnable = chkResults.Checked;
        NotifySettingsChanged();
    }
}

private void chkData_CheckedChanged(object sender, System.EventArgs e)
{
    txtData.Enabled = chkData.Checked;
    if (!_data_changing)
    {
        _data_settings.DataOutputEnable = chkData.Checked;
        NotifySettingsChanged();
    }
}

private void chkDataDateTime_CheckedChanged(object sender, System.EventArgs e)
{
    if (!_data_changing)
    {
        _data_settings.DataAppendDateTime = chkDataDateTime.Checked;
        NotifySettingsChanged();
    }
}

/// <summary>
/// Stores the old entry at its index and then loads the new one, with _data_changing raised so the
/// control updates don't write into either entry. An empty list is skipped because SelectedIndex
/// would be -1 and _SelectData would index out of range.
/// </summary>
private void cmbData_SelectedIndexChanged(object sender, System.EventArgs e)
{
    if (_data_settings_list.Count > 0)
    {
        _data_changing = true;
        if (_data_settings_index > - 1)
        {
            _CommitData(_data_settings_index);
        }
        _SelectData(cmbData.SelectedIndex);
        _data_changing = false;
    }
}

private void cmbPlot_SelectedIndexChanged(object sender, System.EventArgs e)
{
    if (_plot_settings_list.Count > 0)
    {
        _plot_changing = true;
        if (_plot_settings_index > - 1)
        {
            _CommitPlot(_plot_settings_index);
        }
        _SelectPlot(cmbPlot.SelectedIndex);
        _plot_changing = false;
    }
}

/// <summary>
/// This has no _plot_changing check, so it also runs when _SelectPlot sets SelectedItem. For
/// example, picking the item 3 sets Radius to 3.
/// </summary>
private void cmbRadius_SelectedIndexChanged(object sender, System.EventArgs e)
{
    _plot_settings.Radius = (int)(System.Convert.ToInt16(cmbRadius.SelectedItem));
    NotifySettingsChanged();
}

private void ofdResults_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
{
    txtResults.Text = ofdResults.FileName;
}

private void ofdData_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
{
    txtData.Text = ofdData.FileName;
}

private void rb_CheckedChanged(object sender, System.EventArgs e)
{
    NotifySettingsChanged();
}

/// <summary>
/// Fires for both the radio button being unchecked and the one being checked. Only the checked one
/// stores its Tag. For example, moving from Plot 1 to Plot 2 leaves PlotIndex at 1 after the second
/// call.
/// </summary>
private void rbPlot_CheckedChanged(object sender, System.EventArgs e)
{
    if (!_data_changing)
    {
        System.Windows.Forms.RadioButton rb = (System.Windows.Forms.RadioButton)sender;
        if(rb.Checked)
            _data_settings.PlotIndex = System.Convert.ToInt32(rb.Tag);
        NotifySettingsChanged();
    }
}

private void txtDataName_TextChanged(object sender, System.EventArgs e)
{
    if (!_data_changing)
    {
        _data_settings.DisplayName = txtDataName.Text;
        NotifySettingsChanged();
    }
}

private void txtDevice_TextChanged(object sender, System.EventArgs e)
{
    if (!_data_changing)
    {
        _data_settings.DeviceName = txtDevice.Text;
        NotifySettingsChanged();
    }
}

/// <summary>
/// The comments box is multiline, so the accept button is cleared while it has focus to stop Enter
/// from triggering the form's default button.
/// </summary>
private void txtComments_Enter(object sender, System.EventArgs e)
{
    _accept_button = this.AcceptButton;
    this.AcceptButton = null;
}

private void txtComments_Leave(object sender, System.EventArgs e)
{
    this.AcceptButton = _accept_button;
}

private void txtComments_TextChanged(object sender, System.EventArgs e)
{
    if (!_data_changing)
    {
        _data_settings.Comments = txtComments.Text;
        NotifySettingsChanged();
    }
}

/// <summary>
/// The general and graph-window controls only signal a change. This form copies none of them into
/// either list.
/// </summary>
private void txtDisplayName_TextChanged(object sender, System.EventArgs e)
{
    NotifySettingsChanged();
}

private void txtResults_TextChanged(object sender, System.EventArgs e)
{
    if (!_data_changing)
    {
        _data_settings.ResultsFileName = txtResults.Text;
        NotifySettingsChanged();
    }
}

private void txtData_TextChanged(object sender, System.EventArgs e)
{
    if (!_data_changing)
    {
        _data_settings.DataFileName = txtData.Text;
        NotifySettingsChanged();
    }
}

/// <summary>
/// Binding a non-empty list selects its first item and raises SelectedIndexChanged, which loads
/// entry 0 into the controls. Both lists show each item's Name property.
/// </summary>
private void _SetupData()
{
    cmbData.DataSource = _data_settings_list;
    cmbData.DisplayMember = "Name";
	cmbPlot.DataSource = _plot_settings_list;
	cmbPlot.DisplayMember = "Name";
}

/// <summary>
/// Puts the working object back into the list slot it was loaded from, using the index saved when
/// it was selected.
/// </summary>
private void _CommitData(int index)
{
	_data_settings_list[index] = _data_settings;
}

/// <summary>
/// This is only reached with _data_changing set, so assigning the controls below does not feed back
/// into _data_settings.
/// </summary>
private void _SelectData(int index)
{
    _data_settings_index = index;
    _data_settings = (GraphDataSettings)_data_settings_list[index];
    // Any PlotIndex other than 0 or 1, such as -1 or 5, selects the Auto-Select button.
    if (_data_settings.PlotIndex == 0)
    {
        rbPlot1.Checked = true;
    }
    else if (_data_settings.PlotIndex == 1)
    {
        rbPlot2.Checked = true;
    }
    else
    {
        rbPlotAuto.Checked = true;
    }
    txtDataName.Text = _data_settings.DisplayName;
    txtDevice.Text = _data_settings.DeviceName;
    txtComments.Text = _data_settings.Comments;
    chkResults.Checked = _data_settings.ResultsOutputEnable;
    txtResults.Text = _data_settings.ResultsFileName;
    chkData.Checked = _data_settings.DataOutputEnable;
    txtData.Text = _data_settings.DataFileName;
    chkDataDateTime.Checked = _data_settings.DataAppendDateTime;
    // Set explicitly because the CheckedChanged events don't fire when a check box already has the
    // loaded value.
    txtResults.Enabled = chkResults.Checked;
    txtData.Enabled = chkData.Checked;
}

private void _CommitPlot(int index)
{
	_plot_settings_list[index] = _plot_settings;
}

/// <summary>
/// Called under _plot_changing from cmbPlot_SelectedIndexChanged, so the check box handlers skip
/// their write-back. The radius handler has no such guard and still runs.
/// </summary>
private void _SelectPlot(int index)
{
	_plot_settings_index = index;
	_plot_settings = (PlotSettings)_plot_settings_list[index];
	chkHighlights.Checked = _plot_settings.ShowHighlights;
	chkLabels.Checked = _plot_settings.ShowLabels;
	chkCirclePts.Checked = _plot_settings.ShowCircle;
	cmbRadius.Enabled = chkCirclePts.Checked;
	cmbRadius.SelectedItem = _plot_settings.Radius;
}

	/// <summary>
	/// Each auto-action panel is usable only while its check box is ticked.
	/// </summary>
	private void _SetEnables()
	{
		pnlAutoAppend.Enabled = chkAutoAppend.Checked;
		pnlAutoSave.Enabled = chkAutoSave.Checked;
		pnlAutoPicFile.Enabled = chkAutoPic.Checked;
	}

	private void lblRadius_Click(System.Object sender, System.EventArgs e)
	{
	}

	private void lblPixel_Click(System.Object sender, System.EventArgs e)
	{
	}
}

}
