/*
 * Holds number-format conversion settings (format, bit alignment, bit resolution, and convert and
 * weight flags) for a process block with one WD_Array input and output. The settings can be edited
 * through a toolbar Settings button, scripted through the Scriptable properties, or loaded from
 * and saved to XML config. The settings form is wired through its loading, validating and closed
 * events, which copy values into the form, back into the private fields, and then release the
 * form. ProcessData here only returns true and hands out mO_Array, so a subclass overrides
 * ProcessData to fill mO_Array from the input using these settings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using RALDAREN.Forms;
using RALDAREN.Scripting;
using RALDAREN.Signal;
using BaseBlockControls;
using CustomForms;
using WireDataTypes;

namespace ProcessBlockControls
{
	public class PB_NumberFormatter: ProcessBlock
	{
		#region Private Fields
		/// <summary>
		/// Returned by GetOutputData for every output index, so the output's color, ready state and
		/// type all come from whatever array this field currently holds.
		/// </summary>
		protected WD_Array mO_Array;

		/// <summary>
		/// Index of the Settings button in fbTop.Items, which ToolButton_Click compares against.
		/// </summary>
		private enum _ToolButtons { Settings = 0 }
		#endregion

		#region Constructors and Destructors
		public PB_NumberFormatter(): this("Number Formatter")
		{
		}

		protected PB_NumberFormatter(string format_name)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Initialize toolbar
			Bitmap toolbar_images = Image.FromStream(
				Assembly.GetExecutingAssembly().GetManifestResourceStream("ProcessBlockControls.ToolButtons.bmp")
				) as Bitmap;

			// This must be the first button added, so that its position in fbTop.Items is 0 and
			// matches _ToolButtons.Settings; it also takes image tile 0 from the strip.
			FlatBarButton btn = new FlatBarButton();
			btn.Name = "fbSettings";
			btn.ToolTipText = "Settings...";
			AddButton(btn, toolbar_images, 0);

			// Initialize settings
			_number_formats = (NumberFormat[]) Enum.GetValues(typeof(NumberFormat));
			// One display string per enum value; Length-1+1 is just Length.
			_format_strings = new string[ _number_formats.Length-1 + 1 ];
			IFormatProvider fp = new RALDAREN.Signal.Analysis.adianalysis.NumberFormatProvider();
			for(int i = 0; i <= (_number_formats.Length-1); i++)
			{
				// The display strings stay in the same order as _number_formats, so one
				// _format_index selects both the enum value and its text, both in the combo box
				// and in the XML config.
				_format_strings[i] = String.Format(fp, "{0}", _number_formats[i]);
			}
			// Both values default to 16 bits.
			_alignment = 16;
			_resolution = 16;

			// Initialize data
			mO_Array = new WD_Array();
			_format_name = format_name;

			// The flags are kept as ushort 1 or 0; Convert.ToUInt16(true) gives 1, so both start
			// enabled.
			_doConvert = Convert.ToUInt16(true);
			_doWeight = Convert.ToUInt16(true);
		}

		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer Generated Code
		private System.ComponentModel.Container components = null;
		internal FlatBar fbTop;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.fbTop = new FlatBar();
			this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 40);
			// 
			// pnlOutput
			// 
			this.pnlOutput.Location = new System.Drawing.Point(174, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new System.Drawing.Size(17, 40);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.fbTop);
			this.pnlClient.DockPadding.All = 8;
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(160, 40);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Number Formatter";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(192, 17);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(48, 68);
			this.pnlResizer.Name = "pnlResizer";
			// 
			// pnlOutline
			// 
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(192, 56);
			// 
			// fbTop
			// 
			this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.fbTop.Location = new System.Drawing.Point(8, 8);
			this.fbTop.Name = "fbTop";
			this.fbTop.ShowToolTips = true;
			this.fbTop.ShowTopBorder = false;
			this.fbTop.Size = new System.Drawing.Size(144, 28);
			this.fbTop.TabIndex = 3;
			// 
			// PB_NumberFormatter
			// 
			this.Name = "PB_NumberFormatter";
			this.Size = new System.Drawing.Size(192, 56);
			this.pnlClient.ResumeLayout(false);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public Properties
		public int Alignment
		{
			[Scriptable(Name="GetAlignment", Description="Gets the bit-alignment of the data.")]
			get { return _alignment; }
			[Scriptable(Name="SetAlignment", Description="Sets the bit-alignment of the data.")]
			set
			{
				_alignment = value;
				OnPropChanged(new EventArgs());
			}
		}

		public int Resolution
		{	
			[Scriptable(Name="GetResolution", Description="Gets the bit-resolution of the data.")]
			get { return _resolution; }
			[Scriptable(Name="SetResolution", Description="Sets the bit-resolution of the data.")]
			set
			{
				_resolution = value;
				OnPropChanged(new EventArgs());
			}
		}

		[CLSCompliant(false)]
		public NumberFormat NumberFormat
		{	
			get
			{
				// _format_index starts at 0, so the first enum value is the default format.
				return _number_formats[ _format_index ];
			}
			set
			{
				// A value not found in the list gives IndexOf -1, which Math.Max turns into 0, so
				// the format falls back to the first one instead of throwing.
				_format_index = Math.Max( Array.IndexOf(_number_formats, value), 0 );
				OnPropChanged(new EventArgs());
			}
		}

		public int NumberFormatInt32
		{	
			[Scriptable(Name="GetNumberFormat", Description="Gets the number format of the data.")]
			get
			{
				return (int)NumberFormat;
			}
			[Scriptable(Name="SetNumberFormat", Description="Sets the number format of the data.")]
			set
			{
				// The integer is cast to the enum and passed through the NumberFormat setter, so
				// an unknown number also ends up at index 0.
				NumberFormat = (NumberFormat)value;
				OnPropChanged(new EventArgs());
			}
		}

		[CLSCompliant(false)]
		public ushort doConvert
		{	
			get { return _doConvert; }
			set
			{
				_doConvert = value;
				OnPropChanged(new EventArgs());
			}
		}

		[CLSCompliant(false)]
		public ushort doWeight 
		{	
			get { return _doWeight; }
			set
			{
				_doWeight = value;
				OnPropChanged(new EventArgs());
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Called by every property setter; the settings form path does not call it and calls
		/// NotifyDataChange instead.
		/// </summary>
		protected virtual void OnPropChanged(EventArgs e)
		{}

		protected void AddButton(FlatBarButton button, Bitmap image_bmp, int image_index)
		{
			// Cuts 16x16 tile number image_index out of a horizontal strip, so index 2 takes the
			// pixels with x from 32 to 47.
			button.Image = (Image) image_bmp.Clone( new Rectangle(image_index*16, 0, 16, 16), PixelFormat.Undefined );

			button.BackColor = fbTop.BackColor;
			button.OutlineColor = pnlHeader.ForeColor;
			button.SelectColor = pnlHeader.BackColor;
			button.Size = new Size(24, 24);
			button.Text = "";

			button.Click += new EventHandler(ToolButton_Click);
			fbTop.Items.Add(button);
		}

		public override bool CheckInputData()
		{
			// Only input port 0 is checked for a valid connection.
			return ( ((PortNode) pnlInput.Node(0)).ConnectState == PortNode.NodeConnectState.ConnectValid );
		}

		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Accepts WD_Array or any subclass of it; the port index is not used.
			return( (DataType == typeof(WD_Array)) || (DataType.IsSubclassOf(typeof(WD_Array))) );
		}

		public override WireData GetOutputData(int Index)
		{
			return mO_Array;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return GetOutputData(Index).WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return GetOutputData(Index).DataReady;
		}

		public override System.Type GetOutputDataType(int Index)
		{
			return GetOutputData(Index).GetType();
		}

		public override bool ProcessData()
		{
			return true;
		}

		private void ToolButton_Click(object sender, EventArgs e)
		{
			// Settings button is a special case ... handled by base class
			int index = fbTop.Items.IndexOf(sender as FlatBarButton);
			// Settings is handled here and returns early; a click on any other button goes to
			// OnToolButtonClick with its position in the bar.
			if(index == (int) _ToolButtons.Settings)
			{
				// no settings form, create and register event handlers
				if(_frm_settings == null)
				{
					// Only one settings form exists at a time; a later click just activates it.
					_frm_settings = CreateSettingsForm();

					// Loading fills the controls from the fields, Validating copies the controls
					// back into the fields, and Closed releases the form.
					_frm_settings.LoadingSettings += new CustomForms.SettingsForm.LoadingSettingsEventHandler(_frm_settings_LoadingSettings);
					_frm_settings.ValidatingSettings += new CustomForms.SettingsForm.ValidatingSettingsEventHandler(_frm_settings_ValidatingSettings);
					_frm_settings.Closed += new EventHandler(_frm_settings_Closed);

					// The title comes from the constructor's name, for example "Number Formatter
					// Settings".
					_frm_settings.Text = _format_name + " Settings";
					_frm_settings.Show();
				}
				else
					_frm_settings.Activate();

				return;
			}

			OnToolButtonClick(index);
		}

		protected virtual void OnToolButtonClick(int index)
		{}

		protected virtual frmNumberFormat CreateSettingsForm()
		{
			return new frmNumberFormat();
		}

		private void fbTop_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Drawing2D.GraphicsPath rect = CustomDrawing.Routines.GetRoundedRectangle(
				new Rectangle(0, 0, fbTop.ClientSize.Width-1, fbTop.ClientSize.Height-1), 4);

			e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			e.Graphics.DrawPath(Pens.DarkGray, rect);
			rect.Dispose();
		}

		private void _frm_settings_LoadingSettings(object sender, System.ComponentModel.CancelEventArgs e)
		{
			LoadSettings(_frm_settings);
		}

		protected virtual void LoadSettings(frmNumberFormat frm_settings)
		{
			// DataSource has to be set before SelectedIndex, because the combo box has no items
			// until it is bound.
			frm_settings.cmbNumberFormat.DataSource = _format_strings;
			frm_settings.cmbNumberFormat.SelectedIndex = _format_index;
			frm_settings.nudAlignment.Value = _alignment;
			frm_settings.nudResolution.Value = _resolution;
			// Any nonzero flag shows as checked.
			frm_settings.chkBxEnCon.Checked = Convert.ToBoolean(_doConvert);
			frm_settings.chkBxEnWh.Checked = Convert.ToBoolean(_doWeight);
		}

		private void _frm_settings_ValidatingSettings(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ValidateSettings(_frm_settings);
		}

		protected virtual void ValidateSettings(frmNumberFormat frm_settings)
		{
			// Assigned directly, without the clamp in the NumberFormat setter; because the list is
			// bound to _format_strings, the selected index matches _number_formats.
			_format_index = frm_settings.cmbNumberFormat.SelectedIndex;
			_alignment = Convert.ToInt32(frm_settings.nudAlignment.Value);
			_resolution = Convert.ToInt32(frm_settings.nudResolution.Value);
			_doConvert = Convert.ToUInt16(frm_settings.chkBxEnCon.Checked);
			_doWeight = Convert.ToUInt16(frm_settings.chkBxEnWh.Checked);

			// Raised once, after every field has been updated.
			NotifyDataChange();
		}

		private void _frm_settings_Closed(object sender, EventArgs e)
		{
			CloseSettings(_frm_settings);

			// Clearing the field lets the next Settings click create a new form.
			_frm_settings.Dispose();
			_frm_settings = null;
		}

		protected virtual void CloseSettings(frmNumberFormat frm_settings)
		{}

		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			bool b_ret = false;
			// Returns false if the base load fails or if any element read below throws, for
			// example when a required element is missing and FirstChild is null.
			if(base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try
				{
					// Load alignment and resolution

					XmlElement xe = xmlElem["Format"];
					// Two layouts are read. If a "Format" element is present, only "Resolution" is
					// read and used for both alignment and resolution, and the format and flags
					// are left unchanged. Otherwise the lowercase names written by OnSaveConfig
					// are used.
					if( xe != null )
					{
						//use "Resolution" & "Format" setting
						_alignment = Convert.ToInt32(xmlElem["Resolution"].FirstChild.Value);
						_resolution = _alignment; 
						b_ret = true;
					}
					else
					{
						xe = xmlElem["number_format"];
						_alignment = Convert.ToInt32(xmlElem["alignment"].FirstChild.Value);
						_resolution = Convert.ToInt32(xmlElem["resolution"].FirstChild.Value);
						
						// A missing doConvert or doWeight element loads as 1, so older configs
						// without them load with both enabled.
						if( xmlElem["doConvert"] == null )
							_doConvert = Convert.ToUInt16( true );
						else
							_doConvert = Convert.ToUInt16( xmlElem["doConvert"].FirstChild.Value );
						
						if( xmlElem["doWeight"] == null )
							_doWeight = Convert.ToUInt16( true );
						else
							_doWeight = Convert.ToUInt16( xmlElem["doWeight"].FirstChild.Value );
						
						// Find proper number format index
						int n = Array.IndexOf( _format_strings, xe.FirstChild.Value );
						// A format string that is not in the list gives -1 and keeps the current
						// index.
						if( (n >= 0) && (n < _number_formats.Length) )
							_format_index = n;
						
						b_ret = true;
					}
				}
				catch(Exception)
				{
					// no further loading as something went wrong
				}
			}
			return b_ret;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// The result of the base save is ignored, and this method always returns true.
			base.OnSaveConfig(xmlConfig, xmlElem);

			// Save alignment and resolution
			XmlNode xn = xmlElem.AppendChild( xmlConfig.CreateElement("alignment") );
				xn.AppendChild( xmlConfig.CreateTextNode( _alignment.ToString() ) );

			xn = xmlElem.AppendChild( xmlConfig.CreateElement("resolution") );
				xn.AppendChild( xmlConfig.CreateTextNode( _resolution.ToString() ) );

			xn = xmlElem.AppendChild( xmlConfig.CreateElement("number_format") );
				// The format is saved as its display string, not as the enum's integer, and
				// OnLoadConfig matches it against _format_strings.
				xn.AppendChild( xmlConfig.CreateTextNode( _format_strings[_format_index] ) );

			xn = xmlElem.AppendChild( xmlConfig.CreateElement("doConvert") );
				xn.AppendChild( xmlConfig.CreateTextNode( _doConvert.ToString() ) );

			xn = xmlElem.AppendChild( xmlConfig.CreateElement("doWeight") );
				xn.AppendChild( xmlConfig.CreateTextNode( _doWeight.ToString() ) );
			
			return true;
		}

		/// <summary>
		/// Close raises Closed, which disposes the form and clears the field.
		/// </summary>
		protected override void NotifyRemove()
		{
			// Close settings form
			if(_frm_settings != null)
				_frm_settings.Close();
		}

		protected static double Truncate(double value)
		{
			// Rounds toward zero: 2.7 gives 2, -2.7 gives -2, and 0 gives Ceiling(0), which is 0.
			return (value > 0.0) ? Math.Floor(value) : Math.Ceiling(value);
		}
		#endregion

		#region Private Fields
		private frmNumberFormat _frm_settings;
		private NumberFormat[] _number_formats;
		private string[] _format_strings;
		/// <summary>
		/// Position shared by _number_formats and _format_strings.
		/// </summary>
		private int _format_index;
		private ushort _doConvert;
		private ushort _doWeight;
		private int _resolution;
		private int _alignment;
		private string _format_name;
		#endregion
	}
}
