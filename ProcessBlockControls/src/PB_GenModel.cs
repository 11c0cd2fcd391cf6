/*
 * A process block that loads a GenericSimulation from a file, runs it on the waveform arriving at
 * input node 0, and publishes the result as a real or complex waveform on its output. CreateModel
 * builds the simulation, labels the units, checks for a tessitura global and lays out the dt/fclk
 * fields. ProcessData runs _RunModel on the control's thread: it converts the samples to
 * AnalogData, runs the model, writes back any clock values the model reported and rebuilds
 * _output_samples. A CW tone list on input node 1 sets the tessitura global through
 * OnNodeDataChange. The displayed* strings are shared with the settings form through
 * DisplayedGlobal, and OnSaveConfig and OnLoadConfig store the file name, reload flag, mode and
 * property values in matching order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BaseBlockControls;

using RALDAREN;
using RALDAREN.App;
using RALDAREN.Signal;
using RALDAREN.Signal.Simulation;
using RALDAREN.Forms;
using RALDAREN.Scripting;

using WireDataTypes;
using CustomDrawing;
using CustomForms;

namespace ProcessBlockControls
{
	// <NAME>PB_GenModel</NAME>

	[Revision(ReleaseLevel.Beta, RevisionLevel.Rev2), DisplayInfo("Generic Model", "Models a user-selected device by using Northwind Labs' MOTIF™ Library.", "Models")]
	public class PB_GenModel : BaseBlockControls.ProcessBlock
	{
		#region Declarations

		/// <summary>
		/// The first label and text box show dt when the model input is analog and fclk otherwise;
		/// the second pair shows the other quantity and appears only when input and output domains
		/// differ.
		/// </summary>
		private System.Windows.Forms.Label lblgp2;
		private System.Windows.Forms.Label lblgp1;
		private System.Windows.Forms.TextBox txtgp2;
		private System.Windows.Forms.TextBox txtgp1;

		/// <summary>
		/// Null until CreateModel runs; ModelFile, GetProp, SetProp and the scripting accessors
		/// expect it to be set.
		/// </summary>
		private GenericSimulation _model;
		/// <summary>
		/// Set by CreateModel when reading the "tessitura" global does not throw; it gates tone
		/// handling in OnNodeDataChange and the tessitura refresh in _PullDisplayedGlobals.
		/// </summary>
		internal bool _has_tessitura;

		/// <summary>
		/// The one object handed out for every output index; _RunModel replaces it on each
		/// successful run, so consumers must read it again through GetOutputData.
		/// </summary>
		private WD_Samples _output_samples;
		/// <summary>
		/// Read from the ini "debug" feature of the "Generic Model" component; it decides whether
		/// the reload flag is shown in settings and written to or read from the XML config.
		/// </summary>
		private bool _allow_debug;
		/// <summary>
		/// When true, _RunModel calls _model.Reload before each run.
		/// </summary>
		private bool _reload;

		/// <summary>
		/// At most one settings form exists at a time; the field returns to null when that form
		/// closes.
		/// </summary>
		private frmGenModel _frm_settings;
		
		/// <summary>
		/// Each holds either a formula placeholder set by _ClearDisplayedGlobals or a cleaned
		/// number taken from the model.
		/// </summary>
		private string displayedFclk;
		private string displayedDt;
		public string displayedOsr;
		private string displayedTessitura;

		// Delegate for calling RunModel from the UI thread.
		private System.Windows.Forms.MethodInvoker _CallRunModel;

		#endregion
		#region UI Definitions

		/// <summary>
		/// Values must equal each button's position in fbTop.Items; Settings is 0 and is the only
		/// button added.
		/// </summary>
		private enum _ToolButtons
		{
			Settings,
		}

		// Internal Designer Declarations
		internal CustomForms.FlatBar fbTop;
		internal System.Windows.Forms.Label lblInfo;
		internal System.Windows.Forms.Label inLabel;
		internal System.Windows.Forms.Label outLabel;
		#endregion
		#region Designer Code

		// Do not modify methods located in this block of code...
		private System.ComponentModel.Container components = null;

		public PB_GenModel()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			// Display the current globals
			this._ClearDisplayedGlobals();

			// declare delegate
			this._CallRunModel = new System.Windows.Forms.MethodInvoker(_RunModel);

			// The bitmap is a strip of 16x16 icons: button i takes the tile starting at x = i *
			// 16, so the single button uses the tile at (0, 0).
			Bitmap iMap;
			iMap = (Bitmap)Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ProcessBlockControls.ToolButtons.bmp"));
			FlatBarButton[] flatToolbarButtons = new FlatBarButton[]
			{
				new CustomForms.FlatBarButton()
			};

			foreach (FlatBarButton fToolbarBtn in flatToolbarButtons)
			{
				fToolbarBtn.Name = "fbSettings";
				fToolbarBtn.ToolTipText = "Settings...";
			}

			for (int i = 0; i <= flatToolbarButtons.Length - 1; i++)
			{
				flatToolbarButtons[i].Image = (Image)iMap.Clone(new Rectangle(i * 16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
				flatToolbarButtons[i].BackColor = this.fbTop.BackColor;
				flatToolbarButtons[i].OutlineColor = this.pnlHeader.ForeColor;
				flatToolbarButtons[i].SelectColor = this.pnlHeader.BackColor;
				flatToolbarButtons[i].Size = new System.Drawing.Size(24, 24);
				flatToolbarButtons[i].Text = "";
				((FlatBarButton)flatToolbarButtons[i]).Click += new System.EventHandler(this.ToolButton_Click);
				// Buttons are added in array order, which is what lets ToolButton_Click map an
				// item index back to a _ToolButtons value.
				this.fbTop.Items.Add((object)flatToolbarButtons[i]);
			}

			// make the samples eventually fed to the control...
			this._output_samples = new WD_WaveformReal();
			// allow debug
			this._allow_debug = false;
			this._has_tessitura = false;
			
			// Each ini level is checked for null; if any level is missing, _allow_debug keeps its
			// false default.
			if (Ini.Loaded)
			{
				// assume using a Tempest library, get the ini stuffs...
				IniObjectList c_list = Ini.Config.ConfigObjectList("component_list");
				if (c_list != null)
				{
					IniObject c_object = c_list.ConfigObject("Generic Model");
					if (c_object != null)
					{
						IniFeature c_feature = c_object.ConfigFeature("debug");
						if (c_feature != null)
							this._allow_debug = (bool)c_feature.Enabled;
					}
				}
			}

			this._reload = false;
		}

		protected override void Dispose( bool disposing )
		{
			// The model is disposed whether or not disposing is true.
			if (_model != null)
				_model.Dispose();

			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The input panel is fixed at exactly two nodes: node 0 carries the waveform and node 1
		/// the tone list checked in CheckInputDataType.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.fbTop = new CustomForms.FlatBar();
			this.inLabel = new System.Windows.Forms.Label();
			this.outLabel = new System.Windows.Forms.Label();
			this.lblgp1 = new System.Windows.Forms.Label();
			this.lblgp2 = new System.Windows.Forms.Label();
			this.txtgp1 = new System.Windows.Forms.TextBox();
			this.txtgp2 = new System.Windows.Forms.TextBox();
			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlOutput
			// 
			this.pnlOutput.Location = new System.Drawing.Point(238, 15);
			this.pnlOutput.Size = new System.Drawing.Size(17, 80);
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.NodeCount = 2;
			this.pnlInput.NodeMaxCount = 2;
			this.pnlInput.NodeMinCount = 2;
			this.pnlInput.Size = new System.Drawing.Size(17, 80);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Generic Model";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Size = new System.Drawing.Size(256, 17);

			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.txtgp2);
			this.pnlClient.Controls.Add(this.txtgp1);
			this.pnlClient.Controls.Add(this.inLabel);
			this.pnlClient.Controls.Add(this.outLabel);
			this.pnlClient.Controls.Add(this.lblgp2);
			this.pnlClient.Controls.Add(this.lblgp1);
			this.pnlClient.Controls.Add(this.fbTop);
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Padding = new System.Windows.Forms.Padding(8);
			this.pnlClient.Size = new System.Drawing.Size(224, 80);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(80, 88);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Size = new System.Drawing.Size(256, 96);
			// 
			// fbTop
			// 
			this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.fbTop.Location = new System.Drawing.Point(8, 8);
			this.fbTop.Name = "fbTop";
			this.fbTop.ShowToolTips = true;
			this.fbTop.ShowTopBorder = false;
			this.fbTop.Size = new System.Drawing.Size(208, 54);
			this.fbTop.TabIndex = 3;
			this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
			// 
			// inLabel
			// 
			this.inLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.inLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.inLabel.Location = new System.Drawing.Point(5, 65);
			this.inLabel.Name = "inLabel";
			this.inLabel.Size = new System.Drawing.Size(76, 15);
			this.inLabel.TabIndex = 0;
			// 
			// outLabel
			// 
			this.outLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.outLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.outLabel.Location = new System.Drawing.Point(148, 65);
			this.outLabel.Name = "outLabel";
			this.outLabel.Size = new System.Drawing.Size(76, 15);
			this.outLabel.TabIndex = 1;
			// 
			// lblgp1
			// 
			this.lblgp1.AutoSize = true;
			this.lblgp1.Enabled = false;
			this.lblgp1.ForeColor = System.Drawing.Color.Black;
			this.lblgp1.Location = new System.Drawing.Point(61, 18);
			this.lblgp1.Name = "lblgp1";
			this.lblgp1.Size = new System.Drawing.Size(20, 17);
			this.lblgp1.TabIndex = 4;
			this.lblgp1.Text = "dt";
			this.lblgp1.Visible = false;
			// 
			// lblgp2
			// 
			this.lblgp2.AutoSize = true;
			this.lblgp2.Enabled = false;
			this.lblgp2.ForeColor = System.Drawing.Color.Black;
			this.lblgp2.Location = new System.Drawing.Point(61, 40);
			this.lblgp2.Name = "lblgp2";
			this.lblgp2.Size = new System.Drawing.Size(29, 17);
			this.lblgp2.TabIndex = 5;
			this.lblgp2.Text = "fclk";
			this.lblgp2.Visible = false;
			// 
			// txtgp1
			// 
			this.txtgp1.Enabled = false;
			this.txtgp1.Location = new System.Drawing.Point(96, 15);
			this.txtgp1.Name = "txtgp1";
			this.txtgp1.Size = new System.Drawing.Size(100, 22);
			this.txtgp1.TabIndex = 6;
			this.txtgp1.Visible = false;
			// 
			// txtgp2
			// 
			this.txtgp2.Enabled = false;
			this.txtgp2.Location = new System.Drawing.Point(96, 35);
			this.txtgp2.Name = "txtgp2";
			this.txtgp2.Size = new System.Drawing.Size(100, 22);
			this.txtgp2.TabIndex = 7;
			this.txtgp2.Visible = false;
			// 
			// GenModel
			// 
			this.Name = "PB_GenModel";
			this.Size = new System.Drawing.Size(256, 96);
			this.pnlClient.ResumeLayout(false);
			this.pnlClient.PerformLayout();
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Two-Way Handshaking

		public string ModelFile
		{
			[Scriptable(Name = "ModelFile", Description = "Gets the model file name.")]
			get { return this._model.FileName; }
		}

		public GenericSimulation Model
		{
			get { return _model; }
			set { this._model = value; }
		}

		public bool Imported
		{
			[Scriptable(Name = "Imported", Description = "Gets whether the model is imported.")]
			get { return (this._model != null); }
		}

		public bool AllowDebug
		{
			get { return this._allow_debug; }
		}

		public bool Reload
		{
			get { return _reload; }
			set { _reload = value; }
		}
		#endregion

		#region Scripting Handshaking

		// ========== GetSetProp ==========

		[Scriptable(Description="Gets the value of the property specified by block and property names.")]
		public string GetPropertyValue(string block_name, string prop_name)
		{
			// The indexer looks up by block and property name; a null result becomes an
			// ArgumentException instead of a later null dereference.
			SimulationProperty mProp = this._model.ModelProperties[block_name, prop_name];

			if (mProp == null)
				throw new ArgumentException("Block and property name combination does not exist.");

			return mProp.Value;
		}

		[Scriptable(Description="Sets the value of the property specified by block and property names.")]
		public void SetPropertyValue(string block_name, string prop_name, string value)
		{
			SimulationProperty mProp = this._model.ModelProperties[block_name, prop_name];

			if (mProp == null)
				throw new ArgumentException("Block and property name combination does not exist.");

			// The found property's BlockName and InternalName are passed on, not the caller's
			// names.
			this.SetProp(mProp.BlockName, mProp.InternalName, value);
		}

		#endregion

		internal string GetProp(string blockName, string propName)
		{
			return this._model.GetProp(blockName, propName);
		}

		internal void SetProp(string blockName, string propName, string value)
		{
			this._model.SetProp(blockName, propName, value);
		}

		public override bool CheckInputData()
		{
			// Only waveform node 0 must be validly connected; the tone list on node 1 is optional.
			if (this.pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid)
				return true;
			else
				return false;
		}

		public override bool CheckInputDataType(int Index, System.Type DataType)
		{
			// Index 1 accepts only a CW tone list; every other index accepts a real or complex
			// waveform.
			if (Index == 1)	// There should only be one line...
				return (DataType == typeof(WireDataTypes.WD_CWTone_List));
			else
				return	(DataType == typeof(WireDataTypes.WD_WaveformReal)) ||
						(DataType == typeof(WireDataTypes.WD_WaveformComplex));
		}

		public override bool CheckSetup()
		{
			if (this._model != null)
				return true;
			else
				return false;
		}

		#region Other Public Methods

        public void CreateModel(string fileName)
        {
            this._model = new GenericSimulation(fileName);

            // force string titles to be title case
            string strOutputUnit = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(this._model.InterfaceInfo.OutputUnit);
            string strInputUnit = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(this._model.InterfaceInfo.InputUnit);

            this.outLabel.Text = (strOutputUnit.Length > 0 ? "Out: " + strOutputUnit : "");
            this.inLabel.Text = (strInputUnit.Length > 0 ? "In: " + strInputUnit : "");

            // Check for a tessitura global

            try
            {
                // A global's presence is detected only by whether reading it throws; any exception
                // counts as absent.
                GetProp("GLOBAL", "tessitura");
                _has_tessitura = true;
            }
            catch (Exception)
            {
                _has_tessitura = false;
            }

            // This must run after _model is assigned so the placeholders reflect the new model's
            // domains; _SetupGlobals then shows the matching fields.
            this._ClearDisplayedGlobals();
            this._SetupGlobals();
        }

		public override WireData GetOutputData(int Index)
		{
			// Index is ignored: every output index returns the same object.
			return _output_samples;
		}
		
		public override Color GetOutputDataColor(int Index)
		{
			return this.GetOutputData(Index).WireColor;
		}
		
		public override bool GetOutputDataReady(int Index)
		{
			return this.GetOutputData(Index).DataReady;
		}
		
		public override System.Type GetOutputDataType(int Index)
		{
			return this.GetOutputData(Index).GetType();
		}

		public override bool ProcessData()
		{
			// Do not directly call the _RunModel function.
			// Keep this layer of indirection to avoid a deadlock
			// when a user-defined model has a modal dialog
			// Mono's EndInvoke waits forever on the control's own thread: run directly there.
			if (this.InvokeRequired) this.EndInvoke(this.BeginInvoke(this._CallRunModel)); else this._CallRunModel();

			// _RunModel sets DataReady true on success and false when it catches an exception, so
			// this reports whether the run succeeded.
			return this._output_samples.DataReady;
		}

		#endregion

		#region Model Displayed Globals

		// _ClearDisplayedGlobals
		// -- to show some default globals
		// -- potentially set in the settings when there is no model loaded
		private void _ClearDisplayedGlobals()
		{
			// With mixed domains the derived quantity is shown as a formula: for a digital input
			// with analog output, dt appears as "1 / (OSR * fclk)". With equal domains or no
			// model, both are plain names.
			if (this._model != null && this._model.InterfaceInfo.InputDomain != this._model.InterfaceInfo.OutputDomain)
			{
				if (this._model.InterfaceInfo.InputDomain == SignalDomain.Digital)
				{
					this.displayedDt    = "1 / (OSR * fclk)";
					this.displayedFclk  = "fclk";
				}
				else
				{
					this.displayedDt    = "dt";
					this.displayedFclk  = "1 / (OSR * dt)";
				}
			}
			else
			{
				this.displayedDt   = "dt";
				this.displayedFclk = "fclk";
			}

			this.displayedOsr = "OSR";
			this.displayedTessitura = "tessitura";
		}

		// PullDisplayedGlobals
		// -- to update the displayed globals using model-defined values
		public void _PullDisplayedGlobals()
		{
			// The globals read depend on the domains: analog to analog reads dt only, mixed
			// domains read dt, fclk and OSR, and digital to digital reads fclk only.
			if (this._model.InterfaceInfo.InputDomain == SignalDomain.Analog)
			{
				if (this._model.InterfaceInfo.OutputDomain == SignalDomain.Analog)
				{
					this.displayedDt = this._cleanSciNotation(GetProp("GLOBAL", "dt"));
				}
				else
				{
					this.displayedDt = this._cleanSciNotation(GetProp("GLOBAL", "dt"));
					this.displayedFclk = this._cleanSciNotation(GetProp("GLOBAL", "fclk"));
					this.displayedOsr = this._cleanSciNotation(GetProp("GLOBAL", "OSR"));
				}
			}
			else if (this._model.InterfaceInfo.OutputDomain == SignalDomain.Analog)
			{
				this.displayedDt = this._cleanSciNotation(GetProp("GLOBAL", "dt"));
				this.displayedFclk = this._cleanSciNotation(GetProp("GLOBAL", "fclk"));
				this.displayedOsr = this._cleanSciNotation(GetProp("GLOBAL", "OSR"));
			}
			else
			{
				this.displayedFclk = this._cleanSciNotation(GetProp("GLOBAL", "fclk"));
			}

			if (this._has_tessitura)
				this.displayedTessitura = this._cleanSciNotation(GetProp("GLOBAL", "tessitura"));

			// The open settings form is refreshed so it shows the values just pulled.
			if (this._frm_settings != null)
				this._frm_settings._SetupGlobals();
		}

		// Clean up scientific notation
		// -- but be sure to not remove the tenth place when displaying exact machine precision,
		//    ex. 2.5000000000000001e-011
		private string _cleanSciNotation(string dirtyNumber)
		{
			// Example: "2.5000000000000001E-011" is lowercased and split at 'e', and the
			// 18-character mantissa is cut to its first 8 characters, giving "2.500000e-011". A
			// string without exactly one 'e', or with a mantissa of 8 characters or fewer, is
			// returned lowercased and otherwise unchanged.
			dirtyNumber = dirtyNumber.ToLower();
			string[] foundE = dirtyNumber.Split('e');
			if (foundE.Length == 2 && foundE[0].Length > 8)
				return foundE[0].Substring(0, 8) + "e" + foundE[1];
			else
				return dirtyNumber;
		}

		// DisplayedGlobal
		// -- to return the displayed global so the settings form can use it
		public string DisplayedGlobal(string propName)
		{
			// Names are matched case-sensitively; an unknown name returns an empty string.
			if ("dt".Equals(propName))
			{
				return this.displayedDt;
			}
			else if ("fclk".Equals(propName))
			{
				return this.displayedFclk;
			}
			else if ("OSR".Equals(propName))
			{
				return this.displayedOsr;
			}
			else if ("tessitura".Equals(propName))
			{
				return this.displayedTessitura;
			}

			return "";
		}
		#endregion

		#region Private Methods

		private void _AssignGlobalsAtRun(double fclk, double dt)
		{
			// _RunModel starts both values at -1, so a value of zero or less means the model did
			// not report it and the global is left as it is.
			if (dt > 0.0)
			{
				this.displayedDt = this._cleanSciNotation(dt.ToString());
				// The cleaned, shortened string is what gets written back to the model, so the
				// stored global has at most eight mantissa characters.
				this.SetProp("GLOBAL", "dt", this.displayedDt);
				// The text box is chosen to match _SetupGlobals: dt sits in the first field for
				// analog input and in the second otherwise.
				if (Model.InterfaceInfo.InputDomain == SignalDomain.Analog)
					this.txtgp1.Text = this.displayedDt;
				else
					this.txtgp2.Text = this.displayedDt;
			}

			if (fclk > 0.0)
			{
				this.displayedFclk = this._cleanSciNotation(fclk.ToString());
				this.SetProp("GLOBAL", "fclk", this.displayedFclk);
				// fclk is in the first field for digital input and in the second otherwise.
				if (Model.InterfaceInfo.InputDomain == SignalDomain.Digital)
					this.txtgp1.Text = this.displayedFclk;
				else
					this.txtgp2.Text = this.displayedFclk;
			}
		}

		private void _SetupGlobals()
		{
			if (this.Model != null)
			{
				this.lblgp1.Visible = true;
				this.txtgp1.Visible = true;
				// The label's Name is also changed to the quantity, and the Text is built from
				// that Name.
				if (Model.InterfaceInfo.InputDomain == SignalDomain.Analog)
					this.lblgp1.Name = "dt";
				else
					this.lblgp1.Name = "fclk";
				this.lblgp1.Text = this.lblgp1.Name + " : ";
				this.txtgp1.Text = "";

				// The second field is shown only when the domains differ, because only then are
				// both dt and fclk meaningful.
				if (Model.InterfaceInfo.InputDomain != Model.InterfaceInfo.OutputDomain)
				{
					this.lblgp2.Visible = true;
					this.txtgp2.Visible = true;
					if (Model.InterfaceInfo.InputDomain == SignalDomain.Digital)
						this.lblgp2.Name = "dt";
					else
						this.lblgp2.Name = "fclk";
					this.lblgp2.Text = this.lblgp2.Name + " : ";
					this.txtgp2.Text = "";
				}
			}
			else
			{
				// With no model loaded, all four global fields are hidden.
				this.lblgp1.Visible = false;
				this.lblgp2.Visible = false;
				this.txtgp1.Visible = false;
				this.txtgp2.Visible = false;
			}
		}

		// react when run-button clicked...
		private void _RunModel()
		{
			// create a local temporary copy of the input data for safekeeping
			WD_Samples tmpInput = (WD_Samples)this.pnlInput.Node(0).Data;

			#region Samples to sim data

			// The busy message is kept so it can be passed back to SetMessage after a successful
			// run; on failure an error message replaces it.
			StatusMessage progress = this.StatusNotify.SetMessage(new StatusMessage(string.Concat("Running ", this._model.Name, " ADC model..."), StatusConstants.Busy));

			// Complex is chosen only when the input is a WD_WaveformComplex; any other sample type
			// is sent as real.
			SignalFormat tmpFormat = SignalFormat.Real;

			if (tmpInput is WD_WaveformComplex)
				tmpFormat = SignalFormat.Complex;


			try
			{
				// So, all of the Motif models have a Reload menu option that calls Motif's
				// Reload configuration in RTFileMenuOptions set to FileReload. Rather than
				// allow this in the block, I've allowed them to reload Motif before
				// the run-simulation command, which shouldn't have had any noticeable affect
				// on the user since Motif is set on automatic recompilation...
				if (this._reload)
				{
					this._model.Reload();
				}

				#region Call ADC model here...
				// Convert.ToInt32 throws OverflowException for lengths beyond Int32; that
				// exception, like any model failure, is handled by the catch below.
				AnalogData simIn = new AnalogData(
					new SignalHeader
						(
							"",		// Group Name
							0,		// Index
							Convert.ToInt32(tmpInput.Length)	// Length
						),
						tmpInput.Data,
						tmpFormat,
						tmpInput.get_SampleFreq(DotNETRoutines.Constants.FreqUnits.Hz)
					);
				// The model writes any clock values it picks through the ref arguments; -1 means
				// none was reported.
				double tmpfclk = -1.0;
				double tmpdt = -1.0;

				AnalogData simOut = _model.Run(simIn, ref tmpfclk, ref tmpdt);

				this._AssignGlobalsAtRun(tmpfclk, tmpdt);

				// Displayed globals are pulled only when the model reported at least one clock
				// value.
				if(tmpfclk > 0.0 || tmpdt > 0.0)
					this._PullDisplayedGlobals();
				#endregion Call ADC model here...

				// ...make a local new instance of wire data...
				if (simOut.Format == SignalFormat.Complex)
					this._output_samples = new WD_WaveformComplex();
				else
					this._output_samples = new WD_WaveformReal();

				// ...set all of the properties for the local object, being sure not to make
				this._output_samples.ThrowDataChangedEvent = false;
				// ...extra calls from the data-reset condition...
				this._output_samples.SetDataReady(false);
				// The output sample rate in Hz comes from the simulation result, not from the
				// input wave.
				this._output_samples.set_SampleFreq(DotNETRoutines.Constants.FreqUnits.Hz, simOut.SampleFrequency);
				this._output_samples.InitData(simOut.Data);
				
				this._output_samples.ThrowDataChangedEvent = true;
				// ...then set the data to ready and throw event for all connections...
				this._output_samples.SetDataReady(true);

				#endregion Samples to sim data
				this.StatusNotify.SetMessage(progress);
			}
			catch (Exception e)
			{
				// If the exception came before the new output object was made, this clears the
				// previous run's output, so ProcessData returns false in either case.
				this._output_samples.SetDataReady(false);
				this.StatusNotify.SetMessage(new StatusMessage(string.Concat(e.Message, System.Environment.NewLine, e.StackTrace), StatusConstants.Error));
			}
		}

		// react when main titlebar is changed at run-settings...
		public void SetCaption()
		{
			// Once a model is loaded, the header shows its selected mode name.
			if (this._model != null)
				this.pnlHeader.Caption = "Generic Model : " + this._model.SelectedMode.Name;
			else
				this.pnlHeader.Caption = "Generic Model";
		}
		#endregion

		#region Drawing & Control Routines / Routers

		private void ToolButton_Click(object sender, System.EventArgs e)
		{
			// The clicked button's position in the toolbar is compared with the _ToolButtons
			// values.
			int btn_index = this.fbTop.Items.IndexOf((FlatBarButton)sender);

			if (btn_index == (int)_ToolButtons.Settings)
			{
				// An existing form is activated instead of opening a second one.
				if (this._frm_settings == null)
				{
					this._frm_settings = new frmGenModel(this);
					this._frm_settings.Closed += new System.EventHandler(this._frm_settings_Closed);
					this._frm_settings.LoadingSettings += new CustomForms.SettingsForm.LoadingSettingsEventHandler(this._frm_settings_LoadingSettings);

					this._frm_settings.Show();
				}
				else
					this._frm_settings.Activate();
			}
		}

		private void fbTop_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The rectangle is one pixel smaller than the client area so the right and bottom
			// edges are drawn inside it; corners use radius 4.
			System.Drawing.Drawing2D.GraphicsPath gPath = Routines.GetRoundedRectangle(new Rectangle(0, 0, this.fbTop.ClientSize.Width - 1, this.fbTop.ClientSize.Height - 1), 4);

			e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			e.Graphics.DrawPath(System.Drawing.Pens.DarkGray, gPath);

			gPath.Dispose();
		}

		private void _frm_settings_Closed(object sender, System.EventArgs e)
		{
			// Disposing the form and clearing the field lets the next Settings click create a new
			// one.
			this._frm_settings.Dispose();
			this._frm_settings = null;
		}

		private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
		{
			// The debug group and the reload checkbox are shown and set only when debugging is
			// allowed.
			this._frm_settings.gbDebug.Visible = this._allow_debug;
			this._frm_settings._SetupGlobals();

			if (this._allow_debug)
				this._frm_settings.chkReload.Checked = this._reload;
		}

		#endregion

		#region Overridden Base-Block Methods

		protected override void OnNodeDataChange(Object Sender, NodeEventArgs e)
		{
			// exit routine if the model is not loaded or has no tessitura...
			if (this._model == null || !this._has_tessitura)
				return;

			// Only a connected node 1 on the input panel is handled; waveform changes on node 0
			// are ignored here.
			if (Sender == this.pnlInput && e.Index == 1 && e.Node.ConnectState != PortNode.NodeConnectState.NoConnect)
			{
				// so far so good, the node connections has been checked...
				// parse cw tones...
				if (e.Node.Data is WireDataTypes.WD_CWTone_List)
				{
					WD_CWTone_List tmpTones = (WD_CWTone_List)e.Node.Data;
					double maxTone = 0.00;

					// The enabled tone with the largest absolute frequency wins and keeps its
					// sign: enabled tones at 1e6 and -3e6 give -3e6. Coherent lists compare
					// coherent frequencies, and with no enabled tones the value stays 0.
					if (tmpTones.Coherent)
					{
						for (int i = 0; i <= tmpTones.Tones.Count - 1; i++)
						{
							double tFreq = tmpTones.Tones[i].GetCoherentFrequency(DotNETRoutines.Constants.FreqUnits.Hz);
							if ((tmpTones.Tones[i].Enabled == true) && (Math.Abs(tFreq) > Math.Abs(maxTone)))
								maxTone = tFreq;
						}
					}
					else
					{
						for (int i = 0; i <= tmpTones.Tones.Count - 1; i++)
						{
							double tFreq = tmpTones.Tones[i].GetFrequency(DotNETRoutines.Constants.FreqUnits.Hz);
							if ((tmpTones.Tones[i].Enabled == true) && (Math.Abs(tFreq) > Math.Abs(maxTone)))
								maxTone = tFreq;
						}
					}

					// you have the max tone, let's set the global...
					this.SetProp("GLOBAL", "tessitura", maxTone.ToString());
					// The value is read back from the model and cleaned for display; this also
					// refreshes an open settings form.
					this._PullDisplayedGlobals();

					// let's update the form if it is loaded...
					if (this._frm_settings != null)
						this._frm_settings._SetupGlobals();
				}
			}
		}
		#endregion
		#region Call Save and Load Configuration

		protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			bool retVal = false;

			// Nothing is read unless the base block loads first; any exception, such as a missing
			// FileName element, returns false but keeps a model already created.
			if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try
				{
					string fName = xmlElem["FileName"].FirstChild.Value;

					// if this signal block can be debugged,
					// read the reload flag from xml...
					if (this._allow_debug)
					{
						System.Xml.XmlElement xmlDbg = xmlElem["debug"];
						if (xmlDbg != null)
						{
							this._reload = Convert.ToBoolean(xmlDbg.GetAttribute("reload"));
						}
					}

					// An empty file name leaves the block with no model, so the mode and
					// properties are skipped.
					if (fName != string.Empty)
						this.CreateModel(fName);

					if (this._model != null)
					{
						int i;

						System.Xml.XmlElement xmlSim = xmlElem["sim"];
						if (xmlSim != null)
						{
							// ModelProperties is read only after the mode is restored, matching
							// the order in which OnSaveConfig writes them.
							this._model.SelectedModeIndex = Convert.ToInt32(xmlSim.GetAttribute("mode"));

							#region Read Mode Properties

							SimulationPropertyList tmpProps = this._model.ModelProperties;
							System.Xml.XmlNodeList xmlProps = xmlSim["props"].GetElementsByTagName("prop");

							// Properties are matched by position: extra saved entries are ignored
							// and missing ones keep their values. Each matched value is stored on
							// the property, but only writable ones are pushed to the model.
							for (i = 0; i <= tmpProps.Count - 1; i++)
							{
								if (i < xmlProps.Count)
								{
									System.Xml.XmlElement aXML = (System.Xml.XmlElement)xmlProps[i];
									tmpProps[i].Value = aXML.GetAttribute("value");
									if (tmpProps[i].CanWrite)
										this.SetProp(tmpProps[i].BlockName, tmpProps[i].InternalName, tmpProps[i].Value);
								}
							}
							#endregion
						}
					}

					retVal = true;
				}
				catch (Exception)
				{
					// do nothing...
				}
			}

			return retVal;
		}

		protected override bool OnSaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			// The base result is ignored and this method always returns true.
			base.OnSaveConfig(xmlConfig, xmlElem);

			string fName;
			if (this._model != null)
				fName = this._model.FileName;
			else
				fName = "";

			// write-out the model fileName (if any)
			xmlElem.AppendChild(xmlConfig.CreateElement("FileName")).AppendChild(xmlConfig.CreateTextNode(fName));
			// ...if debugging is enabled, we need to find the reload flag...
			if (this._allow_debug)
			{
				System.Xml.XmlElement xmlDbg = xmlConfig.CreateElement("debug");
				xmlDbg.SetAttribute("reload", this._reload.ToString());
				xmlElem.AppendChild(xmlDbg);
			}

			if (this._model != null)
			{
				System.Xml.XmlElement xmlSim = xmlConfig.CreateElement("sim");
				System.Xml.XmlElement xmlProps = xmlConfig.CreateElement("props");

				xmlSim.SetAttribute("mode", this._model.SelectedModeIndex.ToString());
				// One prop element is written per model property in enumeration order;
				// OnLoadConfig matches them back by index.
				foreach (SimulationProperty prop in this._model.ModelProperties)
					((System.Xml.XmlElement)xmlProps.AppendChild(xmlConfig.CreateElement("prop"))).SetAttribute("value", prop.Value);
				xmlSim.AppendChild(xmlProps);

				xmlElem.AppendChild(xmlSim);
			}

			return true;
		}
		#endregion

		#region NotifyRemove
		protected override void NotifyRemove()
		{
			// Closing the form raises its Closed handler, which disposes it and clears the field.
			if (this._frm_settings != null)
				this._frm_settings.Close();
		}
		#endregion
	}
}
