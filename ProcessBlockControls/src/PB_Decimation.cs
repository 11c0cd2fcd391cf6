using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CustomForms;
using DataTypes;
using WireDataTypes;
using BaseBlockControls;
using RALDAREN.Signal;
using RALDAREN;
using Microsoft.VisualBasic;

namespace ProcessBlockControls
{
	// <summary>
	// Process block used to decimate a buffer of samples
	// </summary>
	[DisplayInfo("Decimation","Outputs a decimated version of the input samples.", 
		"Processes")]
	public class PB_Decimation : ProcessBlock
	{

		#region Member Variables

		int _samples;

		// Wire data used throughout the block
		WD_Samples mO_Samples;

		//	Labels and text boxes used to let the user set the decimation and the offset
		internal System.Windows.Forms.Label lblSamples;
		internal System.Windows.Forms.Label lblStart;
		internal System.Windows.Forms.TextBox txtDecimation;
		internal System.Windows.Forms.TextBox txtOffset;

		MethodInvoker _CallProcess;

		int _decimation;

		int _offset;

		// Required designer variable.
		private Container components = null;
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent

		[System.Diagnostics.DebuggerStepThrough()] private void InitializeComponent()
		{
			this.lblSamples = new System.Windows.Forms.Label();
			this.lblStart = new System.Windows.Forms.Label();
			this.txtDecimation = new System.Windows.Forms.TextBox();
			this.txtDecimation.Validating += new System.ComponentModel.CancelEventHandler(this.txtDecimation_Validating);
			this.txtOffset = new System.Windows.Forms.TextBox();
			this.txtOffset.Validating += new System.ComponentModel.CancelEventHandler(this.txtOffset_Validating);
			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlOutput
			// 
			this.pnlOutput.Location = new System.Drawing.Point(238, 15);
			this.pnlOutput.Size = new System.Drawing.Size(17, 72);
			// 
			// pnlInput
			// 
			this.pnlInput.Location = new System.Drawing.Point(-1, 15);
			this.pnlInput.Size = new System.Drawing.Size(17, 72);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Caption = "Decimation";
			this.pnlHeader.Location = new System.Drawing.Point(-1, -1);
			this.pnlHeader.Size = new System.Drawing.Size(256, 17);
			// 
			// pnlClient
			// 
			this.pnlClient.Controls.Add(this.txtOffset);
			this.pnlClient.Controls.Add(this.txtDecimation);
			this.pnlClient.Controls.Add(this.lblStart);
			this.pnlClient.Controls.Add(this.lblSamples);
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Size = new System.Drawing.Size(224, 72);
			// 
			// pnlResizer
			// 
			this.pnlResizer.Location = new System.Drawing.Point(80, 84);
			// 
			// pnlOutline
			// 
			this.pnlOutline.Size = new System.Drawing.Size(256, 88);
			// 
			// lblSamples
			// 
			this.lblSamples.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSamples.Location = new System.Drawing.Point(8, 40);
			this.lblSamples.Name = "lblSamples";
			this.lblSamples.Size = new System.Drawing.Size(104, 16);
			this.lblSamples.TabIndex = 0;
			this.lblSamples.Text = "Offset:";
			// 
			// lblStart
			// 
			this.lblStart.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblStart.Location = new System.Drawing.Point(8, 16);
			this.lblStart.Name = "lblStart";
			this.lblStart.Size = new System.Drawing.Size(96, 16);
			this.lblStart.TabIndex = 4;
			this.lblStart.Text = "Decimation:";
			// 
			// txtDecimation
			// 
			this.txtDecimation.Location = new System.Drawing.Point(112, 16);
			this.txtDecimation.Name = "txtDecimation";
			this.txtDecimation.Size = new System.Drawing.Size(104, 20);
			this.txtDecimation.TabIndex = 5;
			this.txtDecimation.Validating += new System.ComponentModel.CancelEventHandler(this.txtDecimation_Validating);
			// 
			// txtOffset
			// 
			this.txtOffset.Location = new System.Drawing.Point(112, 40);
			this.txtOffset.Name = "txtOffset";
			this.txtOffset.Size = new System.Drawing.Size(104, 20);
			this.txtOffset.TabIndex = 5;
			this.txtOffset.Validating += new System.ComponentModel.CancelEventHandler(txtDecimation_Validating);
			// 
			// PB_Decimation
			// 
			this.Name = "PB_Decimation";
			this.Size = new System.Drawing.Size(256, 88);
			this.pnlClient.ResumeLayout(false);
			this.pnlClient.PerformLayout();
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Constructor, destructors
		public PB_Decimation() : base()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

			_CallProcess = new MethodInvoker(_ProcessData);
			_decimation = 1;
			_offset = 0;
			mO_Samples = new WD_Samples();
			FixSettings();
		}
		#endregion

