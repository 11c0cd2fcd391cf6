/*
 * Combines the arrays on two or more input nodes into one output array with a method chosen in a
 * combo box. The box lists DotNETRoutines.Math methods that take (double[], double[], bool) and
 * return double[]. The chosen MethodInfo is cached in _method and refreshed on construction, on
 * data change and on config load. The selection is also saved to and read back from a "Method" XML
 * element. ProcessData clones one ready input as the running result and folds each other ready
 * input into it by invoking the cached method.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;

using RALDAREN;
using WireDataTypes;
using DotNETRoutines;
using BaseBlockControls;
using CustomForms;
using Collections;

namespace ProcessBlockControls
{
	/// <summary>
	/// Process Block used to combine arrays using mathematical operations.
	/// </summary>
	[DisplayInfoAttribute("Array Math","Operates on multiple arrays using a selected method, and outputs a single resulting array.","Processes")]
	public class PB_MathArrays : ProcessBlock
	{
		#region Controls & Components
		internal MethodComboBox cmbMethod;
		internal Label lblMethod;
		#endregion

		#region Data
		/// <summary>
		/// Running result; it is replaced by a clone of the starting input on each run, so its
		/// concrete type follows that input.
		/// </summary>
		protected WD_Array mO_Array;

		/// <summary>
		/// Cached copies of the combo box's method and display text; they are used by ProcessData
		/// and the status message.
		/// </summary>
		MethodInfo _method;
		string _method_name;

		private System.ComponentModel.Container components = null;
		#endregion
		
		#region Construction
		public PB_MathArrays() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Initialize Data
			mO_Array = new WD_Array();

			// Only methods with this return type and parameter list are offered, so the Invoke in
			// ProcessData gets the argument types it expects.
			cmbMethod.LoadMethods(typeof(DotNETRoutines.Math),
				typeof(double[]),
				new Type[]{typeof(double[]), typeof(double[]), typeof(bool)},
				"Double()\\Double()\\Double()\\Boolean");

			// Fills the cache at once, so ProcessData has a method even if no config is ever
			// loaded.
			this._SetValues();
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cmbMethod = new MethodComboBox(this.components);
			//
			// cmbMethod
			//
			this.cmbMethod.Validated += new EventHandler(this.Control_Validated);
			//
			// lblMethod
			//
			this.lblMethod = new Label();
			// 
			// pnlOutline
			// 
			this.pnlOutline.SuspendLayout();
			// 
			// pnlClient
			// 
			this.pnlClient.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.NodeCount = 2;
			this.pnlInput.NodeMaxCount = -1;
			this.pnlInput.NodeMinCount = 2;
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlOutput
			// 
			this.pnlOutput.Location = new System.Drawing.Point(214, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new System.Drawing.Size(17, 48);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(232, 64);
			// 
			// pnlResizer
			// 
			this.pnlResizer.AllowResize = true;
			this.pnlResizer.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this.pnlResizer.Location = new System.Drawing.Point(15, 54);
			this.pnlResizer.MinBlockHeight = 64;
			this.pnlResizer.Name = "pnlResizer";
			this.pnlResizer.Size = new System.Drawing.Size(200, 9);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Array Math";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(232, 17);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.cmbMethod);
			this.pnlClient.Controls.Add(this.lblMethod);
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(200, 40);
			// 
			// cmbMethod
			// 
			this.cmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMethod.Location = new System.Drawing.Point(72, 8);
			this.cmbMethod.Name = "cmbMethod";
			this.cmbMethod.Size = new System.Drawing.Size(120, 21);
			this.cmbMethod.TabIndex = 4;
			// 
			// lblMethod
			// 
			this.lblMethod.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMethod.Location = new System.Drawing.Point(8, 8);
			this.lblMethod.Name = "lblMethod";
			this.lblMethod.Size = new System.Drawing.Size(56, 16);
			this.lblMethod.TabIndex = 3;
			this.lblMethod.Text = "Method:";
			// 
			// PB_MathArrays
			// 
			this.Name = "PB_MathArrays";
			this.Size = new System.Drawing.Size(232, 64);
			this.pnlOutline.ResumeLayout(false);
			this.pnlClient.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		private void Control_Validated(object sender, EventArgs e)
		{
			// Reports the user's new method choice to the base block.
			base.NotifyDataChange();
		}

		#region Block Engine
		public override bool CheckInputData()
		{
			for(int x=0; x <= pnlInput.NodeCount-1; x++)
			{
				// Returns true as soon as any one node is validly connected and has data ready;
				// the other nodes may still be empty.
				if (pnlInput.Node(System.Convert.ToInt32(x)).ConnectState == PortNode.NodeConnectState.ConnectValid
					&& pnlInput.Node(System.Convert.ToInt32(x)).DataReady)
					return true;
			}
			return false;
		}

		public override bool CheckInputDataType(int Index, System.Type DataType)
		{
			// Any WD_Array or subclass is accepted on every node.
			return (DataType == typeof(WD_Array) || DataType.IsSubclassOf(typeof(WD_Array)));
		}

		public override WireData GetOutputData(int Index)
		{
			return this.mO_Array;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return this.mO_Array.WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return this.mO_Array.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return this.mO_Array.GetType();
		}

		public override bool ProcessData()
		{
			bool	blDataReady		= false;
			double[]	WD_2;
			int	tmpFirstNode	= -1,
				tmpLastNode		= -1;
			bool	blComplexInputPresent = false;

			try 
			{
				// tmpLastNode ends as the first ready node and tmpFirstNode as the first complex
				// ready node, or else the first ready node. Example: nodes 0 and 1 real, node 2
				// complex, all ready, gives first=2 and last=0. The result then starts from node
				// 2, and nodes 0 and 1 are folded in after it. For order-dependent methods such as
				// subtraction this changes the result.
				for(int x=0; x <= pnlInput.NodeCount-1; x++)
				{
					if (pnlInput.Node(x).DataReady)
					{
						if (tmpLastNode == -1)
						{
							blDataReady = true;
							tmpLastNode = x;
							tmpFirstNode = x;
						}
						if (blComplexInputPresent == false && pnlInput.Node(x).Data is WD_SamplesComplex)
						{
							blComplexInputPresent = true;
							tmpFirstNode = x;
							break;
						}
					}
				}
				if (blDataReady)
				{
					// Update status message
					StatusMessage sMessage = base.StatusNotify.SetMessage(new StatusMessage("Performing " + this._method_name + " routine on input arrays...", StatusConstants.Busy));		
					// Cloning leaves the input's data untouched while the result is rewritten.
					this.mO_Array = (WD_Array)pnlInput.Node(tmpFirstNode).Data.Clone();
					mO_Array.ThrowDataChangedEvent = false;
					mO_Array.SetDataReady(false);

					for(int x=tmpLastNode; x <= pnlInput.NodeCount-1; x++)
					{
						if (x != tmpFirstNode && pnlInput.Node(x).DataReady == true)
						{
							WD_Array arrayIn = (WD_Array)pnlInput.Node(x).Data;
							// Once any input is complex, real inputs get zero imaginary parts
							// interleaved in, so both arrays share the complex layout; the flag
							// tells the method which layout it gets.
							if (!blComplexInputPresent || pnlInput.Node(x).Data is WD_SamplesComplex)
								WD_2 = arrayIn.Data;
							else
								WD_2 = DotNETRoutines.Math.InterleaveArray(arrayIn.Data, DotNETRoutines.Math.CopyConst(0.0, Convert.ToInt32(arrayIn.Length)), Convert.ToInt32(arrayIn.Length));

								// Switch Method to use on data and process the resulting array

								this.mO_Array.InitData( 
									(double[])(this._method.Invoke(new DotNETRoutines.Math(), 
									new object[]{mO_Array.Data, WD_2, blComplexInputPresent})));

						}
					}
					mO_Array.ThrowDataChangedEvent = true;
					mO_Array.SetDataReady(true);

					// Update status message back to original message
					base.StatusNotify.SetMessage(sMessage);

				}
				// False when no node had data ready, in which case the output is left as it was.
				return blDataReady;
			}
			catch (Exception ex)
			{
				// Failures from the chosen method, including type or length problems, arrive here;
				// they are shown as an error status instead of being thrown.
				base.StatusNotify.SetMessage(new StatusMessage("Error in Array Math routine. Message: " + ex.Message, StatusConstants.Error));
				return false;
			}
		}
		#endregion

		#region Serialization
		private void _SetValues()
		{
			this._method = this.cmbMethod.Method;
			this._method_name = this.cmbMethod.Text;
		}

		protected override void OnDataChanged(EventArgs e)
		{
			this._SetValues();
			base.OnDataChanged (e);
		}

		/// <summary>
		/// Returns true only if the base load succeeds and the Method element is read; a missing
		/// element or unknown name is swallowed. _SetValues runs in every case, so the cache
		/// matches whatever the combo box now shows.
		/// </summary>
		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			bool b=false;
			if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try
				{
					this.cmbMethod.SelectedItem = xmlElem["Method"].FirstChild.Value;
					this._method = this.cmbMethod.Method;
					b=true;
				}
				catch (System.Exception) {}
			}
			this._SetValues();
			return b;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			// The base result is ignored; the method returns true whenever the Method element is
			// written.
			base.OnSaveConfig (xmlConfig, xmlElem);

			System.Xml.XmlElement methodElement = (System.Xml.XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Method"));
			methodElement.AppendChild(xmlConfig.CreateTextNode(this.cmbMethod.SelectedItem.ToString()));
			return true;
		}
		#endregion
	}
}
