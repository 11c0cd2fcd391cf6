/*
 * A Windows Forms settings dialog for ADC data capture. It lets the user pick a capture board, an
 * ADC device, an operation mode and the list of signal headers to output, and it can program a
 * board's FPGA from a file. Selection cascades from board to ADC to operation mode: _SelectBoard
 * can rebuild the ADC combo, and _SelectADC rebuilds the mode combo, whose index change runs
 * _SelectOpMode. The grid edits _SignalHeaderGridItem wrappers around copies of the ADC's headers,
 * and OnValidatingSettings copies them into HeaderList. Combo handlers are detached while their
 * data sources are rebound. Nearly every user change ends in NotifySettingsChanged.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using RALDAREN.ADC.Device;

namespace EvalADC.Blocks
{
	public class frmADCCapture : CustomForms.SettingsForm
	{
		/// <summary>
		/// Takes the board and ADC chosen earlier by the caller. adc_index must be a valid index
		/// into adc_list whenever adc_list is non-empty, because the ADC is fetched by that index.
		/// </summary>
		[CLSCompliant(false)]
		public frmADCCapture(ADCEvalBase board, int board_index, IList adc_list, int adc_index)
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

			base.ButtonClicked += ButtonClickedEventHandler;

			_board_list = new ArrayList();
			_board = board;
			_board_index = board_index;
			_adc_list = adc_list;
			_adc_index = adc_index;
			_dev_set_ctl = null;
			_allow_op_modes = false;

			_headerGridList = new ArrayList();

			// With an empty ADC list, _adc stays null and the key and header lists start empty, so
			// the mode and output parts stay inert until a device appears.
			if (_adc_list.Count > 0)
			{
				_adc = (ADCBase) _adc_list[_adc_index];
				_key_list = GetKeys(_adc);
				_header_list = new ArrayList(_adc.Headers.Count);
				foreach (RALDAREN.Signal.SignalHeader h in _adc.Headers)
				{
					_header_list.Add(h);
					// The grid item wraps a new SignalHeader built from name, key and length, so
					// length edits in the grid change this copy and not the ADC's own header
					// object.
					var item = new _SignalHeaderGridItem(new RALDAREN.Signal.SignalHeader(h.Name,h.Key,h.Length));
					item.LengthChanged += _SignalHeader_LengthChanged;
					_headerGridList.Add(item);
				}
				// Builds the Device tab now; _SelectADC later unloads it and loads it again for
				// whichever ADC ends up selected.
				_LoadDeviceSettings(_adc);
			}
			else
			{
				_header_list = new ArrayList();
				_key_list = new ArrayList();
			}

			// All enum values in ascending value order; _SelectOpMode and _SelectADC index into
			// this array by combo position.
			_op_modes = (RALDAREN.Signal.Capture.OperationModeID[]) Enum.GetValues(typeof(RALDAREN.Signal.Capture.OperationModeID));
			// Seeds the change detector so _SelectADC keeps these headers when the selected ADC is
			// of the same type.
			_last_adc = _adc;

			_lengths = new ArrayList();

			// Length choices for the grid's Length column: 2^9 = 512 up to 2^23 = 8388608, 15
			// entries.
			for (int index = 9; index <= 23; index++)
			{
				_lengths.Add(Convert.ToInt32(Math.Pow(2, index)));
			}

			var hists = new ArrayList();
			var lengths = new ArrayList();

			// Histogram sizes 2^15 = 32768 up to 2^26 = 67108864, 12 entries. The default below is
			// 2^20 = 1048576.
			for (int index = 15; index <= 26; index++)
			{
				hists.Add(Convert.ToInt32(Math.Pow(2, index)));
			}
			// Buffer sizes cover the same range as _lengths but sit in a separate list bound only
			// to cmbBufferSize.
			for (int index = 9; index <= 23; index++)
			{
				lengths.Add(Convert.ToInt32(Math.Pow(2, index)));
			}

			cmbHistSize.DataSource = hists;
			// SelectedItem matches by value because the list holds boxed ints and the assigned
			// value is also an int.
			cmbHistSize.SelectedItem = Convert.ToInt32(Math.Pow(2, 20));
			cmbBufferSize.DataSource = lengths;
			// Default buffer size is 2^15 = 32768 words.
			cmbBufferSize.SelectedItem = Convert.ToInt32(Math.Pow(2, 15));

			// Selects the last VADJ entry, so btnFPGAProgram_Click always finds a SelectedItem.
			cmbVadjOverrideValues.SelectedIndex = cmbVadjOverrideValues.Items.Count - 1;

			// Attached after construction. OnLoadedSettings and update_board_connected detach them
			// while they rebind data sources, then call the select methods themselves.
			cmbCapture.SelectedIndexChanged += cmbCapture_SelectedIndexChanged;
			cmbADC.SelectedIndexChanged += cmbADC_SelectedIndexChanged;
			// Two separate handlers on the same event: one toggles the value list, the other
			// reports the change.
			chkVadjOverride.CheckedChanged += delegate
				{
					cmbVadjOverrideValues.Enabled = chkVadjOverride.Checked;
				};
			chkVadjOverride.CheckedChanged += delegate
				{
					base.NotifySettingsChanged();
				};
			cmbVadjOverrideValues.SelectedIndexChanged += delegate
				{
					base.NotifySettingsChanged();
				};
		}

		//Form overrides dispose to clean up the component list.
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

		#region " Windows Form Designer generated code "

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.gbDevice = new GroupBox();
			this.txtClock = new TextBox();
			this.lblClock = new Label();
			this.lblADC = new Label();
			this.cmbADC = new ComboBox();
			this.lblCapture = new Label();
			this.cmbCapture = new ComboBox();
			this.btnRefresh = new Button();
			this.gbOutput = new GroupBox();
			this.dgOutput = new DataGrid();
			this.lblContent = new Label();
			this.cmbContent = new ComboBox();
			this.btnClear = new Button();
			this.btnRemove = new Button();
			this.btnAdd = new Button();
			this.gbOpMode = new GroupBox();
			this.chkHistHardware = new CheckBox();
			this.lblOpMode = new Label();
			this.cmbOpMode = new ComboBox();
			this.btnSettings = new Button();
			this.cmbHistSize = new ComboBox();
			this.lblHistSize = new Label();
			this.cmbBufferSize = new ComboBox();
			this.lblBufferSize = new Label();
			this.TabControl1 = new TabControl();
			this.tpGeneral = new TabPage();
			this.tpBoard = new TabPage();
			this.gbFPGA = new GroupBox();
			this.chkFPGAControl = new CheckBox();
			this.btnFPGABrowse = new Button();
			this.lblFPGAFile = new Label();
			this.txtFPGAFile = new TextBox();
			this.btnFPGAProgram = new Button();
			this.GroupBox1 = new GroupBox();
			this.chkPoll = new CheckBox();
			this.pnlPoll = new Panel();
			this.lblPoll = new Label();
			this.txtPoll = new TextBox();
			this.pnlDelay = new Panel();
			this.lblDelay = new Label();
			this.txtDelay = new TextBox();
			this.chkUseRAM = new CheckBox();
			this.flpFpgaOptions = new FlowLayoutPanel();
			this.flpVadjOverride = new FlowLayoutPanel();
			this.chkVadjOverride = new CheckBox();
			this.cmbVadjOverrideValues = new ComboBox();
			this.tpDevice = new TabPage();
			this.gbDeviceSettings = new GroupBox();
			this.ofdFPGAFile = new OpenFileDialog();
			this.flFillDelayPanel = new FlowLayoutPanel();
			this.pnlBody.SuspendLayout();
			this.pnlFooter.SuspendLayout();
			this.gbDevice.SuspendLayout();
			this.gbOutput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgOutput)).BeginInit();
			this.gbOpMode.SuspendLayout();
			this.TabControl1.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpBoard.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.pnlDelay.SuspendLayout();
			this.pnlPoll.SuspendLayout();
			this.gbFPGA.SuspendLayout();
			this.flpFpgaOptions.SuspendLayout();
			this.flpVadjOverride.SuspendLayout();
			this.tpDevice.SuspendLayout();
			this.flFillDelayPanel.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlBody
			//
			this.pnlBody.Controls.Add(this.TabControl1);
			this.pnlBody.Size = new System.Drawing.Size(645, 352);
			//
			//pnlFooter
			//
			this.pnlFooter.Location = new System.Drawing.Point(8, 376);
			this.pnlFooter.Size = new System.Drawing.Size(645, 24);
			//
			//btnApply
			//
			this.btnApply.Location = new System.Drawing.Point(565, 0);
			//
			//btnCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(477, 0);
			//
			//btnOK
			//
			this.btnOK.Location = new System.Drawing.Point(389, 0);
			//
			//gbDevice
			//
			this.gbDevice.Controls.Add(this.txtClock);
			this.gbDevice.Controls.Add(this.lblClock);
			this.gbDevice.Controls.Add(this.lblADC);
			this.gbDevice.Controls.Add(this.cmbADC);
			this.gbDevice.Controls.Add(this.lblCapture);
			this.gbDevice.Controls.Add(this.cmbCapture);
			this.gbDevice.Controls.Add(this.btnRefresh);
			this.gbDevice.ForeColor = System.Drawing.SystemColors.ControlText;
			this.gbDevice.Location = new System.Drawing.Point(8, 8);
			this.gbDevice.Name = "gbDevice";
			this.gbDevice.Size = new System.Drawing.Size(256, 160);
			this.gbDevice.TabIndex = 15;
			this.gbDevice.TabStop = false;
			this.gbDevice.Text = "Evaluation Boards";
			this.gbDevice.Paint += gbDevice_Paint;
			//
			//txtClock
			//
			this.txtClock.BackColor = System.Drawing.SystemColors.Window;
			this.txtClock.Location = new System.Drawing.Point(152, 128);
			this.txtClock.Name = "txtClock";
			this.txtClock.Size = new System.Drawing.Size(96, 20);
			this.txtClock.TabIndex = 24;
			this.txtClock.TextChanged += txt_TextChanged;
			//
			//lblClock
			//
			this.lblClock.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblClock.Location = new System.Drawing.Point(8, 128);
			this.lblClock.Name = "lblClock";
			this.lblClock.Size = new System.Drawing.Size(144, 24);
			this.lblClock.TabIndex = 25;
			this.lblClock.Text = "Clock Frequency (MHz):";
			//
			//lblADC
			//
			this.lblADC.Location = new System.Drawing.Point(8, 56);
			this.lblADC.Name = "lblADC";
			this.lblADC.Size = new System.Drawing.Size(64, 23);
			this.lblADC.TabIndex = 23;
			this.lblADC.Text = "Device:";
			//
			//cmbADC
			//
			this.cmbADC.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cmbADC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbADC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.cmbADC.Location = new System.Drawing.Point(72, 56);
			this.cmbADC.Name = "cmbADC";
			this.cmbADC.Size = new System.Drawing.Size(176, 21);
			this.cmbADC.TabIndex = 22;
			//
			//lblCapture
			//
			this.lblCapture.Location = new System.Drawing.Point(8, 24);
			this.lblCapture.Name = "lblCapture";
			this.lblCapture.Size = new System.Drawing.Size(64, 23);
			this.lblCapture.TabIndex = 17;
			this.lblCapture.Text = "Capture:";
			//
			//cmbCapture
			//
			this.cmbCapture.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cmbCapture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCapture.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.cmbCapture.Location = new System.Drawing.Point(72, 24);
			this.cmbCapture.Name = "cmbCapture";
			this.cmbCapture.Size = new System.Drawing.Size(176, 21);
			this.cmbCapture.TabIndex = 2;
			//
			//btnRefresh
			//
			this.btnRefresh.Location = new System.Drawing.Point(168, 88);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(80, 24);
			this.btnRefresh.TabIndex = 16;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
			//
			//gbOutput
			//
			this.gbOutput.Controls.Add(this.dgOutput);
			this.gbOutput.Controls.Add(this.lblContent);
			this.gbOutput.Controls.Add(this.cmbContent);
			this.gbOutput.Controls.Add(this.btnClear);
			this.gbOutput.Controls.Add(this.btnRemove);
			this.gbOutput.Controls.Add(this.btnAdd);
			this.gbOutput.Location = new System.Drawing.Point(272, 8);
			this.gbOutput.Name = "gbOutput";
			this.gbOutput.Size = new System.Drawing.Size(360, 314);
			this.gbOutput.TabIndex = 16;
			this.gbOutput.TabStop = false;
			this.gbOutput.Text = "Output Data";
			this.gbOutput.Paint += gbOutput_Paint;
			//
			//dgOutput
			//
			this.dgOutput.CaptionVisible = false;
			this.dgOutput.DataMember = "";
			this.dgOutput.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOutput.Location = new System.Drawing.Point(8, 24);
			this.dgOutput.Name = "dgOutput";
			this.dgOutput.Size = new System.Drawing.Size(344, 216);
			this.dgOutput.TabIndex = 15;
			//
			//lblContent
			//
			this.lblContent.Location = new System.Drawing.Point(8, 246);
			this.lblContent.Name = "lblContent";
			this.lblContent.Size = new System.Drawing.Size(88, 23);
			this.lblContent.TabIndex = 14;
			this.lblContent.Text = "Select Data:";
			//
			//cmbContent
			//
			this.cmbContent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbContent.Location = new System.Drawing.Point(96, 246);
			this.cmbContent.Name = "cmbContent";
			this.cmbContent.Size = new System.Drawing.Size(256, 21);
			this.cmbContent.TabIndex = 13;
			//
			//btnClear
			//
			this.btnClear.Location = new System.Drawing.Point(272, 278);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(80, 24);
			this.btnClear.TabIndex = 12;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new EventHandler(this.btn_Click);
			//
			//btnRemove
			//
			this.btnRemove.Location = new System.Drawing.Point(184, 278);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(80, 24);
			this.btnRemove.TabIndex = 11;
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new EventHandler(this.btn_Click);
			//
			//btnAdd
			//
			this.btnAdd.Location = new System.Drawing.Point(96, 278);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(80, 24);
			this.btnAdd.TabIndex = 10;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new EventHandler(this.btn_Click);
			//
			//gbOpMode
			//
			this.gbOpMode.Controls.Add(this.chkHistHardware);
			this.gbOpMode.Controls.Add(this.lblOpMode);
			this.gbOpMode.Controls.Add(this.cmbOpMode);
			this.gbOpMode.Controls.Add(this.btnSettings);
			this.gbOpMode.Controls.Add(this.cmbHistSize);
			this.gbOpMode.Controls.Add(this.lblHistSize);
			this.gbOpMode.Controls.Add(this.cmbBufferSize);
			this.gbOpMode.Controls.Add(this.lblBufferSize);
			this.gbOpMode.Location = new System.Drawing.Point(8, 176);
			this.gbOpMode.Name = "gbOpMode";
			this.gbOpMode.Size = new System.Drawing.Size(256, 146);
			this.gbOpMode.TabIndex = 17;
			this.gbOpMode.TabStop = false;
			this.gbOpMode.Text = "Capture Mode";
			this.gbOpMode.Paint += gbOpMode_Paint;
			//
			//chkHistHardware
			//
			this.chkHistHardware.AutoSize = true;
			this.chkHistHardware.Location = new System.Drawing.Point(10, 53);
			this.chkHistHardware.Name = "chkHistHardware";
			this.chkHistHardware.Size = new System.Drawing.Size(158, 17);
			this.chkHistHardware.TabIndex = 29;
			this.chkHistHardware.Text = "Enable Hardware Histogram";
			this.chkHistHardware.UseVisualStyleBackColor = true;
			this.chkHistHardware.CheckedChanged += new System.EventHandler(this.chkHistHardware_CheckedChanged);
			//
			//lblOpMode
			//
			this.lblOpMode.Location = new System.Drawing.Point(8, 24);
			this.lblOpMode.Name = "lblOpMode";
			this.lblOpMode.Size = new System.Drawing.Size(64, 23);
			this.lblOpMode.TabIndex = 28;
			this.lblOpMode.Text = "Mode:";
			//
			//cmbOpMode
			//
			this.cmbOpMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cmbOpMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOpMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.cmbOpMode.Location = new System.Drawing.Point(72, 24);
			this.cmbOpMode.Name = "cmbOpMode";
			this.cmbOpMode.Size = new System.Drawing.Size(176, 21);
			this.cmbOpMode.TabIndex = 27;
			this.cmbOpMode.SelectedIndexChanged += new EventHandler(this.cmbOpMode_SelectedIndexChanged);
			//
			//btnSettings
			//
			this.btnSettings.Location = new System.Drawing.Point(169, 50);
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Size = new System.Drawing.Size(80, 24);
			this.btnSettings.TabIndex = 26;
			this.btnSettings.Text = "Settings...";
			this.btnSettings.Click += new EventHandler(this.btnSettings_Click);
			//
			//cmbHistSize
			//
			this.cmbHistSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cmbHistSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbHistSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.cmbHistSize.Location = new System.Drawing.Point(152, 80);
			this.cmbHistSize.Name = "cmbHistSize";
			this.cmbHistSize.Size = new System.Drawing.Size(96, 21);
			this.cmbHistSize.TabIndex = 25;
			this.cmbHistSize.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
			//
			//lblHistSize
			//
			this.lblHistSize.Location = new System.Drawing.Point(8, 80);
			this.lblHistSize.Name = "lblHistSize";
			this.lblHistSize.Size = new System.Drawing.Size(144, 24);
			this.lblHistSize.TabIndex = 24;
			this.lblHistSize.Text = "Histogram Size:";
			//
			//cmbBufferSize
			//
			this.cmbBufferSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cmbBufferSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBufferSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.cmbBufferSize.Location = new System.Drawing.Point(152, 112);
			this.cmbBufferSize.Name = "cmbBufferSize";
			this.cmbBufferSize.Size = new System.Drawing.Size(96, 21);
			this.cmbBufferSize.TabIndex = 23;
			this.cmbBufferSize.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
			//
			//lblBufferSize
			//
			this.lblBufferSize.Location = new System.Drawing.Point(8, 112);
			this.lblBufferSize.Name = "lblBufferSize";
			this.lblBufferSize.Size = new System.Drawing.Size(144, 24);
			this.lblBufferSize.TabIndex = 2;
			this.lblBufferSize.Text = "Buffer Size (Words):";
			//
			//TabControl1
			//
			this.TabControl1.Controls.Add(this.tpGeneral);
			this.TabControl1.Controls.Add(this.tpBoard);
			this.TabControl1.Controls.Add(this.tpDevice);
			this.TabControl1.Dock = DockStyle.Fill;
			this.TabControl1.Location = new System.Drawing.Point(0, 0);
			this.TabControl1.Name = "TabControl1";
			this.TabControl1.SelectedIndex = 0;
			this.TabControl1.Size = new System.Drawing.Size(645, 352);
			this.TabControl1.TabIndex = 18;
			//
			//tpGeneral
			//
			this.tpGeneral.BackColor = System.Drawing.SystemColors.Control;
			this.tpGeneral.Controls.Add(this.gbOpMode);
			this.tpGeneral.Controls.Add(this.gbDevice);
			this.tpGeneral.Controls.Add(this.gbOutput);
			this.tpGeneral.Location = new System.Drawing.Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Size = new System.Drawing.Size(637, 326);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "General";
			//
			//tpBoard
			//
			this.tpBoard.BackColor = System.Drawing.SystemColors.Control;
			this.tpBoard.Controls.Add(this.GroupBox1);
			this.tpBoard.Controls.Add(this.gbFPGA);
			this.tpBoard.Location = new System.Drawing.Point(4, 22);
			this.tpBoard.Name = "tpBoard";
			this.tpBoard.Size = new System.Drawing.Size(637, 326);
			this.tpBoard.TabIndex = 1;
			this.tpBoard.Text = "Capture Board";
			//
			//gbFPGA
			//
			this.gbFPGA.Controls.Add(this.flpFpgaOptions);
			this.gbFPGA.Controls.Add(this.btnFPGABrowse);
			this.gbFPGA.Controls.Add(this.lblFPGAFile);
			this.gbFPGA.Controls.Add(this.txtFPGAFile);
			this.gbFPGA.Controls.Add(this.btnFPGAProgram);
			this.gbFPGA.Location = new System.Drawing.Point(8, 104);
			this.gbFPGA.Name = "gbFPGA";
			this.gbFPGA.Size = new System.Drawing.Size(624, 87);
			this.gbFPGA.TabIndex = 0;
			this.gbFPGA.TabStop = false;
			this.gbFPGA.Text = "FPGA";
			//
			//chkFPGAControl
			//
			this.chkFPGAControl.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkFPGAControl.Location = new System.Drawing.Point(3, 3);
			this.chkFPGAControl.Name = "chkFPGAControl";
			this.chkFPGAControl.Size = new System.Drawing.Size(248, 24);
			this.chkFPGAControl.TabIndex = 29;
			this.chkFPGAControl.Text = "Auto-control FPGA data capture mode";
			this.chkFPGAControl.CheckedChanged += new System.EventHandler(this.chkFPGAControl_CheckedChanged);
			//
			//btnFPGABrowse
			//
			this.btnFPGABrowse.Location = new System.Drawing.Point(448, 24);
			this.btnFPGABrowse.Name = "btnFPGABrowse";
			this.btnFPGABrowse.Size = new System.Drawing.Size(80, 24);
			this.btnFPGABrowse.TabIndex = 28;
			this.btnFPGABrowse.Text = "Browse...";
			this.btnFPGABrowse.Click += new EventHandler(this.btnFPGABrowse_Click);
			//
			//lblFPGAFile
			//
			this.lblFPGAFile.Location = new System.Drawing.Point(8, 24);
			this.lblFPGAFile.Name = "lblFPGAFile";
			this.lblFPGAFile.Size = new System.Drawing.Size(88, 16);
			this.lblFPGAFile.TabIndex = 27;
			this.lblFPGAFile.Text = "Program File:";
			//
			//txtFPGAFile
			//
			this.txtFPGAFile.BackColor = System.Drawing.SystemColors.Window;
			this.txtFPGAFile.Location = new System.Drawing.Point(96, 24);
			this.txtFPGAFile.Name = "txtFPGAFile";
			this.txtFPGAFile.Size = new System.Drawing.Size(344, 20);
			this.txtFPGAFile.TabIndex = 26;
			this.txtFPGAFile.TextChanged += new EventHandler(this.txtFPGAFile_TextChanged);
			//
			//btnFPGAProgram
			//
			this.btnFPGAProgram.Location = new System.Drawing.Point(536, 24);
			this.btnFPGAProgram.Name = "btnFPGAProgram";
			this.btnFPGAProgram.Size = new System.Drawing.Size(80, 24);
			this.btnFPGAProgram.TabIndex = 25;
			this.btnFPGAProgram.Text = "Program";
			this.btnFPGAProgram.Click += new EventHandler(this.btnFPGAProgram_Click);
			//
			//GroupBox1
			//
			this.GroupBox1.Controls.Add(this.flFillDelayPanel);
			this.GroupBox1.Controls.Add(this.chkPoll);
			this.GroupBox1.Location = new System.Drawing.Point(8, 8);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(624, 88);
			this.GroupBox1.TabIndex = 1;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "FIFO Fill";
			//
			//pnlDelay
			//
			this.pnlDelay.Controls.Add(this.lblDelay);
			this.pnlDelay.Controls.Add(this.txtDelay);
			this.pnlDelay.Location = new System.Drawing.Point(3, 3);
			this.pnlDelay.Name = "pnlDelay";
			this.pnlDelay.Size = new System.Drawing.Size(336, 24);
			this.pnlDelay.TabIndex = 4;
			//
			//lblDelay
			//
			this.lblDelay.Location = new System.Drawing.Point(0, 0);
			this.lblDelay.Name = "lblDelay";
			this.lblDelay.Size = new System.Drawing.Size(112, 24);
			this.lblDelay.TabIndex = 1;
			this.lblDelay.Text = "Fill Delay (ms):";
			//
			//txtDelay
			//
			this.txtDelay.Location = new System.Drawing.Point(112, 0);
			this.txtDelay.Name = "txtDelay";
			this.txtDelay.Size = new System.Drawing.Size(96, 20);
			this.txtDelay.TabIndex = 2;
			this.txtDelay.TextChanged += new EventHandler(this.txt_TextChanged);
			//
			//pnlPoll
			//
			this.pnlPoll.Controls.Add(this.lblPoll);
			this.pnlPoll.Controls.Add(this.txtPoll);
			this.pnlPoll.Location = new System.Drawing.Point(345, 3);
			this.pnlPoll.Name = "pnlPoll";
			this.pnlPoll.Size = new System.Drawing.Size(264, 24);
			this.pnlPoll.TabIndex = 3;
			//
			//lblPoll
			//
			this.lblPoll.Location = new System.Drawing.Point(0, 0);
			this.lblPoll.Name = "lblPoll";
			this.lblPoll.Size = new System.Drawing.Size(160, 24);
			this.lblPoll.TabIndex = 1;
			this.lblPoll.Text = "Maximum Poll Time (ms):";
			//
			//txtPoll
			//
			this.txtPoll.Location = new System.Drawing.Point(160, 0);
			this.txtPoll.Name = "txtPoll";
			this.txtPoll.Size = new System.Drawing.Size(96, 20);
			this.txtPoll.TabIndex = 2;
			this.txtPoll.TextChanged += new EventHandler(this.txt_TextChanged);
			//
			//chkPoll
			//
			this.chkPoll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkPoll.Location = new System.Drawing.Point(8, 24);
			this.chkPoll.Name = "chkPoll";
			this.chkPoll.Size = new System.Drawing.Size(152, 16);
			this.chkPoll.TabIndex = 0;
			this.chkPoll.Text = "Poll Full Flag";
			this.chkPoll.CheckedChanged += new EventHandler(this.chkPoll_CheckedChanged);
			//
			//chkUseRAM
			//
			this.chkUseRAM.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkUseRAM.Location = new System.Drawing.Point(257, 3);
			this.chkUseRAM.Name = "chkUseRAM";
			this.chkUseRAM.Size = new System.Drawing.Size(175, 24);
			this.chkUseRAM.TabIndex = 30;
			this.chkUseRAM.Text = "Capture data from RAM";
			this.chkUseRAM.CheckedChanged += new System.EventHandler(this.chkUseRAM_CheckedChanged);
			//
			//flpFpgaOptions
			//
			this.flpFpgaOptions.Controls.Add(this.chkFPGAControl);
			this.flpFpgaOptions.Controls.Add(this.chkUseRAM);
			this.flpFpgaOptions.Controls.Add(this.flpVadjOverride);
			this.flpFpgaOptions.Location = new System.Drawing.Point(6, 51);
			this.flpFpgaOptions.Name = "flpFpgaOptions";
			this.flpFpgaOptions.Size = new System.Drawing.Size(612, 30);
			this.flpFpgaOptions.TabIndex = 2;
			//
			//flpVadjOverride
			//
			this.flpVadjOverride.AutoSize = true;
			this.flpVadjOverride.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.flpVadjOverride.Controls.Add(this.chkVadjOverride);
			this.flpVadjOverride.Controls.Add(this.cmbVadjOverrideValues);
			this.flpVadjOverride.Location = new System.Drawing.Point(438, 3);
			this.flpVadjOverride.Name = "flpVadjOverride";
			this.flpVadjOverride.Size = new System.Drawing.Size(170, 27);
			this.flpVadjOverride.TabIndex = 2;
			this.flpVadjOverride.Visible = false;
			//
			//chkVadjOverride
			//
			this.chkVadjOverride.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkVadjOverride.Location = new System.Drawing.Point(3, 3);
			this.chkVadjOverride.Name = "chkVadjOverride";
			this.chkVadjOverride.Size = new System.Drawing.Size(108, 21);
			this.chkVadjOverride.TabIndex = 31;
			this.chkVadjOverride.Text = "Override VADJ";
			//
			//cmbVadjOverrideValues
			//
			this.cmbVadjOverrideValues.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cmbVadjOverrideValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbVadjOverrideValues.Enabled = false;
			this.cmbVadjOverrideValues.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (
			0));
			object[] vadjValues = new object[] {
			"1.2",
			"1.5",
			"1.8"
		};
			if ((System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == ","))
			{
				vadjValues = new object[] {
				"1,2",
				"1,5",
				"1,8"
			};
			}
			this.cmbVadjOverrideValues.Items.AddRange(vadjValues);
			this.cmbVadjOverrideValues.Location = new System.Drawing.Point(117, 3);
			this.cmbVadjOverrideValues.Name = "cmbVadjOverrideValues";
			this.cmbVadjOverrideValues.Size = new System.Drawing.Size(50, 21);
			this.cmbVadjOverrideValues.TabIndex = 26;
			//
			//tpDevice
			//
			this.tpDevice.BackColor = System.Drawing.SystemColors.Control;
			this.tpDevice.Controls.Add(this.gbDeviceSettings);
			this.tpDevice.Location = new System.Drawing.Point(4, 22);
			this.tpDevice.Name = "tpDevice";
			this.tpDevice.Padding = new System.Windows.Forms.Padding(8, 8, 8, 6);
			this.tpDevice.Size = new System.Drawing.Size(637, 326);
			this.tpDevice.TabIndex = 2;
			this.tpDevice.Text = "Device";
			//
			//gbDeviceSettings
			//
			this.gbDeviceSettings.Dock = DockStyle.Fill;
			this.gbDeviceSettings.Location = new System.Drawing.Point(8, 8);
			this.gbDeviceSettings.Name = "gbDeviceSettings";
			this.gbDeviceSettings.Size = new System.Drawing.Size(621, 312);
			this.gbDeviceSettings.TabIndex = 0;
			this.gbDeviceSettings.TabStop = false;
			this.gbDeviceSettings.Text = "Settings";
			//
			//ofdFPGAFile
			//
			this.ofdFPGAFile.Filter = "(*.bin; *.rbf)|*.bin;*.rbf";
			this.ofdFPGAFile.FileOk += new System.ComponentModel.CancelEventHandler(this.ofdFPGAFile_FileOk);
			//
			//flFillDelayPanel
			//
			this.flFillDelayPanel.Controls.Add(this.pnlDelay);
			this.flFillDelayPanel.Controls.Add(this.pnlPoll);
			this.flFillDelayPanel.Location = new System.Drawing.Point(6, 46);
			this.flFillDelayPanel.Name = "flFillDelayPanel";
			this.flFillDelayPanel.Size = new System.Drawing.Size(612, 36);
			this.flFillDelayPanel.TabIndex = 3;
			//
			//frmADCCapture
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(663, 408);
			this.Name = "frmADCCapture";
			this.Text = "ADC Data Capture Settings";
			this.pnlBody.ResumeLayout(false);
			this.pnlFooter.ResumeLayout(false);
			this.gbDevice.ResumeLayout(false);
			this.gbDevice.PerformLayout();
			this.gbOutput.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgOutput)).EndInit();
			this.gbOpMode.ResumeLayout(false);
			this.gbOpMode.PerformLayout();
			this.TabControl1.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpBoard.ResumeLayout(false);
			this.GroupBox1.ResumeLayout(false);
			this.pnlDelay.ResumeLayout(false);
			this.pnlDelay.PerformLayout();
			this.pnlPoll.ResumeLayout(false);
			this.pnlPoll.PerformLayout();
			this.gbFPGA.ResumeLayout(false);
			this.gbFPGA.PerformLayout();
			this.flpFpgaOptions.ResumeLayout(false);
			this.flpFpgaOptions.PerformLayout();
			this.flpVadjOverride.ResumeLayout(false);
			this.tpDevice.ResumeLayout(false);
			this.flFillDelayPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region " Variables "

		/// <summary>
		/// Working rows shown in dgOutput. They are edited in place and copied into _header_list
		/// only during validation.
		/// </summary>
		private ArrayList _headerGridList;
		private IList _board_list;
		private IList _adc_list;
		/// <summary>
		/// Result list exposed through HeaderList and rebuilt from _headerGridList in
		/// OnValidatingSettings.
		/// </summary>
		private IList _header_list;
		/// <summary>
		/// Header keys of the current ADC. cmbContent is filled in this same order, so its index
		/// selects a key here.
		/// </summary>
		private IList _key_list;
		private IList _lengths;
		private int _board_index;
		private int _adc_index;
		private ADCEvalBase _board;
		/// <summary>
		/// Previous board and ADC. Comparing their runtime types tells _SelectBoard and _SelectADC
		/// whether to rebuild the dependent lists.
		/// </summary>
		private ADCEvalBase _last_board;
		private ADCBase _adc;
		private ADCBase _last_adc;
		/// <summary>
		/// Kept so _FormatGrid can remove and re-add the Length column when switching to or from
		/// Histogram mode.
		/// </summary>
		private RALDAREN.Forms.DataGridComboBoxColumn _length_col;
		/// <summary>
		/// Set in OnLoadedSettings after _SetupGrid has created the table style that _FormatGrid
		/// depends on.
		/// </summary>
		private bool _loaded;
		private RALDAREN.Signal.Capture.OperationModeID[] _op_modes;
		private bool _allow_op_modes;

		/// <summary>
		/// Settings control of the current ADC, or null when it has none. Read by
		/// ButtonClickedEventHandler to apply device settings.
		/// </summary>
		private RALDAREN.ISettingsControl _dev_set_ctl;
		private System.ComponentModel.Container components;

		internal System.Windows.Forms.GroupBox gbDevice;
		internal System.Windows.Forms.Button btnRefresh;
		internal System.Windows.Forms.GroupBox gbOpMode;
		internal System.Windows.Forms.ComboBox cmbCapture;
		internal System.Windows.Forms.Label lblCapture;
		internal System.Windows.Forms.Label lblContent;
		internal System.Windows.Forms.ComboBox cmbContent;
		internal System.Windows.Forms.Button btnClear;
		internal System.Windows.Forms.Button btnRemove;
		internal System.Windows.Forms.Button btnAdd;
		internal System.Windows.Forms.GroupBox gbOutput;
		internal System.Windows.Forms.DataGrid dgOutput;
		internal System.Windows.Forms.Label lblADC;
		internal System.Windows.Forms.ComboBox cmbADC;
		internal System.Windows.Forms.TextBox txtClock;
		internal System.Windows.Forms.Label lblClock;
		internal System.Windows.Forms.Label lblBufferSize;
		internal System.Windows.Forms.ComboBox cmbBufferSize;
		internal System.Windows.Forms.TabControl TabControl1;
		internal System.Windows.Forms.TabPage tpGeneral;
		internal ComboBox cmbHistSize;
		internal Label lblHistSize;
		internal System.Windows.Forms.TabPage tpBoard;
		internal System.Windows.Forms.GroupBox gbFPGA;
        internal System.Windows.Forms.CheckBox chkHistHardware;
		internal System.Windows.Forms.TextBox txtFPGAFile;
		internal System.Windows.Forms.Button btnFPGAProgram;
        internal System.Windows.Forms.Label lblFPGAFile;
		internal System.Windows.Forms.Button btnFPGABrowse;
		internal System.Windows.Forms.CheckBox chkFPGAControl;
		internal System.Windows.Forms.OpenFileDialog ofdFPGAFile;
		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.CheckBox chkPoll;
		internal System.Windows.Forms.Panel pnlPoll;
		internal System.Windows.Forms.Panel pnlDelay;
		internal System.Windows.Forms.Label lblPoll;
		internal System.Windows.Forms.TextBox txtPoll;
		internal System.Windows.Forms.Label lblDelay;
		internal System.Windows.Forms.TextBox txtDelay;
		internal System.Windows.Forms.CheckBox chkUseRAM;
		internal System.Windows.Forms.Button btnSettings;
		internal System.Windows.Forms.ComboBox cmbOpMode;
		internal System.Windows.Forms.Label lblOpMode;
		#endregion

		#region " Block Specific "

		private System.Windows.Forms.TabPage tpDevice;
		private System.Windows.Forms.GroupBox gbDeviceSettings;
        internal CheckBox chkVadjOverride;
        internal ComboBox cmbVadjOverrideValues;
        internal FlowLayoutPanel flpVadjOverride;
        private FlowLayoutPanel flpFpgaOptions;
        private FlowLayoutPanel flFillDelayPanel;

		#endregion

		#region " Properties "

		public int ADCIndex
		{
			get { return _adc_index; }
		}

		public int BoardIndex
		{
			get { return _board_index; }
		}

		public IList BoardList
		{
			get { return _board_list; }
		}

		public IList HeaderList
		{
			get { return _header_list; }
		}

		/// <summary>
		/// Read only in OnLoadedSettings, so it must be set before the settings are loaded. When
		/// false, the mode group loses its caption.
		/// </summary>
		public bool AllowOpModes
		{
			get { return _allow_op_modes; }
			set { _allow_op_modes = value; }
		}

		#endregion

		#region " Event Hanlders "

		/// <summary>
		/// Public handler shape so an outside event can trigger the same rebuild as the Refresh
		/// button.
		/// </summary>
		public void UpdateBoardList(object sender, EventArgs e)
		{
			update_board_connected();
		}

		#endregion

		#region " Overriden Methods "

		/// <summary>
		/// Builds the grid style first, then binds boards or ADCs and runs the selection chain by
		/// hand. _loaded is set before _FormatGrid so the Length column state is applied.
		/// </summary>
		protected override void OnLoadedSettings(EventArgs e)
		{
			_SetupGrid();

			_board_list = ADCEvalBase.GetBoardList();

			int index;

			if (_board_list.Count > 0)
			{
				// Chooses the list index that best matches the ADC, board and board index passed
				// to the constructor.
				index = ADCEvalBase.FindPreferredBoard(_board_list, _adc, _board, _board_index);
				cmbCapture.SelectedIndexChanged -= cmbCapture_SelectedIndexChanged;
				cmbCapture.DataSource = _board_list;
				cmbCapture.SelectedIndex = index;
				// need to explicitly call _SelectBoard since event is suspended
				_SelectBoard();
				cmbCapture.SelectedIndexChanged += cmbCapture_SelectedIndexChanged;
			}
			else
			{
				cmbCapture.SelectedIndexChanged -= cmbCapture_SelectedIndexChanged;
				// Placeholder text item with no DataSource. _SelectBoard would treat this as
				// having no board, so the ADC list is bound directly below instead.
				cmbCapture.Items.Add("(no devices found)");
				cmbCapture.SelectedIndex = 0;
				cmbCapture.SelectedIndexChanged += cmbCapture_SelectedIndexChanged;
				cmbADC.SelectedIndexChanged -= cmbADC_SelectedIndexChanged;
				// Passes null for the board because none was found.
				index = ADCEvalBase.FindPreferredADC(_adc_list, null, _adc);
				cmbADC.DataSource = _adc_list;
				cmbADC.SelectedIndex = index;
				// need to explicitly call _SelectADC since event is suspended
				_SelectADC();
				cmbADC.SelectedIndexChanged += cmbADC_SelectedIndexChanged;
			}

			if (!_allow_op_modes)
			{
				gbOpMode.Text = "";
			}

			_loaded = true;

			_FormatGrid();
			_SetEnables();
			base.OnLoadedSettings(e);
		}

		protected override void OnValidatingSettings(System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Rebuilds the result from fresh header copies, so later grid edits do not reach
				// the returned list. Any exception cancels validation and shows its message.
				_header_list.Clear();
				foreach (_SignalHeaderGridItem item in _headerGridList)
				{
					_header_list.Add(new RALDAREN.Signal.SignalHeader(item.Header.Name, item.Header.Key, item.Header.Length));
				}
				base.OnValidatingSettings(e);
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region " Control Event Handlers "

		/// <summary>
		/// Pushes the Device tab control's values into the ADC. When the event arguments are
		/// CancelEventArgs, a failure also cancels the action.
		/// </summary>
		private void ButtonClickedEventHandler(object sender, EventArgs e)
		{
			try
			{
				if ((_adc != null) && (_dev_set_ctl != null))
				{
					_adc.ApplySettings(_dev_set_ctl);
				}
			}
			catch (Exception ex)
			{
				System.ComponentModel.CancelEventArgs cancelEvent = e as System.ComponentModel.CancelEventArgs;
				if (cancelEvent != null) cancelEvent.Cancel = true;
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			update_board_connected();
		}

		private void cmbCapture_SelectedIndexChanged(object sender, EventArgs e)
		{
			_SelectBoard();
		}

		private void cmbADC_SelectedIndexChanged(object sender, EventArgs e)
		{
			_SelectADC();
		}
		private void cmbOpMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			_SelectOpMode();
		}

		/// <summary>
		/// A non-null DataSource means real boards are bound; the placeholder item uses Items
		/// instead. Every ADC in the list is attached to the chosen board, or detached when there
		/// is none.
		/// </summary>
		private void _SelectBoard()
		{
			if (cmbCapture.DataSource != null)
			{
				_board = (ADCEvalBase)cmbCapture.SelectedItem;
				_board_index = cmbCapture.SelectedIndex;

				foreach (object tmpLoopVar in _adc_list)
				{
					((ADCBase)tmpLoopVar).Board = _board;
				}

				// The ADC combo is rebuilt only on the first selection or when the board's runtime
				// type changes. Switching between two boards of the same class keeps the current
				// ADC selection.
				if ((_last_board == null) || (!((object)_last_board).GetType().Equals(((object)_board).GetType())))
				{

					cmbADC.SelectedIndexChanged -= cmbADC_SelectedIndexChanged;
					cmbADC.DataSource = null;
					cmbADC.Items.Clear();

					int index = ADCEvalBase.FindPreferredADC(_adc_list, null, _adc);
					cmbADC.DataSource = _adc_list;
					cmbADC.SelectedIndex = index;
					// need to explicitly call _SelectADC since event is suspended
					_SelectADC();
					cmbADC.SelectedIndexChanged += cmbADC_SelectedIndexChanged;
				}

				// Recorded only in the real-board branch, so clearing the board does not reset the
				// type comparison.
				_last_board = _board;

			}
			else
			{
				_board = null;

				foreach (object tmpLoopVar in _adc_list)
				{
					((ADCBase)tmpLoopVar).Board = null;
				}
			}
			_SetEnables();
			base.NotifySettingsChanged();
		}

		/// <summary>
		/// Does nothing to the device when no list is bound, but still refreshes enables and
		/// notifies.
		/// </summary>
		private void _SelectADC()
		{
			if (cmbADC.DataSource != null)
			{
				_adc = (ADCBase)cmbADC.SelectedItem;
				_adc_index = cmbADC.SelectedIndex;

				// Fills the FPGA file from the ADC only while the box is empty, so a path the user
				// entered is never replaced.
				if (string.Empty.Equals(txtFPGAFile.Text))
				{
					txtFPGAFile.Text = _adc.FPGAFile;
				}

				cmbOpMode.Items.Clear();

                // Keys and grid rows are reset from the new ADC only when its runtime type
                // differs. Two ADCs of the same type share the current output list.
                if ((_last_adc == null) || (!((object)_last_adc).GetType().Equals(((object)_adc).GetType())))
                {
                    _key_list = GetKeys(_adc);
                    _headerGridList.Clear();
                    foreach (RALDAREN.Signal.SignalHeader h in _adc.Headers)
                    {
                        _headerGridList.Add(new _SignalHeaderGridItem(new RALDAREN.Signal.SignalHeader(h.Name, h.Key, h.Length)));
                    }
                }

                // Closes the previous ADC's mode settings form when the selected ADC instance
                // changes.
                if (_last_adc != null && _last_adc != _adc)
                {
                    if (_last_adc.OpMode != null) _last_adc.OpMode.KillSettingsForm();
                }

				// The first mode is always offered. Later modes are added only when the ADC
				// supports them.
				cmbOpMode.Items.Add(_op_modes[0]);

				for (int i = 1; i <= _op_modes.Length - 1; i++)
				{
					if (_adc.SupportsOpModeID(_op_modes[i]))
					{
						cmbOpMode.Items.Add(_op_modes[i].ToString());
					}
				}

				// The mode combo was just cleared, so setting its index fires
				// cmbOpMode_SelectedIndexChanged, which runs _SelectOpMode.
				cmbOpMode.SelectedIndex = (int)_adc.OpModeID;

				// Unloads before loading so the group holds one settings control with one
				// NotifySettingsChanged subscription.
				_UnloadDeviceSettings();
				_LoadDeviceSettings(_adc);

				_last_adc = _adc;
			}

			_SetEnables();
			base.NotifySettingsChanged();
		}
		/// <summary>
		/// Translates the combo position into a mode through _op_modes. The content list and grid
		/// are cleared first and refilled only for modes that have selectable outputs.
		/// </summary>
		private void _SelectOpMode()
		{
			if (cmbOpMode.Items.Count > 0)
			{
				RALDAREN.Signal.Capture.OperationModeID opMode = _op_modes[cmbOpMode.SelectedIndex];

				cmbContent.Items.Clear();
                dgOutput.DataSource = null;

				// A different mode closes the old mode's settings form before the ADC's mode is
				// replaced.
				if (opMode != _adc.OpModeID)
				{
					if (_adc.OpMode != null) _adc.OpMode.KillSettingsForm();
					_adc.OpModeID = opMode;
				}

				// Modes whose enum value is below Quick use header outputs; Quick and later leave
				// the output group empty.
				if (_adc.OpModeID < RALDAREN.Signal.Capture.OperationModeID.Quick)
				{
					foreach (object k in _key_list)
					{
						// Formats each key through the ADC's KeyFormatter as the format provider.
						cmbContent.Items.Add(string.Format(_adc.KeyFormatter, "{0}", k));
					}
					if (_key_list.Count > 0) cmbContent.SelectedIndex = 0;
					if (_headerGridList.Count > 0) dgOutput.DataSource = _headerGridList;
					_FormatGrid();
				}
			}

			_SetEnables();
			base.NotifySettingsChanged();
		}

		/// <summary>
		/// Shared by Add, Remove and Clear. The grid is unbound before the ArrayList is changed and
		/// rebound afterwards, because a plain ArrayList raises no change notifications the grid
		/// could follow.
		/// </summary>
		private void btn_Click(object sender, EventArgs e)
		{

			if (sender == btnAdd)
			{
                dgOutput.DataSource = null;
				// The cmbContent index maps to the same position in _key_list. The new row
				// subscribes to LengthChanged so grid edits report a change.
				var item = new _SignalHeaderGridItem(_adc.GetHeader(Convert.ToInt32(_key_list[cmbContent.SelectedIndex])));
				item.LengthChanged += _SignalHeader_LengthChanged;
				_headerGridList.Add(item);
				int index = _headerGridList.Count - 1;
				dgOutput.DataSource = _headerGridList;
				dgOutput.CurrentRowIndex = index;
			}
			else if (sender == btnRemove)
			{
				// CurrentRowIndex can be -1 when no row is current, so it is clamped to 0.
				int index = Math.Max(dgOutput.CurrentRowIndex, 0);

				if (_headerGridList.Count > 0)
				{
					dgOutput.CurrentRowIndex = 0;
					dgOutput.DataSource = null;
					var item = _headerGridList[index] as _SignalHeaderGridItem;
					item.LengthChanged -= _SignalHeader_LengthChanged;
					_headerGridList.Remove(item);

					if (_headerGridList.Count > 0)
					{

						dgOutput.DataSource = _headerGridList;
						// Keeps the cursor near the removed row. Example: three rows with row 2
						// removed leaves two rows, and the cursor moves to min(2, 1) = 1.
						dgOutput.CurrentRowIndex = Math.Min(index, _headerGridList.Count - 1);
					}
				}
			}
			else
			{
				if (_headerGridList.Count > 0) dgOutput.CurrentRowIndex = 0;
				dgOutput.DataSource = null;
                // Unsubscribes every row before the list is emptied.
                foreach (var item in _headerGridList)
                {
                    ((_SignalHeaderGridItem)item).LengthChanged -= _SignalHeader_LengthChanged;
                }
				_headerGridList.Clear();
			}
			_SetEnables();
			base.NotifySettingsChanged();
		}

		/// <summary>
		/// Uses a board-specific file filter when the board is an IFpgaBoard, otherwise the
		/// designer filter. The chosen file reaches txtFPGAFile through ofdFPGAFile_FileOk.
		/// </summary>
		private void btnFPGABrowse_Click(object sender, EventArgs e)
		{
			var fpgaBoard = _board as IFpgaBoard;

			if (fpgaBoard != null)
			{
				ofdFPGAFile.Filter = string.Format("{0} (*.{1})|*.{1}|All files (*.*)|*.*", fpgaBoard.FpgaFileType, fpgaBoard.FpgaFileExtension);
			}

			if (File.Exists(txtFPGAFile.Text))
			{
				ofdFPGAFile.FileName = txtFPGAFile.Text;
			}
			else
			{
				ofdFPGAFile.InitialDirectory = System.Windows.Forms.Application.StartupPath;
			}

			ofdFPGAFile.ShowDialog(this);
		}

		private void btnFPGAProgram_Click(object sender, EventArgs e)
		{
			Cursor savedCursor = this.Cursor;

			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (_board is IFpgaBoard)
				{
					if (File.Exists(txtFPGAFile.Text))
					{
						var board = (IFpgaBoard)_board;

                        // The list stores decimal strings that match the current culture. On a
                        // comma-decimal culture any '.' is replaced, e.g. "1.5" becomes "1,5",
                        // before double.Parse reads it with that culture.
                        string override_value = cmbVadjOverrideValues.SelectedItem.ToString();
						if (System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == ",")
						{
                            override_value = cmbVadjOverrideValues.SelectedItem.ToString().Replace(".", ",");
						}

                        double override_link_value = double.Parse(override_value);

                        // The parsed value is always passed; the check box state tells the board
                        // whether to use it.
                        board.ConfigureFpga(txtFPGAFile.Text, chkVadjOverride.Checked, override_link_value);
					}
					else
					{
						MessageBox.Show(string.Format("File {0} not found.", txtFPGAFile.Text), "ADC Data Capture", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					MessageBox.Show("Selected board does not support FPGA operation.", "ADC Data Capture", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "ADC Data Capture", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Restores the saved cursor even when programming throws.
				this.Cursor = savedCursor;
			}
		}

		private void ofdFPGAFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			txtFPGAFile.Text = ofdFPGAFile.FileName;
		}

		private void txtFPGAFile_TextChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}

		private void chkFPGAControl_CheckedChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}

		private void chkUseRAM_CheckedChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}

		private void chkPoll_CheckedChanged(object sender, EventArgs e)
		{
			_SetEnables();
			base.NotifySettingsChanged();
		}

		/// <summary>
		/// Shared by the histogram and buffer size combos.
		/// </summary>
		private void cmb_SelectedIndexChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}

		/// <summary>
		/// Wired to the Length column's TextChanged in _SetupGrid.
		/// </summary>
		private void table_ValueChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}

		private void txt_TextChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}
		private void chkHistHardware_CheckedChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
			// Runs after the notification so the histogram size controls reflect the new check
			// state.
			_SetEnables();
		}

		private void _SignalHeader_LengthChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}

		/// <summary>
		/// Shown only when _SetEnables finds the mode has a settings form.
		/// </summary>
		private void btnSettings_Click(object sender, EventArgs e)
		{
			if ((_adc != null) && (_adc.OpMode != null))
			{
				_adc.OpMode.ShowSettingsForm(null);
			}
		}

		#endregion

		#region " Painting "

		private void gbDevice_Paint(object sender, PaintEventArgs e)
		{
			// Draws an etched separator 8 px above the clock box, inset 8 px from each side of the
			// group.
			ControlPaint.DrawBorder3D(e.Graphics, 8, txtClock.Top - 8, gbDevice.ClientSize.Width - 16, 1, Border3DStyle.Etched, Border3DSide.Top);
		}

		private void gbOpMode_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawBorder3D(e.Graphics, 8, cmbOpMode.Bottom + 8, gbOpMode.ClientSize.Width - 16, 1, Border3DStyle.Etched, Border3DSide.Top);
		}

		private void gbOutput_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawBorder3D(e.Graphics, 8, cmbContent.Top - 8, gbOutput.ClientSize.Width - 16, 1, Border3DStyle.Etched, Border3DSide.Top);
		}

		#endregion

		#region " Helper Functions "

        /// <summary>
        /// Casts the provider to IHeaderProvider, so a provider without that interface throws
        /// InvalidCastException. The keys are copied into a new ArrayList.
        /// </summary>
        internal static IList GetKeys(RALDAREN.Signal.Capture.ISignalProvider adc)
		{
            return new ArrayList(((RALDAREN.Signal.Capture.IHeaderProvider)adc).GetKeys());
		}

		/// <summary>
		/// Builds a new list by index over the provider's Headers collection.
		/// </summary>
		internal static IList GetHeaders(RALDAREN.Signal.Capture.ISignalProvider adc)
		{
			ArrayList list = new ArrayList();

			for (int i = 0; i <= ((RALDAREN.Signal.Capture.IHeaderProvider)adc).Headers.Count - 1; i++)
			{
				list.Add(((RALDAREN.Signal.Capture.IHeaderProvider)adc).Headers[i]);
			}

            return list;
		}

		/// <summary>
		/// Recomputes every enable and visibility flag from the current fields, so it is called
		/// after each state change.
		/// </summary>
		private void _SetEnables()
		{
			lblCapture.Enabled = _board_list.Count > 0;
			cmbCapture.Enabled = lblCapture.Enabled;
			lblADC.Enabled = _adc_list.Count > 0;
			cmbADC.Enabled = lblADC.Enabled;

			if (_adc != null)
			{
				btnSettings.Visible = (_adc.OpMode != null) && _adc.OpMode.HasSettingsForm;
				// Histogram size, buffer size and the hardware option appear only in Histogram
				// mode.
				lblHistSize.Visible = _adc.OpModeID ==  RALDAREN.Signal.Capture.OperationModeID.Histogram;
				cmbHistSize.Visible = lblHistSize.Visible;
				lblBufferSize.Visible = lblHistSize.Visible;
				cmbBufferSize.Visible = lblHistSize.Visible;
                chkHistHardware.Visible = lblHistSize.Visible;
                chkHistHardware.Enabled = _adc.IsHardwareHistAllowed;
                // A checked hardware histogram disables the size choice. The buffer size stays
                // enabled.
                lblHistSize.Enabled = !chkHistHardware.Checked;
                cmbHistSize.Enabled = lblHistSize.Enabled;

            }
            else
            {
                lblHistSize.Visible = false;
                cmbHistSize.Visible = false;
                lblBufferSize.Visible = false;
                cmbBufferSize.Visible = false;
                chkHistHardware.Visible = false;
            }

            // Output editing is enabled only for modes below Quick. Remove and Clear also need at
            // least one row.
            if ((_adc != null) && (_adc.OpModeID < RALDAREN.Signal.Capture.OperationModeID.Quick))
			{
				gbOutput.Enabled = true;
				btnRemove.Enabled = _headerGridList.Count > 0;
				btnClear.Enabled = btnRemove.Enabled;
				dgOutput.ForeColor = SystemColors.ControlText;
			}
			else
			{
				gbOutput.Enabled = false;
				dgOutput.ForeColor = SystemColors.GrayText;
			}

			// Poll time and fill delay are mutually exclusive: checking Poll enables only the poll
			// time.
			pnlPoll.Enabled = chkPoll.Checked;
			pnlDelay.Enabled = !pnlPoll.Enabled;

			gbFPGA.Enabled = _board is IFpgaBoard;
		}

		private void _FormatGrid()
		{
			// The grid's table style exists only after _SetupGrid has run in OnLoadedSettings.
			// Until _loaded is set, or while no device is selected, formatting is skipped.
			if (_loaded && (_adc != null))
			{
				// Histogram mode hides the Length column. Other modes restore it, and the Contains
				// checks prevent it from being removed or added twice.
				if (_adc.OpModeID == RALDAREN.Signal.Capture.OperationModeID.Histogram)
				{
					var styles = dgOutput.TableStyles[0].GridColumnStyles;
                    if (styles.Contains(_length_col))
                    {
					    styles.Remove(_length_col);
				    }
				}
				else
				{
					var styles = dgOutput.TableStyles[0].GridColumnStyles;
                    if (!styles.Contains(_length_col))
                    {
					    styles.Add(_length_col);
				    }
				}
			}
		}

		#region " Helper Functions -- DataGrid "

		/// <summary>
		/// The "ArrayList" mapping name makes this style apply when dgOutput is bound to
		/// _headerGridList. The columns map to the grid item's Name and Length properties, and Name
		/// is read-only.
		/// </summary>
		private void _SetupGrid()
		{
			var ts = new System.Windows.Forms.DataGridTableStyle();
			ts.MappingName = "ArrayList";
			ts.RowHeaderWidth = 24;

			var nameCol = new DataGridTextBoxColumn();
			nameCol.HeaderText = "Data";
			nameCol.MappingName = "Name";
			nameCol.ReadOnly = true;
			nameCol.Width = 190;
			ts.GridColumnStyles.Add(nameCol);

			_length_col = new RALDAREN.Forms.DataGridComboBoxColumn();
			// Length cells offer the power-of-two values built in the constructor.
			_length_col.ComboBox.DataSource = _lengths;
			_length_col.HeaderText = "Length";
			_length_col.MappingName = "Length";
			_length_col.Width = 94;
			_length_col.TextChanged += table_ValueChanged;
			ts.GridColumnStyles.Add(_length_col);

			dgOutput.RowHeaderWidth = 24;
			dgOutput.TableStyles.Clear();
			dgOutput.TableStyles.Add(ts);
		}
		#endregion

		#region " Helper Functions -- Device Settings "

		/// <summary>
		/// Hosts the ADC's settings control filled to the group and forwards its change
		/// notifications. Without a control, a centered label is shown and the group is disabled.
		/// The control, or null, is kept for ButtonClickedEventHandler.
		/// </summary>
		private void _LoadDeviceSettings(ADCBase adc)
		{
			var c = adc.SettingsControl;
			if (c != null)
			{
				var control = c.AsControl();
				control.Dock = DockStyle.Fill;
				this.gbDeviceSettings.Controls.Add(control);
				this.gbDeviceSettings.Enabled = true;
				c.NotifySettingsChanged += _dev_set_ctl_NotifySettingsChanged;
			}
			else
			{
				var l = new Label();
				l.Text = "There are no data capture settings for this device.";
				l.Dock = DockStyle.Fill;
				l.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				this.gbDeviceSettings.Controls.Add(l);
				this.gbDeviceSettings.Enabled = false;
			}

			this.gbDeviceSettings.Text = String.Format("{0} Settings", adc.Name);

			_dev_set_ctl = c;
		}

		/// <summary>
		/// Removes the hosted control or label and drops the subscription made in
		/// _LoadDeviceSettings.
		/// </summary>
		private void _UnloadDeviceSettings()
		{
			gbDeviceSettings.Controls.Clear();

			if (_dev_set_ctl != null)
			{
				_dev_set_ctl.NotifySettingsChanged -= _dev_set_ctl_NotifySettingsChanged;
				_dev_set_ctl = null;
			}
		}

		private void _dev_set_ctl_NotifySettingsChanged(object sender, EventArgs e)
		{
			base.NotifySettingsChanged();
		}

		#endregion

		/// <summary>Refreshes boards and all child widgets after a change is made
		/// to the list of the boards.</summary>
		/// <remarks>Assures that the ADC lists are updated if/when necessary,
		///  and that the devices in the ADC list are connected to the reloaded boards.</remarks>
		private void update_board_connected()
		{
			// Detached so rebinding does not fire a selection. _SelectBoard is called directly
			// below in both branches.
			cmbCapture.SelectedIndexChanged -= cmbCapture_SelectedIndexChanged;
			cmbCapture.DataSource = null;
			cmbCapture.Items.Clear();

			_board_list = ADCEvalBase.GetBoardList();

			if (_board_list.Count > 0)
			{
				int index = ADCEvalBase.FindPreferredBoard(_board_list, _adc, _board, _board_index);
				cmbCapture.DataSource = _board_list;
				cmbCapture.SelectedIndex = index;
			}
			else
			{
				cmbCapture.Items.Add("(no devices found)");
				cmbCapture.SelectedIndex = 0;
			}

			// With the placeholder item the DataSource is null, so this detaches every ADC from
			// any board.
			_SelectBoard();

			cmbCapture.SelectedIndexChanged += cmbCapture_SelectedIndexChanged;
			_SetEnables();
			base.NotifySettingsChanged();
		}

		#endregion

        #region " Header Grid Classes "

        /// <summary>The item that is shown in the DataGrid.</summary>
        private class _SignalHeaderGridItem
        {
            /// <summary>
            /// Raised after each Length change; the form forwards it as NotifySettingsChanged.
            /// </summary>
            public event EventHandler LengthChanged;

            public _SignalHeaderGridItem(RALDAREN.Signal.SignalHeader header)
            {
                this.Header = header;
            }

            public RALDAREN.Signal.SignalHeader Header { get;private set; }
            public String Name { get {return Header.Name;} }
            public int Length
            {
                get { return Header.Length; }
                // Grid edits in the Length column arrive here, update the wrapped header, then
                // raise LengthChanged.
                set
                {
                    Header.Length = value;
                    OnLengthChanged(new EventArgs());
                }
            }
            public int Key { get { return Header.Key; } }

            protected virtual void OnLengthChanged(EventArgs e)
            {
                if (LengthChanged != null) { LengthChanged(this, e); }
            }

        }
        #endregion
    }
}
