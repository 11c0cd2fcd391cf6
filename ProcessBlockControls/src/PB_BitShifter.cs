using NumberFormats;
using BaseBlockControls;
using CustomForms;
using WireDataTypes;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using Microsoft.VisualBasic;

namespace ProcessBlockControls
{
	/// <summary>
	/// Block that shifts each sample of a cloned array input up or down by a chosen number of bits,
	/// at a chosen resolution, with settings also settable from scripts.
	/// </summary>
	[RALDAREN.DisplayInfo("Bit Shifter", "Shifts (up or down) the bits of unsigned data input.", "Processes")]
	public class PB_BitShifter : ProcessBlock
	{
		protected WD_Array mO_Array;
		
		// Variable for the process name
		string _proc_name;
		// The process type
		Type _proc_type;
		
		// Data resolution
		short _res;
		/// <summary>
		/// Shift amount, 0 to 32 as bounded by nudBitShift; the resolution range is 1 to 32.
		/// </summary>
		short _shift;
		
		//Required by the Designer
		private System.ComponentModel.IContainer components;
		
		#region  New Instance
				
		/// <summary>
		/// Create a new instance of the PB_BitShifter
		/// </summary>
		public PB_BitShifter()
		{
			
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Load the default process types
			cmbProcess.LoadAssembly(Assembly.Load("NumberFormats"), typeof(BitShiftBase));
			cmbProcess.SelectedIndex = 0;
			
			// Initialize the resolution
			nudBits.Value = 16;
			
			//Set up the output array
			mO_Array = new WD_Array();
			
			// Initialize the values
			_SetValues();
		}
		
		/// <summary>
		/// Clean up the block resources
		/// </summary>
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

