/*
 * Turns one sample stream into two outputs: output 0 carries magnitude or power and output 1
 * carries phase. ProcessData reads the input node and splits complex data into real and imaginary
 * arrays. It then fills only the outputs flagged in _output_enabled, according to _power_mode,
 * _log_mode and _phase_mode. A single settings window moves those four fields in both directions
 * through its LoadingSettings and ValidatingSettings events. The same fields are written to and
 * read from XML config as enum names. _SetOutputEnables mirrors the enable flags onto the two
 * output nodes whenever settings or config change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Windows.Forms;
using RALDAREN;
using RALDAREN.Scripting;
using BaseBlockControls;
using DataTypes;
using WireDataTypes;
using Ana=RALDAREN.Signal.Analysis.adianalysis;
using System.Diagnostics;
using CustomForms;
using CustomDrawing;
using System.Reflection;

namespace ProcessBlockControls
{
	/// <summary>
	/// Signal Block for calculating power and phase of input samples.
	/// </summary>
	[DisplayInfo("Power / Phase", "Outputs power and/or phase of input samples.", "Processes")]
	public class PB_Power : ProcessBlock
	{
		#region Enums

		private enum _PowerMode
		{
			Magnitude,
			Power
		}

		private enum _PhaseMode
		{
			Degrees,
			Radians
		}

		private enum _LogMode
		{
			_10Log,
			_20Log
		}

		private enum _ToolButtons
		{
			Settings
		}
		#endregion

		#region Data Members

		/// <summary>
		/// Chooses whether output 0 holds the raw magnitude or a logarithmic power value.
		/// </summary>
		private PB_Power._PowerMode _power_mode;
		private PB_Power._PhaseMode _phase_mode;
		/// <summary>
		/// Picks which log routine power mode uses for real input: _10Log maps to Ana.dB2 and
		/// _20Log to Ana.dB.
		/// </summary>
		private PB_Power._LogMode _log_mode;
		/// <summary>
		/// Index 0 is the magnitude/power output and index 1 is the phase output; ProcessData
		/// replaces both entries on every run.
		/// </summary>
		private WireData[] _output_samples;
		/// <summary>
		/// Runs parallel to _output_samples; a false entry leaves that output not ready and
		/// disables its node.
		/// </summary>
		private bool[] _output_enabled;
		/// <summary>
		/// Null whenever no settings window is open; the Closed handler resets it, which is how
		/// ToolButton_Click allows only one window.
		/// </summary>
		private frmPowerSettings _frm_settings = null;
		/// <summary>
		/// While false, OnNodeAdd skips _SetOutputEnables, so node changes during construction or
		/// config loading don't apply half-set flags.
		/// </summary>
		private bool _loaded;
		#endregion

		#region Constructors/Disposer
		public PB_Power()
		{
			InitializeComponent();

			// Set the tool buttons.
			Bitmap toolimages = (Bitmap)Bitmap.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ProcessBlockControls.ToolButtons.bmp"));

			// Button i takes the 16-pixel-wide slice of the strip that starts at x = i*16, so its
			// array position must match its image position and its _ToolButtons value.
			FlatBarButton[] buttons = new FlatBarButton[] {new FlatBarButton()};
			buttons[0].Name = "fbSettings";
			buttons[0].ToolTipText = "Settings...";

			for(int i=0; i<=buttons.Length-1; i++)
			{
				buttons[i].Image = toolimages.Clone(new Rectangle(i*16,0,16,16),System.Drawing.Imaging.PixelFormat.Undefined);
				buttons[i].BackColor = fbTop.BackColor;
				buttons[i].OutlineColor = pnlHeader.ForeColor;
				buttons[i].SelectColor = pnlHeader.BackColor;
				buttons[i].Size = new Size(24,24);
				buttons[i].Text = "";
				buttons[i].Click += new EventHandler(this.ToolButton_Click);
				fbTop.Items.Add(buttons[i]);
			}

			_power_mode = _PowerMode.Power;
			_phase_mode = _PhaseMode.Degrees;
			_log_mode = _LogMode._20Log;

			// Both outputs start as empty WD_Samples so the Get*Output* overrides have an object
			// to query before the first ProcessData.
			_output_samples = new WireData[]{new WD_Samples(), new WD_Samples()};
			_output_enabled = new Boolean[]{true, true};
			_SetOutputEnables();

			// Set last so OnNodeAdd ignores node events raised while the designer code builds the
			// panels.
			_loaded = true;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required by the Windows.Forms Designer. DO NOT MODIFY.
		/// </summary>
		private System.ComponentModel.Container components = null;
		internal CustomForms.FlatBar fbTop;

		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.fbTop = new CustomForms.FlatBar();
			this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
			this.pnlOutline.SuspendLayout();
			this.pnlClient.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlOutput
			//
			this.pnlOutput.Location = new System.Drawing.Point(110, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.NodeCount = 2;
			this.pnlOutput.NodeMaxCount = 2;
			this.pnlOutput.NodeMinCount = 2;
			this.pnlOutput.Size = new System.Drawing.Size(17, 48);
			//
			//pnlInput
			//
			this.pnlInput.Location = new System.Drawing.Point(- 1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			//
			//pnlOutline
			//
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(128, 64);
			//
			//pnlResizer
			//
			this.pnlResizer.Location = new System.Drawing.Point(16, 72);
			this.pnlResizer.Name = "pnlResizer";
			//
			//pnlClient
			//
			this.pnlClient.Controls.Add(this.fbTop);
			this.pnlClient.DockPadding.All = 8;
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(96, 48);
			//
			//pnlHeader
			//
			this.pnlHeader.Caption = "Power / Phase";
			this.pnlHeader.Location = new System.Drawing.Point(- 1, - 1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(128, 17);
			//
			//fbTop
			//
			this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.fbTop.Location = new System.Drawing.Point(8, 8);
			this.fbTop.Name = "fbTop";
			this.fbTop.ShowToolTips = true;
			this.fbTop.ShowTopBorder = false;
			this.fbTop.Size = new System.Drawing.Size(80, 28);
			this.fbTop.TabIndex = 2;
			//
			//PB_Power
			//
			this.Name = "PB_Power";
			this.Size = new System.Drawing.Size(128, 64);
			this.pnlOutline.ResumeLayout(false);
			this.pnlClient.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Signal Block Abstract Member Overrides
		public override bool CheckInputData()
		{
			// check for anything hooked up to the input samples
			return pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid;
		}
		/// <summary>
		/// Index is ignored; any WD_Samples or subclass, real or complex, is accepted on the single
		/// input.
		/// </summary>
		public override bool CheckInputDataType(int Index, System.Type DataType)
		{
			return (DataType == typeof(WD_Samples)) || DataType.IsSubclassOf(typeof(WD_Samples));
		}
		public override WireData GetOutputData(int Index)
		{
			// An index past the two outputs gets a fresh default WireData, so the color, ready and
			// type queries below never index out of range.
			if (Index < _output_samples.Length)
				return _output_samples[Index];
			return new WireData();
		}
		public override System.Drawing.Color GetOutputDataColor(int Index)
		{
			return (this.GetOutputData(Index)).WireColor;
		}
		public override bool GetOutputDataReady(int Index)
		{
			return (this.GetOutputData(Index)).DataReady;
		}
		public override System.Type GetOutputDataType(int Index)
		{
			return this.GetOutputData(Index).GetType();
		}
		public override bool ProcessData()
		{
			WD_Samples input;
			WD_Samples output;
			double[] datareal;
			double[] dataimag;
			double[] dataout;
			// Kept so the block's previous status can be restored after the busy messages, but
			// only on success.
			StatusMessage initmessage = this.StatusNotify.Message;
			input = (WD_Samples)pnlInput.Node(0).Data;
			// Both outputs are replaced with fresh, not-ready real waveforms at the input's sample
			// rate, so a disabled or failed output never keeps stale data.
			for(int i=0; i<=_output_samples.Length-1; i++)
			{
				output = new WD_WaveformReal();
				output.SampleFreq = input.SampleFreq;
				output.SetDataReady(false);
				_output_samples[i] = output;
			}
				// A zero-length input skips all processing and falls through to the error status
				// and false.
				if (input.Length > 0)
				{
					// Convert.ToInt32(SampleCount-1)+1 is just SampleCount; for 1000 samples each
					// array holds 1000 doubles.
					datareal = new Double[Convert.ToInt32((input.SampleCount-1))+1];
					dataimag = new Double[Convert.ToInt32((input.SampleCount-1))+1];

					// For real input, dataimag stays all zeros, so Mag yields the absolute value
					// and Phase sees a zero imaginary part.
					if (input is WD_SamplesComplex)
						Ana.ComplexSplit(ref input.Data[0], ref datareal[0], ref dataimag[0], Convert.ToInt32((input.SampleCount)));
					else
						System.Array.Copy(input.Data, datareal, input.SampleCount);
					try
					{
						//Power
						if (input is WD_SamplesComplex)
						{
							if (_output_enabled[0])
							{
								output = (WD_Samples)_output_samples[0];
								dataout = new Double[Convert.ToInt32((input.SampleCount-1))+1];
								this.StatusNotify.SetMessage(new StatusMessage("Calculating magnitude of complex input data.",StatusConstants.Busy));
								Ana.Mag(ref dataout[0],ref datareal[0],ref dataimag[0],dataout.Length);
								// The complex path applies Ana.dB for power and does not consult
								// _log_mode.
								switch (_power_mode)
								{
									case _PowerMode.Magnitude:
										output.InitData(dataout);
										break;
									case _PowerMode.Power:
										this.StatusNotify.SetMessage(new StatusMessage("Calculating power (dB) of complex input data.",StatusConstants.Busy));
										// Converts in place: source and destination are the same
										// buffer.
										Ana.dB(ref dataout[0],ref dataout[0],dataout.Length);
										output.InitData(dataout);
										break;
								}
								output.SetDataReady(true);
							}
							//Phase
							if(_output_enabled[1])
							{
								output = (WD_Samples)_output_samples[1];
								dataout = new Double[Convert.ToInt32((input.SampleCount-1))+1];
								this.StatusNotify.SetMessage(new StatusMessage("Calculating phase of complex input data.",StatusConstants.Busy));
								// The last argument is 1 for degrees and 0 for radians.
								Ana.Phase(ref dataout[0],ref datareal[0],ref dataimag[0],dataout.Length,Convert.ToInt16((_phase_mode==_PhaseMode.Degrees)?1:0));
								output.InitData(dataout);
								output.SetDataReady(true);
							}
						}
						else
						{
							if (_output_enabled[0])
							{
								output = (WD_Samples)_output_samples[0];
								dataout = new Double[Convert.ToInt32((input.SampleCount-1))+1];
								Ana.Mag(ref dataout[0],ref datareal[0],ref dataimag[0],dataout.Length);
								switch (_power_mode)
								{
									case _PowerMode.Magnitude:
										output.InitData(dataout);
										break;
									case _PowerMode.Power:
										this.StatusNotify.SetMessage(new StatusMessage("Calculating power (dB) of complex input data.",StatusConstants.Busy));
										// _10Log selects Ana.dB2 and _20Log selects Ana.dB,
										// matching the two radio buttons in the settings form.
										switch(_log_mode)
										{
											case _LogMode._10Log:
												Ana.dB2(ref dataout[0],ref dataout[0],dataout.Length);
												output.InitData(dataout);
												break;
											case _LogMode._20Log:
												Ana.dB(ref dataout[0],ref dataout[0],dataout.Length);
												output.InitData(dataout);
												break;
										}
										break;
								}
								output.SetDataReady(true);
							}
							//Phase
							if(_output_enabled[1])
							{
								output = (WD_Samples)_output_samples[1];
								dataout = new Double[Convert.ToInt32((input.SampleCount-1))+1];
								this.StatusNotify.SetMessage(new StatusMessage("Calculating phase of input data.",StatusConstants.Busy));
								Ana.Phase(ref dataout[0],ref datareal[0],ref dataimag[0],dataout.Length,Convert.ToInt16((_phase_mode==_PhaseMode.Degrees)?1:0));
								output.InitData(dataout);
								output.SetDataReady(true);
							}
						}
						this.StatusNotify.SetMessage(initmessage);
						return true;
					}
					catch(Exception){}
				}
			this.StatusNotify.SetMessage(new StatusMessage("Error calculating power or phase.",StatusConstants.Error));
			return false;
		}
		#endregion

		#region Event Handlers

		private void ToolButton_Click(object sender, EventArgs e)
		{
			// The button's position in fbTop.Items is compared with the enum value, so Settings
			// must stay the first button added.
			if(fbTop.Items.IndexOf((FlatBarButton)sender)== (int)PB_Power._ToolButtons.Settings)
			{
				if(_frm_settings == null) // don't allow more than one settings window; if it's already open, then just bring it to the front.
				{
					_frm_settings = new frmPowerSettings();
					_frm_settings.LoadingSettings += new SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
					_frm_settings.ValidatingSettings += new SettingsForm.ValidatingSettingsEventHandler(_frm_settings_ValidatingSettings);
					_frm_settings.Closed += new EventHandler(_frm_settings_Closed);
					_frm_settings.Show();
				}
				else
					_frm_settings.Activate();
			}
		}
		private void fbTop_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The path is inset by one pixel so its right and bottom edges fall inside the client
			// area; it is disposed after drawing.
			GraphicsPath outlinepath = Routines.GetRoundedRectangle(new Rectangle(0,0,fbTop.ClientSize.Width-1,fbTop.ClientSize.Height-1), 4);
			e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			e.Graphics.DrawPath(Pens.DarkGray, outlinepath);
			outlinepath.Dispose();
		}
		/// <summary>
		/// Copies the current modes and enable flags into the form's controls before it is shown.
		/// </summary>
		private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
		{
			_frm_settings.chkOutput1.Checked = _output_enabled[0];
			switch (_power_mode)
			{
				case _PowerMode.Magnitude:
					_frm_settings.rbMagnitude.Checked = true;
					break;
				case _PowerMode.Power:
					_frm_settings.rbPower.Checked = true;
					break;
			}
			switch(_log_mode)
			{
				case _LogMode._10Log:
					_frm_settings.rb10Log.Checked = true;
					break;
				case _LogMode._20Log:
					_frm_settings.rb20Log.Checked = true;
					break;
			}
			_frm_settings.chkOutput2.Checked = _output_enabled[1];
			if (_phase_mode == PB_Power._PhaseMode.Radians)
				_frm_settings.rbRadians.Checked = true;
			else
				_frm_settings.rbDegrees.Checked = true;
		}
		/// <summary>
		/// Reads the form back into the fields, then pushes the enable flags to the nodes and
		/// signals a data change so downstream blocks can reprocess.
		/// </summary>
		private void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
		{
			_output_enabled[0] = _frm_settings.chkOutput1.Checked;
			if (_frm_settings.rbMagnitude.Checked)
				_power_mode = PB_Power._PowerMode.Magnitude;
			else
				_power_mode = PB_Power._PowerMode.Power;
			if (_frm_settings.rb10Log.Checked)
				_log_mode = PB_Power._LogMode._10Log;
			else
				_log_mode = PB_Power._LogMode._20Log;
			_output_enabled[1] = _frm_settings.chkOutput2.Checked;
			if (_frm_settings.rbRadians.Checked)
				_phase_mode = _PhaseMode.Radians;
			else
				_phase_mode = _PhaseMode.Degrees;
			_SetOutputEnables();
			NotifyDataChange();
		}
		private void _frm_settings_Closed(object sender, EventArgs e)
		{
			_frm_settings.Dispose();
			_frm_settings = null;
		}
		#endregion

		#region Private Routines
		/// <summary>
		/// Only acts when exactly two output nodes exist; the refresh runs either way so the block
		/// repaints.
		/// </summary>
		private void _SetOutputEnables()
		{
			if (pnlOutput.NodeCount == 2)
			{
				pnlOutput.Node(0).Enabled = _output_enabled[0];
				pnlOutput.Node(1).Enabled = _output_enabled[1];
			}
			this.Refresh();
		}
		#endregion

		#region Overriden Methods
		protected override void OnNodeAdd(object Sender, BaseBlockControls.NodeEventArgs e)
		{
			if ((Sender == pnlOutput) && _loaded)
				this._SetOutputEnables();
			base.OnNodeAdd (Sender, e);
		}
		protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			XmlElement xmlpower;
			XmlElement xmlphase;
			bool ret = false;

			// Cleared so node additions raised by base.OnLoadConfig don't apply the flags before
			// they are read.
			_loaded = false;
			if(base.OnLoadConfig (xmlConfig, xmlElem))
			{
				try
				{
					xmlpower = xmlElem["power"];
					// The current format keeps attributes on power and phase elements, and phase
					// is assumed present whenever power is; a missing phase element throws and the
					// load returns false.
					if (xmlpower != null)
					{
						_output_enabled[0] = Convert.ToBoolean(xmlpower.GetAttribute("enabled"));
						_power_mode = (_PowerMode)Enum.Parse(_power_mode.GetType(),xmlpower.GetAttribute("power_mode"));
						_log_mode = (_LogMode)Enum.Parse(_log_mode.GetType(), xmlpower.GetAttribute("log_mode"));
						xmlphase = xmlElem["phase"];
						_output_enabled[1] = Convert.ToBoolean(xmlphase.GetAttribute("enabled"));
						_phase_mode = (_PhaseMode)Enum.Parse(_phase_mode.GetType(), xmlphase.GetAttribute("phase_mode"));
					}
					else
					{//Preserve backward-compatibility of older saved config files
						// The older format stores only the two mode names as element text, so the
						// enable flags and _log_mode keep their current values.
						_power_mode = (_PowerMode)Enum.Parse(_power_mode.GetType(), xmlElem["power_mode"].FirstChild.Value);
						_phase_mode = (_PhaseMode)Enum.Parse(_phase_mode.GetType(), xmlElem["phase_mode"].FirstChild.Value);
					}
					ret = true;
				}
				catch(Exception){}
			}
			// Runs even after a failed load, so the node enables always match whatever flags ended
			// up set.
			this._SetOutputEnables();
			_loaded = true;
			return ret;
		}
		protected override bool OnSaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			XmlElement xmlChild;
			base.OnSaveConfig (xmlConfig, xmlElem);
			xmlChild = xmlConfig.CreateElement("power");
			xmlChild.SetAttribute("enabled",_output_enabled[0].ToString());
			// Enum names are written with ToString so that Enum.Parse in OnLoadConfig can read
			// them back.
			xmlChild.SetAttribute("power_mode",_power_mode.ToString());
			xmlChild.SetAttribute("log_mode",_log_mode.ToString());
			xmlElem.AppendChild(xmlChild);
			xmlChild = xmlConfig.CreateElement("phase");
			xmlChild.SetAttribute("enabled",_output_enabled[1].ToString());
			xmlChild.SetAttribute("phase_mode",_phase_mode.ToString());
			xmlElem.AppendChild(xmlChild);
			return true;
		}
		protected override void NotifyRemove()
		{
			// Closing the form raises its Closed event, which disposes it and clears the field.
			if (_frm_settings != null)
				_frm_settings.Close();
		}
		#endregion
	}
}
