/*
 * Implements a graph block that plots wired plot data on up to two XY graph controls, lists
 * per-input analysis results in a tree, and writes data, results and pictures of the plot form to
 * files. ProcessData marshals four steps to the UI thread in a fixed order: _Update decides from
 * the refresh mode and any nonzero WD_Double control input whether to replot, and the auto-append,
 * auto-save and auto-picture steps then reuse the flag and timestamp it leaves behind. Per-input
 * GraphDataSettings and per-plot PlotSettings are value types kept in ArrayLists, which the
 * settings form, the scriptable accessors and the XML load and save code all read and write back
 * by index. The toolbar buttons and the results pane, graphs included, can be moved into a
 * floating frmPlot and back, with flags that hold off redraws while controls change parents.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using CustomDrawing;
using DataTypes;
using RALDAREN;
using RALDAREN.Forms;
using RALDAREN.Scripting;
using CustomForms;
using BaseBlockControls;
using SignalBlock = BaseBlockControls.SignalBlock;
using PortNode = BaseBlockControls.PortNode;
using WireData = BaseBlockControls.WireData;
using InputPortNode = BaseBlockControls.InputPortNode;
using WireDataTypes;
using Collections;
using BlockGraphCtls;
using _GraphData = BlockGraphCtls._GraphData;
using _PanelManager = BlockGraphCtls._PanelManager;
using PanelData = BlockGraphCtls.PanelData;
using _PanelData = BlockGraphCtls._PanelData;
using _XYItem_Shape = BlockGraphCtls._XYItem_Shape;
using _XYItem_Label = BlockGraphCtls._XYItem_Label;
using CustomIO;
using _GraphBounds = BlockGraphCtls._GraphBounds;

namespace ResultsBlockControls
{
	/// <summary>
	/// Represents a graph (plotting) block.
	/// </summary>
	[DisplayInfo("Graph", "Displays data on an XY plot.", "Results")]
	public partial class RB_Graph : ResultsBlock
	{
		// Enumerations
		public enum RunMode {Update, Control}
		/// <summary>
		/// Member order is relied on: the constructor gives button i the Tag i and the i-th
		/// 16-pixel slice of the toolbar bitmap, ToolButton_Click casts the Tag back to this enum,
		/// and mouse-up zooming reads _buttons[8], [9] and [10] as Zoom_XY, Zoom_X and Zoom_Y.
		/// </summary>
		private enum _ToolButtons {Float_Graph, Settings, Toggle_Results, Toggle_Plot, 
								   Save_Data, Save_Results, Zoom_Restore, Zoom_User, 
								   Zoom_XY, Zoom_X, Zoom_Y}
		/// <summary>
		/// Chooses the shade that _GetColor returns; results tree captions use Dark.
		/// </summary>
		private enum _ColorSelect {Normal, Light, Dark}

		// Delegates
		private delegate void _SaveDataDlg(int index, string file_name);
		/// <summary>
		/// With clear_selected true, every LED other than the one at index is turned off before
		/// that one is set.
		/// </summary>
		private delegate void _SelectPlotDlg(int index, bool selected, bool clear_selected);

		// Fields
		#region Block Settings

		private string _display_name;
		/// <summary>
		/// When set, _UpdateData floats the plot form on any replot that finds no form open.
		/// </summary>
		private bool _auto_float;
		private bool _first_run;
		private bool _is_update_current;
		/// <summary>
		/// Set by _Update when a ready WD_Double input holds a nonzero value, then read by the auto
		/// append, save and picture steps that follow it in ProcessData.
		/// </summary>
		private bool _is_control_non_0;
		/// <summary>
		/// Armed by a left press inside a graph and consumed by the next left release, so a zoom
		/// follows only a press that began inside a graph.
		/// </summary>
		private bool _allow_zoom;
		private bool _manual_layout;
		/// <summary>
		/// False until the constructor ends, which keeps redraws, splitter bookkeeping, the panel
		/// resize handler and OnNodeAdd from acting on half-built state.
		/// </summary>
		private bool _ready;
		/// <summary>
		/// Set when an input connects or disconnects and cleared after each replot; while it is
		/// set, _RefreshPlots passes true as the second DrawFromSources argument even for a zoomed
		/// graph.
		/// </summary>
		private bool _source_change;
		/// <summary>
		/// Cleared while controls are reparented or a form is being shown, so _RedrawGraphs does
		/// nothing until the layout settles.
		/// </summary>
		private bool _resize_redraw;
		/// <summary>
		/// True during OnLoadConfig so splitter moves made while loading neither redraw nor report
		/// a data change.
		/// </summary>
		private bool _loading;
		/// <summary>
		/// Set by NotifyRemove so the closing plot form skips redrawing the graphs of a block that
		/// is being removed.
		/// </summary>
		private bool _closing;
		private bool _append_date;
		private bool _append_time;

		/// <summary>
		/// Update replots on every _Update call; Control replots only when a control input is
		/// nonzero.
		/// </summary>
		private RunMode _refresh_mode;

		private bool _auto_append;
		private RunMode _auto_append_mode;

		private bool _auto_save;
		private RunMode _auto_save_mode;

		private bool _auto_pic;
		private RunMode _auto_pic_mode;
		private bool _auto_pic_date_time;
		private string _auto_pic_file;

		private bool _show_results;

		/// <summary>
		/// Both graph controls, index 0 on top and index 1 docked at the bottom; the same index
		/// also selects the plot's LED, its PlotSettings and its _data_types slot.
		/// </summary>
		private AxBlockGraphCtls.AxRALDARENGraph[] _graphs;
		private RALDAREN.Forms.LED[] _leds;
		/// <summary>
		/// Number of visible plots counted from index 0; set to 2 in the constructor and changed
		/// only by _SetPlotVisible, and loops over _graphs skip every index at or above it.
		/// </summary>
		private int _graph_count;
		/// <summary>
		/// Written by _SetZoomOption and saved to the configuration; mouse-up zooming reads which
		/// button is checked instead of this field.
		/// </summary>
		private _ToolButtons _zoom_method;

		/// <summary>
		/// Time of the latest replot, used for the title and for the date-time suffix of auto-saved
		/// files.
		/// </summary>
		private DateTime _now;
		private string _date;
		private string _time;

		#endregion

		#region Temporary

		/// <summary>
		/// Input index and wire data of the input being placed; _UpdateData sets both right before
		/// each _AddData call.
		/// </summary>
		private int _node_index;
		private WireData _wire_data;

		/// <summary>
		/// One result tree per input, indexed by input number; _RefreshResults skips null entries.
		/// </summary>
		private TreeNode[] _tree_nodes;
		/// <summary>
		/// Graph data handed to graph i by _RefreshPlots; while the array is null nothing is drawn.
		/// </summary>
		private BlockGraphCtls.GraphData[] _graph_data;
		/// <summary>
		/// Type of the first wire data placed on each plot; automatic placement only joins data of
		/// that same type.
		/// </summary>
		private Type[] _data_types;
		/// <summary>
		/// Next color slot, reset to 0 on each replot and replaced by the value _AddPlotData
		/// returns.
		/// </summary>
		private int _color_index;

		/// <summary>
		/// _UpdateData adds one entry per port in port order, the wire data for ports with ready
		/// plot data and null for the rest; the save paths read it with the same index as
		/// _data_settings_list.
		/// </summary>
		private List<WireData> _input_data;

		/// <summary>
		/// _results_list and _results_settings_list grow together in _AddResultsData, so one index
		/// names a result and its settings; that index follows the order results were added, not
		/// the port number.
		/// </summary>
		private ArrayList _results_list;		// Stores IKeyValueProvider items
		private ArrayList _results_settings_list;	// Stores GraphDataSettings items

		#endregion

		#region Settings Data

		/// <summary>
		/// Splitter positions stored as fractions of the containing panel so they can be reapplied
		/// after the panel is resized or reparented.
		/// </summary>
		private double _spl_results_value;
		private double _spl_graphs_value;
		/// <summary>
		/// One GraphDataSettings per input port, matched by port index.
		/// </summary>
		private ArrayList _data_settings_list;	// Stores GraphDataSettings items
		private ArrayList _plot_settings_list;	// Stores PlotSettings items

		/// <summary>
		/// Floating plot window, or null while the graphs sit inside the block.
		/// </summary>
		private frmPlot _frm_plot;
		private frmGraphSettings _frm_settings;
		/// <summary>
		/// Last normal-state bounds, window state and start position of the floating form, reused
		/// when it next opens and saved to the configuration.
		/// </summary>
		private Rectangle _float_bounds;
		private FormWindowState _float_state;
		private FormStartPosition _float_position;

		/// <summary>
		/// Toolbar buttons in _ToolButtons order; the same instances move between the block toolbar
		/// and the floating form's toolbar.
		/// </summary>
		private FlatBarButton[] _buttons;

		// Accessors of DataSettings data

		/// <summary>
		/// Gets the display name for the given data index.
		/// </summary>
		[Scriptable(Name = "DisplayName", Description = "Gets the display name for the given data index.")]
		public string GetDisplayName(int index)
		{
			// The ArrayList indexer throws ArgumentOutOfRangeException for an index outside the
			// settings list.
			return ((GraphDataSettings)_data_settings_list[index]).DisplayName;
		}

		/// <summary>
		/// Sets the display name for the given data index.
		/// </summary>
		[Scriptable(Description = "Sets the display name for the given data index.")]
		public void SetDisplayName(int index, string value)
		{
			// GraphDataSettings is a value type, so unboxing gives a copy; without the write-back
			// below the change would be lost.
			GraphDataSettings settings = (GraphDataSettings)_data_settings_list[index];
			settings.DisplayName = value;
			_data_settings_list[index] = settings;
		}

		/// <summary>
		/// Gets the device name for the given data index.
		/// </summary>
		[Scriptable(Name = "DeviceName", Description = "Gets the device name for the given data index.")]
		public string DeviceName(int index)
		{	// Get
			return ((GraphDataSettings)_data_settings_list[index]).DeviceName;
		}

		/// <summary>
		/// Sets the device name for the given data index.
		/// </summary>
		[Scriptable(Description = "Sets the device name for the given data index.")]
		public void SetDeviceName(int index, string value)
		{	// Set
			// Same copy, change and write-back as SetDisplayName.
			GraphDataSettings settings = (GraphDataSettings)_data_settings_list[index];
			settings.DeviceName = value;
			_data_settings_list[index] = settings;
		}

		/// <summary>
		/// Gets the comments for the given data index.
		/// </summary>
		[Scriptable(Name = "Comments", Description = "Gets the comments for the given data index.")]
		public string Comments(int index)
		{	// Get
			return ((GraphDataSettings)_data_settings_list[index]).Comments;
		}

		/// <summary>
		/// Sets the comments for the given data index.
		/// </summary>
		[Scriptable(Description = "Sets the comments for the given data index.")]
		public void SetComments(int index, string value)
		{	// Set
			GraphDataSettings settings = (GraphDataSettings)_data_settings_list[index];
			// Each bare \n becomes Environment.NewLine, the separator _AddResultsData looks for
			// first when it splits comments into tree lines.
			value = value.Replace("\n", Environment.NewLine);
			settings.Comments = value;
			_data_settings_list[index] = settings;
		}

		#endregion

		#region Security

		/// <summary>
		/// Highest security level among the current inputs; above User, the Save Data button and
		/// both save paths do nothing.
		/// </summary>
		DataSecurityLevel _securityLevel;

		#endregion

		#region Delegates

		/// <summary>
		/// Prebuilt delegates that worker-thread callers pass to Invoke so the work runs on the UI
		/// thread.
		/// </summary>
		private MethodInvoker _CallUpdate;
		private MethodInvoker _CallAutoAppend;
		private MethodInvoker _CallAutoSaveData;
		private MethodInvoker _CallAutoSaveForm;
		private _SaveDataDlg _CallSaveData;
		private _SelectPlotDlg _CallSelectPlot;

		#endregion

		#region Properties

		#region Block Settings

		public bool AutoFloat
		{	// Get
			[Scriptable(Name = "GetAutoFloat", Description = "Gets whether the graph form will auto-float.")]
			get { return _auto_float; }
			// Set
			[Scriptable(Name = "SetAutoFloat", Description = "Sets whether the graph form will auto-float.")]
			set
			{
				// Wrapping the assignment in a delegate lets a call from another thread run it on
				// the UI thread through Invoke.
				SendBoolean set_bool = delegate(bool dlg_value)
				{
					_auto_float = value;
					NotifyDataChange();
				};

				if (this.InvokeRequired)
					this.Invoke(set_bool, value);
				else
					set_bool(value);
			}
		}

		#endregion

		#region Settings

		/// <summary>
		/// Exposes the live list, so a caller that replaces entries changes the block's own
		/// settings.
		/// </summary>
		public IList DataSettingsList { get { return _data_settings_list; } }

		public Rectangle FloatBounds
		{	// Get
			get
			{ return _float_bounds; }
			// Set
			set
			{
				_float_bounds = value;
				// A Manual start position makes the next floating form open at these bounds
				// instead of centered on screen.
				_float_position = FormStartPosition.Manual;
			}
		}

		/// <summary>
		/// Setting it rebuilds the header caption and, when floating, the form title.
		/// </summary>
		public string DisplayName
		{	// Get
			get { return _display_name; }
			// Set
			set { _SetDisplayName(value); NotifyDataChange(); }
		}

		public RunMode RefreshMode { get { return _refresh_mode; } set { _refresh_mode = value; } }

		/// <summary>
		/// The getter returns the cached fraction that splResults_SplitterMoved keeps; the setter
		/// ignores values outside the open range (0, 1). Example: 0.25 with a 344-pixel results
		/// panel puts the splitter at 86.
		/// </summary>
		public double ResultsWidthRatio	// For initialization only
		{	// Get
			get { return _spl_results_value; }
			// Set
			set
			{
				if (value > 0 && value < 1)
				{
					splResults.SplitPosition = (int)(value * pnlResults.Width);
					NotifyDataChange();
				}
			}
		}

		#endregion

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Sets defaults, builds the toolbar, wires graph and LED events and creates one settings
		/// entry per input port and per plot; _ready is set last so handlers fired during
		/// construction are ignored.
		/// </summary>
		public RB_Graph()
		{	// Constructor
			int count;
			Bitmap tool_button_bitmaps;

			_first_run = true;
			_manual_layout = true;
			_resize_redraw = true;
			_append_date = true;
			_append_time = true;
			_auto_pic_file = "";
			_show_results = true;
			_spl_results_value = 0.25;
			_spl_graphs_value = 0.5;

			// Must run before the buttons are styled, since they copy colors from fbTop and
			// pnlHeader.
			InitializeComponent();

			// Setup tools buttons
			count = Enum.GetValues(typeof(_ToolButtons)).Length;
			_CallUpdate = new MethodInvoker(_Update);
			_CallAutoAppend = new MethodInvoker(_AutoAppend);
			_CallAutoSaveData = new MethodInvoker(_AutoSaveData);
			_CallAutoSaveForm = new MethodInvoker(_AutoSaveForm);
			_CallSaveData = new _SaveDataDlg(_SaveData);
			_CallSelectPlot = new _SelectPlotDlg(_SelectPlot);

			// The bitmap is a horizontal strip of 16x16 icons; button i uses the slice starting at
			// x = i * 16, so eleven buttons need a strip at least 176 pixels wide.
			tool_button_bitmaps = (Bitmap)Image.FromStream(System.Reflection
				.Assembly.GetExecutingAssembly().GetManifestResourceStream("ResultsBlockControls.ToolButtons.bmp"));
			_buttons = new FlatBarButton[count];
			for (int i = 0; i <= count - 1; i++)
				_buttons[i] = new FlatBarButton();
				
			_buttons[0].Name = "fbFloat_Graph";
			_buttons[0].ToolTipText = "Float Form...";
			_buttons[1].Name = "fbSettings";
			_buttons[1].ToolTipText = "Settings...";
			_buttons[2].BeginGroup = true;
			_buttons[2].Name = "fbToggle_Results";
			_buttons[2].ToolTipText = "Show Analysis Results";
			_buttons[3].Name = "fbToggle_Plot";
			_buttons[3].ToolTipText = "Toggle Additional Plot";
			_buttons[4].BeginGroup = true;
			_buttons[4].Name = "fbSave_Data";
			_buttons[4].ToolTipText = "Save Data As...";
			_buttons[5].Name = "fbSave_Results";
			_buttons[5].ToolTipText = "Append Results File(s)";
			_buttons[6].BeginGroup = true;
			_buttons[6].Name = "fbZoom_Restore";
			_buttons[6].ToolTipText = "Zoom - Restore";
			_buttons[7].Name = "fbZoom_User";
			_buttons[7].ToolTipText = "Zoom - Coordinates...";
			_buttons[8].BeginGroup = true;
			_buttons[8].Name = "fbZoom_XY";
			_buttons[8].ToolTipText = "Zoom - Box";
			// Zoom_X starts checked, matching the _zoom_method assigned further down.
			_buttons[9].Checked = true;
			_buttons[9].Name = "fbZoom_X";
			_buttons[9].ToolTipText = "Zoom - Horizontal";
			_buttons[10].Name = "fbZoom_Y";
			_buttons[10].ToolTipText = "Zoom - Vertical";

			for (int i = 0; i <= _buttons.Length - 1; i++)
			{
				_buttons[i].Image = tool_button_bitmaps.Clone(new Rectangle(i * 16, 0, 16, 16), 
															  System.Drawing.Imaging.PixelFormat.Undefined);
				_buttons[i].BackColor = fbTop.BackColor;
				_buttons[i].OutlineColor = pnlHeader.ForeColor;
				_buttons[i].SelectColor = pnlHeader.BackColor;
				_buttons[i].Size = new Size(24, 24);
				// The button's position, which ToolButton_Click casts back to _ToolButtons.
				_buttons[i].Tag = i;
				_buttons[i].Text = "";
				_buttons[i].Click +=new EventHandler(ToolButton_Click);
				fbTop.Items.Add(_buttons[i]);
			}
			_date = "";
			_time = "";
			// Gives _display_name a non-null value, which _SetDisplayName() needs for its Equals
			// check.
			_SetDisplayName(string.Empty);

			_graphs = new AxBlockGraphCtls.AxRALDARENGraph[] {grData0, grData1};
			_leds = new RALDAREN.Forms.LED[] {ledSelect0, ledSelect1};

			for (int i = 0; i <= _graphs.Length - 1; i++)
			{
				_graphs[i].FrameMouseDown += new AxBlockGraphCtls.__RALDARENGraph_FrameMouseDownEventHandler(graph_FrameMouseDown);
				_graphs[i].InsideMouseDown += new AxBlockGraphCtls.__RALDARENGraph_InsideMouseDownEventHandler(graph_InsideMouseDown);
				_graphs[i].InsideMouseUp += new AxBlockGraphCtls.__RALDARENGraph_InsideMouseUpEventHandler(graph_InsideMouseUp);
			}

			for (int i = 0; i <= _leds.Length - 1; i++)
				_leds[i].MouseDown += new MouseEventHandler(led_MouseDown);

			// The count must be 2 before plot 1 is hidden, since _SetPlotVisible hides only an
			// index below the count.
			_graph_count = 2;
			_SetPlotVisible(1, false);
			_SetResultsVisible(true);
			// Selects plot 0 alone, so zoom and coordinate commands start out acting on the top
			// graph.
			_SelectPlot(0, true, true);
			_zoom_method = _ToolButtons.Zoom_X;

			_data_settings_list = new ArrayList();
			// One entry per port present now; ports added later get theirs in OnNodeAdd.
			for (int i = 0; i <= (int)pnlInput.NodeCount - 1; i++)
				_data_settings_list.Add(new GraphDataSettings(string.Format("Input {0}", i + 1), -1, false, ""));
			_plot_settings_list = new ArrayList();
			for (int i = 0; i <= _graphs.Length - 1; i++)
				_plot_settings_list.Add(new PlotSettings(string.Format("Plot {0}", i + 1), true, true, true, 2));

			_input_data = new List<WireData>();
			_results_list = new ArrayList();
			_results_settings_list = new ArrayList();

			_float_bounds = new Rectangle(32, 32, 736, 512);
			_float_state = FormWindowState.Normal;
			_float_position = FormStartPosition.CenterScreen;

			// Assigning the property rather than the field also enables the Save Data button.
			SecurityLevel = DataSecurityLevel.User;

			_ready = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Forms

		private IContainer components;
		internal CustomForms.FlatBar fbTop;
		internal Splitter splTop;
		internal Panel pnlGraph;
		internal ToolTip ttGraph;
		internal LED ledSelect0;
		internal AxBlockGraphCtls.AxRALDARENGraph grData1;
		internal Splitter splGraph;
		internal LED ledSelect1;
		internal AxBlockGraphCtls.AxRALDARENGraph grData0;
		internal Panel pnlResults;
		internal Splitter splResults;
		internal TreeView tvResults;
		internal SaveFileDialog sfdData;

		/// <summary>
		/// Layout: pnlClient holds the toolbar, a fixed splitter and pnlResults; pnlResults holds
		/// the results tree docked left, splResults and pnlGraph filling the rest; pnlGraph holds
		/// grData0 filling the top, splGraph and grData1 docked at the bottom. Input connect and
		/// disconnect events are hooked here as well.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

			this.NodeConnect += new Input_NodeConnectEventHandler(Input_NodeHandler);
			this.NodeDisconnect += new Input_NodeDisconnectEventHandler(Input_NodeHandler);

			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(
				typeof(RB_Graph));
			this.fbTop = new CustomForms.FlatBar();
			this.fbTop.Paint += new PaintEventHandler(fbTop_Paint);
			this.splTop = new Splitter();
			this.pnlGraph = new Panel();
			this.pnlGraph.Resize += new System.EventHandler(pnlGraph_Resize);
			this.ledSelect0 = new LED();
			this.grData0 = new AxBlockGraphCtls.AxRALDARENGraph();
			this.ledSelect1 = new LED();
			this.splGraph = new Splitter();
			this.splGraph.SplitterMoved += new SplitterEventHandler(splGraph_SplitterMoved);
			this.grData1 = new AxBlockGraphCtls.AxRALDARENGraph();
			this.ttGraph = new ToolTip(this.components);
			this.pnlResults = new Panel();
			this.splResults = new Splitter();
			this.splResults.SplitterMoved += new SplitterEventHandler(splResults_SplitterMoved);
			this.tvResults = new TreeView();
			this.sfdData = new SaveFileDialog();

			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			this.pnlGraph.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.grData0).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.grData1).BeginInit();
			this.pnlResults.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.NodeMaxCount = -1;
			this.pnlInput.Size = new System.Drawing.Size(17, 224);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Graph";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(376, 17);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.pnlResults);
			this.pnlClient.Controls.Add(this.splTop);
			this.pnlClient.Controls.Add(this.fbTop);
			this.pnlClient.DockPadding.All = 8;
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(360, 224);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(376, 240);
			// 
			// pnlResizer
			// 
			this.pnlResizer.AllowResize = true;
			this.pnlResizer.Location = new System.Drawing.Point(15, 230);
			this.pnlResizer.MinBlockHeight = 128;
			this.pnlResizer.MinBlockWidth = 128;
			this.pnlResizer.Name = "pnlResizer";
			this.pnlResizer.ResizeMode = BaseBlockControls.ResizeMode.Diagonal;
			this.pnlResizer.Size = new System.Drawing.Size(360, 9);
			// 
			// fbTop
			// 
			this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.fbTop.ForeColor = System.Drawing.SystemColors.ControlText;
			this.fbTop.Location = new System.Drawing.Point(8, 8);
			this.fbTop.Name = "fbTop";
			this.fbTop.ShowToolTips = true;
			this.fbTop.ShowTopBorder = false;
			this.fbTop.Size = new System.Drawing.Size(344, 28);
			this.fbTop.TabIndex = 1;
			// 
			// splTop
			// 
			this.splTop.BackColor = System.Drawing.Color.WhiteSmoke;
			this.splTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.splTop.Enabled = false;
			this.splTop.Location = new System.Drawing.Point(8, 36);
			this.splTop.Name = "splTop";
			this.splTop.Size = new System.Drawing.Size(344, 8);
			this.splTop.TabIndex = 2;
			this.splTop.TabStop = false;
			// 
			// pnlGraph
			// 
			this.pnlGraph.Controls.Add(this.ledSelect0);
			this.pnlGraph.Controls.Add(this.grData0);
			this.pnlGraph.Controls.Add(this.ledSelect1);
			this.pnlGraph.Controls.Add(this.splGraph);
			this.pnlGraph.Controls.Add(this.grData1);
			this.pnlGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlGraph.Location = new System.Drawing.Point(50, 0);
			this.pnlGraph.Name = "pnlGraph";
			this.pnlGraph.Size = new System.Drawing.Size(294, 172);
			this.pnlGraph.TabIndex = 3;
			// 
			// ledSelect0
			// 
			this.ledSelect0.BackColor = System.Drawing.Color.LightGray;
			this.ledSelect0.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ledSelect0.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.ledSelect0.ImageFill = false;
			this.ledSelect0.ImageSize = new System.Drawing.Size(12, 12);
			this.ledSelect0.Location = new System.Drawing.Point(8, 8);
			this.ledSelect0.Name = "ledSelect0";
			this.ledSelect0.FalseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.ledSelect0.TrueColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(255)))), ((int)(((byte)(64)))));
			this.ledSelect0.Size = new System.Drawing.Size(16, 16);
			this.ledSelect0.TabIndex = 2;
			this.ledSelect0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttGraph.SetToolTip(this.ledSelect0, "Click plot frame to select plot.");
			this.ledSelect0.Value = false;
			// 
			// grData0
			// 
			this.grData0.ContainingControl = this;
			this.grData0.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grData0.Location = new System.Drawing.Point(0, 0);
			this.grData0.Name = "grData0";
			this.grData0.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("grData0.OcxState")));
			this.grData0.Size = new System.Drawing.Size(294, 90);
			this.grData0.TabIndex = 7;
			// 
			// ledSelect1
			// 
			this.ledSelect1.BackColor = System.Drawing.Color.LightGray;
			this.ledSelect1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ledSelect1.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.ledSelect1.ImageFill = false;
			this.ledSelect1.ImageSize = new System.Drawing.Size(12, 12);
			this.ledSelect1.Location = new System.Drawing.Point(8, 96);
			this.ledSelect1.Name = "ledSelect1";
			this.ledSelect1.FalseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.ledSelect1.TrueColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(255)))), ((int)(((byte)(64)))));
			this.ledSelect1.Size = new System.Drawing.Size(16, 16);
			this.ledSelect1.TabIndex = 6;
			this.ledSelect1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ttGraph.SetToolTip(this.ledSelect1, "Click plot frame to select plot.");
			this.ledSelect1.Value = false;
			// 
			// splGraph
			// 
			this.splGraph.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splGraph.Location = new System.Drawing.Point(0, 90);
			this.splGraph.Name = "splGraph";
			this.splGraph.Size = new System.Drawing.Size(294, 2);
			this.splGraph.TabIndex = 4;
			this.splGraph.TabStop = false;
			// 
			// grData1
			// 
			this.grData1.ContainingControl = this;
			this.grData1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.grData1.Location = new System.Drawing.Point(0, 92);
			this.grData1.Name = "grData1";
			this.grData1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("grData1.OcxState")));
			this.grData1.Size = new System.Drawing.Size(294, 80);
			this.grData1.TabIndex = 3;
			// 
			// pnlResults
			// 
			this.pnlResults.Controls.Add(this.pnlGraph);
			this.pnlResults.Controls.Add(this.splResults);
			this.pnlResults.Controls.Add(this.tvResults);
			this.pnlResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlResults.Location = new System.Drawing.Point(8, 44);
			this.pnlResults.Name = "pnlResults";
			this.pnlResults.Size = new System.Drawing.Size(344, 172);
			this.pnlResults.TabIndex = 4;
			// 
			// splResults
			// 
			this.splResults.Location = new System.Drawing.Point(48, 0);
			this.splResults.Name = "splResults";
			this.splResults.Size = new System.Drawing.Size(2, 172);
			this.splResults.TabIndex = 4;
			this.splResults.TabStop = false;
			// 
			// tvResults
			// 
			this.tvResults.BackColor = System.Drawing.Color.LightGray;
			this.tvResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tvResults.Dock = System.Windows.Forms.DockStyle.Left;
			this.tvResults.FullRowSelect = true;
			this.tvResults.ImageIndex = -1;
			this.tvResults.Location = new System.Drawing.Point(0, 0);
			this.tvResults.Name = "tvResults";
			this.tvResults.SelectedImageIndex = -1;
			this.tvResults.Size = new System.Drawing.Size(48, 172);
			this.tvResults.TabIndex = 5;
			// 
			// sfdData
			// 
			this.sfdData.Filter = "CSV (Comma-Delimited) (*.csv) |*.csv";
			// 
			// RB_Graph
			// 
			this.Name = "RB_Graph";
			this.Size = new System.Drawing.Size(376, 240);

			this.pnlClient.ResumeLayout(false);
			this.pnlOutline.ResumeLayout(false);
			this.pnlGraph.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.grData0).EndInit();
			((System.ComponentModel.ISupportInitialize)this.grData1).EndInit();
			this.pnlResults.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Client Methods and Functions

		#region Public Scriptables

		public int ResultsListCount
		{
			[Scriptable(Name = "ResultsListCount", Description = "Gets the number of results objects available for query and saving.")]
			get { return _results_list.Count; }
		}

		[Scriptable(Description = "Queries the results object list at the given index.")]
		public string[] Results(int index)
		{
			// Flattens the pairs into alternating key and value strings: two pairs give { k0, v0,
			// k1, v1 }. A provider with no pairs yields a one-element array holding an empty
			// string, not an empty array.
			KeyValueCollection nvc = ((IKeyValueProvider)_results_list[index]).GetKeyValuePairs(-1);
			if (nvc.Count > 0)
			{
				string[] unpack_nvc = new string[nvc.Count * 2];
				for (int i = 0, j = 0; i < nvc.Count; i++)
				{
					unpack_nvc[j] = nvc[i].Key;
					unpack_nvc[j + 1] = nvc[i].SimpleValue;
					j += 2;
				}
				return unpack_nvc;
			}
			else
				return new string[] { "" };
		}
		
		/// <summary>
		/// Writes results for every plottable input whose results output is enabled; see
		/// _AppendResultsFiles.
		/// </summary>
		[Scriptable(Description = "Appends the results files for the currently graphed data.")]
		public void AppendResults() { _AppendResultsFiles(); }

		[Scriptable(Description = "Saves the data and results at the given index.")]
		public void SaveData(int index, string file_name)
		{
			// Invoke runs _SaveData on the UI thread; index counts in _results_list order, not by
			// input port.
			Invoke(_CallSaveData, index, file_name);
		}

		/// <summary>
		/// Not scriptable; follows _SetPlotVisible, which shows a plot only when index equals the
		/// current visible count.
		/// </summary>
		public void SetPlotVisible(int index, bool visible) { _SetPlotVisible(index, visible); }

		[Scriptable(Description = "Saves the graph form to an image file.")]
		public void SaveForm(string file_name)
		{
			// Nothing is saved while the graphs are docked; a floating form has to be open.
			SendString save_pic = delegate(string fn)
			{
				if (_frm_plot != null)
				{
					_SaveForm(fn);
				}
			};

			if (InvokeRequired)
				Invoke(save_pic, file_name);
			else
				save_pic(file_name);
		}

		[Scriptable(Description = "Floats the graph form.")]
		public void FloatForm()
		{
			// Does nothing if a form is already floating.
			MethodInvoker show_form = delegate
			{
				if (_frm_plot == null)
					_FloatPlot(true);
			};

			if (InvokeRequired)
				Invoke(show_form);
			else
				show_form();
		}

		[Scriptable(Description = "Closes the graph form.")]
		public void CloseForm()
		{
			MethodInvoker show_form = delegate
			{
				if (_frm_plot != null)
					_frm_plot.Close();
			};

			if (InvokeRequired)
				Invoke(show_form);
			else
				show_form();
		}

		[Scriptable(Name = "SetGraphCoordinates", Description = "Sets the bounds coordinates of the graph at the given index.")]
		public void SetGraphCoordinates(int index, double xMin, double yMin, double xMax, double yMax)
		{
			// Silently ignored while the graph has no data loaded. The x pair is checked first, so
			// xMin = 5 and xMax = 5 report "xMin, xMax" even if the y pair is also out of order.
			if (_graphs[index].DataLoaded)
			{
				if (xMin < xMax && yMin < yMax)
					_graphs[index].ZoomUser(xMin, yMin, xMax, yMax);
				else
				{
					string p1 = xMin >= xMax ? "xMin" : "yMin";
					string p2 = xMin >= xMax ? "xMax" : "yMax";
					throw new ArgumentOutOfRangeException(string.Format("{0}, {1}", p1, p2), 
						string.Format("{0} must be less than {1}.", p1, p2));
				}
			}
		}

		[Scriptable(Name = "SetGraphCoordinateArray", Description = "Sets the bounds coordinates of the graph at the given index in array format, " +
			"arranged in the order { xMin, yMin, xMax, yMax }.")]
		public void SetGraphCoordinateArray(int index, double[] coordinates)
		{
			// Any length other than four throws before a graph is touched.
			if (coordinates.Length == 4)
				SetGraphCoordinates(index, coordinates[0], coordinates[1], 
					coordinates[2], coordinates[3]);
			else
				throw new ArgumentException("Coordinates array must have a length of 4.", "coordinates");
		}

		[Scriptable(Name = "GetGraphCoordinateArray", Description = "Gets the bounds coordinates of the graph at the given index in array format, " +
			"arranged in the order { xMin, yMin, xMax, yMax }.")]
		public double[] GetGraphCoordinateArray(int index)
		{
			// Reads the limits straight from the graph control, in the same order
			// SetGraphCoordinateArray takes them.
			return new double[] { _graphs[index].XMin, _graphs[index].YMin, 
				_graphs[index].XMax, _graphs[index].YMax };
		}

		[Scriptable(Name = "RestoreZoom", Description = "Restore the zoom on the graphs that are active.")]
		public void RestoreZoom() { _SetZoomRestore(); }

		/// <summary>
		/// The LED value is the plot's selection state, which decides whether zoom commands reach
		/// that plot.
		/// </summary>
		[Scriptable(Name = "GetActive", Description = "Get the zoom active status of the graph.")]
		public bool GetActive(int index) { return _leds[index].Value; } 

		[Scriptable(Name = "SetActive", Description = "Set the graph as active or non-active for zoom.")]
		public void SetActive(int index, bool active)
		{
			// Marshalled to the UI thread; other plots keep their selection because clear_selected
			// is false.
			Invoke(_CallSelectPlot, index, active, false);
		}

		#endregion

		#region Private Class Methods

		/// <summary>
		/// Saves the result at index in _results_list together with its matching settings; does
		/// nothing above User level or when FileChecker.CheckOutput rejects the name.
		/// </summary>
		private void _SaveData(int index, string file_name)
		{
			#region Check Security Level
			if (_securityLevel == DataSecurityLevel.User)
			{
				#region Save Data
				ICsvFileWriter paw = ((ICsvFileWriter)_results_list[index]);

				if (!FileChecker.CheckOutput(file_name)) return;
				paw.WriteCsvAll(file_name, (GraphDataSettings)_results_settings_list[index]);
				#endregion
			}
			#endregion
		}

		#endregion

		#region Block Methods

		/// <summary>
		/// Accepts any type implementing IPlotData, or exactly WD_Double as a control input; the
		/// Equals test rejects a type derived from WD_Double.
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Graph input accepts plot data and control values
			if (typeof(IPlotData).IsAssignableFrom(DataType)
				|| DataType.Equals(typeof(WD_Double)))
			    {return true;}

			// No valid input
			return false;
		}

		/// <summary>
		/// Returns true as soon as one input is validly connected with data ready; otherwise every
		/// graph is cleared and false is returned.
		/// </summary>
		public override bool CheckInputData()
		{
			for (long i = 0; i <= (long)pnlInput.NodeCount - 1; i++)
			{
				if (pnlInput.Node((int)i).ConnectState == PortNode.NodeConnectState.ConnectValid && pnlInput.Node((int)i).DataReady)
                    return true;
			}

			for (int i = 0; i <= _graphs.Length - 1; i++)
				_graphs[i].Clear();

			return false;
		}

		/// <summary>
		/// Order matters: _Update sets _is_control_non_0 and, when it replots, _now, which the
		/// three auto steps read afterwards. Each Invoke waits for the UI thread to finish its
		/// step.
		/// </summary>
		public override bool ProcessData()
		{
			Invoke(_CallUpdate);
			Invoke(_CallAutoAppend);
			Invoke(_CallAutoSaveData);
			Invoke(_CallAutoSaveForm);
			
			return true;
		}

		private void _Update()
		{
			_is_update_current = false;
			_is_control_non_0 = false;
			// Starts from User and rises to the highest level among the inputs, so the level
			// follows the current inputs rather than only ever growing.
			SecurityLevel = DataSecurityLevel.User;
			
			#region Check for Updating and Security Levels
			for (int i = 0; i <= (int)pnlInput.NodeCount - 1; i++)
			{
				InputPortNode port_node = pnlInput.Node(i);

				if (port_node.Data != null)
				{
					if (port_node.Data.SecurityLevel > SecurityLevel)
						SecurityLevel = port_node.Data.SecurityLevel;

					// A connected WD_Double input whose value is nonzero acts as a control
					// trigger. It forces a refresh and the auto outputs in Control mode. The loop
					// goes on past such an input, so security levels of later inputs are still
					// checked.
					if (port_node.DataReady && (port_node.DataType.Equals(typeof(WD_Double))) &&
						((WD_Double)port_node.Data).Value != 0)
					{
						_is_control_non_0 = true;
						continue;
					}
				}
			}
			#endregion

			// _is_update_current becomes true only when a replot actually happens.
			if (_refresh_mode == RunMode.Update || _is_control_non_0)
			{
				_is_update_current = true;
				_UpdateData();
			}
		}

		private void _UpdateData()
		{
			// The value returned here is passed back to SetMessage once plotting ends.
			CustomForms.StatusMessage process_status = StatusNotify.SetMessage(new CustomForms.StatusMessage("Plotting data on graph(s)...", 
				CustomForms.StatusConstants.Busy));

			_InitData();
			_color_index = 0;

			#region Add Data
			// Every port adds exactly one entry to _input_data, null for ports without ready plot
			// data, keeping entries in port order.
			for (int i = 0; i <= (int)pnlInput.NodeCount - 1; i++)
			{
				InputPortNode port_node = pnlInput.Node(i);
				if (port_node.DataReady && typeof(IPlotData).IsAssignableFrom(port_node.DataType))
				{
					_node_index = i;
					_wire_data = port_node.Data;
					_input_data.Add(_wire_data);
					_AddData();
				}
				else
					_input_data.Add(null);
			}
			#endregion

			_now = DateTime.Now;
			// The title takes the time of this replot.
			_SetDisplayName(_now);

			// Show plotting window as necessary
			if (_auto_float && _frm_plot == null)
			{
				_FloatPlot(false);
				// Show runs with _resize_redraw off so resize events raised while the form appears
				// do not trigger redraws.
				_resize_redraw = false;
				_frm_plot.Show();
				_resize_redraw = true;
			}

			if (_first_run)
			{
				_first_run = false;
			}
			
			// _source_change is cleared only after drawing, so _RefreshPlots still sees it.
			_RefreshData();
			_source_change = false;

			StatusNotify.SetMessage(process_status);
		}

		/// <summary>
		/// In Update mode this appends after every ProcessData; in Control mode only when a control
		/// input was nonzero.
		/// </summary>
		private void _AutoAppend()
		{
			if (_auto_append)
			{
				if (_auto_append_mode == RunMode.Update || _is_control_non_0)
					_AppendResultsFiles();
			}
		}

		private void _AutoSaveData()
		{
			if (_auto_save)
			{
				if (_auto_save_mode == RunMode.Update || _is_control_non_0)
				{
					// Fields are not zero-padded, so a month of 3 and a minute of 7 appear as _3
					// and _7. The suffix comes from _now even when this run did not replot.
					string date_time_text = "_" + _now.Year + "_" + _now.Month + "_" + _now.Day + 
						"_" + _now.Hour + "_" + _now.Minute + "_" + _now.Second + "_" + _now.Millisecond;
					_SaveDataFiles(date_time_text);
				}
			}
		}

		private void _AutoSaveForm()
		{
			if (_auto_pic)
			{
                if (_auto_pic_mode == RunMode.Update || _is_control_non_0)
                {
                    // Pictures are taken only of a visible floating form; docked graphs are never
                    // saved this way.
                    if (_frm_plot != null && _frm_plot.Visible)
                    {
                        string date_time_text = _auto_pic_date_time ? "_" + _now.Year + "_" + _now.Month +
                            "_" + _now.Day + "_" + _now.Hour + "_" + _now.Minute + "_" + _now.Second +
                            "_" + _now.Millisecond : "";
                        string file_name = _AdjustFileName(_auto_pic_file, date_time_text);
                        _SaveForm(file_name);
                    }
                }
			}
		}

		private void _SaveForm(string file_name)
		{
			try
			{
				if (!FileChecker.CheckOutput(file_name)) return;

				// Bringing the form forward and letting DoEvents process pending messages allows
				// it to repaint before SaveForm runs.
				_frm_plot.BringToFront();
				_frm_plot.Activate();
				Application.DoEvents();

				_frm_plot.SaveForm(file_name);
			}
			catch (Exception ex)
			{
				// Errors go to a dialog instead of being thrown, so a failed picture does not end
				// the caller's work.
				MessageBox.Show(ex.Message, "Graph - Save Form", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private string _AdjustFileName(string file_name, string append_text)
		{
			// An empty append text returns the name unchanged.
			if (!append_text.Equals(""))
			{
				string ext = System.IO.Path.GetExtension(file_name);
				// Replace removes every occurrence of the extension text, not only the one at the
				// end, and an empty extension leaves the name as it is. Example: "run.csv"
				// with "_1" gives "run_1.csv".
				return (ext.Length > 0 ? file_name.Replace(ext, "") : file_name) + append_text + ext;
			}
			else
				return file_name;
		}

		private void _SetDisplayName(string display_name)
		{	// Sets the block title and plotting form title at runtime
			_display_name = display_name;
			_SetDisplayName();
		}

		/// <summary>
		/// Uses the current culture's short date ("d") and long time ("T") patterns.
		/// </summary>
		private void _SetDisplayName(DateTime date_time)
		{	// Sets the block title and plotting form title at runtime
			_date = date_time.ToString("d");
			_time = date_time.ToString("T");
			_SetDisplayName();
		}

		/// <summary>
		/// Example: name "Run" with both flags on gives "Graph - Run" followed by the date and the
		/// time; an empty name gives "Graph" followed by them. An open floating form gets the same
		/// title.
		/// </summary>
		private void _SetDisplayName()
		{	// Sets the block title and plotting form title at runtime
			string block_name = "Graph";
			if (!_display_name.Equals(string.Empty)) block_name += " - " + _display_name;
			if (_append_date) block_name += " " +  _date;
			if (_append_time) block_name += " " + _time;

			pnlHeader.Caption = block_name;
			if (_frm_plot != null)
				_frm_plot.Text = pnlHeader.Caption;
		}

		/// <summary>
		/// Places the current wire data on one plot, trying the plots in index order and stopping
		/// after the first one that takes it; hidden plots never receive data, even when PlotIndex
		/// names them.
		/// </summary>
		private void _AddData()
		{
			Type dt = _wire_data.GetType();
			GraphDataSettings ds = (GraphDataSettings)_data_settings_list[_node_index];

			for (int i = 0; i <= _graphs.Length - 1; i++)
			{
				if (i < _graph_count)
				{
					// PlotIndex -1 means automatic placement; any other value names a single plot.
					if (ds.PlotIndex == i || ds.PlotIndex == -1)
					{
						if (_data_types[i] == null) _data_types[i] = dt;
						// The first data placed on a plot fixes its type. An explicit plot takes
						// data of any type; automatic placement needs a matching type, so a second
						// type moves on to the next visible plot or, with none left, is not
						// plotted.
						if (ds.PlotIndex != -1 || _data_types[i].Equals(dt))
						{
							_color_index = _AddPlotData(_graph_data[i], (IPlotData)_wire_data, 
								_node_index, _color_index);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the tree entry for one input: a caption in the dark shade of its color, then an
		/// optional Device line, one line per key-value pair and one line per comment row. The
		/// entry is stored by input number for _RefreshResults, while the provider and settings are
		/// appended to the two results lists in call order.
		/// </summary>
		private void _AddResultsData(IKeyValueProvider data, int node_index, int color_index)
		{
			GraphDataSettings settings = (GraphDataSettings)_data_settings_list[node_index];
			KeyValueCollection nvc = data.GetKeyValuePairs(3);
			TreeNode[] data_nodes = new TreeNode[nvc.Count - 1 + 1];
			TreeNode result = new TreeNode("");
			string comments = settings.Comments;
			int newline_index = 0;

			result.ForeColor = _GetColor(color_index, _ColorSelect.Dark);
			result.Text = settings.DisplayName;

			for (int i = 0; i <= data_nodes.Length - 1; i++)
				data_nodes[i] = new TreeNode(nvc[i].ToString());

			// A Device line comes first only when a device name is set.
			if (!settings.DeviceName.Equals(string.Empty)) 
				result.Nodes.Add(string.Format("{0} = {1}", "Device", settings.DeviceName));

			result.Nodes.AddRange(data_nodes);

			// Each pass looks for Environment.NewLine first and falls back to a bare \n. With a
			// NewLine of \r\n, "a\r\nb" gives the lines "a" and "b"; a comment without separators
			// stays one line.
			while (!comments.Equals(string.Empty))
			{
				string NewLine = Environment.NewLine;
				newline_index = comments.IndexOf(NewLine);

				if (newline_index == -1)
				{
					NewLine = "\n";
					newline_index = comments.IndexOf(NewLine);
				}

				if (newline_index > -1)
				{
					result.Nodes.Add(comments.Substring(0, newline_index));
					comments = comments.Remove(0, newline_index + NewLine.Length);
				}
				else
				{
					result.Nodes.Add(comments);
					comments = string.Empty;
				}
			}

			_tree_nodes[node_index] = result;
			_results_list.Add(data);
			_results_settings_list.Add(settings);
		}

		private void _RefreshData() { _RefreshPlots(); _RefreshResults(); }

		/// <summary>
		/// Applies each plot's settings and draws every visible plot; a visible plot with no panels
		/// is cleared, and hidden plots are left as they are.
		/// </summary>
		private void _RefreshPlots()
		{
			if (_graph_data != null)
			{
				for (int i = 0; i <= _graphs.Length - 1; i++)
				{
					PlotSettings settings = (PlotSettings)_plot_settings_list[i];

					if (i < _graph_count)
					{
						if (_graph_data[i].PanelList.Count > 0)
						{
							_graphs[i].CirclePoints = settings.ShowCircle;
							_graphs[i].CircleRadius = settings.Radius;
							_FormatData(_graph_data[i], (PlotSettings)_plot_settings_list[i]);
							// The second argument is true when inputs changed since the last draw
							// or the graph is not zoomed, so on ordinary updates a zoomed graph
							// gets false.
							_graphs[i].DrawFromSources(ref _graph_data[i], 
								_source_change || _graphs[i].ZoomState == BlockGraphCtls.GraphZoomConstants.grzOff, 
								true, true);
						}
						else
							_graphs[i].Clear(true);
					}
				}
			}
		}

		private void _RefreshResults()
		{	// Assumes that results are already stored by node index
			TreeNodeCollection existing_nodes;
			TreeNodeCollection result_nodes = tvResults.Nodes;

			// When results are hidden or no trees exist, the tree view is emptied instead.
			if (_show_results && _tree_nodes != null)
			{
				int count = 0;
				// Existing top-level nodes are reused by position: the k-th non-null result
				// overwrites the k-th node's text and children, extra children are added or
				// removed, and only brand-new nodes are expanded. Example: three old nodes and two
				// results leave two nodes after the last one is removed.
				for (int i = 0; i <= _tree_nodes.Length - 1; i++)
				{
					if (_tree_nodes[i] != null)
					{
						if (result_nodes.Count > count)
						{	// Update existing nodes
							result_nodes[count].Text = _tree_nodes[i].Text;
							existing_nodes = result_nodes[count].Nodes;

							for (int j = 0; j <= _tree_nodes[i].Nodes.Count - 1; j++)
							{	// Update existing sub-nodes
								if (j < existing_nodes.Count)
									existing_nodes[j].Text = _tree_nodes[i].Nodes[j].Text;
								else
									existing_nodes.Add(_tree_nodes[i].Nodes[j]);
							}
							for (int j = existing_nodes.Count - 1; j >= _tree_nodes[i].Nodes.Count; j--)
							{	// Delete extra existing sub-nodes
								existing_nodes.RemoveAt(j);
							}
						}
						else
						{	// Add new nodes
							_tree_nodes[i].Expand();
							result_nodes.Add(_tree_nodes[i]);
						}
						count++;
					}
				}

				for (int i = result_nodes.Count - 1; i >= count; i--)
					result_nodes.RemoveAt(i);
			}
			else
				tvResults.Nodes.Clear();
		}

		/// <summary>
		/// PanelList, shapes and labels are indexed from 1, so each loop runs from 1 to Count
		/// inclusive.
		/// </summary>
		private void _FormatData(BlockGraphCtls.GraphData graph_data, PlotSettings settings)
		{	// Toggles visibility on data points
			for (int j = 1; j <= graph_data.PanelList.Count; j++)
			{
				PanelData current_panel = (PanelData)graph_data.PanelList[j];
				for (int k = 1; k <= current_panel.ShapeCount; k++)
					((_XYItem_Shape)current_panel.get_Shape(k)).Enabled = settings.ShowHighlights;

				for (int k = 1; k <= current_panel.LabelCount; k++)
					((_XYItem_Label)current_panel.get_Label(k)).Enabled = settings.ShowLabels;
			}
		}

		/// <summary>
		/// Redraws loaded, visible plots, and only once construction has finished and no
		/// reparenting is under way.
		/// </summary>
		private void _RedrawGraphs()
		{
			if (_ready && _resize_redraw)
			{
				for (int i = 0; i <= _graphs.Length - 1; i++)
				{
					if (i < _graph_count && _graphs[i].DataLoaded)
						_graphs[i].Redraw();
				}
			}
		}

		/// <summary>
		/// Widens the first bounds in place to the union of both; X ranges 0..10 and 5..20 give
		/// 0..20.
		/// </summary>
		private void _AdjustBounds(GraphBounds GraphBounds, GraphBounds NewBounds)
		{	// Adjusts the first bounds to fit the second bounds
			GraphBounds.XMin = Math.Min(GraphBounds.XMin, NewBounds.XMin);
			GraphBounds.YMin = Math.Min(GraphBounds.YMin, NewBounds.YMin);
			GraphBounds.XMax = Math.Max(GraphBounds.XMax, NewBounds.XMax);
			GraphBounds.YMax = Math.Max(GraphBounds.YMax, NewBounds.YMax);
		}

		/// <summary>
		/// Six colors repeat by the absolute index modulo 6: index 7 gives 1, Blue, and index -2
		/// gives 2, Green. Chartreuse comes back only for a selector outside the three _ColorSelect
		/// values.
		/// </summary>
		private Color _GetColor(long index, _ColorSelect sel)
		{
			if (Math.Abs(index) % 6 == 0) // Red
				switch (sel)
				{
					case _ColorSelect.Normal: return Color.Red;
					case _ColorSelect.Light: return Color.Pink;
					case _ColorSelect.Dark: return Color.DarkRed;
				}
			if (Math.Abs(index) % 6 == 1) // Blue
				switch (sel)
				{
					case _ColorSelect.Normal: return Color.Blue;
					case _ColorSelect.Light: return Color.LightBlue;
					case _ColorSelect.Dark: return Color.DarkBlue;
				}
			if (Math.Abs(index) % 6 == 2) // Green
				switch (sel)
				{
					case _ColorSelect.Normal: return Color.Green;
					case _ColorSelect.Light: return Color.LightGreen;
					case _ColorSelect.Dark: return Color.DarkGreen;
				}
			if (Math.Abs(index) % 6 == 3) // Violet
				switch (sel)
				{
					case _ColorSelect.Normal: return Color.Violet;
					case _ColorSelect.Light: return Color.Violet;
					case _ColorSelect.Dark: return Color.DarkViolet;
				}
			if (Math.Abs(index) % 6 == 4) // Orange
				switch (sel)
				{
					case _ColorSelect.Normal: return Color.DarkOrange;
					case _ColorSelect.Light: return Color.Orange;
					case _ColorSelect.Dark: return ControlPaint.Dark(Color.DarkOrange);
				}
			if (Math.Abs(index) % 6 == 5) // Yellow
				switch (sel)
				{
					case _ColorSelect.Normal: return Color.Yellow;
					case _ColorSelect.Light: return Color.Yellow;
					case _ColorSelect.Dark: return ControlPaint.Dark(Color.Yellow);
				}

			return Color.Chartreuse;
		}

		#endregion

		#region Event Handlers

		#region Block

		private void Input_NodeHandler(object Sender, NodeEventArgs e)
		{	// Recalculate axes if anything changes
			_source_change = true;
		}

		#endregion

		#region Form Events

		/// <summary>
		/// Draws a dark gray rounded outline around the toolbar; the rectangle is one pixel smaller
		/// than the client area so the right and bottom edges stay visible.
		/// </summary>
		private void fbTop_Paint(object sender, PaintEventArgs e)
		{
			GraphicsPath g = Routines.GetRoundedRectangle(new Rectangle(0, 0,
				((FlatBar)sender).ClientSize.Width - 1, ((FlatBar)sender).ClientSize.Height - 1), 4);
			e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			e.Graphics.DrawPath(Pens.DarkGray, g);
			g.Dispose();
		}

		/// <summary>
		/// Dispatches on the clicked button's Tag cast to _ToolButtons.
		/// </summary>
		private void ToolButton_Click(object sender, EventArgs e)
		{
			if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Settings)
			{
				// One settings form at a time; a second click only activates it.
				if (_frm_settings == null)
				{
					_frm_settings = new frmGraphSettings();
					_frm_settings.Closed += new EventHandler(_frm_settings_Closed);
					_frm_settings.LoadingSettings += new CustomForms.SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
					_frm_settings.ValidatingSettings += new CustomForms.SettingsForm.ValidatingSettingsEventHandler(_frm_settings_ValidatingSettings);
					_frm_settings.Show();
				}
				else
					_frm_settings.Activate();
			}
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Float_Graph)
			{
				// The Float button closes the form while it is floating.
				if (_frm_plot == null)
					_FloatPlot(true);
				else
					_frm_plot.Close();
			}
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Toggle_Results)
			{
				_SetResultsVisible(!_show_results);
				NotifyDataChange();
			}
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Toggle_Plot)
			{
				// Toggles the lower plot only.
				_SetPlotVisible(1, !_graphs[1].Visible);
				NotifyDataChange();
			}
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Save_Data)
				_SaveData();
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Save_Results)
				_AppendResultsFiles();
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Zoom_Restore)
				_SetZoomRestore();
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Zoom_User)
			{
				GraphBounds bounds = null;

				// The first selected plot with data seeds the dialog with its current limits;
				// after OK the same absolute limits go to it and to every later selected plot with
				// data. Cancel stops the loop before any plot changes.
				for (int i = 0; i <= _graphs.Length - 1; i++)
				{
					AxBlockGraphCtls.AxRALDARENGraph graph = _graphs[i];
					
					// Get zoom values
					if (i < _graph_count && _leds[i].Value && graph.DataLoaded)
					{
						if (bounds == null)
						{	// Create coordinate form
							GraphBoundsClass cur_bounds = new GraphBoundsClass();
							cur_bounds.Initialize(graph.XMin, graph.YMin, 
								graph.XMax, graph.YMax);
							frmZoom frm_zoom = new frmZoom(cur_bounds);

							if (frm_zoom.ShowDialog(this) == DialogResult.OK)
							{
								bounds = frm_zoom.ZoomBounds;
								graph.ZoomUser(bounds.XMin, bounds.YMin,
									bounds.XMax, bounds.YMax);
							}
							else
								break;
						}
						else
						{	// Zoom graphs with stored data
							graph.ZoomUser(bounds.XMin, bounds.YMin,
								bounds.XMax, bounds.YMax);
						}
					}
				}
			}
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Zoom_XY)
				_SetZoomOption(_ToolButtons.Zoom_XY);
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Zoom_X)
				_SetZoomOption(_ToolButtons.Zoom_X);
			else if ((_ToolButtons)((FlatBarButton)sender).Tag == _ToolButtons.Zoom_Y)
				_SetZoomOption(_ToolButtons.Zoom_Y);
		}

		/// <summary>
		/// Checks exactly one button and unchecks every other, including the non-zoom buttons,
		/// since the loop covers the whole toolbar.
		/// </summary>
		private void _SetZoomOption(_ToolButtons button_index)
		{
			for (int i = 0; i <= _buttons.Length - 1; i++)
			{
				if (i != (int)button_index)
					_buttons[i].Checked = false;
				else
				{	// Button is checked
					_buttons[i].Checked = true;
					_zoom_method = button_index;
				}
			}
		}

		/// <summary>
		/// Zooms out only plots that are visible and selected.
		/// </summary>
		private void _SetZoomRestore()
		{
			for (int i = 0; i <= _graphs.Length - 1; i++)
				if (i < _graph_count && _leds[i].Value)
					_graphs[i].ZoomOff();
		}

		private void _SelectPlot(int index, bool selected, bool clear_selected)
		{
			if (clear_selected)
			{
				for (int i = 0; i <= _leds.Length - 1; i++)
				{
					if (i != index)
						_leds[i].Value = false;
				}
			}
			_leds[index].Value = selected;
		}

		/// <summary>
		/// Showing works only for the next hidden index (index equal to _graph_count) and restores
		/// the split from the saved fraction. Hiding index i sets the count to i, so hiding plot 1
		/// with both shown leaves a count of 1, clears plot 1's LED and selects plot 0. Any other
		/// call changes nothing but still redraws.
		/// </summary>
		private void _SetPlotVisible(int index, bool visible)
		{
			if (visible && index == _graph_count)
			{
				_graph_count = index + 1;
				splGraph.SplitPosition = Convert.ToInt32(_spl_graphs_value * 
					pnlGraph.Height);
				splGraph.Visible = true;
				_graphs[index].Visible = true;
				_leds[index].Visible = true;
				// The lower plot's LED sits 8 pixels below the splitter.
				_leds[index].Location = new Point(8, splGraph.Bottom + 8);
				_leds[index].BringToFront();
			}
			else if (!visible && index < _graph_count)
			{
				_graphs[index].Visible = false;
				splGraph.Visible = false;
				_leds[index].Visible = false;
				_graphs[index].Clear();
				_graph_count = index;
				_SelectPlot(index, false, false);
				
				if (_graph_count == 1)
					_SelectPlot(0, true, false);
			}

			_RedrawGraphs();
		}

		/// <summary>
		/// Does nothing when the visibility already matches.
		/// </summary>
		private void _SetResultsVisible(bool visible)
		{
			if (visible != _show_results)
			{
				splResults.Visible = visible;
				tvResults.Visible = visible;
				_show_results = visible;
				_RedrawGraphs();
			}
		}

		/// <summary>
		/// Interactive save of one input's full data, allowed only at User level and after
		/// construction.
		/// </summary>
		private void _SaveData()
		{
			#region Save Data
			if (_securityLevel == DataSecurityLevel.User)
			{
			#region Instances
			IList data_list = new ArrayList();
			GraphDataSettings settings;
			ICsvFileWriter paw = null;
			#endregion

			if (_ready)
			{
				#region Get Collection of Results Objects
				// Collects the settings of inputs whose data can write CSV.
				for (int i = 0; i < _input_data.Count; i++)
					if (_input_data[i] is ICsvFileWriter)
					{
						settings = (GraphDataSettings)_data_settings_list[i];
						data_list.Add(settings);
					}
				#endregion

				#region Query User on which Data File to Save
				if (data_list.Count > 0)
				{
					SelectForm frm_select = new SelectForm();
					frm_select.List = data_list;
					frm_select.DisplayMember = "DisplayName";
					frm_select.SelectedIndex = 0;

					// With a single candidate the dialog is skipped and the preset index 0 is
					// used.
					if (data_list.Count == 1 || frm_select.ShowDialog() == DialogResult.OK)
					{
						settings = (GraphDataSettings)frm_select.List[frm_select.SelectedIndex];
						for (int i = 0; i < _input_data.Count; i++)
						{
							if (_input_data[i] != null)
							{
								// The chosen settings are matched back to an input by Name; the
								// first input with that name wins.
								if (((GraphDataSettings)_data_settings_list[i]).Name.Equals(settings.Name))
								{
									paw = (ICsvFileWriter)_input_data[i];
									break;
								}
							}
						}

						#region Save Data
						if (paw != null)
						{
							// The first save opens in the application folder; later saves open in
							// the previous file's folder with the name cleared.
							if (sfdData.FileName.Equals(string.Empty))
								sfdData.InitialDirectory = Application.StartupPath;
							else
							{
								sfdData.InitialDirectory = System.IO.Path.GetDirectoryName(sfdData.FileName);
								sfdData.FileName = "";
							}

							sfdData.Title = string.Format("Select {0} File", settings.DisplayName);
							if (sfdData.ShowDialog() == DialogResult.OK)
							{
                                try
                                {
                                    if (!paw.WriteCsvAll(sfdData.FileName, settings))
                                        throw new IOException(string.Format("Data output to {0} not successful.",
                                            settings.ResultsFileName));
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message, pnlHeader.Caption,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
						}
						#endregion
					}
					frm_select.Dispose();
				}
				#endregion
			}
			}
			#endregion
		}
		
		/// <summary>
		/// Writes the full data of every input with data output enabled; a failure is reported and
		/// the loop goes on with the next input.
		/// </summary>
		private void _SaveDataFiles(string date_time_text)
		{	// Save data files for all data
			#region Save Data
			if (_securityLevel == DataSecurityLevel.User)
			{
			if (_ready)
			{
				for (int i = 0; i < _input_data.Count; i++)
					if (_input_data[i] is ICsvFileWriter)
					{
						GraphDataSettings settings = (GraphDataSettings)_data_settings_list[i];

						if (settings.DataOutputEnable)
						{
							ICsvFileWriter paw = (ICsvFileWriter)_input_data[i];
							string file_name;
							if (settings.DataAppendDateTime)
								file_name = _AdjustFileName(settings.DataFileName, date_time_text);
							else
								file_name = settings.DataFileName;

                            try
                            {
                                if (FileChecker.CheckOutput(file_name))
                                    if (!paw.WriteCsvAll(file_name, settings))
                                        throw new IOException(string.Format("Data save to {0} not successful.",
                                            file_name));
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, pnlHeader.Caption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
					}
			}
			}
			#endregion
		}

		/// <summary>
		/// Writes results for every input whose results output is enabled, reporting each failure
		/// and continuing with the next input.
		/// </summary>
		private void _AppendResultsFiles()
		{	// Append results files for all data
			if (_ready)
			{
				for (int i = 0; i < _input_data.Count; i++)
					if (_input_data[i] is ICsvFileWriter)
					{
						GraphDataSettings settings = (GraphDataSettings)_data_settings_list[i];

						if (settings.ResultsOutputEnable)
						{
							ICsvFileWriter paw = (ICsvFileWriter)_input_data[i];
							try
							{
								if (FileChecker.CheckOutput(settings.ResultsFileName))
									if (!paw.WriteCsvResults(settings.ResultsFileName, settings, true))
										throw new IOException(string.Format("Results append to {0} not successful.", 
											settings.ResultsFileName));
							}
							catch (Exception ex)
							{
								MessageBox.Show(ex.Message, pnlHeader.Caption,
									MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
			}
		}

		#region Graph Control Events

		/// <summary>
		/// Clicking a plot frame toggles that plot's selection and leaves the other plot as it is.
		/// </summary>
		private void graph_FrameMouseDown(object sender, AxBlockGraphCtls.__RALDARENGraph_FrameMouseDownEvent e)
		{	// Toggle plot selection
			int index = Array.IndexOf(_graphs, sender);
			_SelectPlot(index, !_leds[index].Value, false);
		}

		/// <summary>
		/// Only the left button, reported as 1, arms a zoom.
		/// </summary>
		private void graph_InsideMouseDown(object sender, AxBlockGraphCtls.__RALDARENGraph_InsideMouseDownEvent e)
		{
			if (e.button == 1) _allow_zoom = true;	// Left button
		}

		private void graph_InsideMouseUp(object sender, AxBlockGraphCtls.__RALDARENGraph_InsideMouseUpEvent e)
		{	// Perform simultaneous zooms
			int index = Array.IndexOf(_graphs, sender);
			if (_graphs[index].DataLoaded && e.button == 1 && _allow_zoom)
			{
				_allow_zoom = false;
				GraphBounds gb1 = new GraphBoundsClass();
				GraphBounds gb2 = new GraphBoundsClass();
				AxBlockGraphCtls.AxRALDARENGraph graph = _graphs[index];
				gb1.Initialize(graph.XMin, graph.YMin, graph.XMax, graph.YMax);
				// The zoom kind follows the checked button; with neither XY nor X checked, a
				// vertical zoom is done.
				if (_buttons[8].Checked) //Zoom_XY
					_graphs[index].ZoomBox();
				else if (_buttons[9].Checked) //Zoom_X
					_graphs[index].ZoomHorizontal();
				else //Zoom_Y
					_graphs[index].ZoomVertical();

				graph = _graphs[index];
				gb2.Initialize(graph.XMin, graph.YMin, graph.XMax, graph.YMax);
				// The new limits are expressed as fractions of the old range and applied to every
				// other visible, selected plot. Example: plot 0 going from 0..100 to 20..50 on X
				// gives 0.2 and 0.5, so plot 1 spanning 10..30 becomes 14..20.
				double x1 = (gb2.XMin - gb1.XMin) / (gb1.XMax - gb1.XMin);
				double x2 = (gb2.XMax - gb1.XMin) / (gb1.XMax - gb1.XMin);
				double y1 = (gb2.YMin - gb1.YMin) / (gb1.YMax - gb1.YMin);
				double y2 = (gb2.YMax - gb1.YMin) / (gb1.YMax - gb1.YMin);

				for (int i = 0; i <= _graphs.Length - 1; i++)
				{	// Zoom the rest of the graphs
					if (i != index && i < _graph_count && _leds[i].Value)
					{
						graph = _graphs[i];
						gb1.Initialize(graph.XMin, graph.YMin,
							graph.XMax, graph.YMax);
						gb2.XMin = x1 * (gb1.XMax - gb1.XMin) + gb1.XMin;
						gb2.XMax = x2 * (gb1.XMax - gb1.XMin) + gb1.XMin;
						gb2.YMin = y1 * (gb1.YMax - gb1.YMin) + gb1.YMin;
						gb2.YMax = y2 * (gb1.YMax - gb1.YMin) + gb1.YMin;
						_graphs[i].ZoomUser(gb2.XMin, gb2.YMin,
							gb2.XMax, gb2.YMax);
					}
				}
			}
		}

		/// <summary>
		/// Same toggle as clicking the plot frame.
		/// </summary>
		private void led_MouseDown(object sender, MouseEventArgs e)
		{	// Toggle plot selection
			int index = Array.IndexOf(_leds, sender);
			_SelectPlot(index, !_leds[index].Value, false);
		}

		#endregion

		#region Panel Events

		/// <summary>
		/// Keeps the lower LED attached to the splitter when the panel resizes.
		/// </summary>
		private void pnlGraph_Resize(object sender, System.EventArgs e)
		{
			if (_ready)
			{	// Adjust legend position
				_leds[1].Location = new Point(8, splGraph.Bottom + 8);
			}
		}

		#endregion

		#region Splitter Events

		private void splGraph_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (_ready)
			{	// Move legend and update data
				_leds[1].Location = new Point(8, splGraph.Bottom + 8);
				// Stored as a fraction so the split survives resizing and floating.
				_spl_graphs_value = (double)splGraph.SplitPosition / (double)pnlGraph.Height;
				if (!_loading)
				{
					_RedrawGraphs();
					if (_resize_redraw) NotifyDataChange();
				}
			}
		}

		private void splResults_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (_ready)
			{	// Update data
				_spl_results_value = (double)splResults.SplitPosition / (double)pnlResults.Width;
				if (!_loading)
				{
					_RedrawGraphs();
					if (_resize_redraw) NotifyDataChange();
				}
			}
		}

		#endregion

		#region Plot Form Events
		
		/// <summary>
		/// Creates the floating form, restores its saved bounds and state, and moves the buttons
		/// and the results pane into it; _frm_plot_Closing reverses each step.
		/// </summary>
		private void _FloatPlot(bool show)
		{
			_resize_redraw = false;
			_frm_plot = new frmPlot();
			_frm_plot.Closing += new CancelEventHandler(_frm_plot_Closing);
			_frm_plot.Closed += new EventHandler(_frm_plot_Closed);
			_frm_plot.Resize += new EventHandler(_frm_plot_Resize);
			_frm_plot.LocationChanged += new EventHandler(_frm_plot_LocationChanged);
			_frm_plot.SizeChanged += new EventHandler(_frm_plot_SizeChanged);
			_frm_plot.Bounds = _float_bounds;
			_frm_plot.WindowState = _float_state;
			_frm_plot.StartPosition = _float_position;

			// Change tool bar settings
			fbTop.Items.RemoveRange(_buttons);
			foreach (FlatBarButton b in _buttons)
				b.BackColor = _frm_plot.fbTop.BackColor;
			_buttons[0].ToolTipText = "Close Form";
			_frm_plot.fbTop.Items.AddRange(_buttons);

			// Move results pane and size borders
			pnlClient.Controls.Remove(pnlResults);
			_frm_plot.Controls.Add(pnlResults);
			pnlResults.BringToFront();
			pnlResults.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;

			// Adjust split plot
			splGraph.SplitPosition = Convert.ToInt32(_spl_graphs_value * pnlGraph.Height);

			_frm_plot.Text = pnlHeader.Caption;

			// With show false the caller has to show the form itself, as _UpdateData does.
			if (show)
			{
				// TopMost is set only around Show, bringing the new form in front without keeping
				// it on top.
				_frm_plot.TopMost = true;
				_frm_plot.Show();
				_frm_plot.TopMost = false;
				_resize_redraw = true;
				_RedrawGraphs();
			}
			else
				_resize_redraw = true;
		}

		/// <summary>
		/// Moves the buttons and the results pane back into the block before the form goes away.
		/// </summary>
		private void _frm_plot_Closing(object sender, CancelEventArgs e)
		{
			_resize_redraw = false;
			_frm_plot.Hide();
			pnlClient.SuspendLayout();

			// Change tool bar settings
			_frm_plot.fbTop.Items.RemoveRange(_buttons);
			foreach (FlatBarButton b in _buttons)
				b.BackColor = fbTop.BackColor;
			_buttons[0].ToolTipText = "Float Form...";
			fbTop.Items.AddRange(_buttons);

			// Move results pane and size borders
			_frm_plot.Controls.Remove(pnlResults);
			pnlResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
			pnlClient.Controls.Add(pnlResults);
			pnlResults.BringToFront();

			// Adjust split plot
			pnlClient.ResumeLayout();
			// The split is reapplied after layout resumes, once pnlGraph has its docked height
			// again.
			splGraph.SplitPosition = Convert.ToInt32(_spl_graphs_value * pnlGraph.Height);

			_resize_redraw = true;
			if (!_closing) _RedrawGraphs();
		}

		/// <summary>
		/// Clearing the field lets FloatForm, the Float button and auto-float open a new form
		/// later.
		/// </summary>
		private void _frm_plot_Closed(object sender, EventArgs e)
		{
			_frm_plot.Dispose();
			_frm_plot = null;
		}

		private void _frm_plot_Resize(object sender, EventArgs e)
		{
			if (_frm_plot.WindowState != FormWindowState.Minimized)
				_RedrawGraphs();
		}

		/// <summary>
		/// Position and size are remembered only while the form is visible and in normal state, so
		/// maximizing or minimizing keeps the restore bounds.
		/// </summary>
		private void _frm_plot_LocationChanged(object sender, EventArgs e)
		{
			if (_frm_plot.Visible)
			{
				_float_state = _frm_plot.WindowState;
				if (_float_state == FormWindowState.Normal)
				{
					_float_bounds.Location = _frm_plot.Location;
					_float_position = FormStartPosition.Manual;
				}
			}
		}

		private void _frm_plot_SizeChanged(object sender, EventArgs e)
		{
			if (_frm_plot.Visible)
			{
				_float_state = _frm_plot.WindowState;
				if (_float_state == FormWindowState.Normal)
				{
					_float_bounds.Size = _frm_plot.Size;
				}
			}
		}

		#endregion

		#region Settings

		/// <summary>
		/// Dropping the reference lets the Settings button create a fresh form.
		/// </summary>
		private void _frm_settings_Closed(object sender, EventArgs e)
		{
			_frm_settings.Dispose();
			_frm_settings = null;
		}

		/// <summary>
		/// Copies every setting into new objects in the form's lists, so edits there stay apart
		/// from the block until ValidatingSettings accepts them.
		/// </summary>
		private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
		{
			_frm_settings.txtDisplayName.Text = _display_name;
			_frm_settings.chkAppendDate.Checked = _append_date;
			_frm_settings.chkAppendTime.Checked = _append_time;

			if (_refresh_mode == RunMode.Control)
				_frm_settings.rbGraphRefreshControl.Checked = true;
			else
				_frm_settings.rbGraphRefreshUpdate.Checked = true;

			_frm_settings.chkAutoAppend.Checked = _auto_append;
			if (_auto_append_mode == RunMode.Control)
				_frm_settings.rbAutoAppendControl.Checked = true;
			else
				_frm_settings.rbAutoAppendUpdate.Checked = true;

			_frm_settings.chkAutoSave.Checked = _auto_save;
			if (_auto_save_mode == RunMode.Control)
				_frm_settings.rbAutoSaveControl.Checked = true;
			else
				_frm_settings.rbAutoSaveUpdate.Checked = true;

			_frm_settings.chkFloatFirst.Checked = _auto_float;

			_frm_settings.chkAutoPic.Checked = _auto_pic;
			if (_auto_pic_mode == RunMode.Control)
				_frm_settings.rbAutoPicControl.Checked = true;
			else
				_frm_settings.rbAutoPicUpdate.Checked = true;
			_frm_settings.txtAutoPicFile.Text = _auto_pic_file;
			_frm_settings.chkAutoPicDateTime.Checked = _auto_pic_date_time;

			_frm_settings.DataSettingsList.Clear();
			foreach (GraphDataSettings data in _data_settings_list)
				_frm_settings.DataSettingsList.Add(new GraphDataSettings(data.Name, data.DisplayName,
					data.PlotIndex, data.ResultsOutputEnable, data.ResultsFileName,
					data.DataOutputEnable, data.DataFileName, data.DataAppendDateTime)
					{
						DeviceName = data.DeviceName,
						Comments = data.Comments
					});

			_frm_settings.PlotSettingsList.Clear();
			foreach (PlotSettings plot in _plot_settings_list)
				_frm_settings.PlotSettingsList.Add(new PlotSettings(plot.Name, plot.ShowHighlights,
					plot.ShowLabels, plot.ShowCircle, plot.Radius));
		}

		/// <summary>
		/// Runs when the settings form submits. File checks throw into the catch below, which shows
		/// the message and sets Cancel so the form stays open. A change to a name, device, comments
		/// or plot index forces a full replot; plot display changes only redraw the plots.
		/// </summary>
		private void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
		{
			// Check values
			bool refresh = false;
			bool plot_refresh = false;
			bool results_refresh = false;

			try
			{
				#region Validating
				#region Validate Auto Picture Data
				// A missing directory is created only after the user agrees; declining throws,
				// which cancels the save.
				if (_frm_settings.chkAutoPic.Checked)
				{
					if (_frm_settings.txtAutoPicFile.Text.Equals(string.Empty))
						throw new FileNotFoundException("Invalid picture file specified. " +
							"Please enter a valid file name.");

					string file_path = Path.GetDirectoryName(_frm_settings.txtAutoPicFile.Text);
					if (!file_path.Equals(string.Empty) && !Directory.Exists(file_path))
					{
						if (MessageBox.Show(string.Format("Directory {0} does not exist. " +
							"Would you like to create?", file_path), "Graph Settings",
							MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
							== DialogResult.OK)
							Directory.CreateDirectory(file_path);
						else
							throw new FileNotFoundException("Please enter a valid " +
								"picture file name.");
					}
				}
				#endregion

				#region Validate Plot and Results Data
				for (int i = 0; i <= _data_settings_list.Count - 1; i++)
				{
					// Entries beyond the form's list are left as they are.
					if (i < _frm_settings.DataSettingsList.Count)
					{
						GraphDataSettings settings = (GraphDataSettings)_data_settings_list[i];
						GraphDataSettings new_settings = (GraphDataSettings)_frm_settings.DataSettingsList[i];

						if (new_settings.ResultsOutputEnable)
						{
							if (new_settings.ResultsFileName.Equals(string.Empty))
								throw new FileNotFoundException(
									string.Format("Invalid file specified for {0}. Please enter a " +
									"valid file name.", new_settings.Name));

							string file_path = Path.GetDirectoryName(new_settings.ResultsFileName);
							if (!file_path.Equals(string.Empty) && !Directory.Exists(file_path))
							{
								if (MessageBox.Show(string.Format("Directory {0} does not exist. " +
									"Would you like to create?", file_path), "Graph Settings",
									MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
									== DialogResult.OK)
									Directory.CreateDirectory(file_path);
								else
									throw new FileNotFoundException(string.Format(
										"Please enter a valid file name for {0}.", new_settings.Name)
										);
							}
						}
						
						if (!settings.DisplayName.Equals(new_settings.DisplayName))
						{
							settings.DisplayName = new_settings.DisplayName;
							refresh = true;
						}
						if (!settings.DeviceName.Equals(new_settings.DeviceName))
						{
							settings.DeviceName = new_settings.DeviceName;
							refresh = true;
						}
						if (!settings.Comments.Equals(new_settings.Comments))
						{
							settings.Comments = new_settings.Comments;
							refresh = true;
						}
						if (settings.PlotIndex != new_settings.PlotIndex)
						{
							settings.PlotIndex = new_settings.PlotIndex;
							refresh = true;
						}

						// Clone data
						settings.ResultsFileName = new_settings.ResultsFileName;
						settings.ResultsOutputEnable = new_settings.ResultsOutputEnable;
						settings.DataFileName = new_settings.DataFileName;
						settings.DataOutputEnable = new_settings.DataOutputEnable;
						settings.DataAppendDateTime = new_settings.DataAppendDateTime;

						// Setting value types, so update collection after each change
						_data_settings_list[i] = settings;
					}
				}
				#endregion
				#endregion
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Graph Settings", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				return;
			}

			for (int i = 0; i <= _plot_settings_list.Count - 1; i++)
			{
				PlotSettings settings = (PlotSettings)_plot_settings_list[i];
				// The form's plot list runs in step with _plot_settings_list, as filled by
				// LoadingSettings.
				PlotSettings new_settings = (PlotSettings)_frm_settings.PlotSettingsList[i];

				if (settings.ShowHighlights != new_settings.ShowHighlights)
				{
					settings.ShowHighlights = new_settings.ShowHighlights;
					plot_refresh = true;
				}
				if (settings.ShowLabels != new_settings.ShowLabels)
				{
					settings.ShowLabels = new_settings.ShowLabels;
					plot_refresh = true;
				}
				if (settings.ShowCircle != new_settings.ShowCircle)
				{
					settings.ShowCircle = new_settings.ShowCircle;
					plot_refresh = true;
				}
				if (settings.Radius != new_settings.Radius)
				{
					settings.Radius = new_settings.Radius;
					plot_refresh = true;
				}

				// Setting value types, so update collection after each change
				_plot_settings_list[i] = settings;
			}

			#region Looks

			// Display and automation options are applied on every accepted save, whatever else
			// changed.
			_SetDisplayName(_frm_settings.txtDisplayName.Text);

			_append_date = _frm_settings.chkAppendDate.Checked;
			_append_time = _frm_settings.chkAppendTime.Checked;

			if (_frm_settings.rbGraphRefreshControl.Checked)
				_refresh_mode = RunMode.Control;
			else
				_refresh_mode = RunMode.Update;

			_auto_append = _frm_settings.chkAutoAppend.Checked;
			if (_frm_settings.rbAutoAppendControl.Checked)
				_auto_append_mode = RunMode.Control;
			else
				_auto_append_mode = RunMode.Update;

			_auto_save = _frm_settings.chkAutoSave.Checked;
			if (_frm_settings.rbAutoSaveControl.Checked)
				_auto_save_mode = RunMode.Control;
			else
				_auto_save_mode = RunMode.Update;

			_auto_float = _frm_settings.chkFloatFirst.Checked;

			_auto_pic = _frm_settings.chkAutoPic.Checked;
			if (_frm_settings.rbAutoPicControl.Checked)
				_auto_pic_mode = RunMode.Control;
			else
				_auto_pic_mode = RunMode.Update;
			_auto_pic_file = _frm_settings.txtAutoPicFile.Text;
			_auto_pic_date_time = _frm_settings.chkAutoPicDateTime.Checked;
			#endregion

			if (refresh)
			{	// General refresh is required
				// A full refresh runs only when some input has ready data; otherwise
				// CheckInputData clears the graphs.
				if (CheckInputData()) 
					_Update();
			}
			else
			{	// Perform necessary updates only
				if (plot_refresh) _RefreshPlots();
				if (results_refresh) _RefreshResults();
			}

			// Reported on every accepted save, even when nothing changed.
			NotifyDataChange();
		}

		#endregion
		#endregion
		#endregion
		#endregion

		#region SignalBlock Methods

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
			_RedrawGraphs();
        }

		protected override void OnNodeAdd(object Sender, NodeEventArgs e)
		{
			// A new port whose index is past the end of the list gets a default entry; ports that
			// already have settings keep them.
			if (_ready && e.Index >= _data_settings_list.Count)
				_data_settings_list.Add(new GraphDataSettings(string.Format("Input {0}", e.Index + 1), -1));
			base.OnNodeAdd(Sender, e);
		}

		/// <summary>
		/// Parses the text Rectangle.ToString writes: "{X=32,Y=32,Width=736,Height=512}" loses its
		/// braces, splits on commas, and each part's text after "=" gives X 32, Y 32, Width 736 and
		/// Height 512.
		/// </summary>
		private Rectangle _ToRectangle(string rect_string)
		{
			Rectangle z = Rectangle.Empty;
			rect_string = rect_string.Replace("{", "").Replace("}", "");
			string[] rect = rect_string.Split(",".ToCharArray());
			z.X = Convert.ToInt32(rect[0].Substring(rect[0].IndexOf("=") + 1));
			z.Y = Convert.ToInt32(rect[1].Substring(rect[1].IndexOf("=") + 1));
			z.Width = Convert.ToInt32(rect[2].Substring(rect[2].IndexOf("=") + 1));
			z.Height = Convert.ToInt32(rect[3].Substring(rect[3].IndexOf("=") + 1));
			return z;
		}

		/// <summary>
		/// Reads the block's XML one section at a time; an exception anywhere leaves valid false,
		/// but the plots and results are refreshed and _loading cleared either way.
		/// </summary>
		protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			bool valid = false;
			Screen[] screens = Screen.AllScreens;
			System.Xml.XmlElement xmlDisplay, xmlGraphs, xmlForm, xmlData, xmlSettings, xmlSplit;
			System.Xml.XmlNodeList xmlSubList;
			int index;

			_loading = true;
			if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
                try
                {
                    xmlDisplay = xmlElem["display"];
                    if (xmlDisplay != null)
                    {
                        _append_date = Convert.ToBoolean(xmlDisplay.GetAttribute("append_date"));
                        _append_time = Convert.ToBoolean(xmlDisplay.GetAttribute("append_time"));
                        _SetDisplayName(xmlDisplay.GetAttribute("name"));
                    }
                    else
                    {
                        // Without a display element, the text of a display_name element is used,
                        // or an empty name.
                        xmlDisplay = xmlElem["display_name"];
                        if (xmlDisplay != null && xmlDisplay.FirstChild != null)
                            _SetDisplayName(xmlDisplay.FirstChild.Value);
                        else
                            _SetDisplayName(string.Empty);
                    }

                    xmlSettings = xmlElem["graph_settings"];
                    if (xmlSettings != null && xmlSettings.HasAttribute("refresh_mode"))
                        _refresh_mode = (RunMode)Enum.Parse(typeof(RunMode), xmlSettings.GetAttribute("refresh_mode"));

                    xmlData = xmlElem["data_settings"];
                    if (xmlData != null)
                    {
                        _auto_append = Convert.ToBoolean(xmlData.GetAttribute("auto_append"));
                        if (xmlData.HasAttribute("append_mode")) _auto_append_mode =
                            (RunMode)Enum.Parse(typeof(RunMode), xmlData.GetAttribute("append_mode"));

                        // save_mode is read only together with auto_save.
                        if (xmlData.HasAttribute("auto_save"))
                        {
                            _auto_save = Convert.ToBoolean(xmlData.GetAttribute("auto_save"));
                            _auto_save_mode = (RunMode)Enum.Parse(typeof(RunMode), xmlData.GetAttribute("save_mode"));
                        }
                    }

                    xmlForm = xmlElem["form"];
                    if (xmlForm != null)
                    {
                        if (xmlForm.HasAttribute("state"))
                        {
                            _float_state = (FormWindowState)Enum.Parse(typeof(FormWindowState), xmlForm.GetAttribute("state"));
                            _float_bounds = _ToRectangle(xmlForm.GetAttribute("bounds"));
                            #region Determine Screen Placement
                            // The saved corner is kept only if it lies inside a working area;
                            // otherwise the form goes to the origin of the working area nearest
                            // (0, 0).
                            Point top_left = _float_bounds.Location;
                            _float_bounds.Location = Screen.GetWorkingArea(new Point(0, 0)).Location;

                            for (int i = 0; i <= screens.Length - 1; i++)
                            {
                                if (Screen.GetWorkingArea(top_left).Contains(top_left))
                                {
                                    _float_bounds.Location = top_left;
                                    break;
                                }
                            }
                            #endregion
                            _float_position = FormStartPosition.Manual;
                        }

                        _auto_float = Convert.ToBoolean(xmlForm.GetAttribute("auto_float"));
                        _auto_pic = Convert.ToBoolean(xmlForm.GetAttribute("auto_pic"));
                        _auto_pic_mode = (RunMode)Enum.Parse(typeof(RunMode), xmlForm.GetAttribute("pic_mode"));
                        _auto_pic_file = xmlForm.GetAttribute("pic_file");
                        _auto_pic_date_time = Convert.ToBoolean(xmlForm.GetAttribute("pic_date_time"));
                    }

                    xmlGraphs = xmlElem["graphs"];
                    // split_value is a fraction of pnlGraph's height; split_position is a pixel
                    // position.
                    if (xmlGraphs.HasAttribute("split_value"))
                        splGraph.SplitPosition = Convert.ToInt32(Convert.ToDouble(xmlGraphs.GetAttribute("split_value"))
                            * pnlGraph.Height);
                    else
                    {	// Version 1.0 block
                        xmlSplit = xmlElem["split_position"];
                        if (xmlSplit != null)
                            splGraph.SplitPosition = Convert.ToInt32(xmlSplit.FirstChild.Value);
                    }
                    // zoom_method holds a _ToolButtons name such as Zoom_X.
                    _SetZoomOption((_ToolButtons)Enum.Parse(typeof(_ToolButtons), xmlElem["zoom_method"].FirstChild.Value));

                    if (xmlGraphs != null)
                    {
                        Convert.ToInt32(xmlGraphs.GetAttribute("count"));
                        xmlSubList = xmlGraphs.GetElementsByTagName("graph");

                        // All selections are cleared first; each graph element then restores its
                        // own.
                        for (int i = 0; i <= _graphs.Length - 1; i++)
                            _SelectPlot(i, false, false);

                        foreach (System.Xml.XmlElement n in xmlSubList)
                        {
                            index = Convert.ToInt32(n.GetAttribute("index"));
                            PlotSettings plot = (PlotSettings)_plot_settings_list[index];
                            if (n.HasAttribute("highlights"))
                                plot.ShowHighlights = Convert.ToBoolean(n.GetAttribute("highlights"));
                            if (n.HasAttribute("labels"))
                                plot.ShowLabels = Convert.ToBoolean(n.GetAttribute("labels"));
                            if (n.HasAttribute("circle"))
                                plot.ShowCircle = Convert.ToBoolean(n.GetAttribute("circle"));
                            if (n.HasAttribute("radius"))
                                plot.Radius = (int)Convert.ToInt16(n.GetAttribute("radius"));
                            _plot_settings_list[index] = plot;
                            // Every graph element sets plot 1's visibility, so the last one read
                            // decides; in the saved order that is element 1 with its own visible
                            // flag.
                            if (index == 1 && Convert.ToBoolean(n["visible"].FirstChild.Value))
                                _SetPlotVisible(1, true);
                            else
                                _SetPlotVisible(1, false);
                            _SelectPlot(index, Convert.ToBoolean(n["selected"].FirstChild.Value), false);
                        }
                    }

                    xmlGraphs = xmlElem["results"];
                    if (xmlGraphs != null)
                    {
                        // Here split_position is in pixels and split_value is a fraction of the
                        // panel width.
                        if (xmlGraphs.HasAttribute("split_position"))
                            splResults.SplitPosition = Convert.ToInt32(xmlGraphs.GetAttribute("split_position"));
                        else
                        {	// Version 1.0 block
                            splResults.SplitPosition = Convert.ToInt32(Convert.ToDouble(xmlGraphs.GetAttribute("split_value"))
                                * pnlResults.Width);
                        }
                        _SetResultsVisible(Convert.ToBoolean(xmlGraphs.GetAttribute("visible")));
                    }

                    xmlDisplay = xmlElem["data_list"];
                    if (xmlDisplay != null)
                    {
                        foreach (System.Xml.XmlElement n in xmlDisplay)
                        {
                            index = Convert.ToInt32(n.GetAttribute("index"));

                            // Entries whose index is past the current settings list are skipped.
                            if (index < _data_settings_list.Count)
                            {
                                GraphDataSettings node = (GraphDataSettings)_data_settings_list[index];
                                node.DisplayName = n.GetAttribute("display_name");
                                node.PlotIndex = Convert.ToInt32(n.GetAttribute("plot_index"));

                                // With an append attribute only the results flag and file name are
                                // read; otherwise all results and data-file attributes are read.
                                if (n.HasAttribute("append"))
                                {
                                    node.ResultsOutputEnable = Convert.ToBoolean(n.GetAttribute("append"));
                                    node.ResultsFileName = n.GetAttribute("file_name");
                                }
                                else
                                {
                                    node.ResultsOutputEnable = Convert.ToBoolean(n.GetAttribute("results_append"));
                                    node.ResultsFileName = n.GetAttribute("results_file_name");
                                    node.DataOutputEnable = Convert.ToBoolean(n.GetAttribute("data_save"));
                                    node.DataFileName = n.GetAttribute("data_file_name");
                                    node.DataAppendDateTime = Convert.ToBoolean(n.GetAttribute("data_append_date_time"));
                                }

                                if (n.HasAttribute("device_name"))
                                    node.DeviceName = n.GetAttribute("device_name");
                                if (n.HasAttribute("comments"))
                                    node.Comments = n.GetAttribute("comments");

                                _data_settings_list[index] = node;
                            }
                        }
                    }

                    valid = true;
                }
                catch (Exception) { }
			}
			_RefreshData();
			_loading = false;
			return valid;
		}

		/// <summary>
		/// Writes the elements OnLoadConfig reads. The floating bounds go out through
		/// Rectangle.ToString, which _ToRectangle parses back; the graph split is written as a
		/// fraction and the results split in pixels.
		/// </summary>
		protected override bool OnSaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			base.OnSaveConfig(xmlConfig, xmlElem);
			System.Xml.XmlElement e, xmlNodeList, xmlNode;

			System.Xml.XmlElement xmlDisplay = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("display"));
			xmlDisplay.SetAttribute("name", _display_name);
			xmlDisplay.SetAttribute("append_date", _append_date.ToString());
			xmlDisplay.SetAttribute("append_time", _append_time.ToString());

			System.Xml.XmlElement xmlSettings = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("graph_settings"));
			xmlSettings.SetAttribute("refresh_mode", _refresh_mode.ToString());

			System.Xml.XmlElement xmlData = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("data_settings"));
			xmlData.SetAttribute("auto_append", _auto_append.ToString());
			xmlData.SetAttribute("append_mode", _auto_append_mode.ToString());
			xmlData.SetAttribute("auto_save", _auto_save.ToString());
			xmlData.SetAttribute("save_mode", _auto_save_mode.ToString());

			System.Xml.XmlElement xmlForm = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("form"));
			xmlForm.SetAttribute("state", _float_state.ToString());
			xmlForm.SetAttribute("bounds", _float_bounds.ToString());
			xmlForm.SetAttribute("auto_float", _auto_float.ToString());
			xmlForm.SetAttribute("auto_pic", _auto_pic.ToString());
			xmlForm.SetAttribute("pic_mode", _auto_pic_mode.ToString());
			xmlForm.SetAttribute("pic_file", _auto_pic_file.ToString());
			xmlForm.SetAttribute("pic_date_time", _auto_pic_date_time.ToString());

			System.Xml.XmlElement xmlGraphs = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("graphs"));
			xmlGraphs.SetAttribute("count", _graphs.Length.ToString());
			xmlGraphs.SetAttribute("split_value", _spl_graphs_value.ToString());

			xmlElem.AppendChild(xmlConfig.CreateElement("zoom_method"))
				.AppendChild(xmlConfig.CreateTextNode(_zoom_method.ToString()));

			for (int i = 0; i <= _graphs.Length - 1; i++)
			{
				PlotSettings settings = (PlotSettings)_plot_settings_list[i];
				// Add plot settings
				xmlNodeList = (System.Xml.XmlElement)xmlGraphs.AppendChild(
					xmlConfig.CreateElement("graph"));
				xmlNodeList.SetAttribute("index", i.ToString());
				xmlNodeList.SetAttribute("highlights", settings.ShowHighlights.ToString());
				xmlNodeList.SetAttribute("labels", settings.ShowLabels.ToString());
				xmlNodeList.SetAttribute("circle", settings.ShowCircle.ToString());
				xmlNodeList.SetAttribute("radius", settings.Radius.ToString());
				xmlNodeList.AppendChild(xmlConfig.CreateElement("visible"))
					.AppendChild(xmlConfig.CreateTextNode((i < _graph_count).ToString()));
				xmlNodeList.AppendChild(xmlConfig.CreateElement("selected"))
					.AppendChild(xmlConfig.CreateTextNode(_leds[i].Value.ToString()));
			}

			e = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("results"));
			e.SetAttribute("split_position", splResults.SplitPosition.ToString());
			e.SetAttribute("visible", _show_results.ToString());
			
			xmlNodeList = (System.Xml.XmlElement)xmlElem.AppendChild(
				xmlConfig.CreateElement("data_list"));
			for (int i = 0; i <= _data_settings_list.Count - 1; i++)
			{
				#region Add data settings
				GraphDataSettings settings = (GraphDataSettings)_data_settings_list[i];
				xmlNode = (System.Xml.XmlElement)xmlNodeList.AppendChild(
					xmlConfig.CreateElement("data"));
				xmlNode.SetAttribute("index", i.ToString());
				xmlNode.SetAttribute("display_name", settings.DisplayName.ToString());
				xmlNode.SetAttribute("device_name", settings.DeviceName.ToString());
				xmlNode.SetAttribute("comments", settings.Comments.ToString());
				xmlNode.SetAttribute("plot_index", settings.PlotIndex.ToString());
				xmlNode.SetAttribute("results_append", settings.ResultsOutputEnable.ToString());
				xmlNode.SetAttribute("results_file_name", settings.ResultsFileName.ToString());
				xmlNode.SetAttribute("data_save", settings.DataOutputEnable.ToString());
				xmlNode.SetAttribute("data_file_name", settings.DataFileName.ToString());
				xmlNode.SetAttribute("data_append_date_time", settings.DataAppendDateTime.ToString());
				#endregion
			}

			return true;
		}

        /// <summary>
        /// Closing the forms runs their Closing handlers; _closing is set first so they skip
        /// redrawing.
        /// </summary>
        protected override void NotifyRemove()
        {
			_closing = true;
			if (_frm_plot != null) _frm_plot.Close();
			if (_frm_settings != null) _frm_settings.Close();
        }

		/// <summary>
		/// Setting the level enables the Save Data button only at User level.
		/// </summary>
		public DataSecurityLevel SecurityLevel
		{
			get
			{
				return _securityLevel;
			}
			set
			{
				_securityLevel = value;
				_buttons[4].Enabled = _securityLevel == DataSecurityLevel.User;
			}
		}

		#endregion
	}
}
