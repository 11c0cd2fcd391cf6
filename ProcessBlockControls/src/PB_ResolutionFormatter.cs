/*
 * Reduces every value of the input WD_Array to a chosen bit resolution, by rounding or truncation,
 * with clipping as an option. The work is done by the DotNETRoutines math routines on a clone of
 * the input. The settings live on three controls. _SetValues copies them into fields when data
 * changes and when a config loads, and ProcessData reads only those fields. OnSaveConfig and
 * OnLoadConfig store the same settings as Resolution, Format and Clip elements.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using RALDAREN;
using RALDAREN.Forms;

using CustomForms;
using BaseBlockControls;
using WireDataTypes;

using Microsoft.VisualBasic;
using RoutinesMath = DotNETRoutines.Math;
using RoutinesConstants = DotNETRoutines.Constants;

namespace ProcessBlockControls
{
	[DisplayInfoAttribute("Resolution Formatter", "Applies rounding or pure truncation, and clipping, to the Bit Resolution precision.", "Processes")]
	public class PB_ResolutionFormatter : ProcessBlock
	{
		/// <summary>
		/// Output array. Until ProcessData first runs, it is the empty array made in the
		/// constructor. After that it is a new clone on each run.
		/// </summary>
		private WD_Array mO_Array;
		/// <summary>
		/// 0 means round and 1 means truncate, in the order of the cmbFormat items.
		/// </summary>
		private int _format_index;
		/// <summary>
		/// Bit count, kept within 1..32 by the limits of nudBits.
		/// </summary>
		private int _res;
		private bool _clip; 
	
		private System.ComponentModel.Container components = null;
		internal Label lblBits;
		internal NumericUpDown nudBits;
		internal GroupBox gbFormat;
		internal ComboBox cmbFormat;
		internal CheckBox chkClip;

		public PB_ResolutionFormatter() : base()
		{
			// Must run first, because the defaults below are set on the controls it creates.
			InitializeComponent();

			mO_Array = new WD_Array();
			// The defaults go on the controls and are then copied into the fields. A block that
			// never loads a config still rounds to 16 bits with clipping.
			cmbFormat.SelectedIndex = 0;
			nudBits.Value = 16;
			chkClip.Checked = true;
			// Without this call, the fields would keep their zero defaults until the first data
			// change.
			_SetValues();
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

		/// <summary>
		/// Validated on the three edit controls is wired to Control_Validated. The nudBits limits
		/// set here bound the resolution.
		/// </summary>
		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.lblBits = new System.Windows.Forms.Label();
			this.nudBits = new System.Windows.Forms.NumericUpDown();
			this.nudBits.Validated += new System.EventHandler(this.Control_Validated);
			this.gbFormat = new System.Windows.Forms.GroupBox();
			this.chkClip = new System.Windows.Forms.CheckBox();
			this.chkClip.Validated += new System.EventHandler(this.Control_Validated);
			this.cmbFormat = new System.Windows.Forms.ComboBox();
			this.cmbFormat.Validated += new System.EventHandler(this.Control_Validated);
			this.pnlOutline.SuspendLayout();
			this.pnlClient.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.nudBits).BeginInit();
			this.gbFormat.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlOutput
			//
			this.pnlOutput.Location = new System.Drawing.Point(238, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new System.Drawing.Size(17, 112);
			//
			//pnlInput
			//
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 112);
			//
			//pnlOutline
			//
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(256, 128);
			//
			//pnlResizer
			//
			this.pnlResizer.Location = new System.Drawing.Point(80, 104);
			this.pnlResizer.Name = "pnlResizer";
			//
			//pnlClient
			//
			this.pnlClient.Controls.Add(this.gbFormat);
			this.pnlClient.Controls.Add(this.lblBits);
			this.pnlClient.Controls.Add(this.nudBits);
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(224, 112);
			//
			//pnlHeader
			//
			this.pnlHeader.Caption = "Resolution Formatter";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(256, 17);
			//
			//lblBits
			//
			this.lblBits.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblBits.Location = new System.Drawing.Point(8, 16);
			this.lblBits.Name = "lblBits";
			this.lblBits.Size = new System.Drawing.Size(96, 16);
			this.lblBits.TabIndex = 25;
			this.lblBits.Text = "Bit Resolution:";
			//
			//nudBits
			//
			this.nudBits.BackColor = System.Drawing.SystemColors.Window;
			this.nudBits.Location = new System.Drawing.Point(112, 16);
			this.nudBits.Maximum = new decimal(new int[]{
				32, 0, 0, 0
			});
			this.nudBits.Minimum = new decimal(new int[]{
				1, 0, 0, 0
			});
			this.nudBits.Name = "nudBits";
			this.nudBits.Size = new System.Drawing.Size(56, 20);
			this.nudBits.TabIndex = 24;
			this.nudBits.Value = new decimal(new int[]{
				1, 0, 0, 0
			});
			//
			//gbFormat
			//
			this.gbFormat.Controls.Add(this.chkClip);
			this.gbFormat.Controls.Add(this.cmbFormat);
			this.gbFormat.ForeColor = System.Drawing.SystemColors.ControlText;
			this.gbFormat.Location = new System.Drawing.Point(8, 48);
			this.gbFormat.Name = "gbFormat";
			this.gbFormat.Size = new System.Drawing.Size(208, 56);
			this.gbFormat.TabIndex = 26;
			this.gbFormat.TabStop = false;
			this.gbFormat.Text = "Output Format";
			//
			//chkClip
			//
			this.chkClip.Location = new System.Drawing.Point(144, 24);
			this.chkClip.Name = "chkClip";
			this.chkClip.Size = new System.Drawing.Size(56, 16);
			this.chkClip.TabIndex = 1;
			this.chkClip.Text = "Clip";
			//
			//cmbFormat
			//
			this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFormat.Items.AddRange((object[])(new string[]{
				"Round",
				"Truncate"
			}));
			this.cmbFormat.Location = new System.Drawing.Point(8, 24);
			this.cmbFormat.Name = "cmbFormat";
			this.cmbFormat.Size = new System.Drawing.Size(128, 21);
			this.cmbFormat.TabIndex = 0;
			//
			//PB_ResolutionFormatter
			//
			this.Name = "PB_ResolutionFormatter";
			this.Size = new System.Drawing.Size(256, 128);
			this.pnlOutline.ResumeLayout(false);
			this.pnlClient.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.nudBits).EndInit();
			this.gbFormat.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Control edits go through the data-change path, where _SetValues refreshes the fields
		/// ProcessData reads.
		/// </summary>
		private void Control_Validated(object sender, System.EventArgs e)
		{
			NotifyDataChange();
		}

		public override bool CheckInputData()
		{
			// Only input node 0 is checked, and it must be connected with a valid state.
			return (pnlInput.Node(0).ConnectState == BaseBlockControls.PortNode.NodeConnectState.ConnectValid);
		}

		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Accepts WD_Array and any type derived from it.
			return ((DataType == typeof(WD_Array)) || DataType.IsSubclassOf(typeof(WD_Array)));
		}

		/// <summary>
		/// The index is ignored, because there is one output.
		/// </summary>
		public override WireData GetOutputData(int Index)
		{
			return mO_Array;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return mO_Array.WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return mO_Array.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return mO_Array.GetType();
		}

		public override bool ProcessData()
		{
			// Example: round, clip and 16 bits give "Rounding and clipping input data to 16 bit
			// precision...". The message returned here is set again before the method returns.
			StatusMessage _msg = StatusNotify.SetMessage(new StatusMessage(((_format_index == 0) ? "Rounding " : "Truncating ").ToString() + (_clip ? "and clipping " : "").ToString() + "input data to " + _res.ToString() + " bit precision...", StatusConstants.Busy));

			// Clone first, because the routines below write over their own input array, which
			// would otherwise be the upstream block's data.
			mO_Array = (WD_Array)pnlInput.Node(0).Data.Clone();
			// While the routines rewrite the data, its events are off and it is marked not ready.
			// Both are undone once they finish, in reverse order.
			mO_Array.ThrowDataChangedEvent = false;
			mO_Array.SetDataReady(false);

			if (_clip)
			{
				// With clipping on, BitLim does all the work and gets the round/truncate choice.
				// BitRound and BitTrunc run only without clipping. The resolution goes in as _res
				// - 1, so 16 bits gives 15.
				RoutinesMath.BitLim(mO_Array.Data, mO_Array.Data, 1, (_res - 1), RoutinesConstants.SelectBitLim(false, false, _format_index == 1)); // clip
			}
			else
			{
				// Index 0 rounds, and any other index truncates.
				if (_format_index == 0) // round
				{
					RoutinesMath.BitRound(mO_Array.Data, mO_Array.Data, (_res - 1)); // bit rounding function  
				}
				else // truncate
				{
					RoutinesMath.BitTrunc(mO_Array.Data, mO_Array.Data, (_res - 1)); // bit truncating function  
				}
			}		
			mO_Array.SetDataReady(true);
			mO_Array.ThrowDataChangedEvent = true;

			StatusNotify.SetMessage(_msg);
			// Always reports success.
			return true;
		}

		/// <summary>
		/// The only place the processing fields are written.
		/// </summary>
		private void _SetValues()
		{	
			_format_index = cmbFormat.SelectedIndex;
			_clip = chkClip.Checked;
			_res = Convert.ToInt32(nudBits.Value);
		}

		protected override void OnDataChanged(System.EventArgs e)
		{
			// The fields are refreshed before the base handler runs, so anything it starts reads
			// the new settings.
			_SetValues();
			base.OnDataChanged(e);
		}
	
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{	
			bool _ok = false;

			if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try
				{
					// A missing element or a resolution outside 1..32 throws and is swallowed, so
					// _ok stays false. _SetValues still runs afterwards.
					nudBits.Value = Convert.ToDecimal(Conversion.Val(xmlElem["Resolution"].FirstChild.Value));
					cmbFormat.SelectedItem = xmlElem["Format"].FirstChild.Value;
					chkClip.Checked = bool.Parse(xmlElem["Clip"].FirstChild.Value);
					// If a later element fails, the controls set before it keep their new values.
					_ok = true;
				}
				catch (Exception){}
			}	
			
			_SetValues();
			return _ok;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// The base result is ignored, and the method always returns true.
			base.OnSaveConfig(xmlConfig, xmlElem);
			xmlElem.AppendChild(xmlConfig.CreateElement("Resolution")).AppendChild(xmlConfig.CreateTextNode(nudBits.Value.ToString()));
			// The format is saved as the item text and matched back through SelectedItem on load,
			// so renaming the items breaks saved configs.
			xmlElem.AppendChild(xmlConfig.CreateElement("Format")).AppendChild(xmlConfig.CreateTextNode(cmbFormat.SelectedItem.ToString()));
			// Written as "True" or "False", which bool.Parse reads back on load.
			xmlElem.AppendChild(xmlConfig.CreateElement("Clip")).AppendChild(xmlConfig.CreateTextNode(chkClip.Checked.ToString()));
			return true;
		}
	}
}