		#region  Windows Form Designer generated code
		protected internal Collections.SystemTypeComboBox cmbProcess;
		protected internal Label lblProcess;
		internal Label lblBits;
		internal NumericUpDown nudBits;
		internal Label lblBitShift;
		internal NumericUpDown nudBitShift;
		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cmbProcess = new Collections.SystemTypeComboBox(this.components);
			this.lblProcess = new Label();
			this.lblBits = new Label();
			this.nudBits = new NumericUpDown();
			this.lblBitShift = new Label();
			this.nudBitShift = new NumericUpDown();
			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.nudBits).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.nudBitShift).BeginInit();
			this.SuspendLayout();
			//
			//pnlOutput
			//
			this.pnlOutput.Location = new Point(174, 15);
			this.pnlOutput.Size = new Size(17, 104);
			//
			//pnlInput
			//
			this.pnlInput.Location = new Point(-1, 15);
			this.pnlInput.Size = new Size(17, 104);
			//
			//pnlHeader
			//
			this.pnlHeader.Caption = "Bit Shifter";
			this.pnlHeader.Location = new Point(-1, -1);
			this.pnlHeader.Size = new Size(192, 17);
			//
			//pnlClient
			//
			this.pnlClient.Controls.Add(this.lblBitShift);
			this.pnlClient.Controls.Add(this.nudBitShift);
			this.pnlClient.Controls.Add(this.cmbProcess);
			this.pnlClient.Controls.Add(this.lblProcess);
			this.pnlClient.Controls.Add(this.lblBits);
			this.pnlClient.Controls.Add(this.nudBits);
			this.pnlClient.Location = new Point(15, 15);
			this.pnlClient.Size = new Size(160, 104);
			//
			//pnlResizer
			//
			this.pnlResizer.Location = new Point(48, 100);
			//
			//pnlOutline
			//
			this.pnlOutline.Size = new Size(192, 120);
			//
			//cmbProcess
			//
			this.cmbProcess.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbProcess.Location = new Point(80, 16);
			this.cmbProcess.Name = "cmbProcess";
			this.cmbProcess.Size = new Size(72, 21);
			this.cmbProcess.TabIndex = 37;
            this.cmbProcess.Validated += this.Control_Validated;
			//
			//lblProcess
			//
			this.lblProcess.ForeColor = SystemColors.ControlText;
			this.lblProcess.Location = new Point(8, 16);
			this.lblProcess.Name = "lblProcess";
			this.lblProcess.Size = new Size(64, 16);
			this.lblProcess.TabIndex = 36;
			this.lblProcess.Text = "Direction:";
			//
			//lblBits
			//
			this.lblBits.ForeColor = SystemColors.ControlText;
			this.lblBits.Location = new Point(8, 48);
			this.lblBits.Name = "lblBits";
			this.lblBits.Size = new Size(80, 16);
			this.lblBits.TabIndex = 35;
			this.lblBits.Text = "Bit Resolution:";
			//
			//nudBits
			//
			this.nudBits.BackColor = SystemColors.Window;
			this.nudBits.Location = new Point(96, 48);
			this.nudBits.Maximum = new decimal(new int[] {32, 0, 0, 0});
			this.nudBits.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.nudBits.Name = "nudBits";
			this.nudBits.Size = new Size(56, 20);
			this.nudBits.TabIndex = 34;
			this.nudBits.Value = new decimal(new int[] {1, 0, 0, 0});
            this.nudBits.Validated += this.Control_Validated;
			//
			//lblBitShift
			//
			this.lblBitShift.ForeColor = SystemColors.ControlText;
			this.lblBitShift.Location = new Point(8, 72);
			this.lblBitShift.Name = "lblBitShift";
			this.lblBitShift.Size = new Size(80, 16);
			this.lblBitShift.TabIndex = 39;
			this.lblBitShift.Text = "Shift:";
			//
			//nudBitShift
			//
			this.nudBitShift.BackColor = SystemColors.Window;
			this.nudBitShift.Location = new Point(96, 72);
			this.nudBitShift.Maximum = new decimal(new int[] {32, 0, 0, 0});
			this.nudBitShift.Name = "nudBitShift";
			this.nudBitShift.Size = new Size(56, 20);
			this.nudBitShift.TabIndex = 38;
            this.nudBitShift.Validated += this.Control_Validated;
			//
			//PB_BitShifter
			//
			this.Name = "PB_BitShifter";
			this.Size = new Size(192, 120);
			this.pnlClient.ResumeLayout(false);
			this.pnlOutline.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.nudBits).EndInit();
			((System.ComponentModel.ISupportInitialize)this.nudBitShift).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Scripting Methods
		public int Resolution
		{
            [RALDAREN.Scripting.Scriptable(Name = "GetResolution", Description = "Gets the resolution of the data.")]
			get
			{
				return _res;
			}
            [RALDAREN.Scripting.Scriptable(Name = "SetResolution", Description = "Sets the resolution of the data.")]
			set
			{
				// Setting the control from a script fires no Validated event, so _SetValues is
				// called here to refresh the cached fields; no data-change notice is sent.
				SignalBlock.SendInt32 SInt32 = new SignalBlock.SendInt32(delegate(int dlg_value)
				{
					// A value outside 1 to 32 makes NumericUpDown throw
					// ArgumentOutOfRangeException; when called through Invoke it reaches the
					// script caller.
					nudBits.Value = dlg_value;
					_SetValues();
				});
				// Marshall the SendInt32 delegate to the proper thread
				if (this.InvokeRequired) {
					this.Invoke(SInt32, new object[] {value});
				} else {
					SInt32(value);
				}
			}
		}

		public int Shift
		{
            [RALDAREN.Scripting.Scriptable(Name = "GetShift", Description = "Gets the bit shift amount.")]
			get
			{
				return _shift;
			}
            [RALDAREN.Scripting.Scriptable(Name = "SetShift", Description = "Sets the bit shift amount.")]
			set
			{
				SignalBlock.SendInt32 SInt32 = new SignalBlock.SendInt32(delegate(int dlg_value)
				{
					// Shift must be within 0 to 32, or the control throws.
					nudBitShift.Value = dlg_value;
					_SetValues();
				});
				// Marshall the SendInt32 delegate to the proper thread
				if (this.InvokeRequired) {
					this.Invoke(SInt32, new object[] {value});
				} else {
					SInt32(value);
				}
			}
		}

		/// <summary>
		/// The direction names come from the BitShiftBase types loaded into the combo box, so the
		/// valid strings depend on that assembly.
		/// </summary>
		public string Direction
		{
            [RALDAREN.Scripting.Scriptable(Name = "GetDirection", Description = "Gets the bit shift direction (\"Up\" or \"Down\").")]
			get
			{
				// Returns the cached combo text, which changes only after _SetValues runs.
				return _proc_name;
			}
            [RALDAREN.Scripting.Scriptable(Name = "SetDirection", Description = "Sets the bit shift direction (\"Up\" or \"Down\").")]
			set
			{
				SignalBlock.SendString SString = new SignalBlock.SendString(delegate(string dlg_value)
				{
					// A string matching no combo entry leaves the selection unchanged, so
					// _proc_name and _proc_type keep their previous values.
					cmbProcess.SelectedItem = dlg_value;
					_SetValues();
				});
				// Marshall the SendString to the proper thread
				if (this.InvokeRequired) {
					this.Invoke(SString, new object[] {value});
				} else {
					SString(value);
				}
			}
		}
		#endregion
		
		private void Control_Validated(object sender, EventArgs e)
		{
			NotifyDataChange();
		}
				
		#region  ProcessBlock Overrides
		
		/// <summary>
		/// Checks whether the input sources are connected
		/// </summary>
		public override bool CheckInputData()
		{
			return (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
		}
		
		/// <summary>
		/// Checks whether the proper type of input data is connected
		/// </summary>
		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Make sure that we are receiving WD_Array data
			return (DataType == typeof(WD_Array) || DataType.IsSubclassOf(typeof(WD_Array)));
		}
		
		/// <summary>
		/// Gets the output data at the specified index
		/// </summary>
		public override WireData GetOutputData(int Index)
		{
			return mO_Array;
		}
		
		/// <summary>
		/// Returns the wire color of the requested output data.
		/// </summary>
		public override Color GetOutputDataColor(int Index)
		{
			return mO_Array.WireColor;
		}
		
		/// <summary>
		/// Returns true if the data at the specified index is ready.
		/// </summary>
		public override bool GetOutputDataReady(int Index)
		{
			return mO_Array.DataReady;
		}
		
		/// <summary>
		/// Returns the output data type at the specified index.
		/// </summary>
		public override Type GetOutputDataType(int Index)
		{
			return mO_Array.GetType();
		}
		
		/// <summary>
		/// Function to process data required by the ProcessBlock
		/// </summary>
		public override bool ProcessData()
		{
            // The status message is swapped back afterwards; if Convert throws, the running
            // message stays.
            StatusMessage cur_msg = StatusNotify.SetMessage(new StatusMessage("Performing " + _proc_name + "...", StatusConstants.Busy));
			
			// Take the input data as the output data and process it
            mO_Array = (WD_Array)pnlInput.Node(0).Data.Clone();

            // The chosen type must have a constructor taking two shorts, resolution then shift, in
            // that order.
            BitShiftBase pIndxAlgo = (BitShiftBase)Activator.CreateInstance(_proc_type, new object[] { _res, _shift });
			
			// Perform the processing data
			mO_Array.ThrowDataChangedEvent = false;
            // Events stay off while the shifted values are loaded, so filling the output raises no
            // change notice of its own.
            mO_Array.InitData(pIndxAlgo.Convert(mO_Array.Data));
			mO_Array.ThrowDataChangedEvent = true;
			
			//Set the data ready flag
			mO_Array.SetDataReady(true);
			
			StatusNotify.SetMessage(cur_msg);
			
			return true;
		}
		
		#endregion
		
		private void _SetValues()
		{
			// Store the values for the block process
			_proc_name = cmbProcess.Text;
			_proc_type = cmbProcess.SystemType;
			_res = Convert.ToInt16(nudBits.Value);
			// Both nud values are whole numbers within 0 to 32, so the conversion to short cannot
			// overflow.
			_shift = Convert.ToInt16(nudBitShift.Value);
		}
		
		
		protected override void OnDataChanged(EventArgs e)
		{
			// Store the values for the block process
			_SetValues();
			base.OnDataChanged(e);
		}
		
		
		/// <summary>
		/// Load the configuration settings for this block
		/// </summary>
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			bool loaded = false;
            if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try {
                    cmbProcess.SelectedItem = xmlElem["Process"].FirstChild.Value;
                    nudBits.Value = (decimal)Conversion.Val(xmlElem["Resolution"].FirstChild.Value);
                    // Shift is read last; a config without a Shift element still applies Process
                    // and Resolution before the catch makes the load report false.
                    nudBitShift.Value = (decimal)Conversion.Val(xmlElem["Shift"].FirstChild.Value);
					
					// All values read in sucessfully
					loaded = true;
				} catch (Exception) {
				}
			}
			// Run whether or not loading succeeded, so the cached fields match the controls.
			_SetValues();
			return loaded;
		}
		
		/// <summary>
		/// Save the configuration settings of this block
		/// </summary>
		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// Save for the base type -- Block ID
			base.OnSaveConfig(xmlConfig, xmlElem);
			
			// Save the elements of the block
			xmlElem.AppendChild(xmlConfig.CreateElement("Process")).AppendChild(xmlConfig.CreateTextNode(cmbProcess.SelectedItem.ToString()));
			xmlElem.AppendChild(xmlConfig.CreateElement("Resolution")).AppendChild(xmlConfig.CreateTextNode(nudBits.Value.ToString()));
			// The element names written here must match those OnLoadConfig reads.
			xmlElem.AppendChild(xmlConfig.CreateElement("Shift")).AppendChild(xmlConfig.CreateTextNode(nudBitShift.Value.ToString()));
			
			return true;
		}
	}
}
