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
	/// Block that clones its single array input and rewrites every sample through the
	/// BitProcessBase type picked in the combo box, at the chosen bit resolution.
	/// </summary>
	[RALDAREN.DisplayInfo("Bit Processor", "Inverts or flips the bits of unsigned data input.", "Processes")]
	public class PB_BitProcessor : ProcessBlock
	{
		protected WD_Array mO_Array;
		
		// Variable for the process name
		string _proc_name;
		// The process type
		Type _proc_type;
		
		// Data resolution
		short _res;
		
		//Required by the Designer
		private System.ComponentModel.Container components;
		
		#region  New Instance
				
		/// <summary>
		/// Create a new instance of the PB_BitProcessor
		/// </summary>
		public PB_BitProcessor()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Load the default process types
			cmbProcess.LoadAssembly(Assembly.Load("NumberFormats"), typeof(BitProcessBase));
			// Index 0 assumes the assembly holds at least one BitProcessBase type.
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
		internal Label lblBits;
		internal NumericUpDown nudBits;
		protected internal Collections.SystemTypeComboBox cmbProcess;
		protected internal Label lblProcess;
		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblBits = new Label();
			this.nudBits = new NumericUpDown();
			this.nudBits.Validated += this.Control_Validated;
			this.cmbProcess = new Collections.SystemTypeComboBox(this.components);
			this.cmbProcess.Validated += this.Control_Validated;
			this.lblProcess = new Label();
			this.pnlOutline.SuspendLayout();
			this.pnlClient.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.nudBits).BeginInit();
			this.SuspendLayout();
			//
			//pnlOutput
			//
			this.pnlOutput.Location = new Point(174, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new Size(17, 80);
			//
			//pnlInput
			//
			this.pnlInput.Location = new Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new Size(17, 80);
			//
			//pnlOutline
			//
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new Size(192, 96);
			//
			//pnlResizer
			//
			this.pnlResizer.Location = new Point(48, 88);
			this.pnlResizer.Name = "pnlResizer";
			//
			//pnlClient
			//
			this.pnlClient.Controls.Add(this.cmbProcess);
			this.pnlClient.Controls.Add(this.lblProcess);
			this.pnlClient.Controls.Add(this.lblBits);
			this.pnlClient.Controls.Add(this.nudBits);
			this.pnlClient.Location = new Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new Size(160, 80);
			//
			//pnlHeader
			//
			this.pnlHeader.Caption = "Bit Processor";
			this.pnlHeader.Location = new Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new Size(192, 17);
			//
			//lblBits
			//
			this.lblBits.ForeColor = SystemColors.ControlText;
			this.lblBits.Location = new Point(8, 48);
			this.lblBits.Name = "lblBits";
			this.lblBits.Size = new Size(80, 16);
			this.lblBits.TabIndex = 27;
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
			this.nudBits.TabIndex = 26;
			this.nudBits.Value = new decimal(new int[] {1, 0, 0, 0});
			//
			//cmbProcess
			//
			this.cmbProcess.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbProcess.Location = new Point(64, 16);
			this.cmbProcess.Name = "cmbProcess";
			this.cmbProcess.Size = new Size(88, 21);
			this.cmbProcess.TabIndex = 33;
			//
			//lblProcess
			//
			this.lblProcess.ForeColor = SystemColors.ControlText;
			this.lblProcess.Location = new Point(8, 16);
			this.lblProcess.Name = "lblProcess";
			this.lblProcess.Size = new Size(48, 16);
			this.lblProcess.TabIndex = 32;
			this.lblProcess.Text = "Process:";
			//
			//PB_BitProcessor
			//
			this.Name = "PB_BitProcessor";
			this.Size = new Size(192, 96);
			this.pnlOutline.ResumeLayout(false);
			this.pnlClient.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.nudBits).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		
		/// <summary>
		/// Committing an edit in either control marks the block's data as changed.
		/// </summary>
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
            StatusMessage cur_msg = StatusNotify.SetMessage(new StatusMessage("Performing " + _proc_name + " bit process...", StatusConstants.Busy));
			
			// Take the input data as the output data and process it
            mO_Array = (WD_Array) pnlInput.Node(0).Data.Clone();

            // The chosen type must have a constructor taking one short, the resolution; a new
            // instance is made on every run.
            BitProcessBase pIndxAlgo = (BitProcessBase)Activator.CreateInstance(_proc_type, new object[] { _res });
			
			// Perform the processing data
			mO_Array.ThrowDataChangedEvent = false;
            // Data-changed events are off while the converted values are loaded, so filling the
            // output does not itself raise a change downstream; they are turned back on right
            // after.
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
			// Cached so ProcessData works from the last committed settings rather than reading the
			// controls directly.
			_proc_type = cmbProcess.SystemType;
			_res = Convert.ToInt16(nudBits.Value);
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
                    // Any missing element or value the controls refuse lands in the catch, so the
                    // load returns false; fields set before the failure keep their new values.
                    cmbProcess.SelectedItem = xmlElem["Process"].FirstChild.Value;
                    nudBits.Value = (decimal)Conversion.Val(xmlElem["Resolution"].FirstChild.Value);
					
					// All values read in sucessfully
					loaded = true;
				} catch (Exception) {
				}
			}
			// Runs even when loading failed, so the cached fields always match whatever the
			// controls now show.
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
			// Resolution is written as the control's decimal text and read back with Val, so "16"
			// round-trips to 16.
			xmlElem.AppendChild(xmlConfig.CreateElement("Resolution")).AppendChild(xmlConfig.CreateTextNode(nudBits.Value.ToString()));
			
			return true;
		}
		
		
	}
}
