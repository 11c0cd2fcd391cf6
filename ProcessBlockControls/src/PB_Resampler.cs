/*
 * Resamples a real or complex waveform to a target rate, given in MHz in a text box and held in Hz
 * in _fs. ProcessData arranges the input as interleaved real/imaginary pairs and takes its FFT. It
 * then pads the spectrum's middle with zeros to upsample or cuts it out to downsample, and
 * inverse-transforms the result into a new output waveform. The text box and _fs are kept in step
 * by _SetValues (text to field) and _SetText (field to text). Config stores the rate in Hz.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RALDAREN;
using RALDAREN.Scripting;
using BaseBlockControls;
using DataTypes;
using Ana=RALDAREN.Signal.Analysis.adianalysis;
using WireDataTypes;
using System.Diagnostics;
using CustomDrawing;
using CustomForms;
using Microsoft.VisualBasic;
using sdlMath=DotNETRoutines.Math;
using sdlSignal=DotNETRoutines.Signal;
using sdlConstants=DotNETRoutines.Constants;

namespace ProcessBlockControls
{
	/// <summary>
	/// Signal Block for resampling waveforms to a given sample frequency.
	/// </summary>
	[DisplayInfo("Resampler", "Resamples the input data to the given sample rate.", "Processes")]
	public class PB_Resampler : ProcessBlock
	{
		#region Data Members
		/// <summary>
		/// Replaced by a new waveform object on every ProcessData call, so callers must re-query
		/// GetOutputData for fresh results.
		/// </summary>
		WD_Samples mO_Samples;
		/// <summary>
		/// Target sample rate in Hz; the text box shows it divided by 1e6.
		/// </summary>
		private double _fs;
		/// <summary>
		/// Bound once so the SampleFrequency setter can marshal the text update onto the control's
		/// UI thread through Invoke.
		/// </summary>
		private MethodInvoker _SetTextBinder;
		#endregion

		#region Constructors and Destructor

		public PB_Resampler()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			_SetTextBinder = new MethodInvoker(this._SetText);

			mO_Samples = new WD_WaveformReal();
			txtFSamp.Text = "100";
			_SetValues();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required by the Designer
		/// </summary>
		private System.ComponentModel.Container components = null;
		internal System.Windows.Forms.Panel pnlFreq;
		internal System.Windows.Forms.TextBox txtFSamp;
		internal System.Windows.Forms.Label lblFSamp;

		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.pnlFreq = new System.Windows.Forms.Panel();
			this.lblFSamp = new System.Windows.Forms.Label();
			this.txtFSamp = new System.Windows.Forms.TextBox();
			this.txtFSamp.Validating += new System.ComponentModel.CancelEventHandler(this.txtFSamp_Validating);
			this.pnlClient.SuspendLayout();
			this.pnlOutline.SuspendLayout();
			this.pnlFreq.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlOutput
			//
			this.pnlOutput.Location = new System.Drawing.Point(198, 15);
			this.pnlOutput.Name = "pnlOutput";
			this.pnlOutput.Size = new System.Drawing.Size(17, 48);
			//
			//pnlInput
			//
			this.pnlInput.Location = new System.Drawing.Point(- 1, 15);
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(17, 48);
			//
			//pnlHeader
			//
			this.pnlHeader.Caption = "Resampler";
			this.pnlHeader.Location = new System.Drawing.Point(- 1, - 1);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(216, 17);
			//
			//pnlClient
			//
			this.pnlClient.Controls.Add(this.pnlFreq);
			this.pnlClient.Location = new System.Drawing.Point(15, 15);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new System.Drawing.Size(184, 48);
			//
			//pnlResizer
			//
			this.pnlResizer.Location = new System.Drawing.Point(60, 72);
			this.pnlResizer.Name = "pnlResizer";
			//
			//pnlOutline
			//
			this.pnlOutline.Name = "pnlOutline";
			this.pnlOutline.Size = new System.Drawing.Size(216, 64);
			//
			//pnlFreq
			//
			this.pnlFreq.Controls.Add(this.lblFSamp);
			this.pnlFreq.Controls.Add(this.txtFSamp);
			this.pnlFreq.Location = new System.Drawing.Point(8, 8);
			this.pnlFreq.Name = "pnlFreq";
			this.pnlFreq.Size = new System.Drawing.Size(168, 32);
			this.pnlFreq.TabIndex = 9;
			//
			//lblFSamp
			//
			this.lblFSamp.ForeColor = System.Drawing.Color.Black;
			this.lblFSamp.Location = new System.Drawing.Point(0, 0);
			this.lblFSamp.Name = "lblFSamp";
			this.lblFSamp.Size = new System.Drawing.Size(96, 32);
			this.lblFSamp.TabIndex = 17;
			this.lblFSamp.Text = "Sample Frequency (MHz):";
			//
			//txtFSamp
			//
			this.txtFSamp.BackColor = System.Drawing.SystemColors.Window;
			this.txtFSamp.Location = new System.Drawing.Point(96, 8);
			this.txtFSamp.Name = "txtFSamp";
			this.txtFSamp.Size = new System.Drawing.Size(72, 20);
			this.txtFSamp.TabIndex = 8;
			this.txtFSamp.Text = "";
			//
			//PB_Resampler
			//
			this.Name = "PB_Resampler";
			this.Size = new System.Drawing.Size(216, 64);
			this.pnlClient.ResumeLayout(false);
			this.pnlOutline.ResumeLayout(false);
			this.pnlFreq.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Scriptable Methods & Properties

		/// <summary>
		/// Gets or sets the frequency for resampling.
		/// </summary>
		public double SampleFrequency
		{
			[Scriptable(Name="SampleFrequency", Description="Gets the frequency of the resampler.")]
			get { return _fs; }
			[Scriptable(Description="Sets the frequency of the resampler.")]
			set
			{
				_fs = value;
				// Only the text box is updated here; no data change is signalled.
				this.Invoke(this._SetTextBinder);
			}
		}
		
		/// <summary>
		/// Sets the frequency directly (Unintrusive)
		/// </summary>
		public void SetSampleFreqDirect(double value)
		{
			_fs = value; 
			// Calls _SetText directly without Invoke, so it must run on the control's thread.
			this._SetText();
		}
		#endregion
	
		#region Signal Block Abstract Member Overrides

		public override bool CheckInputData()
		{
			return (pnlInput.Node(0).ConnectState == PortNode.NodeConnectState.ConnectValid);
		}
	
		public override bool CheckInputDataType(int Index, System.Type DataType)
		{
			// Only exact waveform types qualify; subclasses and other sample types are refused.
			return ((DataType == typeof(WD_WaveformReal)) ||
					(DataType == typeof(WD_WaveformComplex)));
		}
		#endregion

		#region Event Handlers
		private void txtFSamp_Validating(object sender, CancelEventArgs e)
		{
			try
			{
				// Non-numeric or non-positive entries are replaced by the current value of _fs
				// without a change notice.
				if(Convert.ToDouble(txtFSamp.Text) <=0) throw new Exception();
				// The accepted text only becomes _fs when _SetValues runs, as in OnDataChanged.
				NotifyDataChange();
			}
			catch(Exception){ this._SetText(); }
		}
		#endregion

		#region Processblock Overrides

		public override WireData GetOutputData(int Index)
		{
			return mO_Samples;
		}

		public override Color GetOutputDataColor(int Index)
		{
			return this.mO_Samples.WireColor;
		}
		public override bool GetOutputDataReady(int Index)
		{
			return this.mO_Samples.DataReady;
		}

		public override Type GetOutputDataType(int Index)
		{
			return this.mO_Samples.GetType();
		}

		public override bool ProcessData()
		{
			StatusMessage initmessage;
			WD_Samples InputSamples = (WD_Samples)pnlInput.Node(0).Data;

			//Build the data vector.
			double[] Xin;
			int i;
			initmessage = this.StatusNotify.SetMessage(new StatusMessage("Resampling data to " + (_fs/1E6).ToString() + " MHz...",StatusConstants.Busy));
			if (InputSamples is WD_WaveformComplex)
			{
				mO_Samples = new WD_WaveformComplex();
				Xin = new Double[InputSamples.Data.Length-1+1];
				Array.Copy(InputSamples.Data,Xin,InputSamples.Data.Length);
			}
			else
			{
				mO_Samples = new WD_WaveformReal();
				// Real input is interleaved with an equal-length array of zeros, giving re/im
				// pairs; e.g. 1000 samples become 2000 doubles.
				Xin = sdlMath.InterleaveArray(InputSamples.Data,sdlMath.CopyConst((double)0,Convert.ToInt32(InputSamples.Length)),Convert.ToInt32(InputSamples.Length));
			}
			mO_Samples.ThrowDataChangedEvent = false;
			mO_Samples.SetDataReady(false);
			mO_Samples.set_SampleFreq(sdlConstants.FreqUnits.Hz,_fs);
			// Rounds the new interleaved length to an even count; at 100 MHz in, 50 MHz out and
			// 2000 doubles: round(0.5*2000/2)*2 = 1000.
			int NFFT=Convert.ToInt32(Math.Round(_fs/InputSamples.get_SampleFreq(sdlConstants.FreqUnits.Hz)*Xin.Length/2)*2);
			// Both sides are evaluated (non-short-circuit &); if the rates match or the length
			// wouldn't change, Xin passes through untransformed.
			if (_fs != InputSamples.SampleFreq & NFFT != Xin.Length)
			{
				Xin = sdlSignal.FFT(Xin);
				if (NFFT > Xin.Length) //Upsampling
				{
					// Upsampling 1000 doubles to 2000: i = floor(1000/4) = 250, then 500, so NFFT
					// minus Xin.Length = 1000 zeros are inserted between Xin[0..499] and
					// Xin[500..999].
					i = Convert.ToInt32(Math.Floor(Xin.Length/4d));
					// Rounding i up to even and doubling makes it a multiple of 4, so the split
					// never separates a real part from its imaginary part.
					i=(i+i%2)*2; //The total must be even, in order to subtract i+i
					Xin=sdlMath.Stack(sdlMath.Stack(sdlMath.SubSet(Xin,0,i-1),sdlMath.CopyConst((double)(0),(NFFT-Xin.Length))),sdlMath.SubSet(Xin,i,Xin.Length-1));

				}
				else //Downsampling
				{
					// Downsampling 2000 doubles to 1000: i becomes 500, keeping Xin[0..499] and
					// the last 500 entries, Xin[1500..1999], which gives exactly NFFT values.
					i = Convert.ToInt32(Math.Floor(NFFT/4d));
					i=(i+i%2)*2; //The total must be even, in order to subtract i+i
					Xin=sdlMath.Stack(sdlMath.SubSet(Xin,0,i-1),sdlMath.SubSet(Xin,Xin.Length-(NFFT-i),Xin.Length-1));				
				}
				Xin=sdlSignal.IFFT(Xin);
			}
			if (mO_Samples is WD_WaveformComplex)
				mO_Samples.InitData(Xin);
			else
				mO_Samples.InitData(sdlMath.DeInterleaveArray(Xin,Xin.Length,0,2));
			mO_Samples.ThrowDataChangedEvent = true;
			mO_Samples.SetDataReady(true);
			this.StatusNotify.SetMessage(initmessage);
			return true;
		}
		#endregion

		#region Private Routines
		private void _SetValues()
		{
			// Throws if the text is not numeric; the validating handler keeps bad text from
			// reaching here.
			_fs = Convert.ToDouble(txtFSamp.Text)*1e6;
		}

		private void _SetText()
		{
			txtFSamp.Text = (_fs/1E6).ToString();
		}
		#endregion

		#region Overriden Methods

		protected override void OnDataChanged(System.EventArgs e)
		{
			_SetValues();
			base.OnDataChanged(e);
		}

		protected override bool OnLoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			if(base.OnLoadConfig(xmlConfig, xmlElem))
			{
				try
				{
					// The saved value is in Hz and the box shows MHz; Conversion.Val reads the
					// leading number and yields 0 for text with none.
					this.txtFSamp.Text = (Conversion.Val(xmlElem["SampleFrequency"].FirstChild.Value)/1E6).ToString();
					this._SetValues();
					return true;
				}
				catch(Exception){}
			}
			// Reached when the base load or parsing fails; _fs is re-read from whatever text the
			// box already holds.
			_SetValues();
			return false;
		}

		protected override bool OnSaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
		{
			base.OnSaveConfig(xmlConfig, xmlElem);
			// Saves the text box value in Hz rather than _fs, so an edit not yet applied by
			// _SetValues is still written.
			xmlElem.AppendChild(xmlConfig.CreateElement("SampleFrequency")).AppendChild(xmlConfig.CreateTextNode((Conversion.Val(this.txtFSamp.Text)*1E6).ToString()));
			return true;
		}
		#endregion
	}
}
