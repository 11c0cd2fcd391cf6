using System;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using DortaTor.Common;

using RALDAREN.Signal;
using RALDAREN.Signal.Capture;
using RALDAREN.Scripting;
using RALDAREN.ADC.Device.Settings;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// Base class for Interleaved ADC's, which quite simply,
	/// is same capture as a plain old standard ADC, but twice as
	/// fast.  :)
	/// </summary>
    public class StandardADCInterleaved : ADCStandardFPGAInterleaved
    {
        /// <summary>
        /// Starts as Formatted; ApplySettings and FromXmlNode change it, and OnStartCapture checks
        /// it for Interleaved.
        /// </summary>
        private ADCStandardFPGA.DataType m_dataFormat = ADCStandardFPGA.DataType.Formatted;

		/// <summary>
		/// JESD link values as shown in the GUI. OnStartCapture writes each one less 1, and writes
		/// 0 for 0.
		/// </summary>
		private int m_lparam;
		private int m_kparam;
		private int m_fparam;
		private int m_mparam;
		private bool m_jesdScramble;

		#region Public Properties

		/// <summary>
		/// Gets the JESD204B L Parameter.
		/// </summary>
		public int JESD204B_L_Parameter
		{
			[Scriptable(Name = "GetLParam", Description = "Gets the value of JESD204B L Parameter.")]
			get
			{
				return m_lparam;
			}
			[Scriptable(Name = "SetLParam", Description = "Sets the value of JESD204B L Parameter.")]
			set
			{
				m_lparam = value;
			}
		}

		/// <summary>
		/// Gets the JESD204B M Parameter.
		/// </summary>
		public int JESD204B_M_Parameter
		{
			[Scriptable(Name = "GetMParam", Description = "Gets the value of JESD204B M Parameter.")]
			get
			{
				return m_mparam;
			}
			[Scriptable(Name = "SetMParam", Description = "Sets the value of JESD204B M Parameter.")]
			set
			{
				m_mparam = value;
			}
		}

		/// <summary>
		/// Gets the JESD204B F Parameter.
		/// </summary>
		public int JESD204B_F_Parameter
		{
			[Scriptable(Name = "GetFParam", Description = "Gets the value of JESD204B F Parameter.")]
			get
			{
				return m_fparam;
			}
			[Scriptable(Name = "SetFParam", Description = "Sets the value of JESD204B F Parameter.")]
			set
			{
				m_fparam = value;
			}
		}

		/// <summary>
		/// Gets the JESD204B K Parameter.
		/// </summary>
		public int JESD204B_K_Parameter
		{
			[Scriptable(Name = "GetKParam", Description = "Gets the value of JESD204B K Parameter.")]
			get
			{
				return m_kparam;
			}
			[Scriptable(Name = "SetKParam", Description = "Sets the value of JESD204B K Parameter.")]
			set
			{
				m_kparam = value;
			}
		}

		/// <summary>
		/// Gets the JESD204B Scramble Mode.
		/// </summary>
		public bool JESD204B_Scramble
		{
			[Scriptable(Name = "GetScrambleMode", Description = "Gets the value of JESD204B Scramble Mode.")]
			get
			{
				return m_jesdScramble;
			}
			[Scriptable(Name = "SetScrambleMode", Description = "Sets the value of JESD204B Scramble Mode.")]
			set
			{
				m_jesdScramble = value;
			}
		}

		/// <summary>
		/// Gets the Signal Header Format Type.
		/// </summary>
		public int DataSignalFormatType
		{
			// Scripts see the format as an int: 0 is Real, 1 is Complex.
			[Scriptable(Name = "GetDataSignalFormat", Description = "Gets the value of the Signal Format, 0: Real, 1: Complex.")]
			get
			{
				return (int)DataSignalFormat;
			}

			[Scriptable(Name = "SetDataSignalFormat", Description = "Sets the value of the Signal Format, 0: Real, 1: Complex.")]
			set
			{
				// Values outside SignalFormat are ignored, so the format stays as it was.
				if (Enum.IsDefined(typeof(RALDAREN.Signal.SignalFormat), value))
				{
					DataSignalFormat = (RALDAREN.Signal.SignalFormat)value;
				}
			}
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The device name.</param>
		/// <param name="device_id">The device ID.</param>
		/// <param name="program_method">The device programming method.</param>
		public StandardADCInterleaved(string name, int device_id, DeviceProgramMethod program_method) : base(name, device_id, program_method)
		{
			// These capture defaults are set after the base constructor runs, so they replace
			// whatever the base set.
			BramSize = 262144;
			SramSize = 0;
			SDRAMCaptureEnable = true;
			FPGAErrorRegister = true;
			EnableDataCaptureControls = true;
			IsAltRefClkControlEnabled = true;

			default_interleaved_canvas = true;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The device name.</param>
		/// <param name="device_id">The device ID.</param>
		public StandardADCInterleaved(string name, int device_id) : this(name, device_id, DeviceProgramMethod.SPI)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The device name.</param>
		public StandardADCInterleaved(string name) : this(name, -1, DeviceProgramMethod.None)
		{
		}

		/// <summary>
        /// Return the control that allows the configuration of the Standard ADC
        /// </summary>
        public override ISettingsControl SettingsControl
        {
            get
            {
                if (AllowSettings)
                {
                    StandardInterleavedADCControl control = new StandardInterleavedADCControl(IsInternal);

                    //Initialize base settings control
                    InitializeStandardSettings(control);

                    // ADS7 V1/V2 boards get the ADSv71 controls with no GTX equalisation. Every
                    // other board, including a null Board, gets the HADv6 controls with
                    // equalisation.
                    if ((Board != null) && ((Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)))
                    {
                        control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.ADSv71;
                        control.IsGtxRxEqualizationControlEnabled = false;
                    }
                    else
                    {
                        control.DataCaptureControls = ADCStandardFPGAControl.DataCaptureControlsType.HADv6;
                        control.IsGtxRxEqualizationControlEnabled = true;
                    }

                    // Loads the control with the current values so the dialog opens on the
                    // device's real settings.
                    control.SetSignalFormatCombo(DataSignalFormat.ToString());
                    control.SetDataFormatCombo(m_dataFormat.ToString());
					control.SetJesdFparam(m_fparam.ToString());
					control.SetJesdKparam(m_kparam.ToString());
					control.SetJesdLparam(m_lparam.ToString());
					control.SetJesdMparam(m_mparam.ToString());
					control.SetJesdScramble(m_jesdScramble);

                    return control;
                }

                return null;
            }
        }

        /// <summary>
        /// Apply any changes
        /// </summary>
        public override void ApplySettings(ISettingsControl settings_control)
        {
            // Controls of any other type are ignored, and base.ApplySettings is not called for
            // them.
            StandardInterleavedADCControl control = (settings_control as StandardInterleavedADCControl);
            if (control != null)
            {
                EnableDataCaptureControls = control.EnableDataCaptureControls;
                DataSignalFormat = control.SignalFormatControl;
                m_dataFormat = control.DataFormatControl;
				m_fparam = control.fParam;
				m_kparam = control.kParam;
				m_lparam = control.lParam;
				m_mparam = control.mParam;
				m_jesdScramble = control.jesdScrambleEnable;

				// The base is applied after the local fields are copied.
				base.ApplySettings(control);
            }
        }

		/// <summary>
		/// Called when the capture has started.  This allows us to configure our ADC to signal FPGA
		/// as we need for the different SignalFormat values.
		/// </summary>
		protected override void OnStartCapture(CaptureListEventArgs e) 
		{
            List<SourceHeader> headers = new List<SourceHeader>();    
			
			foreach (SourceHeader header in e.Headers)
				headers.Add(header);

			// Counts the sources in DDC mode. The capture must be all DDC or all non-DDC.
			int ddccount = headers.Count(source => IsDDCMode(source.SourceID));

			if ((ddccount != 0) && (ddccount != headers.Count))
				throw new System.IO.InvalidDataException("Cannot mix and match DDC and non-DDC channels");
			
			// Registers are only written on an ADCEvalC board that allows SPI control. Otherwise
			// the capture goes straight to the base with the board left as it is.
			if ((Board is ADCEvalC) && ((Board as ADCEvalC).AllowSPIControl))
			{
				//Bus Width Registers
				setDataBusWidth();

				//JESD Register values
				BitVector jesdL = new BitVector(8, 0);
				BitVector jesdM = new BitVector(8, 0);
				BitVector jesdF = new BitVector(8, 0);
				BitVector jesdK = new BitVector(8, 0);

				//Control regsiter6
                BitVector cReg6 = ReadFpgaRegister(74, 8);
                BitVector jesdCntrl = new BitVector(8, 0);

                // Not sure what the actual semantics of jesdL etc are, but in the headers they look to have
                // 1 less than the G.U.I. value?
				jesdL[2, 0] = (m_lparam != 0) ? m_lparam - 1 : 0;
				jesdL[7] = m_jesdScramble;

                jesdM[7, 0] = (m_mparam != 0) ? m_mparam - 1 : 0;

                jesdF[7, 0] = (m_fparam != 0) ? m_fparam - 1 : 0;

                // K uses only bits 4..0, so register values 0..31 stand for K=1..32.
                jesdK[4, 0] = (m_kparam != 0) ? m_kparam - 1 : 0;

				//Write JESD Register Values
				WriteFpgaRegister(32, (byte)jesdL, 8);
				WriteFpgaRegister(34, (byte)jesdM, 8);
				WriteFpgaRegister(35, (byte)jesdF, 8);
				WriteFpgaRegister(36, (byte)jesdK, 8);

				// Register 3 is only written for Complex or Interleaved data. In other modes it is
				// left untouched, not cleared.
				if (DataSignalFormat == SignalFormat.Complex || m_dataFormat == ADCStandardFPGA.DataType.Interleaved)
				{
					// Bit 5 is set only when the data is Interleaved and bit 7 of register 6 reads
					// back as 1.
					if (m_dataFormat == ADCStandardFPGA.DataType.Interleaved && cReg6[7] == 1)
					{
						jesdCntrl[5] = 1;
					}
					
					if (DataSignalFormat == SignalFormat.Complex)
					{
						jesdCntrl[7] = 1;
					}

					WriteFpgaRegister(3, (byte)jesdCntrl, 8);
				}

				// GTX equalisation is written only on HADv6 and only while the capture controls
				// are enabled.
				if (EnableDataCaptureControls && (Board as ADCEvalC).BoardType == ADCEvalBase.EvalBoardType.HADv6)
				{
					BitVector gtxEqualisation = new BitVector(8, GtxRtxEqualization);

					WriteFpgaRegister(33, (byte)gtxEqualisation, 8);
				}

				(Board as ADCEvalC).IsRamOverrideEnabled = true;
			}

			// The base capture start runs last, so the registers are already set when it begins.
			base.OnStartCapture(e);
		}

        /// <summary>
        /// Gets the signal format for the supplied header
        /// </summary>
        protected override SignalFormat GetFormat(SignalHeader header)
        {
            return DataSignalFormat;
        }

		/// <summary>
		/// Heres where the actual capturing of signals happens.  
		/// </summary>
		/// <param name="sourceHeader">The source header.</param>
		/// <param name="signalHeaders">The signal headers.</param>
		/// <returns>The data array of signals</returns>
		protected override IList Capture(SourceHeader sourceHeader, IList signalHeaders)
		{
			// Test-file lines fill at most count entries, one integer per line. A line that is not
			// an integer makes Convert.ToInt32 throw.
			int count = GetMaxCaptureSize(sourceHeader);
			int[] rawData = new int[count]; 

			if (UseTestDataFile)
			{
				using (System.IO.StreamReader reader = new System.IO.StreamReader(TestDataFile))
				{
					string line;
					int j = 0; //data array is 0 based.
					while ((line = reader.ReadLine()) != null)
					{
						rawData[j] = Convert.ToInt32(line.Trim());
						if ((j + 1) == count) break;
						j++;
					}
				}
			}

			//The ADCStandardFPGA will return a DigitalData object, lets get those values back!
			DigitalData SignalData  = base.Capture(sourceHeader, signalHeaders)[0] as DigitalData;
			// 18-bit mode packs one sample into two 32-bit words, so the output has half as many
			// entries. An odd-length array would read past its end at i + 1.
			int[] dataArray = SignalData.DataArray;

			//Need to package up the signal differently depending on input width
			//	18-bit = 2x9bits/32bit
			if (DataBusWidth == BusWidth.BusWidth_18)
			{
				// Half the bus width is bits per word. For example, if the enum value is 18, shift
				// is 9.
				int shift = ((int)DataBusWidth / 2);
				int mask = 0;
				rawData = new int[dataArray.Length / 2];

				//Board swaps byte orders
				if (Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V1 || Board.BoardType == ADCEvalBase.EvalBoardType.ADS7V2)
				{
					int j = 0;

					for (int i = 0; i < dataArray.Length; i += 2)
						rawData[j++] = ((dataArray[i + 1] >> (16 - shift)) << shift) | (dataArray[i] >> (16 - shift));
				}
				else
				{
					// Builds a mask of shift low bits, for example 0x1FF for shift 9. Here word i
					// holds the upper half and word i+1 the lower.
					for (int j = 0; j < shift; j++) mask = (mask << 1) | 1;

					int k = 0;

					for (int i = 0; i < dataArray.Length; i += 2)
						rawData[k++] = ((mask & dataArray[i]) << shift) | (mask & dataArray[i + 1]);
				}
			}
            else
                rawData = SignalData.DataArray;

            return GetDigitalData(sourceHeader, rawData);
		}

        /// <summary>
        /// Create an instance from a previously created XmlElement.
        /// </summary>
        /// <param name="doc">XmlDocument that the element resides in.</param>
        /// <param name="node">A previously saved XmlElement for this type.</param>
        /// <returns>True if success.</returns>
        public override bool FromXmlNode(XmlDocument doc, XmlElement node)
        {
            if (base.FromXmlNode(doc, node))
            {
                // Each attribute is optional. A missing one leaves the current value, but a
                // malformed one throws from Enum.Parse or Convert.
                if (node.HasAttribute("signal_format"))
                    DataSignalFormat =(RALDAREN.Signal.SignalFormat)Enum.Parse(typeof(RALDAREN.Signal.SignalFormat), node.GetAttribute("signal_format"));

                if (node.HasAttribute("jesd_data_format"))
                    m_dataFormat = (ADCStandardFPGA.DataType)Enum.Parse(typeof(ADCStandardFPGA.DataType), node.GetAttribute("jesd_data_format"));
				if (node.HasAttribute("jesd_K_param"))
					m_kparam = Convert.ToInt32(node.GetAttribute("jesd_K_param"));
				if (node.HasAttribute("jesd_L_param"))
					m_lparam = Convert.ToInt32(node.GetAttribute("jesd_L_param"));
				if (node.HasAttribute("jesd_M_param"))
					m_mparam = Convert.ToInt32(node.GetAttribute("jesd_M_param"));
				if (node.HasAttribute("jesd_F_param"))
					m_fparam = Convert.ToInt32(node.GetAttribute("jesd_F_param"));
				if (node.HasAttribute("jesd_scramble_enable"))
					m_jesdScramble = Convert.ToBoolean(node.GetAttribute("jesd_scramble_enable"));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Get xml representation of object; including type name and version.
        /// </summary>
        /// <param name="doc">XmlDocument that the element will reside in.</param>
        /// <param name="node">XmlElement to append attributes.</param>
        /// <returns>True if success.</returns>
        public override bool ToXmlNode(XmlDocument doc, XmlElement node)
        {
            // Attribute names must match those read back in FromXmlNode.
            if (base.ToXmlNode(doc, node))
            {
                node.SetAttribute("signal_format", DataSignalFormat.ToString());
                node.SetAttribute("jesd_data_format", m_dataFormat.ToString());
				node.SetAttribute("jesd_K_param", m_kparam.ToString());
				node.SetAttribute("jesd_L_param", m_lparam.ToString());
				node.SetAttribute("jesd_M_param", m_mparam.ToString());
				node.SetAttribute("jesd_F_param", m_fparam.ToString());
				node.SetAttribute("jesd_scramble_enable", m_jesdScramble.ToString());

                return true;
            }

            return false;
        }            
	}
}
