using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using System.Threading;
using DataTypes;
using CustomForms;
using BaseBlockControls;
using ResultsBlockControls;
using CustomIO;
using RALDAREN;
using RALDAREN.App;
using RALDAREN.Forms;
using RALDAREN.Scripting;
using RALDAREN.Signal.Device;

namespace VisualAnalog
{
    /// <summary>
    /// Main form object that controls behavior of the main application window.
    /// </summary>
    public class frmMain : MDIContainerForm, IScriptable
    {
        /// <summary>
        /// Enumeration denoting the different modes that the main window can have.
        /// </summary>
        public enum DisplayMode
        {
            /// <summary>
            /// Display mode designating that toolbars and status bars are visible.
            /// </summary>
            Expanded,
            /// <summary>
            /// Display mode designating that toolbars and status bars are hidden and only the menu strip is visible.
            /// </summary>
            Collapsed
        }

        #region Fields
        private IStatusNotify mStatusNotify;
        private frmComponents mFrmComp;
        private frmLog mFrmLog;
        private frmOptions _frm_options;
        private Thread optsThread;
        private NewProjectForm _frm_startup;
        private Image _print_image;
        private FormList _canvas_list;
        private FormList _sel_cvs_list;
        private FlatBar.FlatBarItemCollection _cvs_btn_list;
        private FlatBarButton _btn_update;
        private FlatBarButton _btn_update_cont;
        private BlockView.RefreshConstants _run_mode;
        private bool _stop_request;
        private ExternalToolList _ext_tools;
        private ScriptServerBase _script_server;
        private ScriptManagerBase _script_manager;
        private ArrayList _recent_files;
        private ArrayList _device_finders;
        private bool _allow_printing;
        private bool _allow_automation;
        private bool _allow_hot_plug;
        private bool _allow_capture_settings;
        private bool _auto_enabled;
        private bool _allow_updates;
        private bool _do_updates;
        private bool _enable_log_window;
        private bool _enable_progress_bar;
        private bool _update_available;
        private const int WM_DEVICECHANGE = 0x0219;
        private const string fileFormat = "*.exe";
        private const string _update_no_text = "No Updates Available";
        private ToolStripProgressBar pgrsBar;
        private XmlDocument _ini_doc;
        private Rectangle _float_bounds;
        private DisplayMode _disp_mode;
        private int _last_exp_height;
        private int _small_height;
        private int _capture_delay;
        private string _update_text;
        private string _cfgDirectory;
        private string _cfgFilename;
        private string _cfgOldname;
        private PrintDocument pdoc = new PrintDocument();
        private string _update_path = "";
        private string _update_file_name = "";
        private string _update_location = "";
        private bool _first_activate = true;
        private bool _show_save_prompt = true;

        internal MenuStrip mnuMain;
        internal ToolStripMenuItem mnuFile;
        internal ToolStripMenuItem mnuNew;
        internal ToolStripMenuItem mnuOpen;
        internal ToolStripMenuItem mnuClose;
        internal ToolStripSeparator mnuFileSep0;
        internal ToolStripMenuItem mnuSave;
        internal ToolStripMenuItem mnuSaveAs;
        internal ToolStripSeparator mnuFileSep1;
        internal ToolStripMenuItem mnuRecentFiles;
        internal ToolStripSeparator mnuFileSep2;
        internal ToolStripMenuItem mnuExit;
        internal ToolStripMenuItem mnuEdit;
        internal ToolStripMenuItem mnuView;
        internal ToolStripMenuItem mnuCanvas;
        internal ToolStripMenuItem mnuTools;
        internal ToolStripMenuItem mnuWindow;
        internal ToolStripMenuItem mnuHelp;
        internal ToolStripMenuItem mnuUndo;
        internal ToolStripMenuItem mnuRedo;
        internal ToolStripMenuItem mnuComponents;
        internal ToolStripMenuItem mnuUpdate;
        internal ToolStripMenuItem mnuUpdateCont;
        internal ToolStripSeparator mnuCanvasSep0;
        internal ToolStripMenuItem mnuCanvasProp;
        internal ToolStripMenuItem mnuExtTools;
        internal ToolStripSeparator mnuToolsSep0;
        internal ToolStripMenuItem mnuAutomation;
        internal ToolStripSeparator mnuToolsSep1;
        internal ToolStripMenuItem mnuOptions;
        internal ToolStripMenuItem mnuTileH;
        internal ToolStripMenuItem mnuTileV;
        internal ToolStripMenuItem mnuCascade;
        internal ToolStripMenuItem mnuManual;
        internal ToolStripMenuItem mnuRevHist;
        internal ToolStripSeparator mnuHelpSep0;
        internal ToolStripMenuItem mnuCheckUpdate;
        internal ToolStripSeparator mnuHelpSep1;
        internal ToolStripMenuItem mnuAbout;
        internal ToolStripMenuItem mnuPrint;
        internal ToolStripSeparator mnuFileSep3;
        internal ToolStripMenuItem mnuSaveCanvasList;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mnuLogInfo;
        private ToolStripMenuItem mnuLogWarning;
        private ToolStripMenuItem mnuLogError;
        private ToolStripMenuItem mnuLogWindow;
        private System.ComponentModel.IContainer components;
        protected internal SaveFileDialog sfdMain;
        protected internal OpenFileDialog ofdMain;
        protected internal SaveFileDialog sfdCanList;
        internal FlatBar fbTopRight;
        internal ToolTip ttMain;
        #endregion

