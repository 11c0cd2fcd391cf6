/*
 * Two canvas result blocks live here. RB_PatternSaver writes incoming real, complex or histogram
 * samples to one or two files, and RB_Stop raises a stop request when its numeric input is
 * non-zero. In the saver, CheckInputData records whether input is ready and refreshes the Save
 * button. ProcessData then captures the input and its security level, and saves at once when
 * auto-save is on; otherwise the toolbar Save button calls _Save. Settings pass through a modeless
 * frmSaveSettings: LoadingSettings copies the fields into it, ValidatingSettings checks them and
 * copies them back, and OnSaveConfig/OnLoadConfig persist the same fields as XML.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Xml;
using RALDAREN;
using RALDAREN.Scripting;
using BaseBlockControls;
using CustomDrawing;
using CustomForms;
using CustomIO;
using WireDataTypes;
using Microsoft.VisualBasic;

namespace ResultsBlockControls
{
	[DisplayInfo("Pattern Saver", "Saves an input pattern to a user-specified file.", "Results")]
	public class RB_PatternSaver : ResultsBlock
	{
		private string[] _file_names;
		private frmSaveSettings _frm_settings;
		private frmSaveSettings.PatternFileFormat _file_format;
	    private bool _auto_save;
		private bool _append;
		private bool _date_time;
		/// <summary>
		/// Set by CheckInputData only when input port 0 is validly connected and has ready data; it
		/// gates the Save button and manual saves.
		/// </summary>
		private bool _data_ready;
		private WD_Samples _inputData;
        private DataSecurityLevel _securityLevel;
	    /// <summary>
	    /// Set by the SecurityLevel setter whenever the level changes and cleared at the end of
	    /// ProcessData; while set, the Save button refuses to save.
	    /// </summary>
	    private bool _requireProcess;
		/// <summary>
		/// Delegates are kept so that Invoke can run _Save and _SetEnables on the control's own
		/// thread without building a new delegate each cycle.
		/// </summary>
		private MethodInvoker _SaveBinder;
        private Label lblEncryption;
		private MethodInvoker _SetEnablesBinder;
		/// <summary>
		/// The values must match the order in which buttons are added to fbTop (Settings at 0, Save
		/// at 1), because ToolButton_Click identifies a button by its index.
		/// </summary>
		private enum _ToolButtons {Settings, Save}

		public RB_PatternSaver()
		{
			InitializeComponent();

			// cnt is 2 here, so the array below has length cnt - 1 + 1 = 2.
			int cnt = Enum.GetValues(typeof(_ToolButtons)).Length;
			Bitmap img = (Bitmap)Bitmap.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ResultsBlockControls.ToolButtons.bmp"));
			FlatBarButton[] aryButtons = new FlatBarButton[cnt - 1 + 1];

			for (int i = 0; i <= cnt - 1; i++) 
				aryButtons[i] = new FlatBarButton();


			aryButtons[0].Name = "fbSettings";
			aryButtons[0].ToolTipText = "Settings...";
			// Each icon is a 16x16 slice of the same strip: x = 16 for Settings and x = 64 for
			// Save.
			aryButtons[0].Image = (Image)img.Clone(new Rectangle(16, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
			aryButtons[1].Name = "fbSave";
			aryButtons[1].ToolTipText = "Save Data";
			aryButtons[1].Image = (Image)img.Clone(new Rectangle(64, 0, 16, 16), System.Drawing.Imaging.PixelFormat.Undefined);
		
			for (int i = 0; i <= aryButtons.Length-1; i++)
			{
				FlatBarButton fb = aryButtons[i];
				fb.BackColor = fbTop.BackColor;
				fb.OutlineColor = pnlHeader.ForeColor;
				fb.SelectColor = pnlHeader.BackColor;
				fb.Size = new Size(24, 24);
				fb.Text = "";
				aryButtons[i].Click += new EventHandler(ToolButton_Click);
				fbTop.Items.Add(aryButtons[i]);
			}

			_file_names = new string[2]{"", ""};
			_auto_save = false;
			_append = false;
			_date_time = false;
			_data_ready = false;
			// _data_ready is still false here, so this leaves Save disabled.
			_SetEnables();
		    // Going through the property also sets the encryption label. The setter may set
		    // _requireProcess, which is why it is reset on the next line.
		    SecurityLevel = DataSecurityLevel.None;
		    _requireProcess = false;
			_file_format = frmSaveSettings.PatternFileFormat.IOnly;
			_SetEnablesBinder = new MethodInvoker(_SetEnables);
			_SaveBinder = new MethodInvoker(_Save);
		}

		#region " Component Designer generated code "

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose( disposing );
		}

		#endregion
		
		#region " Windows Form Designer generated code "

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		internal Splitter splClient;
		internal FlatBar fbTop;
		internal Panel pnlFileNames;
		internal ToolTip ttComp;
		private System.ComponentModel.IContainer components;

		[System.Diagnostics.DebuggerStepThrough()] private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.fbTop = new CustomForms.FlatBar();
			this.pnlFileNames = new System.Windows.Forms.Panel();
			this.splClient = new System.Windows.Forms.Splitter();
			this.ttComp = new System.Windows.Forms.ToolTip(this.components);
			this.lblEncryption = new System.Windows.Forms.Label();
			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Size = new System.Drawing.Size(17, 88);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Pattern Saver";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Size = new System.Drawing.Size(336, 17);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.lblEncryption);
			this.pnlClient.Controls.Add(this.splClient);
			this.pnlClient.Controls.Add(this.pnlFileNames);
			this.pnlClient.Controls.Add(this.fbTop);
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Padding = new System.Windows.Forms.Padding(8);
			this.pnlClient.Size = new System.Drawing.Size(320, 88);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(-41, 230);
			this.pnlResizer.Size = new System.Drawing.Size(432, 9);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Size = new System.Drawing.Size(336, 104);
			// 
			// fbTop
			// 
			this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.fbTop.Location = new System.Drawing.Point(8, 8);
			this.fbTop.Name = "fbTop";
			this.fbTop.ShowToolTips = true;
			this.fbTop.ShowTopBorder = false;
			this.fbTop.Size = new System.Drawing.Size(304, 28);
			this.fbTop.TabIndex = 4;
			this.fbTop.Paint += new System.Windows.Forms.PaintEventHandler(this.fbTop_Paint);
			// 
			// pnlFileNames
			// 
			this.pnlFileNames.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlFileNames.Location = new System.Drawing.Point(8, 36);
			this.pnlFileNames.Name = "pnlFileNames";
			this.pnlFileNames.Size = new System.Drawing.Size(304, 44);
			this.pnlFileNames.TabIndex = 5;
			this.pnlFileNames.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlFileNames_Paint);
			// 
			// splClient
			// 
			this.splClient.Dock = System.Windows.Forms.DockStyle.Top;
			this.splClient.Enabled = false;
			this.splClient.Location = new System.Drawing.Point(8, 36);
			this.splClient.Name = "splClient";
			this.splClient.Size = new System.Drawing.Size(304, 3);
			this.splClient.TabIndex = 6;
			this.splClient.TabStop = false;
			// 
			// lblEncryption
			// 
			this.lblEncryption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle.Italic)), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEncryption.ForeColor = System.Drawing.Color.Black;
			this.lblEncryption.Location = new System.Drawing.Point(168, 14);
			this.lblEncryption.Name = "lblEncryption";
			this.lblEncryption.Size = new System.Drawing.Size(136, 13);
			this.lblEncryption.TabIndex = 17;
			this.lblEncryption.Text = "Encryption off";
			// 
			// RB_PatternSaver
			// 
			this.Name = "RB_PatternSaver";
			this.Size = new System.Drawing.Size(336, 104);
			this.pnlClient.ResumeLayout(false);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region " Data Methods "


		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Index is ignored, so every input port accepts the same three types.
			return (((DataType == typeof(WD_WaveformReal)) | (DataType == typeof(WD_WaveformComplex)) | (DataType == typeof(WD_Histogram))));
		}

		public override bool CheckInputData()
		{

			_data_ready = ((pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid) && pnlInput.Node(0).DataReady);

			// Invoke runs _SetEnables on the thread that owns the control, since the toolbar
			// button must be changed there.
			Invoke(_SetEnablesBinder);

  		    return _data_ready;
		}

		public override bool ProcessData()
		{
			_inputData = (WD_Samples)pnlInput.Node(0).Data;
		    // The property is set on the control's thread because it updates the label and
		    // buttons. It may set _requireProcess, which the end of this method clears again now
		    // that data at the new level has been processed.
		    Invoke(new MethodInvoker(delegate { SecurityLevel = _inputData.SecurityLevel; }));

			// With auto-save the file is written on every processing cycle, and _SetEnables keeps
			// the manual Save button disabled.
			if (_auto_save)
				Invoke(_SaveBinder);

            _requireProcess = false;
			return true;
		}

	#endregion

	#region " Private Methods "
	
		private void _SetEnables()
		{
			fbTop.Items[1].Enabled = (_data_ready && !_auto_save);
		}

		/// <summary>
		/// Inserts the text before the extension, for example "out.txt" with "_1_2_3" gives
		/// "out_1_2_3.txt". A name with no extension gets the text at the end, and empty text
		/// returns the name unchanged.
		/// </summary>
		private string _AdjustFileName(string file_name, string append_text)
		{
			if (!append_text.Equals(""))
			{
				string ext = System.IO.Path.GetExtension(file_name);
				return file_name.Substring(0, file_name.Length - ext.Length) + append_text + ext;
			}
			else
				return file_name;
		}

		private void _Save()
		{
			StatusMessage msg;
			DateTime dt = DateTime.Now;

			// The parts are not zero-padded, so a 5-second value appears as "_5" rather than
			// "_05".
			string append_text = _date_time ? "_" + dt.Year + "_" + dt.Month + "_" + dt.Day + "_" + dt.Hour + "_" + dt.Minute + "_" + dt.Second + "_" + dt.Millisecond : "";

			// Only complex data in IQSeparate or IOnly format is split. Complex data in
			// IQInterleaved, and all real or histogram data, is written unchanged to the first
			// file.
			if ((_inputData is WD_WaveformComplex) &&
                (_file_format == frmSaveSettings.PatternFileFormat.IQSeparate || _file_format == frmSaveSettings.PatternFileFormat.IOnly))
			{
                msg = StatusNotify.SetMessage(new StatusMessage("Saving I data to file...", StatusConstants.Busy));
                if (SaveArray(_AdjustFileName(_file_names[0], append_text), DotNETRoutines.Math.DeInterleaveArray(_inputData.Data, (int)_inputData.Length, 0, 2), _securityLevel) &&
                              _file_format == frmSaveSettings.PatternFileFormat.IQSeparate)
                {
                    StatusNotify.SetMessage(new StatusMessage("Saving Q data to file...", StatusConstants.Busy));
                    SaveArray(_AdjustFileName(_file_names[1], append_text), DotNETRoutines.Math.DeInterleaveArray(_inputData.Data, (int)_inputData.Length, 1, 2), _securityLevel);
                }
			}
			else 
			{
				msg = StatusNotify.SetMessage(new StatusMessage("Saving data to file...", StatusConstants.Busy));
				SaveArray(_AdjustFileName(_file_names[0], append_text), _inputData.Data, _securityLevel);
			}

			// The message returned by the first SetMessage call is passed back in after saving.
			StatusNotify.SetMessage(msg);
		}

	    private bool SaveArray(string FileName, double[] values, DataSecurityLevel securityLevel)
		{
	        ArrayWriter writer = null;
	        try
	        {
	            // The second argument is the append setting from the settings form.
	            writer = new ArrayWriter(FileName, _append);
	            writer.Flush();

	            // The extension check is case-insensitive, so ".hex" and ".HEX" both select hex
	            // output.
	            bool hex = System.IO.Path.GetExtension(FileName).ToUpper() == ".HEX";
                if (securityLevel == DataSecurityLevel.Encrypted)
                {
                    // Encrypted output keeps only the low 16 bits of each value's integer part.
                    // For example, 70000.7 becomes 70000, and 70000 & 0xFFFF = 4464; -1 becomes
                    // 65535.
                    ushort[] adjValues = new ushort[values.Length];
                    const long mask = 0xFFFF;
                    for (int i = 0; i < values.Length; i++)
                        adjValues[i] = (ushort)((long)values[i] & mask);

                    writer.Write(adjValues, hex, Encryption.RNG_Encoder);
                }
                else
                {
                    if (hex) 
                        writer.Write(values, (NumberFormats.IHexConversion)new NumberFormats.HexConversion());
                    else   
                        writer.Write(values);                      
                }
                writer.Close();                
	            return true;
	        }
	        catch (Exception ex)
	        {
	            try { if (writer != null) writer.Close(); } catch (Exception) { } // try to close the file (might've issued a flush)
                Interaction.MsgBox((object)ex.Message, MsgBoxStyle.Critical, null);
                return false;
	        }
	    }
	
	#endregion

	#region " Event Handlers "

		private void ToolButton_Click(object sender, EventArgs e)
		{
			// The button is found by its position in fbTop.Items, which relies on the _ToolButtons
			// order.
			if (fbTop.Items.IndexOf((FlatBarButton)sender) == (int)_ToolButtons.Settings)
			{
				// At most one settings form is open at a time: a second click only activates it,
				// and the Closed handler clears the field.
				if (_frm_settings == null)
				{
					_frm_settings = new frmSaveSettings();
					_frm_settings.Closed += new EventHandler(this._frm_settings_Closed);
					_frm_settings.LoadingSettings += new CustomForms.SettingsForm.LoadingSettingsEventHandler(this._frm_settings_LoadingSettings);
					_frm_settings.ValidatingSettings += new CustomForms.SettingsForm.ValidatingSettingsEventHandler(this._frm_settings_ValidatingSettings);
					_frm_settings.Show();
				}
				else
					_frm_settings.Activate();
			}
			else if (fbTop.Items.IndexOf((FlatBarButton)sender) == (int)_ToolButtons.Save)
			{ 
                // After the security level changes, data must be processed again before any manual
                // save.
                if (_requireProcess)
                {
                    MessageBox.Show(this.ParentForm, "Security level has changed.  You must run the canvas again before saving data.", pnlHeader.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (_data_ready)
				    _Save(); 
			}
		}

		private void _frm_settings_Closed(object sender, EventArgs e)
		{
			//this event handler minimized the instances of this form to one.
			_frm_settings.Dispose();
			// Clearing the field lets the next Settings click create a fresh form.
			_frm_settings = null;
		}

		private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
		{
			// A copy is passed so edits in the form do not touch the block's names until
			// validation accepts them.
			_frm_settings.FileNames = (string[])_file_names.Clone();
			_frm_settings.FileFormat = _file_format;
			_frm_settings.chkAutoSave.Checked = _auto_save;
			_frm_settings.chkAppend.Checked = _append;
			_frm_settings.chkDateTime.Checked = _date_time;
		}

		private void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
		{
            try
            {
				// Each failure is thrown so that the single catch below can show it and set
				// e.Cancel, rejecting the settings.
				if (!FileChecker.CheckOutput(_frm_settings.FileNames[0]))
				{
					throw (new System.IO.IOException("The " + _frm_settings.optI.Text + " file is invalid for output. Please enter a valid file name."));
				}
				else if ((frmSaveSettings.PatternFileFormat) _frm_settings.FileFormat == frmSaveSettings.PatternFileFormat.IQSeparate &&
					!FileChecker.CheckOutput(_frm_settings.FileNames[1]))
				{
					throw (new System.IO.IOException("The " + _frm_settings.optQ.Text + " file is invalid for output. Please enter a valid file name."));				
				}
				else
				{
					// Entries are copied into the existing two-element array instead of replacing
					// it.
					for (int i = 0; i <= _file_names.Length - 1; i++)
						_file_names[i] = _frm_settings.FileNames[i];
					_file_format = (frmSaveSettings.PatternFileFormat)_frm_settings.FileFormat;
					_auto_save = _frm_settings.chkAutoSave.Checked;
					_append = _frm_settings.chkAppend.Checked;
					_date_time = _frm_settings.chkDateTime.Checked;
					// Only reached once all names pass FileChecker.CheckOutput; the block's fields
					// change only here.
					NotifyDataChange();
				}    
            }
            catch (Exception ex)
            {
                MessageBox.Show(_frm_settings, ex.Message, "Pattern Saver Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }

			// Runs whether validation succeeded or failed, so the button state and file name
			// display stay current.
			_SetEnables();
			pnlFileNames.Invalidate();
		}

		#endregion

		#region " Overridden Methods "
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			bool success = false;

			if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try
				{
					// A missing FileFormat element throws, the outer catch swallows it, and the
					// method returns false.
					_file_format = (frmSaveSettings.PatternFileFormat) Enum.Parse(typeof(frmSaveSettings.PatternFileFormat), xmlElem["FileFormat"].FirstChild.Value);
					XmlElement props = xmlElem["auto_save"];
					// An auto_save child element holds only that one flag as text. The newer
					// "properties" element holds auto_save, append and date_time as attributes,
					// which is what OnSaveConfig writes.
					if (props != null)	// old system
						_auto_save = Convert.ToBoolean(props.FirstChild.Value);
					else 
						if ((props = xmlElem["properties"]) != null)
						{
							_auto_save = Convert.ToBoolean(props.GetAttribute("auto_save"));
							_append = Convert.ToBoolean(props.GetAttribute("append"));
							_date_time = Convert.ToBoolean(props.GetAttribute("date_time"));
						}					
					for (int i = 0; i <= _file_names.Length - 1; i++)
					{
						try
						{
						// Each file name is read on its own, so a missing File_0 or File_1 keeps
						// the current name without failing the load.
						_file_names[i] = xmlElem["File_" + i.ToString()].FirstChild.Value;
						}
						catch (Exception)
						{
						}
					}

					success = true;
				}
				catch(Exception)
				{
				}
			}
			// Runs even when loading failed, so the UI reflects whatever fields were read.
			_SetEnables();
			pnlFileNames.Invalidate();

			return success;
		}

        protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			XmlElement xmlSubElem;
			// The base result is ignored and this method always reports success.
			base.OnSaveConfig(xmlConfig, xmlElem);

			xmlSubElem = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("FileFormat"));
			xmlSubElem.AppendChild(xmlConfig.CreateTextNode(_file_format.ToString()));
			
			xmlSubElem = xmlConfig.CreateElement("properties");
			xmlSubElem.SetAttribute("auto_save", _auto_save.ToString() );
			xmlSubElem.SetAttribute("append", _append.ToString() );
			xmlSubElem.SetAttribute("date_time", _date_time.ToString() );
			xmlElem.AppendChild(xmlSubElem);

			for (int i = 0; i <= _file_names.Length - 1; i++)
			{
				// Writes File_0 and File_1, the element names OnLoadConfig reads back.
				xmlSubElem = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("File_" + i.ToString() ));
				xmlSubElem.AppendChild(xmlConfig.CreateTextNode(_file_names[i]));
			}
			return true;
		}

		protected override void NotifyRemove()
		{
			// Closing the form fires its Closed handler, which disposes it and clears the field.
			if (_frm_settings != null)
				_frm_settings.Close();
		}



		#endregion

        private void fbTop_Paint(object sender, PaintEventArgs e)
		{
            // The path is one pixel smaller than the client area so the right and bottom edges of
            // the border are drawn inside it.
            System.Drawing.Drawing2D.GraphicsPath rr = Routines.GetRoundedRectangle(new Rectangle(0, 0, fbTop.ClientSize.Width - 1, fbTop.ClientSize.Height - 1), 4);

			e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			e.Graphics.DrawPath(Pens.DarkGray, rr);
			
			rr.Dispose();
		}	

        #region " Properties "
        public RALDAREN.DataSecurityLevel SecurityLevel
        {
            get { return _securityLevel; }
            set
            {
                // This becomes true on any change and false when the same level is set again.
                _requireProcess = (value != _securityLevel);
                _securityLevel = value;

                if (_securityLevel == DataSecurityLevel.Restricted)
                {
                    // Restricted disables every toolbar button, including Settings.
                    foreach (FlatBarButton FB in fbTop.Items)
                    {
                        FB.Enabled = false;
                    }
                }

                if (_securityLevel == DataSecurityLevel.None)
                {
                    lblEncryption.ForeColor = SystemColors.GrayText;
                    lblEncryption.Font = new Font(lblEncryption.Font, FontStyle.Italic);
                    lblEncryption.Text = "Encryption off";
                }
                else
                {
                    lblEncryption.ForeColor = Color.Green;
                    lblEncryption.Font = new Font(lblEncryption.Font, FontStyle.Regular);
                    lblEncryption.Text = "Encryption on";
                }
            }
        }
        #endregion
        private void pnlFileNames_Paint(object sender, PaintEventArgs e)
		{
			Rectangle r = pnlFileNames.ClientRectangle;
			StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
			// EllipsisPath shortens long paths in the middle so the file name stays visible.
			sf.Trimming = StringTrimming.EllipsisPath;
			sf.Alignment = StringAlignment.Near;

			// IOnly and IQInterleaved show one name in the top half of the panel, while IQSeparate
			// shows both names. The halves use integer division, for example a height of 44 gives
			// 22.
			switch ((frmSaveSettings.PatternFileFormat)_file_format)
			{
				case frmSaveSettings.PatternFileFormat.IOnly:
				case frmSaveSettings.PatternFileFormat.IQInterleaved :
					RALDAREN.Drawing.Text.DrawCaption(e.Graphics, _file_names[0], new RectangleF(0, 0, r.Width, Convert.ToSingle(r.Height / 2)), pnlFileNames.Font, SystemBrushes.ControlText, sf, RALDAREN.Drawing.VerticalAlignment.Bottom);
					ttComp.SetToolTip(this.pnlFileNames, _file_names[0]);
					break;
				case frmSaveSettings.PatternFileFormat.IQSeparate:
					RALDAREN.Drawing.Text.DrawCaption(e.Graphics, _file_names[0], new RectangleF(0, 0, r.Width, Convert.ToSingle(r.Height/2)), pnlFileNames.Font, SystemBrushes.ControlText, sf, RALDAREN.Drawing.VerticalAlignment.Bottom);
					RALDAREN.Drawing.Text.DrawCaption(e.Graphics, _file_names[1], new RectangleF(0, Convert.ToSingle(r.Height/2), r.Width, Convert.ToSingle(r.Height/2)), pnlFileNames.Font, SystemBrushes.ControlText, sf, RALDAREN.Drawing.VerticalAlignment.Middle);
					ttComp.SetToolTip(this.pnlFileNames, _file_names[0] + System.Environment.NewLine + _file_names[1]);				
					break;
			}
		}


	}

	/// <summary>
	/// RB_Stop accepts one WD_Double input and asks the canvas to stop when that value is non-zero.
	/// </summary>
	[DisplayInfo("Stop", "Stops continuous canvas execution, at the user's request, at the end of an execution cycle.", "Processes")]
	public class RB_Stop : ResultsBlock
	{
		private System.ComponentModel.Container components = null;

		public RB_Stop()
		{
			InitializeComponent();		
		}

		#region " Component Designer generated code "

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
				components.Dispose();
			
			base.Dispose( disposing );
		}

		#endregion

		#region " Windows Form Designer generated code "
		internal CustomForms.FlatBar fbTop;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()] private void InitializeComponent()
		{
			this.fbTop = new CustomForms.FlatBar();
			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.fbTop);
			this.pnlClient.DockPadding.All = 8;
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(80, 48);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Stop";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(96, 17);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(96, 64);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(0, 72);
			this.pnlResizer.Name = "pnlResizer";
			// 
			// fbTop
			// 
			this.fbTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.fbTop.Location = new System.Drawing.Point(8, 8);
			this.fbTop.Name = "fbTop";
			this.fbTop.ShowToolTips = true;
			this.fbTop.ShowTopBorder = false;
			this.fbTop.Size = new System.Drawing.Size(64, 28);
			this.fbTop.TabIndex = 3;
			// 
			// RB_Stop
			// 
			this.Name = "RB_Stop";
			this.Size = new System.Drawing.Size(96, 64);
			this.pnlClient.ResumeLayout(false);
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region " Data Methods "
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Any other input type is rejected, whatever the port index.
			return (DataType == typeof(WD_Double));
		}

		public override bool CheckInputData()
		{

			// Ready only when port 0 has a valid connection and its data is ready.
			if (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid &&
				((pnlInput.Node(0).DataReady)))
				return true;
			else return false;
		}

		public override bool ProcessData()
		{
			InputPortNode port0 = pnlInput.Node(0);	

			// The readiness and type checks are repeated here, and false is returned if either
			// fails.
			if (port0.DataReady && CheckInputDataType(0, port0.DataType))
			{
				// Any non-zero value, including a negative one, raises the stop request; zero just
				// lets execution continue, and the method still returns true.
				if (((WD_Double)port0.Data).Value != 0)
					OnStopRequest(new System.EventArgs());

				return true;
			}
			else return false;
		}		
		#endregion

	}
}