		#region Process Block Properties

		private void txtDecimation_Validating(object sender, CancelEventArgs e)
		{
			FixSettings();
			NotifyDataChange();
		}

		private void txtOffset_Validating(object sender, CancelEventArgs e)
		{
			FixSettings();
			NotifyDataChange();
		}

		#endregion

		#region Process block interface

		public override bool CheckInputData()
		{
			// Check if the input data is ready
			return pnlInput.Node(0).ConnectState==PortNode.NodeConnectState.ConnectValid;
		}

		public override bool CheckInputDataType(int Index, Type DataType)
		{
			// Check if the input data is of the proper type
			return (DataType == typeof(WD_WaveformReal) || DataType == typeof(WD_WaveformComplex) || 
				DataType == typeof(WD_FFT_Real) || DataType == typeof(WD_FFT_Complex));
		}

		protected override void OnNodeDataChange(object Sender, NodeEventArgs e)
		{
			FixSettings();
			base.OnNodeDataChange (Sender, e);
		}

		public override WireData GetOutputData(int Index)
		{
			return mO_Samples;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return mO_Samples.WireColor;
		}

		public override bool GetOutputDataReady(int Index)
		{
			return mO_Samples.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return mO_Samples.GetType();
		}
		#endregion

		private void FixSettings()
		{
			try
			{
				int i_decimation = int.Parse(txtDecimation.Text);
				int i_offset = int.Parse(txtOffset.Text);
				// Values that fail to parse, a decimation below 1, or a negative offset are
				// ignored, and the last valid values are kept.
				if (i_decimation > 0 && i_offset >= 0)
				{
					_decimation = i_decimation;
					// The offset is reduced modulo the decimation, so it always lies in [0,
					// decimation). For example, decimation 4 and offset 10 give offset 2.
					_offset = i_offset % i_decimation;
				}
			}
			catch 
			{
			}
			
			// Update the window with fixed values
			txtDecimation.Text = _decimation.ToString();
			// Both boxes are rewritten with the values actually in use, so the UI and the saved
			// XML show the corrected settings.
			txtOffset.Text = _offset.ToString();
		}

		public override bool ProcessData()
		{
			// The work is marshalled onto the control's UI thread because it writes status
			// messages and replaces the output object.
			Invoke(_CallProcess);
			return true;
		}