        #region New Methods
        /// <summary>
        /// Method for a new instance of the main VisualAnalog form
        /// </summary>
        /// <param name="showStartUpPrompt">Flag that determines whether to show the new project form.</param>
        /// <param name="enableAutomation">Flag that determines whether to enable TCP/IP automation.</param>
        /// <param name="canvas">A string containing the name of a VisualAnalog canvas.<para>This is used for when another application, like the Windows explorer, opens a .vac or .vacl file associated with VisualAnalog.</para></param>
        public frmMain(bool showStartUpPrompt, bool enableAutomation, string canvas = null)
            : this()
        {
            // Activate automation server if enabled
            try
            {
                if (enableAutomation && _allow_automation && !_auto_enabled)
                {
                    _ActivateServer();
                }

                if (canvas != null)
                {
                    Show();
                    Application.DoEvents();
                    if (FileChecker.CheckInput(canvas))
                    {
                        if((new FileInfo(canvas)).Extension.ToUpper().Equals(".VACL")){
                        canListOpen(canvas);
                        }
                        else
                        {
                           _Open(new frmCanvas(mStatusNotify), canvas);
                        }
                    }
                }
                else if (showStartUpPrompt)
                {
                    _ShowStartupForm(true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in " + ex.Source + ": " + ex.Message, "VisualAnalog Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
                Application.Exit();
            }
        }

        private frmMain()
        {
            try
            {
                InitializeComponent();
                // As in frmCanvas: no font scaling at load (Mono's fonts are wider than the designer's),
                // so the bounds kept in the cfg file come back the same at the next start.
                AutoScaleMode = AutoScaleMode.None;
                ToolStripLabelMsg status_label = new ToolStripLabelMsg();
                pgrsBar = new ToolStripProgressBar();
                frmIntro splash = new frmIntro();
                _cfgDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Example Instruments\\VisualAnalog");
                _cfgFilename = Path.Combine(_cfgDirectory, "VisualAnalog.cfg");
                _cfgOldname = Path.Combine(Application.StartupPath, "VisualAnalog.cfg");
                string ini_file = Application.StartupPath + "\\VisualAnalog.ini";
                Assembly assembly = Assembly.GetExecutingAssembly();
                _device_finders = new ArrayList();
                _disp_mode = DisplayMode.Expanded;

                if (!Ini.Load(ini_file))
                {
                    MessageBox.Show("Missing or invalid configuration file: VisualAnalog.ini. Exiting program...", "VisualAnalog", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(1);
                }
                else
                {
                    IniFeature feature;
                    IniObjectList finder_list = Ini.Config.ConfigObjectList("device_finder_list");

                    feature = Ini.Config.ConfigObject("main_form").ConfigFeature("internal");
                    if (feature != null)
                    {
                        _allow_printing = feature.Enabled;
                        _allow_automation = feature.Enabled;
                        _allow_capture_settings = feature.Enabled;
                    }
                    feature = Ini.Config.ConfigObject("main_form").ConfigFeature("update");
                    if (feature != null)
                    {
                        _allow_updates = feature.Enabled;
                        _update_location = feature.SourceElement.GetAttribute("path");
                        _update_file_name = feature.SourceElement.GetAttribute("file_name");
                    }
                    feature = Ini.Config.ConfigObject("main_form").ConfigFeature("log_window");
                    if (feature != null)
                    {
                        _enable_log_window = feature.Enabled;
                    }
                    feature = Ini.Config.ConfigObject("main_form").ConfigFeature("progress_bar");
                    if (feature != null)
                    {
                        _enable_progress_bar = feature.Enabled;
                    }
                    if (finder_list != null)
                    {
                        foreach (IniObject finder_obj in finder_list.Objects)
                        {
                            try
                            {
                                IDeviceFinder finder = (IDeviceFinder)finder_obj.LoadObject();
                                XmlElement finder_elem = finder_obj.SourceElement;

                                if (finder_elem.HasAttribute("config"))
                                {
                                    finder.ConfigName = finder_elem.GetAttribute("config");
                                }
                                if (finder != null)
                                {
                                    _device_finders.Add(finder);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                _update_text = "VisualAnalog will now download available updates.  This may take a while, depending on computer and internet connection speed." + Environment.NewLine + Environment.NewLine + "During this process, the program window will close and then re-open automatically when download is complete." + Environment.NewLine + Environment.NewLine + "Do you wish to proceed?";
                _script_manager = new XMLScriptManager("VisualAnalog", "Script object for controlling VisualAnalog", assembly.GetName().Version.ToString());
                _script_server = new TcpScriptServer("127.0.0.1", 55001, (IScriptCommandHandler)_script_manager);
                _auto_enabled = false;

                splash.Show();
                splash.Refresh();
                status_label.SetMessage(new StatusMessage("Ready", StatusConstants.Normal));
                splash.SetMessage(new StatusMessage("Loading toolbar...", StatusConstants.Busy));
                LoadToolButtons();
                LoadUpdateButtons();

                mStatusNotify = status_label;
                mStatusNotify.MessageChanged += new MessageChangedEventHandler(mStatusNotify_MessageChanged);
                status_label.Spring = true;
                status_label.TextAlign = ContentAlignment.MiddleLeft;
                sbMain.Items.Add(status_label);

                if (_allow_updates)
                {
                    _update_available = checkForUpdates();
                }
                if (_enable_progress_bar)
                {
                    sbMain.Items.Add(new ToolStripSeparator());
                    pgrsBar.Style = ProgressBarStyle.Continuous;
                    pgrsBar.Visible = false;
                    sbMain.Items.Add(pgrsBar);
                }

                splash.SetMessage(new StatusMessage("Loading forms...", StatusConstants.Busy));
                mFrmComp = new frmComponents(splash);
                mFrmComp.Closing += new System.ComponentModel.CancelEventHandler(mFrmComp_Closing);
                mFrmComp.BlockAddRequest += new frmComponents.BlockAddRequestEventHandler(mFrmComp_BlockAddRequest);
                AddToolForm(mFrmComp, DockStyle.Left, mFrmComp.Size).Show();

                if (_enable_log_window)
                {
                    mnuLogWindow.Visible = true;
                    toolStripSeparator1.Visible = true;
                    mFrmLog = new frmLog();
                    mFrmLog.Closing += new System.ComponentModel.CancelEventHandler(mFrmLog_Closing);
                    showLog_SettingsChange();
                    userSettingsContainer.refreshViewsEvent += new userSettingsContainer.refreshViewsEventHandler(showLog_SettingsChange);
                }
                mFrmComp.SetNotify(mStatusNotify);

                _frm_startup = new NewProjectForm();
                _frm_startup.UpdatesClick += new EventHandler(_frm_startup_UpdatesClick);
                _ext_tools = new ExternalToolList();
                _canvas_list = new FormList();
                _sel_cvs_list = new FormList();
                _cvs_btn_list = new FlatBar.FlatBarItemCollection();
                _run_mode = BlockView.RefreshConstants.Unstarted;
                _btn_update.Enabled = false;
                _btn_update_cont.Enabled = false;
                mnuCanvasProp.Enabled = false;
                _recent_files = new ArrayList();
                _float_bounds = Bounds;

                splash.SetMessage(new StatusMessage("Loading settings...", StatusConstants.Busy));
                if (!_LoadConfig())
                {
                    WindowState = FormWindowState.Maximized;
                    _RefreshRecentFilesMenu();
                }

                mnuSaveCanvasList.Visible = false;
                if (!_allow_printing)
                {
                    mnuFileSep1.Visible = false;
                    mnuPrint.Visible = false;
                }
                if (!_allow_automation)
                {
                    mnuToolsSep0.Visible = false;
                    mnuAutomation.Visible = false;
                }
                if (!_allow_updates)
                {
                    mnuHelpSep1.Visible = false;
                    mnuCheckUpdate.Visible = false;
                }

                splash.SetMessage(new StatusMessage("Ready", StatusConstants.Normal));
                splash.Close();
                splash.Dispose();

                _frm_startup.AllowUpdates = _update_available;
                _frm_startup.StartPosition = FormStartPosition.CenterScreen;
                _frm_startup.Text = "VisualAnalog - New Canvas";
                userSettingsContainer.userSettingsChangedEvent += new userSettingsContainer.userSettingsChangedEventHandler(implementUserSettings);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in " + ex.Source + ": " + ex.Message, "VisualAnalog Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
                Application.Exit();
            }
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            sfdMain = new SaveFileDialog();
            ofdMain = new OpenFileDialog();
            sfdCanList = new SaveFileDialog();
            fbTopRight = new FlatBar();
            ttMain = new ToolTip(components);
            mnuMain = new MenuStrip();
            mnuFile = new ToolStripMenuItem();
            mnuNew = new ToolStripMenuItem();
            mnuOpen = new ToolStripMenuItem();
            mnuClose = new ToolStripMenuItem();
            mnuFileSep0 = new ToolStripSeparator();
            mnuSave = new ToolStripMenuItem();
            mnuSaveAs = new ToolStripMenuItem();
            mnuSaveCanvasList = new ToolStripMenuItem();
            mnuFileSep1 = new ToolStripSeparator();
            mnuPrint = new ToolStripMenuItem();
            mnuFileSep2 = new ToolStripSeparator();
            mnuRecentFiles = new ToolStripMenuItem();
            mnuFileSep3 = new ToolStripSeparator();
            mnuExit = new ToolStripMenuItem();
            mnuEdit = new ToolStripMenuItem();
            mnuUndo = new ToolStripMenuItem();
            mnuRedo = new ToolStripMenuItem();
            mnuView = new ToolStripMenuItem();
            mnuComponents = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            mnuLogWindow = new ToolStripMenuItem();
            mnuLogInfo = new ToolStripMenuItem();
            mnuLogWarning = new ToolStripMenuItem();
            mnuLogError = new ToolStripMenuItem();
            mnuCanvas = new ToolStripMenuItem();
            mnuUpdate = new ToolStripMenuItem();
            mnuUpdateCont = new ToolStripMenuItem();
            mnuCanvasSep0 = new ToolStripSeparator();
            mnuCanvasProp = new ToolStripMenuItem();
            mnuTools = new ToolStripMenuItem();
            mnuExtTools = new ToolStripMenuItem();
            mnuToolsSep0 = new ToolStripSeparator();
            mnuAutomation = new ToolStripMenuItem();
            mnuToolsSep1 = new ToolStripSeparator();
            mnuOptions = new ToolStripMenuItem();
            mnuWindow = new ToolStripMenuItem();
            mnuTileH = new ToolStripMenuItem();
            mnuTileV = new ToolStripMenuItem();
            mnuCascade = new ToolStripMenuItem();
            mnuHelp = new ToolStripMenuItem();
            mnuManual = new ToolStripMenuItem();
            mnuRevHist = new ToolStripMenuItem();
            mnuHelpSep0 = new ToolStripSeparator();
            mnuCheckUpdate = new ToolStripMenuItem();
            mnuHelpSep1 = new ToolStripSeparator();
            mnuAbout = new ToolStripMenuItem();
            mnuMain.SuspendLayout();
            SuspendLayout();
            //
            // sbMain
            //
            sbMain.Location = new Point(0, 435);
            sbMain.Size = new Size(760, 22);
            //
            // fbTop
            //
            fbTop.Location = new Point(0, 24);
            fbTop.Size = new Size(760, 28);
            //
            // sfdMain
            //
            sfdMain.Filter = "VisualAnalog Canvas Files (*.vac)|*.vac";
            sfdMain.Title = "Save Canvas";
            //
            // ofdMain
            //
            ofdMain.Filter = "VisualAnalog Canvas Files (*.vac; *.xml)|*.vac; *.xml|VisualAnalog Canvas List Files (*.vacl)|*.vacl|All Files (*.*)|*.*";
            ofdMain.Title = "Open Canvas";
            ofdMain.FileOk += new System.ComponentModel.CancelEventHandler(ofdMain_FileOk);
            //
            // sfdCanList
            //
            sfdCanList.Filter = "VisualAnalog Canvas List Files (*.vacl)|*.vacl";
            sfdCanList.Title = "Save Canvas List";
            //
            // fbTopRight
            //
            fbTopRight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            fbTopRight.BackColor = SystemColors.Control;
            fbTopRight.Location = new Point(728, 24);
            fbTopRight.Name = "fbTopRight";
            fbTopRight.ShowToolTips = true;
            fbTopRight.ShowTopBorder = true;
            fbTopRight.Size = new Size(32, 28);
            fbTopRight.TabIndex = 5;
            //
            // ttMain
            //
            ttMain.AutoPopDelay = 30000;
            ttMain.InitialDelay = 500;
            ttMain.ReshowDelay = 100;
            //
            // mnuMain
            //
            mnuMain.Items.AddRange(new ToolStripItem[] { mnuFile, mnuEdit, mnuView, mnuCanvas, mnuTools, mnuWindow, mnuHelp });
            mnuMain.Location = new Point(0, 0);
            mnuMain.MdiWindowListItem = mnuWindow;
            mnuMain.Name = "mnuMain";
            mnuMain.Size = new Size(760, 24);
            mnuMain.TabIndex = 6;
            //
            // mnuFile
            //
            mnuFile.DropDownItems.AddRange(new ToolStripItem[] { mnuNew, mnuOpen, mnuClose, mnuFileSep0, mnuSave, mnuSaveAs, mnuSaveCanvasList, mnuFileSep1, mnuPrint, mnuFileSep2, mnuRecentFiles, mnuFileSep3, mnuExit });
            mnuFile.MergeIndex = 0;
            mnuFile.Name = "mnuFile";
            mnuFile.Size = new Size(37, 20);
            mnuFile.Text = "&File";
            //
            // mnuNew
            //
            mnuNew.Name = "mnuNew";
            mnuNew.ShortcutKeys = Keys.N | Keys.Control;
            mnuNew.Size = new Size(257, 22);
            mnuNew.Text = "&New...";
            mnuNew.Click += new EventHandler(mnuNew_Click);
            //
            // mnuOpen
            //
            mnuOpen.Name = "mnuOpen";
            mnuOpen.ShortcutKeys = Keys.O | Keys.Control;
            mnuOpen.Size = new Size(257, 22);
            mnuOpen.Text = "&Open...";
            mnuOpen.Click += new EventHandler(mnuOpen_Click);
            //
            // mnuClose
            //
            mnuClose.Name = "mnuClose";
            mnuClose.ShortcutKeys = Keys.W | Keys.Control;
            mnuClose.Size = new Size(257, 22);
            mnuClose.Text = "&Close";
            mnuClose.Click += new EventHandler(mnuClose_Click);
            //
            // mnuFileSep0
            //
            mnuFileSep0.Name = "mnuFileSep0";
            mnuFileSep0.Size = new Size(254, 6);
            //
            // mnuSave
            //
            mnuSave.Name = "mnuSave";
            mnuSave.ShortcutKeys = Keys.S | Keys.Control;
            mnuSave.Size = new Size(257, 22);
            mnuSave.Text = "&Save";
            mnuSave.Click += new EventHandler(mnuSave_Click);
            //
            // mnuSaveAs
            //
            mnuSaveAs.Name = "mnuSaveAs";
            mnuSaveAs.ShortcutKeys = Keys.A | Keys.Control;
            mnuSaveAs.Size = new Size(257, 22);
            mnuSaveAs.Text = "Save &As...";
            mnuSaveAs.Click += new EventHandler(mnuSaveAs_Click);
            //
            // mnuSaveCanvasList
            //
            mnuSaveCanvasList.Name = "mnuSaveCanvasList";
            mnuSaveCanvasList.ShortcutKeys = Keys.S | Keys.Shift | Keys.Control;
            mnuSaveCanvasList.Size = new Size(257, 22);
            mnuSaveCanvasList.Text = "Save Canvas List As...";
            mnuSaveCanvasList.Click += new EventHandler(OnClick_CvsListSave);
            //
            // mnuFileSep1
            //
            mnuFileSep1.Name = "mnuFileSep1";
            mnuFileSep1.Size = new Size(254, 6);
            //
            // mnuPrint
            //
            mnuPrint.Name = "mnuPrint";
            mnuPrint.ShortcutKeys = Keys.P | Keys.Control;
            mnuPrint.Size = new Size(257, 22);
            mnuPrint.Text = "&Print...";
            mnuPrint.Click += new EventHandler(mnuPrint_Click);
            //
            // mnuFileSep2
            //
            mnuFileSep2.Name = "mnuFileSep2";
            mnuFileSep2.Size = new Size(254, 6);
            //
            // mnuRecentFiles
            //
            mnuRecentFiles.Name = "mnuRecentFiles";
            mnuRecentFiles.Size = new Size(257, 22);
            mnuRecentFiles.Text = "Recent &Files";
            //
            // mnuFileSep3
            //
            mnuFileSep3.Name = "mnuFileSep3";
            mnuFileSep3.Size = new Size(254, 6);
            //
            // mnuExit
            //
            mnuExit.Name = "mnuExit";
            mnuExit.Size = new Size(257, 22);
            mnuExit.Text = "E&xit";
            mnuExit.Click += new EventHandler(mnuExit_Click);
            //
            // mnuEdit
            //
            mnuEdit.DropDownItems.AddRange(new ToolStripItem[] { mnuUndo, mnuRedo });
            mnuEdit.MergeIndex = 1;
            mnuEdit.Name = "mnuEdit";
            mnuEdit.Overflow = ToolStripItemOverflow.AsNeeded;
            mnuEdit.Size = new Size(39, 20);
            mnuEdit.Text = "&Edit";
            //
            // mnuUndo
            //
            mnuUndo.MergeAction = MergeAction.Replace;
            mnuUndo.MergeIndex = 0;
            mnuUndo.Name = "mnuUndo";
            mnuUndo.ShortcutKeys = Keys.Z | Keys.Control;
            mnuUndo.Size = new Size(144, 22);
            mnuUndo.Text = "&Undo";
            mnuUndo.Click += new EventHandler(mnuUndo_Click);
            //
            // mnuRedo
            //
            mnuRedo.MergeAction = MergeAction.Replace;
            mnuRedo.MergeIndex = 0;
            mnuRedo.Name = "mnuRedo";
            mnuRedo.ShortcutKeys = Keys.Y | Keys.Control;
            mnuRedo.Size = new Size(144, 22);
            mnuRedo.Text = "&Redo";
            mnuRedo.Click += new EventHandler(mnuRedo_Click);
            //
            // mnuView
            //
            mnuView.DropDownItems.AddRange(new ToolStripItem[] { mnuComponents, toolStripSeparator1, mnuLogWindow });
            mnuView.MergeIndex = 2;
            mnuView.Name = "mnuView";
            mnuView.Overflow = ToolStripItemOverflow.AsNeeded;
            mnuView.Size = new Size(44, 20);
            mnuView.Text = "&View";
            //
            // mnuComponents
            //
            mnuComponents.Name = "mnuComponents";
            mnuComponents.Size = new Size(143, 22);
            mnuComponents.Text = "&Components";
            mnuComponents.Click += new EventHandler(mnuComponents_Click);
            //
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(140, 6);
            toolStripSeparator1.Visible = false;
            //
            // mnuLogWindow
            //
            mnuLogWindow.DropDownItems.AddRange(new ToolStripItem[] { mnuLogInfo, mnuLogWarning, mnuLogError });
            mnuLogWindow.Name = "mnuLogWindow";
            mnuLogWindow.Size = new Size(143, 22);
            mnuLogWindow.Text = "&Log Window";
            mnuLogWindow.Visible = false;
            mnuLogWindow.Click += new EventHandler(showLog_Click);
            //
            // mnuLogInfo
            //
            mnuLogInfo.Name = "mnuLogInfo";
            mnuLogInfo.Size = new Size(132, 22);
            mnuLogInfo.Text = "&Info";
            mnuLogInfo.Click += new EventHandler(setLogInfo_Click);
            //
            // mnuLogWarning
            //
            mnuLogWarning.Name = "mnuLogWarning";
            mnuLogWarning.Size = new Size(132, 22);
            mnuLogWarning.Text = "&Warning(s)";
            mnuLogWarning.Click += new EventHandler(setWarningLog_Click);
            //
            // mnuLogError
            //
            mnuLogError.Name = "mnuLogError";
            mnuLogError.Size = new Size(132, 22);
            mnuLogError.Text = "&Error(s)";
            mnuLogError.Click += new EventHandler(setErrorLog_Click);
            //
            // mnuCanvas
            //
            mnuCanvas.DropDownItems.AddRange(new ToolStripItem[] { mnuUpdate, mnuUpdateCont, mnuCanvasSep0, mnuCanvasProp });
            mnuCanvas.MergeIndex = 2;
            mnuCanvas.Name = "mnuCanvas";
            mnuCanvas.Overflow = ToolStripItemOverflow.AsNeeded;
            mnuCanvas.Size = new Size(57, 20);
            mnuCanvas.Text = "&Canvas";
            //
            // mnuUpdate
            //
            mnuUpdate.Name = "mnuUpdate";
            mnuUpdate.ShortcutKeys = Keys.F5;
            mnuUpdate.Size = new Size(206, 22);
            mnuUpdate.Text = "&Run";
            mnuUpdate.Click += new EventHandler(mnuUpdate_Click);
            //
            // mnuUpdateCont
            //
            mnuUpdateCont.Name = "mnuUpdateCont";
            mnuUpdateCont.ShortcutKeys = Keys.F5 | Keys.Control;
            mnuUpdateCont.Size = new Size(206, 22);
            mnuUpdateCont.Text = "&Continuous Run";
            mnuUpdateCont.Click += new EventHandler(mnuUpdateCont_Click);
            //
            // mnuCanvasSep0
            //
            mnuCanvasSep0.Name = "mnuCanvasSep0";
            mnuCanvasSep0.Size = new Size(203, 6);
            //
            // mnuCanvasProp
            //
            mnuCanvasProp.Name = "mnuCanvasProp";
            mnuCanvasProp.Size = new Size(206, 22);
            mnuCanvasProp.Text = "&Properties...";
            mnuCanvasProp.Click += new EventHandler(mnuCanvasProp_Click);
            //
            // mnuTools
            //
            mnuTools.DropDownItems.AddRange(new ToolStripItem[] { mnuExtTools, mnuToolsSep0, mnuAutomation, mnuToolsSep1, mnuOptions });
            mnuTools.MergeIndex = 2;
            mnuTools.Name = "mnuTools";
            mnuTools.Overflow = ToolStripItemOverflow.AsNeeded;
            mnuTools.Size = new Size(48, 20);
            mnuTools.Text = "&Tools";
            //
            // mnuExtTools
            //
            mnuExtTools.MergeIndex = 1;
            mnuExtTools.Name = "mnuExtTools";
            mnuExtTools.Size = new Size(165, 22);
            mnuExtTools.Text = "&External Tools...";
            mnuExtTools.Click += new EventHandler(mnuExtTools_Click);
            //
            // mnuToolsSep0
            //
            mnuToolsSep0.MergeIndex = 2;
            mnuToolsSep0.Name = "mnuToolsSep0";
            mnuToolsSep0.Size = new Size(162, 6);
            //
            // mnuAutomation
            //
            mnuAutomation.MergeIndex = 3;
            mnuAutomation.Name = "mnuAutomation";
            mnuAutomation.Size = new Size(165, 22);
            mnuAutomation.Text = "Start &Automation";
            mnuAutomation.Click += new EventHandler(mnuAutomation_Click);
            //
            // mnuToolsSep1
            //
            mnuToolsSep1.MergeIndex = 4;
            mnuToolsSep1.Name = "mnuToolsSep1";
            mnuToolsSep1.Size = new Size(162, 6);
            //
            // mnuOptions
            //
            mnuOptions.MergeIndex = 5;
            mnuOptions.Name = "mnuOptions";
            mnuOptions.Size = new Size(165, 22);
            mnuOptions.Text = "&Options...";
            mnuOptions.Click += new EventHandler(mnuOptions_Click);
            //
            // mnuWindow
            //
            mnuWindow.DropDownItems.AddRange(new ToolStripItem[] { mnuTileH, mnuTileV, mnuCascade });
            mnuWindow.MergeIndex = 2;
            mnuWindow.Name = "mnuWindow";
            mnuWindow.Overflow = ToolStripItemOverflow.AsNeeded;
            mnuWindow.Size = new Size(63, 20);
            mnuWindow.Text = "&Window";
            //
            // mnuTileH
            //
            mnuTileH.Name = "mnuTileH";
            mnuTileH.Size = new Size(160, 22);
            mnuTileH.Text = "Tile &Horizontally";
            mnuTileH.Click += new EventHandler(mnuTileH_Click);
            //
            // mnuTileV
            //
            mnuTileV.Name = "mnuTileV";
            mnuTileV.Size = new Size(160, 22);
            mnuTileV.Text = "Tile &Vertically";
            mnuTileV.Click += new EventHandler(mnuTileV_Click);
            //
            // mnuCascade
            //
            mnuCascade.Name = "mnuCascade";
            mnuCascade.Size = new Size(160, 22);
            mnuCascade.Text = "&Cascade";
            mnuCascade.Click += new EventHandler(mnuCascade_Click);
            //
            // mnuHelp
            //
            mnuHelp.DropDownItems.AddRange(new ToolStripItem[] { mnuManual, mnuRevHist, mnuHelpSep0, mnuCheckUpdate, mnuHelpSep1, mnuAbout });
            mnuHelp.MergeIndex = 2;
            mnuHelp.Name = "mnuHelp";
            mnuHelp.Overflow = ToolStripItemOverflow.AsNeeded;
            mnuHelp.Size = new Size(44, 20);
            mnuHelp.Text = "&Help";
            //
            // mnuManual
            //
            mnuManual.Name = "mnuManual";
            mnuManual.Size = new Size(188, 22);
            mnuManual.Text = "User &Manual...";
            mnuManual.Click += new EventHandler(mnuManual_Click);
            //
            // mnuRevHist
            //
            mnuRevHist.Name = "mnuRevHist";
            mnuRevHist.Size = new Size(188, 22);
            mnuRevHist.Text = "Revision &History...";
            mnuRevHist.Click += new EventHandler(mnuRevHist_Click);
            //
            // mnuHelpSep0
            //
            mnuHelpSep0.Name = "mnuHelpSep0";
            mnuHelpSep0.Size = new Size(185, 6);
            //
            // mnuCheckUpdate
            //
            mnuCheckUpdate.Name = "mnuCheckUpdate";
            mnuCheckUpdate.Size = new Size(188, 22);
            mnuCheckUpdate.Text = "&Check for Updates...";
            mnuCheckUpdate.Click += new EventHandler(mnuCheckUpdate_Click);
            //
            // mnuHelpSep1
            //
            mnuHelpSep1.Name = "mnuHelpSep1";
            mnuHelpSep1.Size = new Size(185, 6);
            //
            // mnuAbout
            //
            mnuAbout.Name = "mnuAbout";
            mnuAbout.Size = new Size(188, 22);
            mnuAbout.Text = "&About VisualAnalog...";
            mnuAbout.Click += new EventHandler(mnuAbout_Click);
            //
            // frmMain
            //
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(760, 457);
            Controls.Add(fbTopRight);
            Controls.Add(mnuMain);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = mnuMain;
            Name = "frmMain";
            Text = "VisualAnalog";
            Controls.SetChildIndex(mnuMain, 0);
            Controls.SetChildIndex(fbTopRight, 0);
            Controls.SetChildIndex(sbMain, 0);
            Controls.SetChildIndex(fbTop, 0);
            mnuMain.ResumeLayout(false);
            mnuMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Raised when the user requests that available updates be installed.
        /// </summary>
        public event EventHandler RequestUpdates;

        /// <summary>
        /// Gets whether the user has requested that updates be installed.
        /// </summary>
        public bool DoUpdates
        {
            get
            {
                return _do_updates;
            }
        }

        /// <summary>
        /// Gets the path of the available update.
        /// </summary>
        public string UpdatePath
        {
            get
            {
                return _update_path;
            }
        }

        /// <summary>
        /// Switches the main window between the expanded and the collapsed display.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            if (_disp_mode != mode)
            {
                Bitmap images = (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("VisualAnalog.ExpandButton.bmp"));
                _disp_mode = mode;
                if (mode == DisplayMode.Expanded)
                {
                    FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                    MaximizeBox = true;
                    Height = _last_exp_height;
                    FlatBarButton expand_button = fbTopRight.Items[0];
                    expand_button.Image = images.Clone(new Rectangle(16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
                    expand_button.ToolTipText = "Collapse Display";
                }
                else
                {
                    _disp_mode = mode;
                    WindowState = FormWindowState.Normal;
                    _last_exp_height = Height;
                    // Measured on collapsing: Mono sizes the menu and status strips only once shown.
                    _small_height = Height - ClientSize.Height + fbTop.Height + sbMain.Height + mnuMain.Height;
                    MaximizeBox = false;
                    FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
                    Height = _small_height;
                    FlatBarButton expand_button = fbTopRight.Items[0];
                    expand_button.Image = images.Clone(new Rectangle(0, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
                    expand_button.ToolTipText = "Expand Display";
                }
                if (mFrmLog != null && mFrmLog.Visible && _enable_log_window)
                {
                    mFrmLog.updateDock(mode);
                }
            }
        }
        #endregion

        #region Protected Methods
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (_first_activate)
            {
                if (_sel_cvs_list.Count > 0)
                {
                    fbTop.Refresh();
                    if (userSettingsContainer.showBubblem)
                    {
                        BalloonForm.ShowBalloon(this, _btn_update, "Welcome to VisualAnalog™!", "Click the run button to run the selected canvases.", MessageBoxIcon.Information);
                    }
                }
                _first_activate = false;
            }
        }

        protected void OnRequestUpdates(EventArgs e)
        {
            if (RequestUpdates != null)
            {
                RequestUpdates(this, e);
            }
        }

        protected override void RefreshMenuStrip()
        {
            Controls.Remove(mnuMain);
            Controls.Add(mnuMain);
        }

        protected override void SetChildMenuEnables(bool value)
        {
            mnuSave.Enabled = value;
            mnuSaveAs.Enabled = value;
            mnuClose.Enabled = value;
            mnuTileH.Enabled = value;
            mnuTileV.Enabled = value;
            mnuCascade.Enabled = value;
            fbTop.Items[2].Enabled = value;
            base.SetChildMenuEnables(value);
        }

        protected override void OnClosed(EventArgs e)
        {
            _SaveConfig();
            _frm_startup.Dispose();
            Application.Exit();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (_run_mode == BlockView.RefreshConstants.Once ||
                _run_mode == BlockView.RefreshConstants.Continuous ||
                _run_mode == BlockView.RefreshConstants.Continuous)
            {
                MessageBox.Show(this, "You must stop updating before you can exit the program.", "VisualAnalog", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
            else
            {
                mFrmComp.Closing -= new System.ComponentModel.CancelEventHandler(mFrmComp_Closing);
                if (_script_server.IsActive)
                {
                    _script_server.Deactivate();
                }
            }
            base.OnClosing(e);
        }
        #endregion

        #region Private Methods
        private void mFrmLog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            userSettingsContainer.showLogm = false;
            setShowLog();
        }

        private void _btn_Expand_Click(object sender, EventArgs e)
        {
            SetDisplayMode(_disp_mode != DisplayMode.Expanded ? DisplayMode.Expanded : DisplayMode.Collapsed);
        }

        private void _frm_startup_UpdatesClick(object sender, EventArgs e)
        {
            if (MessageBox.Show(_frm_startup, _update_text, "VisualAnalog", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                _frm_startup.Close();
                _do_updates = true;
                OnRequestUpdates(new EventArgs());
            }
        }

        private void mnuTileH_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void mnuTileV_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileVertical);
        }

        private void mnuCascade_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.Cascade);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuCheckUpdate_Click(object sender, EventArgs e)
        {
            _update_available = checkForUpdates();
            if (_update_available)
            {
                if (MessageBox.Show(_frm_startup, _update_text, "VisualAnalog", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    _do_updates = true;
                    OnRequestUpdates(new EventArgs());
                }
            }
            else
            {
                MessageBox.Show(_frm_startup, _update_no_text, "VisualAnalog", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void mnuRecentFile_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            string file_name = item.Text.Substring(item.Text.IndexOf(" ") + 1);
            if (new FileInfo(file_name).Extension.ToUpper().Equals(".VACL"))
            {
                canListOpen(file_name);
            }
            else
            {
                _Open(new frmCanvas(mStatusNotify), file_name);
            }
        }

        private void mFrmComp_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            mFrmComp.Hide();
        }

        private void mFrmComp_BlockAddRequest(object sender, BlockEventArgs e)
        {
            if (ActiveMdiChild != null && ActiveMdiChild is frmCanvas)
            {
                ((frmCanvas)ActiveMdiChild).AddBlock(e.Block);
            }
        }

        private void mnuClose_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null)
            {
                ActiveMdiChild.Close();
            }
        }

        private void mnuComponents_Click(object sender, EventArgs e)
        {
            if (!mFrmComp.Visible)
            {
                mFrmComp.Show();
            }
            mFrmComp.Select();
        }

        private void mnuExtTools_Click(object sender, EventArgs e)
        {
            ExternalToolsForm tools_form = new ExternalToolsForm();
            int index;

            foreach (ExternalTool tool in _ext_tools)
            {
                mnuTools.DropDownItems.Remove(tool.MenuItem);
                tools_form.Tools.Add((ExternalTool)tool.Clone());
            }
            if (tools_form.ShowDialog(this) == DialogResult.OK)
            {
                _ext_tools.Clear();
                foreach (ExternalTool tool in tools_form.Tools)
                {
                    _ext_tools.Add(tool);
                }
            }
            index = 0;
            foreach (ExternalTool tool in _ext_tools)
            {
                tool.MenuItem = new ToolStripMenuItem(tool.DisplayText);
                tool.MenuItem.MergeIndex = 0;
                mnuTools.DropDownItems.Insert(index, tool.MenuItem);
                index++;
            }
        }

        private void mnuNew_Click(object sender, EventArgs e)
        {
            _ShowStartupForm(false);
        }

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            if (String.Empty.Equals(ofdMain.FileName))
            {
                ofdMain.InitialDirectory = Application.StartupPath + "\\Templates";
            }
            else
            {
                ofdMain.InitialDirectory = Path.GetDirectoryName(ofdMain.FileName);
            }
            ofdMain.ShowDialog(this);
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            if (sender.Equals(mnuSaveCanvasList))
            {
                saveCanList();
            }
            if (ActiveMdiChild != null)
            {
                _Save((MDIChildForm)ActiveMdiChild);
            }
        }

        private void mnuSaveAs_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null)
            {
                _SaveAs((MDIChildForm)ActiveMdiChild);
            }
        }

        private bool _Save(MDIChildForm frm)
        {
            if (frm.FileName != "")
            {
                if (frm.Save())
                {
                    _AddToRecentFiles(frm.FileName, true);
                    return true;
                }
            }
            else
            {
                return _SaveAs(frm);
            }
            return false;
        }

        private bool _SaveAs(MDIChildForm frm)
        {
            if (String.Empty.Equals(sfdMain.FileName))
            {
                sfdMain.InitialDirectory = Application.StartupPath + "\\Templates";
            }
            else
            {
                sfdMain.InitialDirectory = Path.GetDirectoryName(sfdMain.FileName);
            }
            if (sfdMain.ShowDialog(this) != DialogResult.Cancel && FileChecker.CheckOutput(sfdMain.FileName))
            {
                if (frm.SaveAs(sfdMain.FileName))
                {
                    _AddToRecentFiles(frm.FileName, true);
                    return true;
                }
            }
            return false;
        }

        private void _New(MDIChildForm frm)
        {
            AddChildForm(frm, FormWindowState.Maximized);
            if (frm is frmCanvas && ((frmCanvas)frm).Hidden)
            {
                SetDisplayMode(DisplayMode.Expanded);
            }
            frm.AllowAutomation = _allow_automation;
            frm.Show();
        }

        private bool _Open(MDIChildForm frm, string file_name)
        {
            return _OpenAs(frm, file_name, "");
        }

        private bool _OpenAs(MDIChildForm frm, string file_name, string script_name)
        {
            frm.Open(file_name);
            if (script_name != "" && frm is frmCanvas)
            {
                ((frmCanvas)frm).NameInScript = script_name;
            }
            _AddToRecentFiles(file_name, true);
            AddChildForm(frm, FormWindowState.Maximized);
            if (frm is frmCanvas && ((frmCanvas)frm).Hidden)
            {
                SetDisplayMode(DisplayMode.Collapsed);
            }
            frm.AllowAutomation = _allow_automation;
            frm.Show();
            return false;
        }

        private void ofdMain_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (FileChecker.CheckInput(ofdMain.FileName))
            {
                if (new FileInfo(ofdMain.FileName).Extension.ToUpper().Equals(".VACL"))
                {
                    canListOpen(ofdMain.FileName);
                }
                else
                {
                    _Open(new frmCanvas(mStatusNotify), ofdMain.FileName);
                }
            }
        }

        private void canListOpen(string fileName)
        {
            try
            {
                XmlReader reader = XmlReader.Create(fileName);
                reader.ReadStartElement();
                reader.MoveToElement();
                reader.MoveToFirstAttribute();
                userSettingsContainer.runOnlyTopCanm = reader.Value.Equals("true");
                reader.MoveToElement();
                reader.ReadElementString();

                frmCanvas focus_form = null;
                List<int> selected = new List<int>();
                for (int i = 0; reader.IsStartElement("can" + i); i++)
                {
                    frmCanvas form = new frmCanvas(mStatusNotify);
                    reader.MoveToElement();
                    _Open(form, reader.GetAttribute("filename"));
                    if (reader.GetAttribute("sel").Equals("true"))
                    {
                        selected.Add(_canvas_list.IndexOf(form));
                    }
                    if (reader.GetAttribute("foc").Equals("true"))
                    {
                        focus_form = form;
                    }
                    reader.MoveToElement();
                    reader.ReadElementString();
                }
                reader.MoveToElement();
                reader.ReadEndElement();
                reader.Close();

                focus_form.Activate();
                foreach (frmCanvas form in _canvas_list)
                {
                    if (selected.Contains(_canvas_list.IndexOf(form)))
                    {
                        SetCanvasSelect(_canvas_list.IndexOf(form), true);
                    }
                    else
                    {
                        SetCanvasSelect(_canvas_list.IndexOf(form), false);
                    }
                }
                _AddToRecentFiles(fileName, true);
            }
            catch (Exception)
            {
                MessageBox.Show("Error reading Canvas List File");
            }
        }

        private void saveCanList()
        {
            DialogResult = sfdCanList.ShowDialog();
            if (DialogResult == DialogResult.OK && FileChecker.CheckOutput(sfdCanList.FileName))
            {
                XmlWriter writer = XmlWriter.Create(sfdCanList.FileName);
                writer.WriteStartDocument();
                writer.WriteStartElement("canList");
                writer.WriteStartElement("GlobalStgs");
                writer.WriteAttributeString("SelMode", userSettingsContainer.runOnlyTopCanm ? "true" : "false");
                writer.WriteEndElement();

                int index = 0;
                foreach (frmCanvas form in _canvas_list)
                {
                    writer.WriteStartElement("can" + index++);
                    writer.WriteAttributeString("filename", form.FileName);
                    if (_sel_cvs_list.Contains(form))
                    {
                        writer.WriteAttributeString("sel", "true");
                    }
                    else
                    {
                        writer.WriteAttributeString("sel", "false");
                    }
                    if (ActiveMdiChild == form)
                    {
                        writer.WriteAttributeString("foc", "true");
                    }
                    else
                    {
                        writer.WriteAttributeString("foc", "false");
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
            }
        }

        private void mStatusNotify_MessageChanged(object sender, EventArgs e)
        {
            if (mStatusNotify.Message.Code == StatusConstants.Busy)
            {
                Cursor = Cursors.WaitCursor;
            }
            else
            {
                Cursor = Cursors.Default;
            }
            if (mStatusNotify.Message.Code == StatusConstants.Error)
            {
                stopContinuousCapture();
            }
            if (userSettingsContainer.showLogm && _enable_log_window)
            {
                mFrmLog.appendText(mStatusNotify.Message.Description, mStatusNotify.Message.Code);
            }
            ttMain.SetToolTip(sbMain, mStatusNotify.Message.Description);
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            frmIntro about = new frmIntro { CloseOnClick = true, ShowMessages = false };
            about.ShowDialog(this);
            about.Dispose();
        }

        private void mnuManual_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Application.StartupPath + "\\Documentation\\VA_UserManual.pdf");
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Error in opening the VisualAnalog User Manual.  Please make sure there is an existing viewer for .pdf files.You can also try opening the document from the Start Menu.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void mnuRevHist_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Application.StartupPath + "\\Documentation\\VA_RevHistory.pdf");
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Error in opening the revision history document.  Please make sure there is an existing viewer for .pdf files.  You can also try opening the document from the Start Menu.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LoadToolButtons()
        {
            FlatBarMenuButton menu_button;
            Bitmap images = (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("VisualAnalog.ToolButtons.bmp"));

            menu_button = new FlatBarMenuButton();
            menu_button.ToolTipText = mnuNew.Text;
            menu_button.Name = "fbNew";
            menu_button.Text = "";
            menu_button.Image = images.Clone(new Rectangle(0, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
            menu_button.Size = new Size(24, 24);
            menu_button.MenuItem = mnuNew;
            fbTop.Items.Add(menu_button);

            menu_button = new FlatBarMenuButton();
            menu_button.ToolTipText = mnuOpen.Text;
            menu_button.Name = "fbOpen";
            menu_button.Text = "";
            menu_button.Image = images.Clone(new Rectangle(16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
            menu_button.Size = new Size(24, 24);
            menu_button.MenuItem = mnuOpen;
            fbTop.Items.Add(menu_button);

            menu_button = new FlatBarMenuButton();
            menu_button.ToolTipText = mnuSave.Text;
            menu_button.Name = "fbSave";
            menu_button.Text = "";
            menu_button.Image = images.Clone(new Rectangle(32, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
            menu_button.Size = new Size(24, 24);
            menu_button.MenuItem = mnuSave;
            fbTop.Items.Add(menu_button);

            images = (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("VisualAnalog.ExpandButton.bmp"));
            FlatBarButton expand_button = new FlatBarButton();
            expand_button.ToolTipText = "Collapse Display";
            expand_button.Name = "fbExpand";
            expand_button.Text = "";
            expand_button.Image = images.Clone(new Rectangle(16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
            expand_button.Size = new Size(24, 24);
            expand_button.Click += new EventHandler(_btn_Expand_Click);
            fbTopRight.Items.Add(expand_button);
        }

        private void LoadUpdateButtons()
        {
            _btn_update = new FlatBarMenuButton();
            _btn_update_cont = new FlatBarMenuButton();

            FlatBarMenuButton update_button = (FlatBarMenuButton)_btn_update;
            update_button.ToolTipText = mnuUpdate.Text;
            update_button.Name = "fbUpdate";
            update_button.Text = "";
            update_button.Size = new Size(24, 24);
            update_button.MenuItem = mnuUpdate;
            update_button.BeginGroup = true;
            SetUpdateImage(_btn_update, 16);

            FlatBarMenuButton update_cont_button = (FlatBarMenuButton)_btn_update_cont;
            update_cont_button.ToolTipText = mnuUpdateCont.Text;
            update_cont_button.Name = "fbUpdateCont";
            update_cont_button.Text = "";
            update_cont_button.Size = new Size(24, 24);
            update_cont_button.MenuItem = mnuUpdateCont;
            update_cont_button.BeginGroup = false;
            SetUpdateContImage(_btn_update_cont, 0);

            fbTop.Items.Add(_btn_update);
            fbTop.Items.Add(_btn_update_cont);
        }

        private void SetUpdateImage(FlatBarButton btn, int StartPixel)
        {
            Bitmap images = (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("VisualAnalog.UpdateButton.bmp"));
            btn.Image = images.Clone(new Rectangle(StartPixel, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
        }

        private void SetUpdateContImage(FlatBarButton btn, int StartPixel)
        {
            Bitmap images = (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("VisualAnalog.UpdateContBtn.bmp"));
            btn.Image = images.Clone(new Rectangle(StartPixel, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
        }

        /// <summary>
        /// Allows application to act as a TCP/IP server for other applications to use.
        /// </summary>
        private void mnuAutomation_Click(object sender, EventArgs e)
        {
            if (!_auto_enabled)
            {
                _ActivateServer();

            }
            else
            {
                _DeactivateServer();
            }
        }

        private void _ActivateServer()
        {
            _RefreshScriptManager(null);
            if (_script_server.Activate())
            {
                _auto_enabled = true;
                mnuAutomation.Text = "Stop &Automation";
            }
        }

        private void _DeactivateServer()
        {
            if (_script_server.Deactivate())
            {
                _auto_enabled = false;
                mnuAutomation.Text = "Start &Automation";
            }
        }

        /// <summary>
        /// Event handler for a Canvas Form selection toggle.
        /// </summary>
        private void _Select_Click(object sender, EventArgs e)
        {
            if (!userSettingsContainer.runOnlyTopCanm)
            {
                FlatBarButton button = (FlatBarButton)sender;
                SetCanvasSelect(_cvs_btn_list.IndexOf(button), !button.Checked);
            }
            else
            {
                _Focus_Click(sender, e);
            }
        }

        private void implementUserSettings()
        {
            bool focusHasBeenSet = false;
            if (userSettingsContainer.runOnlyTopCanm)
            {
                foreach (FlatBarButton temp in _cvs_btn_list)
                {
                    temp.SelectColor = Color.Turquoise;
                    if (_canvas_list[_cvs_btn_list.IndexOf(temp)] == ActiveMdiChild && !focusHasBeenSet)
                    {
                        focusHasBeenSet = true;
                        if (!temp.Checked)
                        {
                            SetCanvasSelect(_cvs_btn_list.IndexOf(temp), true);
                        }
                    }
                    else
                    {
                        SetCanvasSelect(_cvs_btn_list.IndexOf(temp), false);
                    }
                }
            }
            else
            {
                foreach (FlatBarButton n in _cvs_btn_list)
                {
                    n.SelectColor = Color.SteelBlue;
                }
            }
        }

        /// <summary>
        /// Event handler for a Canvas Form Focus request.
        /// </summary>
        private void _Focus_Click(object sender, EventArgs e)
        {
            FlatBarButton btnMain = (FlatBarButton)sender;
            if (userSettingsContainer.runOnlyTopCanm)
            {
                foreach (FlatBarButton button in _cvs_btn_list)
                {
                    if (btnMain == button)
                    {
                        if (!button.Checked)
                        {
                            SetCanvasSelect(_cvs_btn_list.IndexOf(button), true);
                        }
                    }
                    else
                    {
                        SetCanvasSelect(_cvs_btn_list.IndexOf(button), false);
                    }
                }
            }
            else
            {
                SetCanvasSelect(_cvs_btn_list.IndexOf(btnMain), !btnMain.Checked);
            }
            _canvas_list[_cvs_btn_list.IndexOf(btnMain)].Activate();
        }

        public void canvasFocusChanged(frmCanvas can)
        {
            foreach (var item in mnuWindow.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    if (((ToolStripMenuItem)item).Text.EndsWith(can.Text))
                    {
                        ((ToolStripMenuItem)item).Checked = true;
                    }
                    else
                    {
                        ((ToolStripMenuItem)item).Checked = false;
                    }
                }
            }
            if (userSettingsContainer.runOnlyTopCanm)
            {
                int index = _canvas_list.IndexOf(can);
                foreach (FlatBarButton button in _cvs_btn_list)
                {
                    if (button == _cvs_btn_list[index])
                    {
                        button.SelectColor = Color.Turquoise;
                        if (!button.Checked)
                        {
                            SetCanvasSelect(index, true);
                        }
                    }
                    else
                    {
                        SetCanvasSelect(_cvs_btn_list.IndexOf(button), false);
                    }
                }
            }
        }

        /// <summary>
        /// Selects or deselects a Canvas Form
        /// </summary>
        protected void SetCanvasSelect(int index, bool selected)
        {
            FlatBarButton button = _cvs_btn_list[index];
            frmCanvas form = (frmCanvas)_canvas_list[index];

            if (selected)
            {
                _sel_cvs_list.Add(form);
                button.Checked = true;
            }
            else
            {
                button.Checked = false;
                _sel_cvs_list.Remove(form);
            }
            _btn_update.Enabled = _sel_cvs_list.Count > 0;
            _btn_update_cont.Enabled = _btn_update.Enabled;
        }

        private void mnuUpdate_Click(object sender, EventArgs e)
        {
            if (_sel_cvs_list.Count > 0)
            {
                FormList canvases = new FormList();
                pgrsBar.Visible = true;

                _SetRunMode(BlockView.RefreshConstants.Once);
                foreach (frmCanvas form in _sel_cvs_list)
                {
                    canvases.Add(form);
                }

                foreach (frmCanvas form in canvases)
                {
                    form.Run(BlockView.RefreshConstants.Once, 1);
                }
                _SetRunMode(BlockView.RefreshConstants.Stopped);
            }
        }

        private void mnuUpdateCont_Click(object sender, EventArgs e)
        {
            // If a continuous run is active, just request that it stops
            if (_run_mode == BlockView.RefreshConstants.Continuous)
            {
                _stop_request = true;
            }
            // Otherwise, start a new loop
            else
            {
                if (_sel_cvs_list.Count > 0)
                {
                    FormList canvases = new FormList();
                    pgrsBar.Visible = true;

                    _SetRunMode(BlockView.RefreshConstants.Continuous);

                    foreach (frmCanvas form in _sel_cvs_list)
                    {
                        canvases.Add(form);
                    }
                    bool repeat = true;
                    _stop_request = false;
                    _capture_delay = userSettingsContainer.continousCaptureDelay;

                    foreach (frmCanvas form in canvases)
                    {
                        form.Run(BlockView.RefreshConstants.Once, 1);
                    }

                    while (!_stop_request && repeat)
                    {
                        repeat = false;
                        if (_allow_capture_settings && _capture_delay != 0)
                        {
                            Thread.Sleep(_capture_delay);
                        }
                        foreach (frmCanvas form in canvases)
                        {
                            if (form.AllowContinuous)
                            {
                                form.Run(BlockView.RefreshConstants.Once, 1);
                                repeat = true;
                            }
                            if (_stop_request)
                            {
                                break;
                            }
                            Application.DoEvents();
                        }
                    }
                    _SetRunMode(BlockView.RefreshConstants.Stopped);
                }
            }
        }

        private void _SetRunMode(BlockView.RefreshConstants mode)
        {
            _run_mode = mode;
            BlockView.RunMode = mode;

            switch (mode)
            {
                case BlockView.RefreshConstants.Once:
                    _btn_update.Enabled = false;
                    _btn_update_cont.Enabled = false;
                    mnuCanvasProp.Enabled = false;
                    BlockView.FirstCapture = false;
                    break;
                case BlockView.RefreshConstants.Continuous:
                    SetUpdateContImage(_btn_update_cont, 16);
                    mnuUpdateCont.Text = "&Stop Run";
                    _btn_update.Enabled = false;
                    mnuCanvasProp.Enabled = false;
                    break;
                default:
                    SetUpdateContImage(_btn_update_cont, 0);
                    mnuUpdateCont.Text = "&Continuous Run";
                    _btn_update.Enabled = true;
                    _btn_update_cont.Enabled = true;
                    mnuCanvasProp.Enabled = true;
                    BlockView.FirstCapture = false;
                    break;
            }
        }
        
        // Stops a continuous run after an error if the user has chosen to
        private void stopContinuousCapture()
        {
            if (_run_mode == BlockView.RefreshConstants.Continuous)
            {
            	// only stop run if option is selected
                if (userSettingsContainer.stopCaptureOnErrorm)
                {
                   _stop_request = true;
                }
            }
        }

        private void mnuCanvasProp_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild != null)
            {
                MDIChildForm frm = (MDIChildForm)ActiveMdiChild;
                if (frm.HasSettings)
                {
                    frm.ShowSettings();
                }
            }
        }

        private void mnuOptions_Click(object sender, EventArgs e)
        {
            if (_frm_options == null)
            {
                _frm_options = new frmOptions();
                _frm_options.Closed += new EventHandler(_frm_options_Closed);
                _frm_options.LoadingSettings += new System.ComponentModel.CancelEventHandler(_frm_options_LoadingSettings);
                _frm_options.ValidatingSettings += new System.ComponentModel.CancelEventHandler(_frm_options_ValidatingSettings);

                // check permissions
                if (!_allow_printing)
                {
                    _frm_options.OptionsTabControl.TabPages.Remove(_frm_options.PrintingPage);
                }
                if (!_allow_capture_settings)
                {
                    _frm_options.delayContinousCaptureTxtBx.Hide();
                    _frm_options.delayContinousCapturesLbl.Hide();
                }
                _frm_options.ShowDialog(this);
            }
            else
            {
                _frm_options.Activate();
            }
        }

        private void _frm_options_Closed(object sender, EventArgs e)
        {
            _frm_options.Dispose();
            _frm_options = null;
        }

        private void _frm_options_LoadingSettings(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_device_finders.Count > 0)
            {
                RALDAREN.ADC.Device.ADCDeviceFinder adc = (RALDAREN.ADC.Device.ADCDeviceFinder)_device_finders[0];

                if (adc.DisplayMessage)
                {
                    _frm_options.rbADCConfigDialog.Checked = true;
                }
                else if (adc.AllowAutoConfig)
                {
                    _frm_options.rbADCConfigAuto.Checked = true;
                }
                else
                {
                    _frm_options.rbADCConfigOff.Checked = true;
                }
            }
        }

        private void _frm_options_ValidatingSettings(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // check for valid input
            try
            {
                int delay = Convert.ToInt32(_frm_options.delayContinousCaptureTxtBx.Text);

                if (_device_finders.Count > 0)
                {
                    RALDAREN.ADC.Device.ADCDeviceFinder adc = (RALDAREN.ADC.Device.ADCDeviceFinder)_device_finders[0];

                    adc.DisplayMessage = _frm_options.rbADCConfigDialog.Checked;
                    adc.AllowAutoConfig = _frm_options.rbADCConfigAuto.Checked;
                }

                if (delay >= 0)
                {
                    userSettingsContainer.continousCaptureDelay = delay;
                }
                else
                {
                    throw (new Exception("Please enter a valid capture delay time."));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(_frm_options, ex.Message, _frm_options.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        protected override void OnMdiChildActivate(EventArgs e)
        {
            base.OnMdiChildActivate(e);
            if (ActiveMdiChild != null && ActiveMdiChild is frmCanvas)
            {
                frmCanvas frm = (frmCanvas)ActiveMdiChild;
                mnuCanvasProp.Text = frm.DisplayName + " &Properties...";
            }
        }

        protected override void OnMDIChildFormAdded(MDIChildFormEventArgs e)
        {
            _RefreshScriptManager(null);
            if (e.Form is frmCanvas)
            {
                FlatBarButton button = new FlatBarButton();
                frmCanvas form = (frmCanvas)e.Form;
                int index = _canvas_list.Add(form);

                if (index == 0)
                {
                    button.BeginGroup = true;
                }
                button.Checked = true;
                button.ForeColor = SystemColors.ControlText;
                button.Text = form.DisplayName;
                button.Size = new Size(Convert.ToInt32(button.CreateGraphics().MeasureString(button.Text, button.Font).Width) + 8, 24);
                button.Click += new EventHandler(_Select_Click);
                button.DoubleClick += new EventHandler(_Focus_Click);
                form.ScriptChangeRequest += new EventHandler(frmCanvas_ScriptChangeRequest);
                _cvs_btn_list.Add(button);
                fbTop.Items.Insert(index + 5, button);
                // start with visible canvases when editing is enabled
                if (userSettingsContainer.enableEditModem)
                {
                    form.Hidden = false;
                    form.Locked = false;
                    foreach (BaseBlock blk in form.bvMain.Blocks)
                    {
                        if (blk is RB_Graph)
                        {
                            ((RB_Graph)blk).AutoFloat = false;
                        }
                    }
                }
                // change the button color when only the top canvas runs
                if (userSettingsContainer.runOnlyTopCanm)
                {
                    foreach (FlatBarButton temp in _cvs_btn_list)
                    {
                        SetCanvasSelect(_cvs_btn_list.IndexOf(temp), false);
                    }
                    button.SelectColor = Color.Turquoise;
                }
                else
                {
                    button.SelectColor = Color.SteelBlue;
                }
                SetCanvasSelect(index, true);
                mnuCanvasProp.Enabled = true;
                fbTop.Refresh();
            }
            base.OnMDIChildFormAdded(e);
        }

        protected override void OnMDIChildFormClosing(MDIChildFormCancelEventArgs e)
        {
            // do not allow closing while a run is in progress
            if (_run_mode == BlockView.RefreshConstants.Once ||
                _run_mode == BlockView.RefreshConstants.Continuous ||
                _run_mode == BlockView.RefreshConstants.Continuous)
            {
                MessageBox.Show(this, "You must stop updating before you can close the canvas.", "VisualAnalog", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
            // if user does not care to be prompted, then don't.
            else if (_show_save_prompt && e.Form.StateChanged)
            {
                string title = (e.Form.FileName.Equals(string.Empty) ? e.Form.DisplayName.Equals(string.Empty) ? "Untitled" : e.Form.DisplayName : Path.GetFileName(e.Form.FileName)).ToString();
                DialogResult result = MessageBox.Show(this, string.Format("{0} has changed.  Would you like to save before closing?", title), "VisualAnalog", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    e.Cancel = !_Save(e.Form);
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }

            if (!e.Cancel)
            {
                _RefreshScriptManager(e.Form);
            }
        }

        protected override void OnMDIChildFormClosed(MDIChildFormEventArgs e)
        {
            if (e.Form is frmCanvas)
            {
                frmCanvas form = (frmCanvas)e.Form;
                int index = _canvas_list.IndexOf(form);
                FlatBarButton button = _cvs_btn_list[index];
                SetCanvasSelect(index, false);
                form.ScriptChangeRequest -= new EventHandler(frmCanvas_ScriptChangeRequest);
                button.Click -= new EventHandler(_Select_Click);
                _canvas_list.Remove(form);
                _cvs_btn_list.Remove(button);
                fbTop.Items.Remove(button);
                if (_canvas_list.Count == 0)
                {
                    // No form is loaded
                    mnuCanvasProp.Text = "&Properties...";
                    mnuCanvasProp.Enabled = false;
                }
            }
            base.OnMDIChildFormClosed(e);
            e.Form.Dispose();
        }

        protected override void OnMDIChildFormSettingsChanged(MDIChildFormEventArgs e)
        {
            if (e.Form is frmCanvas)
            {
                frmCanvas form = (frmCanvas)e.Form;
                FlatBarButton button = _cvs_btn_list[_canvas_list.IndexOf(form)];
                button.Text = form.DisplayName;
                button.Size = new Size(Convert.ToInt32(button.CreateGraphics().MeasureString(button.Text, button.Font).Width) + 8, 24);
                button.ToolTipText = button.Text;

                // Set the canvas properties menu item to more descriptive text if
                // the changed form is the active child form
                if (ActiveMdiChild == form)
                {
                    mnuCanvasProp.Text = form.DisplayName + " &Properties...";
                }
                // Refresh the toolbar to redraw the resized button
                fbTop.Refresh();
            }
        }

        private void frmCanvas_ScriptChangeRequest(object sender, EventArgs e)
        {
            if (_auto_enabled)
            {
                _RefreshScriptManager(null);
            }
        }

        // Save the bounds of the main form if in floating mode
        protected override void OnLocationChanged(EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
            {
                _float_bounds.Location = Location;
            }
            base.OnLocationChanged(e);
        }

        // Save the bounds of the main form if in floating mode
        protected override void OnSizeChanged(EventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
            {
                if (_disp_mode == DisplayMode.Expanded)
                {
                    _float_bounds.Size = Size;
                }
                else
                {
                    _float_bounds.Size = new Size(Size.Width, _last_exp_height);
                }
            }
            base.OnSizeChanged(e);
        }

        private void _RefreshScriptManager(Form exclude_form)
        {
            ScriptConfig config = _script_manager.Config;
            config.Clear();
            config.AddObject(this);
            foreach (Form frm in MdiChildren)
            {
                if (frm is IScriptable && frm != exclude_form)
                {
                    config.AddObject((IScriptable)frm);
                }
            }
        }

        private void _ShowStartupForm(bool show_main_form)
        {
            IDevice auto_device = null;
            IDeviceFinder auto_finder = null;

            if (_recent_files.Count > 0)
            {
                _frm_startup.FileName = _recent_files[0].ToString();
            }
            _frm_startup.RecentFiles = (string[])_recent_files.ToArray(typeof(string));
            _frm_startup.StatusColor = SystemColors.ControlText;
            _frm_startup.StatusText = "";
            foreach (IDeviceFinder finder in _device_finders)
            {
                IList devList = finder.FindDevices();
                if (devList.Count > 0)
                {
                    foreach (IDevice dev in devList)
                    {
                        if (!String.Empty.Equals(dev.AppLoadInfo))
                        {
                            _frm_startup.Category = dev.AppLoadInfo;
                            _frm_startup.StatusColor = Color.Green;
                            _frm_startup.StatusText = String.Format("{0} ({1}) device found.", dev.Name, dev.Description);
                            auto_device = dev;
                            auto_finder = finder;
                            break;
                        }
                    }
                }             
            }
            _frm_startup.CurrentTab = NewProjectForm.Tabs.New;
            if (_frm_startup.ShowDialog(this) == DialogResult.OK)
            {
                frmCanvas form = new frmCanvas(mStatusNotify);
                Cursor = Cursors.WaitCursor;
                _frm_startup.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                if (_frm_startup.OpenNewFile)
                {
                    string builder_type = _frm_startup.Builder;
                    IniObject builder_obj = Ini.Config.ConfigObjectList("builder_list").ConfigObject(builder_type);

                    if (builder_obj != null)
                    {
                        string curr_dir = Environment.CurrentDirectory;
                        Environment.CurrentDirectory = Application.StartupPath;
                        ICanvasBuilder builder = (ICanvasBuilder)builder_obj.LoadObject(builder_obj.SourceDocument, builder_obj.SourceElement, _frm_startup.Args);
                        Environment.CurrentDirectory = curr_dir;
                        builder.BuildCanvas(form.bvMain);
                        form.Hidden = true;
                        form.SetStateChanged(false);
                        if (builder is IDescriptive)
                        {
                            IDescriptive descrip = (IDescriptive)builder;
                            form.DisplayName = descrip.Name;
                            form.Description = descrip.Description;
                        }
                        if (builder.AllowAutoConfig)
                        {
                            if (auto_device != null && _frm_startup.Category.Equals(auto_device.AppLoadInfo))
                            {
                                try
                                {
                                    auto_finder.AutoConfigure(this, auto_device);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, "VisualAnalog", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            else
                            {
                                foreach (IDeviceFinder finder in _device_finders)
                                {
                                    IList devList = finder.AllDevices;
                                    if (devList.Count > 0)
                                    {
                                        foreach (IDevice dev in devList)
                                        {
                                            if (_frm_startup.Category.Equals(dev.AppLoadInfo))
                                            {
                                                try
                                                {
                                                    finder.AutoConfigure(this, dev);
                                                    break;
                                                }
                                                catch (Exception ex)
                                                {
                                                    MessageBox.Show(ex.Message, "VisualAnalog", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (show_main_form)
                    {
                        Show();
                        Application.DoEvents();
                    }
                    _New(form);
                }
                else
                {
                    if (show_main_form)
                    {
                        Show();
                        Application.DoEvents();
                    }
                    if (new FileInfo(_frm_startup.FileName).Extension.ToUpper().Equals(".VACL"))
                    {
                        canListOpen(_frm_startup.FileName);
                    }
                    else
                    {
                        _Open(form, _frm_startup.FileName);
                    }
                }
                _frm_startup.Cursor = Cursors.Default;
                Cursor = Cursors.Default;

                if (!_first_activate && userSettingsContainer.showBubblem)
                {
                    BalloonForm.ShowBalloon(this, _btn_update, "New Canvas", "Click the run button to run the selected canvases.", MessageBoxIcon.Information);
                }

            }
            if (!_do_updates && _disp_mode == DisplayMode.Collapsed)
            {
                Height = _small_height;
            }
        }

        private Rectangle _ToRectangle(string rect_string)
        {
            Rectangle rect = new Rectangle();

            rect_string = rect_string.Replace("{", "").Replace("}", "");
            string[] rect_parms = rect_string.Split(",".ToCharArray());

            rect.X = Convert.ToInt32(rect_parms[0].Substring(rect_parms[0].IndexOf("=") + 1));
            rect.Y = Convert.ToInt32(rect_parms[1].Substring(rect_parms[1].IndexOf("=") + 1));
            rect.Width = Convert.ToInt32(rect_parms[2].Substring(rect_parms[2].IndexOf("=") + 1));
            rect.Height = Convert.ToInt32(rect_parms[3].Substring(rect_parms[3].IndexOf("=") + 1));

            return rect;
        }

        private void _AddToRecentFiles(string file_name, bool refresh_menu)
        {
            if (!file_name.Equals(""))
            {
                for (int i = 0; i <= _recent_files.Count - 1; i++)
                {
                    if (_recent_files[i].ToString().ToUpper().Equals(file_name.ToUpper()))
                    {
                        _recent_files.RemoveAt(i);
                        break;
                    }
                }
                _recent_files.Insert(0, file_name);
                if (_recent_files.Count > 5)
                {
                    _recent_files.RemoveAt(5);
                }
                if (refresh_menu)
                {
                    _RefreshRecentFilesMenu();
                }
            }
        }

        private void _RefreshRecentFilesMenu()
        {
            mnuRecentFiles.DropDownItems.Clear();
            if (_recent_files.Count > 0)
            {
                mnuRecentFiles.Enabled = true;
                for (int i = 0; i <= _recent_files.Count - 1; i++)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem("&" + (i + 1) + ": " + Convert.ToString(_recent_files[i]));
                    item.Click += new EventHandler(mnuRecentFile_Click);
                    mnuRecentFiles.DropDownItems.Add(item);
                }
            }
            else
            {
                mnuRecentFiles.Enabled = false;
            }
        }

        private void mnuRedo_Click(object sender, EventArgs e)
        {
            Redo();
        }

        private void mnuUndo_Click(object sender, EventArgs e)
        {
            Undo();
        }

        protected override void SetRedoEnabled(bool Enabled, IUserActionContainer obj)
        {
            mnuRedo.Enabled = Enabled && obj.RedoStack.Count > 0;
            if (mnuRedo.Enabled)
            {
                mnuRedo.Text = "Redo " + obj.RedoStack.Peek().Name;
            }
            else
            {
                mnuRedo.Text = "Redo";
            }
        }

        protected override void SetUndoEnabled(bool Enabled, IUserActionContainer obj)
        {
            mnuUndo.Enabled = Enabled && obj.UndoStack.Count > 0;
            if (mnuUndo.Enabled)
            {
                mnuUndo.Text = "Undo " + obj.UndoStack.Peek().Name;
            }
            else
            {
                mnuUndo.Text = "Undo";
            }
        }

        protected override void WndProc(ref Message message)
        {
            // Trap a USB device event message
            if (message.Msg == WM_DEVICECHANGE)
            {
                usb_event.fire_usb_event(new EventArgs());
            }
            base.WndProc(ref message);
        }

        private bool _LoadConfig()  // loading
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            // Read in the configuration file
            foreach (string cfg in new String[] { _cfgFilename, Path.Combine(Application.StartupPath, "VisualAnalog.cfg") })
            {
                try
                {
                    if (File.Exists(cfg))
                    {
                        doc.Load(cfg);
                        XmlElement elem = doc["configuration"];

                        if (elem != null)
                        {
                            XmlElement main_form_elem = elem["main_form"];

                            if (main_form_elem != null)
                            {
                                StartPosition = FormStartPosition.Manual;
                                Rectangle bounds = _ToRectangle(main_form_elem.GetAttribute("bounds"));
                                Point loc = bounds.Location;
                                bounds.Location = Screen.GetWorkingArea(new Point(0, 0)).Location;

                                for (int i = 0; i <= Screen.AllScreens.Length - 1; i++)
                                {
                                    if (Screen.GetWorkingArea(loc).Contains(loc))
                                    {
                                        bounds.Location = loc;
                                        break;
                                    }
                                }
                                Bounds = bounds;
                                WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), main_form_elem.GetAttribute("state"));

                                if (main_form_elem.HasAttribute("disp_mode"))
                                {
                                    DisplayMode disp_mode = (DisplayMode)Enum.Parse(typeof(DisplayMode), main_form_elem.GetAttribute("disp_mode"));
                                    SetDisplayMode(disp_mode);
                                }
                            }

                            XmlElement start_form_elem = elem["startup_form"];

                            if (start_form_elem != null)
                            {
                                _frm_startup.FromXmlNode(doc, start_form_elem);
                            }

                            XmlElement recent_files_elem = elem["recent_file_list"];

                            if (recent_files_elem != null)
                            {
                                XmlNodeList file_list = recent_files_elem.GetElementsByTagName("file");

                                foreach (XmlElement file_elem in file_list)
                                {
                                    _AddToRecentFiles(file_elem.GetAttribute("name"), false);
                                }
                                _recent_files.Reverse();

                                _RefreshRecentFilesMenu();
                            }

                            XmlElement tools_elem = elem["ext_tool_list"];

                            if (tools_elem != null)
                            {
                                XmlNodeList tool_list = tools_elem.GetElementsByTagName("ext_tool");
                                int index = 0;

                                foreach (XmlElement tool_elem in tool_list)
                                {
                                    ExternalTool tool = new ExternalTool();

                                    tool.FromXmlNode(doc, tool_elem);
                                    tool.MenuItem = new ToolStripMenuItem(tool.DisplayText);
                                    mnuTools.DropDownItems.Insert(index, tool.MenuItem);
                                    _ext_tools.Add(tool);
                                    index++;
                                }
                            }

                            XmlElement finders_elem = elem["device_finder_list"];

                            if (finders_elem != null)
                            {
                                foreach (IDeviceFinder finder in _device_finders)
                                {
                                    if (!String.Empty.Equals(finder.ConfigName))
                                    {
                                        XmlElement finder_elem = finders_elem[finder.ConfigName];

                                        if (finder_elem != null)
                                        {
                                            finder.FromXmlNode(doc, finder_elem);
                                        }
                                    }
                                }
                            }

                            XmlElement glbopts_elem = elem["GlobalOptions"];
                            userSettingsContainer.readCfg(doc, glbopts_elem);

                            if (_allow_automation)
                            {
                                XmlElement auto_elem = elem["automation"];

                                if (auto_elem != null)
                                {
                                    if (auto_elem.HasAttribute("enabled") && Convert.ToBoolean(auto_elem.GetAttribute("enabled")))
                                    {
                                        _ActivateServer();
                                    }
                                }
                            }
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(string.Format("Error loading configuration data from {0}:\n\n{1}", Path.GetDirectoryName(cfg), e.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return false;
        }

        private void _SaveConfig()   // saving
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", ""));
                doc.AppendChild(doc.CreateComment("VisualAnalog configuation settings file.  DO NOT EDIT."));

                XmlElement app_elem = doc.CreateElement("configuration");

                app_elem.SetAttribute("name", "VisualAnalog");
                app_elem.SetAttribute("version", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                app_elem.SetAttribute("description", "VisualAnalog configuration settings file");

                if (_allow_automation)
                {
                    XmlElement auto_elem = doc.CreateElement("automation");

                    auto_elem.SetAttribute("enabled", _auto_enabled.ToString());
                    app_elem.AppendChild(auto_elem);
                }

                XmlElement main_elem = doc.CreateElement("main_form");

                main_elem.SetAttribute("state", WindowState.ToString());
                main_elem.SetAttribute("bounds", _float_bounds.ToString());
                main_elem.SetAttribute("disp_mode", _disp_mode.ToString());
                app_elem.AppendChild(main_elem);

                XmlElement start_elem = doc.CreateElement("startup_form");

                _frm_startup.ToXmlNode(doc, start_elem);
                app_elem.AppendChild(start_elem);

                XmlElement recent_elem = doc.CreateElement("recent_file_list");
                XmlElement file_elem;
                for (int i = 0; i <= _recent_files.Count - 1; i++)
                {
                    file_elem = doc.CreateElement("file");
                    file_elem.SetAttribute("name", Convert.ToString(_recent_files[i]));
                    recent_elem.AppendChild(file_elem);
                }
                app_elem.AppendChild(recent_elem);

                XmlElement tools_elem = doc.CreateElement("ext_tool_list");

                foreach (ExternalTool tool in _ext_tools)
                {
                    file_elem = doc.CreateElement("ext_tool");
                    tool.ToXmlNode(doc, file_elem);
                    tools_elem.AppendChild(file_elem);
                }
                app_elem.AppendChild(tools_elem);

                XmlElement finders_elem = doc.CreateElement("device_finder_list");

                foreach (IDeviceFinder finder in _device_finders)
                {
                    // Only store finders that have a configuration name
                    if (!String.Empty.Equals(finder.ConfigName))
                    {
                        file_elem = doc.CreateElement(finder.ConfigName);
                        finder.ToXmlNode(doc, file_elem);
                        finders_elem.AppendChild(file_elem);
                    }
                }
                app_elem.AppendChild(finders_elem);

                XmlElement glbopts_elem = doc.CreateElement("GlobalOptions");
                userSettingsContainer.writeCfg(doc, glbopts_elem);
                app_elem.AppendChild(glbopts_elem);

                doc.AppendChild(app_elem);

                try
                {
                    if (!Directory.Exists(_cfgDirectory))
                    {
                        Directory.CreateDirectory(_cfgDirectory);
                    }
                    doc.Save(_cfgFilename);
                    try
                    {
                        if (File.Exists(_cfgOldname))
                        {
                            File.Delete(_cfgOldname);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception e2)
                {
                    MessageBox.Show(string.Format("Error saving configuration data to {0}.\n\n{1}", _cfgDirectory, e2.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(string.Format("Error saving configuration data to {0}.", _cfgDirectory), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void doPrinting(object sender, FormClosingEventArgs e)
        {
            if (sender != null)
            {
                _frm_options.Hide();
                // disconnect the closing event so it isn't grabbed in static bit
                _frm_options.FormClosing -= doPrinting;
                // simply return if you shouldn't print
                if (_frm_options.DialogResult == DialogResult.Cancel)
                {
                    return;
                }
            }
            // restore the view value so nothing is or is going to be hidden
            BlockView.SelectState = BlockView.SelectTypes.Normal;
            // save the current window state
            frmCanvas tempActiveMdiChild = ActiveMdiChild as frmCanvas;
            if (tempActiveMdiChild == null)
            {
                Cursor = Cursors.Default;
                return;
            }
            FormWindowState tempState = tempActiveMdiChild.WindowState;
            PrintDialog dlgPrint = null;
            // use the mode stored by userSettingsContainer to see what to print
            foreach (frmCanvas form in _canvas_list)
            {
                if ((ActiveMdiChild == form && (userSettingsContainer.printModem == userSettingsContainer.printAreaOptions.ActiveCanvas || userSettingsContainer.printModem == userSettingsContainer.printAreaOptions.SelectedControl || userSettingsContainer.printModem == userSettingsContainer.printAreaOptions.SelectedArea)) ||//form's visible or visible blocs
                    (userSettingsContainer.printModem == userSettingsContainer.printAreaOptions.AllSelectedCanvases && _sel_cvs_list.Contains(form) || userSettingsContainer.printModem == userSettingsContainer.printAreaOptions.AllCanvases))//form's selected or all
                    {
                        //get the form as a picture
                    Bitmap resultBit;
                    //if it's set to get all the blocs 
                    if (userSettingsContainer.printModem == userSettingsContainer.printAreaOptions.SelectedArea) resultBit = form.getBitmap(true);
                    // else only the selected blocs
                    else resultBit = form.getBitmap(false);
                    _print_image = resultBit;
                    PrintDocument doc = new PrintDocument();
                        doc.DocumentName = form.Name;
                    doc.PrintPage += new PrintPageEventHandler(docPicture_PrintPage);
                    SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                    saveFileDialog.Filter = "Tiff|*.tif|Jpeg|*.jpg|Bitmap|*.bmp|Gif|*.gif|All Files|*.*";
                    saveFileDialog.Title = "Select location and file type";
                    saveFileDialog.OverwritePrompt = true;
                    if (saveFileDialog.FileName.Equals(string.Empty))
                    {
                        saveFileDialog.InitialDirectory = Application.StartupPath;
                    }
                    else
                    {
                        saveFileDialog.InitialDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
                        saveFileDialog.FileName = "";
                    }
                    if (userSettingsContainer.printToFilem == false)
                    {
                        if (dlgPrint == null || userSettingsContainer.promptOnceOnPrintm == false)
                        {
                            dlgPrint = new PrintDialog();
                            dlgPrint.PrinterSettings = doc.PrinterSettings;
                            dlgPrint.Document = doc;
                            if (dlgPrint.ShowDialog(this) == DialogResult.OK)
                            {
                                dlgPrint.Document.Print();
                            }
                        }
                        else
                        {
                            dlgPrint.PrinterSettings = doc.PrinterSettings;
                            dlgPrint.Document = doc;
                            dlgPrint.Document.Print();
                        }
                    }
                    else if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (Path.GetExtension(saveFileDialog.FileName).ToUpper() == ".BMP")
                        {
                            _print_image.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        }
                        else if (Path.GetExtension(saveFileDialog.FileName).ToUpper() == ".GIF")
                        {
                            _print_image.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Gif);
                        }
                        else if (Path.GetExtension(saveFileDialog.FileName).ToUpper() == ".TIF")
                        {
                            _print_image.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Tiff);
                        }
                        else if (Path.GetExtension(saveFileDialog.FileName).ToUpper() == ".JPG")
                        {
                            _print_image.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                    }
                    else break;
                    }
            }
            // restore the form focus and state
            tempActiveMdiChild.Focus();
            tempActiveMdiChild.WindowState = tempState;
            Cursor = Cursors.Default;
        }

        private void mnuPrint_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            if (userSettingsContainer.openPrintOptionsonPrintm)//if user has opted for showing the options dialog box
            {
                if (_frm_options == null)
                {
                    _frm_options = new frmOptions();
                    _frm_options.Closed += new EventHandler(_frm_options_Closed);
                    _frm_options.LoadingSettings += new System.ComponentModel.CancelEventHandler(_frm_options_LoadingSettings);
                    _frm_options.ValidatingSettings += new System.ComponentModel.CancelEventHandler(_frm_options_ValidatingSettings);
                    _frm_options.Show(this);
                }
                else
                {
                    _frm_options.Activate();
                }
                // switch to printing tab.
                _frm_options.OptionsTabControl.SelectedTab = _frm_options.PrintingPage;
                if (userSettingsContainer.enableAreaSelWhileOptsOpenm) BlockView.SelectState = BlockView.SelectTypes.PrintSelect;
                // Closingform is used because the focus goes to the child when clicking ok
                _frm_options.FormClosing += doPrinting;
            }
            else
            {//open the print directly
                FormClosingEventArgs eClosing = new FormClosingEventArgs(CloseReason.None, false);
                doPrinting(null, eClosing);
            }
            Cursor = Cursors.Default;
        }
        // Prints the print image centered on the page and copies it to the clipboard
        private void docPicture_PrintPage(object sender, PrintPageEventArgs e)
        {
            RectangleF marginBounds = e.MarginBounds;
            RectangleF imageBounds = new RectangleF(new PointF(0, 0), _print_image.PhysicalDimension);
            // Resize the print image if necessary
            if (imageBounds.Width > marginBounds.Width || imageBounds.Height > marginBounds.Height)
            {
                float scale = Math.Min(marginBounds.Width / imageBounds.Width, marginBounds.Height / imageBounds.Height);
                marginBounds = new RectangleF(marginBounds.Location, new SizeF(imageBounds.Width * scale, imageBounds.Height * scale));
            }
            else
            {
                marginBounds.Width = imageBounds.Width;
                marginBounds.Height = imageBounds.Height;
            }
            // Center the image on the page
            marginBounds.X = e.MarginBounds.X + (e.MarginBounds.Width - marginBounds.Width) / 2;
            marginBounds.Y = e.MarginBounds.Y + (e.MarginBounds.Height - marginBounds.Height) / 2;
            e.Graphics.DrawImage(_print_image, marginBounds, imageBounds, GraphicsUnit.Pixel);
            Clipboard.SetData(DataFormats.Bitmap, new Bitmap(_print_image));
            e.HasMorePages = false;
        }

        private bool checkForUpdates()
        {
            try
            {
                string[] files = Directory.GetFiles(_update_location, fileFormat);
                Version osVersion;
                Version currVersion = Assembly.GetExecutingAssembly().GetName().Version;
                foreach (string file in files)
                {
                    if (file.Contains(_update_file_name))
                    {
                        osVersion = new Version(System.Diagnostics.FileVersionInfo.GetVersionInfo(file).FileVersion);
                        if (currVersion < osVersion)
                        {
                            _update_path = file;
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        private void OnClick_CvsListSave(object sender, EventArgs e)
        {
            saveCanList();
        }

        private void showLog_Click(object sender, EventArgs e)
        {
            if (userSettingsContainer.showLogm)
            {
                userSettingsContainer.showLogm = false;
                userSettingsContainer.setLogInfom = false;
                userSettingsContainer.setLogErrorm = false;
                userSettingsContainer.setLogWarningm = false;
            }
            else
            {
                userSettingsContainer.showLogm = true;
                userSettingsContainer.setLogInfom = true;
                userSettingsContainer.setLogErrorm = true;
                userSettingsContainer.setLogWarningm = true;
            }
        }

        private void setLogInfo_Click(object sender, EventArgs e)
        {
            userSettingsContainer.setLogInfom = !userSettingsContainer.setLogInfom;
            setShowLog();
        }

        private void setWarningLog_Click(object sender, EventArgs e)
        {
            userSettingsContainer.setLogWarningm = !userSettingsContainer.setLogWarningm;
            setShowLog();
        }

        private void setErrorLog_Click(object sender, EventArgs e)
        {
            userSettingsContainer.setLogErrorm = !userSettingsContainer.setLogErrorm;
            setShowLog();
        }

        private void setShowLog()
        {

            if (!userSettingsContainer.showLogm)
            {
                userSettingsContainer.setLogErrorm = false;
                userSettingsContainer.setLogInfom = false;
                userSettingsContainer.setLogWarningm = false;
                return;
            }
            if (!userSettingsContainer.setLogErrorm && !userSettingsContainer.setLogInfom && !userSettingsContainer.setLogWarningm)
            {
                userSettingsContainer.showLogm = false;
                return;
            }
            if (userSettingsContainer.setLogErrorm || userSettingsContainer.setLogInfom || userSettingsContainer.setLogWarningm)
            {
                userSettingsContainer.showLogm = true;
                return;
            }
        }
        private void showLog_SettingsChange()
        {
            if (userSettingsContainer.showLogm)
            {
                mnuLogWindow.Checked = true;
                if (mFrmLog == null || !mFrmLog.Created)
                {
                    mFrmLog = new frmLog();
                    mFrmLog.Closing += new System.ComponentModel.CancelEventHandler(mFrmLog_Closing);
                }
                MDIToolForm mdiform = AddToolForm(mFrmLog, DockStyle.Bottom, new Size(Width - 10, mFrmLog.Height - 90));
                mdiform.MDIDock = DockStyle.Fill;
                mdiform.Dock = DockStyle.Fill;
                mdiform.Show();
            }
            else
            {
                mnuLogWindow.Checked = false;
                mFrmLog.Hide();
                RemoveToolForm(mFrmLog);
            }
            mnuLogInfo.Checked = userSettingsContainer.setLogInfom;
            mnuLogWarning.Checked = userSettingsContainer.setLogWarningm;
            mnuLogError.Checked = userSettingsContainer.setLogErrorm;
        }
        #endregion



        #region IScriptable Members
        string IScriptable.Name
        {
            get
            {
                return "Globals";
            }
            set
            {
            }
        }

        string IScriptable.Description
        {
            get
            {
                return "This object is used to control static global members of VisualAnalog.";
            }
            set
            {
            }
        }

        [ScriptableAttribute(Name = "GetStatusMessage", Description = "Returns the message from the status bar.")]
        public string GetStatusMessage()
        {
            return mStatusNotify.Message.Description;
        }

        [ScriptableAttribute(Name = "IsOpen", Description = "Returns whether the file designated by file_name is open.")]
        public bool IsOpen(string file_name)
        {
            _IsOpen_Canvas _do_IsOpen_Canvas = delegate(string dlg_file_name)
            {
                foreach (Form frm in MdiChildren)
                {
                    if (frm is frmCanvas && ((frmCanvas)frm).FileName == dlg_file_name)
                    {
                        return true;
                    }
                }
                return false;
            };
            if (InvokeRequired)
            {
                return (bool)Invoke(_do_IsOpen_Canvas, new object[] { file_name });
            }
            else
            {
                return _do_IsOpen_Canvas(file_name);
            }
        }

        [ScriptableAttribute(Name = "Open", Description = "Opens the file designated by file_name.")]
        public void Open(string file_name)
        {
            _Open_Canvas _do_Open_Canvas = delegate(string dlg_file_name)
            {
                if (File.Exists(dlg_file_name))
                {
                    _Open(new frmCanvas(mStatusNotify), dlg_file_name);
                }
                else
                {
                    throw (new FileNotFoundException("File not found.", dlg_file_name));
                }
            };
            if (InvokeRequired)
            {
                Invoke(_do_Open_Canvas, new object[] { file_name });
            }
            else
            {
                _do_Open_Canvas(file_name);
            }
        }

        [ScriptableAttribute(Name = "OpenAs", Description = "Opens the file designated by file_name and assigns the script name to the opened form.")]
        public void OpenAs(string script_name, string file_name)
        {
            _Open_Canvas_As _do_Open_Canvas_As = delegate(string dlg_script_name, string dlg_file_name)
            {
                if (File.Exists(dlg_file_name))
                {
                    _OpenAs(new frmCanvas(mStatusNotify), dlg_file_name, dlg_script_name);
                }
                else
                {
                    throw (new FileNotFoundException("File not found.", dlg_file_name));
                }
            };
            if (InvokeRequired)
            {
                Invoke(_do_Open_Canvas_As, new object[] { script_name, file_name });
            }
            else
            {
                _do_Open_Canvas_As(script_name, file_name);
            }
        }

        [ScriptableAttribute(Name = "Save", Description = "Saves the form designated by the script name.")]
        public void Save(string script_name)
        {
            _Save_Canvas _do_Save_Canvas = delegate(string dlg_script_name)
            {
                foreach (Form frm in MdiChildren)
                {
                    if (frm is frmCanvas && ((frmCanvas)frm).NameInScript == dlg_script_name)
                    {
                        ((frmCanvas)frm).Save();
                        break;
                    }
                }
            };
            if (InvokeRequired)
            {
                Invoke(_do_Save_Canvas, new object[] { script_name });
            }
            else
            {
                _do_Save_Canvas(script_name);
            }
        }

        [ScriptableAttribute(Name = "Close", Description = "Closes the form designated by the script name with an option to show or disable the save prompt.")]
        public void Close(string script_name, bool show_prompt)
        {
            _Close_Canvas _do_Close_Canvas = delegate(string dlg_script_name, bool dlg_show_prompt)
            {
                foreach (Form frm in MdiChildren)
                {
                    if (frm is frmCanvas && ((frmCanvas)frm).NameInScript == dlg_script_name)
                    {
                        _show_save_prompt = dlg_show_prompt;
                        ((frmCanvas)frm).Close();
                        _show_save_prompt = true;
                        break;
                    }
                }
            };
            if (InvokeRequired)
            {
                Invoke(_do_Close_Canvas, new object[] { script_name, show_prompt });
            }
            else
            {
                _do_Close_Canvas(script_name, show_prompt);
            }
        }

        private delegate void _Open_Canvas(string file_name);
        private delegate void _Open_Canvas_As(string script_name, string file_name);
        private delegate void _Save_Canvas(string script_name);
        private delegate void _Close_Canvas(string script_name, bool show_prompt);
        private delegate bool _IsOpen_Canvas(string file_name);
        #endregion
    }
}