		/// <remarks>
		/// This method is used to decimate the input samples. This method creates a new output sample
		/// buffer upon which to stored the decimated points. The developer may want to implement a 
		/// method where the existing data buffer is padded to make a larger buffer and then decimated
		/// back down. This method would just keep adjusting the existing dimensions each time a new 
		/// dataset comes into the block instead of having to create a new buffer over and over again.
		/// Ther resulting buffer size would be the same in either case.
		/// </remarks>
		private void _ProcessData()
		{
			try
			{
				StatusMessage i_StatusMessage;
				WD_Samples wd_InputData = (WD_Samples)pnlInput.Node(0).Data;
				long decOutputDataPoints = 1;				

				// Perform the decimation depending upon the type of data
				if (wd_InputData is WD_WaveformReal || wd_InputData is WD_WaveformComplex)
				{
					// Set the output data using the waveform type sent into it
					if (wd_InputData is WD_WaveformReal)
					{
						// Create output data as a waveform that can be shifted with the SampleFreq property
						mO_Samples = new WD_WaveformReal(wd_InputData.SampleFreq / _decimation);
						// Determine the number of data points out
						decOutputDataPoints = (wd_InputData.Length + _decimation - _offset - 1)/_decimation;
					}
					else if (wd_InputData is WD_WaveformComplex)
					{
						// Create output data as a waveform that can be shifted with the SampleFreq property
						mO_Samples = new WD_WaveformComplex(wd_InputData.SampleFreq / _decimation);
						// Determine the number of data points out						
						decOutputDataPoints = ((wd_InputData.Length/2) / _decimation)*2;
						// One more I/Q pair is added when the leftover pairs extend past the
						// offset.
						if ((wd_InputData.Length/2)%_decimation > _offset)
						{
							// The remainder of points after aliquoting will be included
							decOutputDataPoints += 2;
						}
					}

					//	Now create the output sample buffer and perform the decimation
					mO_Samples.InitData(decOutputDataPoints);
					mO_Samples.ThrowDataChangedEvent = false;
					mO_Samples.SetDataReady(false);

					i_StatusMessage = StatusNotify.SetMessage(new StatusMessage("Decimating...", StatusConstants.Normal));
					if (wd_InputData is WD_WaveformReal)
					{
						// Now decimate
						long iDecCounter = _offset;
						for (long n = 0; n < decOutputDataPoints; n++)
						{
							// Sample
							mO_Samples[n] = wd_InputData[iDecCounter];
							// Move over
							iDecCounter += _decimation;
						}
					}
					else if (wd_InputData is WD_WaveformComplex)
					{
						// Now decimate for complex
						long iDecCounter = _offset;
						// The complex loop runs over pairs, so it iterates half the buffer length.
						for (long n = 0; n < decOutputDataPoints/2; n++)
						{
							// Sample
							mO_Samples[2*n] = wd_InputData[2*iDecCounter];
							mO_Samples[2*n+1] = wd_InputData[2*iDecCounter+1];
							// Move over
							iDecCounter += _decimation;
						}
					}

					// Set the resulting data to be ready
					mO_Samples.ThrowDataChangedEvent = true;
					mO_Samples.SetDataReady(true);
				}
					// This is a frequency domain input
				else
				{
					// First make sure we can evenly divide the input data (otherwise return an error)
					if (wd_InputData.Length % _decimation != 0)
						throw new Exception("In the frequency domain, decimation must divide evenly the sample size.");
					
				
					// Set the output data using the waveform type sent into it
					if (wd_InputData is WD_FFT_Real)
					{
						// Create output data as a waveform that can be shifted with the SampleFreq property
						mO_Samples = new WD_FFT_Real(wd_InputData.SampleFreq / _decimation);
						// Determine the number of data points out
						decOutputDataPoints = (wd_InputData.Length + _decimation - _offset - 1)/_decimation;
					}
					else if (wd_InputData is WD_FFT_Complex)
					{
						// Create output data as a waveform that can be shifted with the SampleFreq property
						mO_Samples = new WD_FFT_Complex(wd_InputData.SampleFreq / _decimation);
						// Determine the number of data points out						
						decOutputDataPoints = ((wd_InputData.Length/2) / _decimation)*2;
					}

					// Now create the output sample buffer and perform the decimation
					mO_Samples.InitData(decOutputDataPoints);
					mO_Samples.ThrowDataChangedEvent = false;
					mO_Samples.SetDataReady(false);

					i_StatusMessage = StatusNotify.SetMessage(new StatusMessage("Decimating...", StatusConstants.Normal));

					// Now decimate
					for (long n = 0; n < wd_InputData.Length/2; n++)
					{
						// Sample
						Complex datum = new Complex(wd_InputData[2*n], wd_InputData[2*n+1]);
						// Shift
						Complex shift = new Complex(0, 4*(Math.Atan(1)*4)/decOutputDataPoints*_offset/_decimation*n);
						shift = Complex.Exp(shift);
						datum.Multiply(shift);
						// Add to the output data based upon where the decimation has ended up, rolling over where the new wraparound is
						mO_Samples[(2*n)%decOutputDataPoints] += datum.IValue;
						mO_Samples[(2*n+1)%decOutputDataPoints] += datum.QValue;
					}
					// Set the resulting data to be ready
					mO_Samples.ThrowDataChangedEvent = true;
					mO_Samples.SetDataReady(true);
				}

				// Reset the message
				StatusNotify.SetMessage(i_StatusMessage);
			}
			catch(Exception i_Exp)
			{
				// Any failure only sets an error status, and ProcessData still returns true.
				StatusNotify.SetMessage(new StatusMessage(i_Exp.Message, StatusConstants.Error));
			}
		}
		#region Load/Save
		protected override bool OnLoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			bool b_Return = false;			// Initialize the return param
			// Local settings are read only if the base configuration loads; a missing element
			// leaves false as the result.
			if (base.OnLoadConfig(xmlConfig, xmlElem))
			{
				// Now load all of the setting of the template
				try
				{
					// Conversion.Val turns non-numeric text into 0; FixSettings then rejects a
					// zero decimation and keeps the previous values.
					txtDecimation.Text = Conversion.Val(xmlElem["Decimation"].FirstChild.Value).ToString();
					txtOffset.Text = Conversion.Val(xmlElem["Offset"].FirstChild.Value).ToString();

					FixSettings();

					b_Return = true;			// Return a success

				}
				catch(Exception i_Exp)
				{
					// Do nothing here if the stored settings cannot be read
				}
			}
			return b_Return;			// Return the result
		}

		protected override bool OnSaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
		{
			base.OnSaveConfig (xmlConfig, xmlElem);

			// ********************************************************
			// Save the control information to the file

			//	Store the decimation value
			xmlElem.AppendChild(xmlConfig.CreateElement("Decimation")).AppendChild(xmlConfig.CreateTextNode(txtDecimation.Text));		

			//	Store the offset value
			xmlElem.AppendChild(xmlConfig.CreateElement("Offset")).AppendChild(xmlConfig.CreateTextNode(txtOffset.Text));		
	
			return true;			// Return a success
		}
		#endregion
	}
}
