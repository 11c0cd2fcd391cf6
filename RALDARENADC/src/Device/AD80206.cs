/*
 * Extends the ADntfs device with one operation mode, Normal, whose only setting is a test-mode
 * flag. The flag is edited through a modal settings form and saved as an op_mode XML element. When
 * the flag is set, Capture rewrites the base capture result. It checks the middle sample of the
 * first FD record it finds, and if that sample is zero it halves the clock. It then rebuilds every
 * returned DigitalData with the chosen clock.
 */
namespace RALDAREN.ADC.Device
{
	using System;
	using System.Xml;
	using System.ComponentModel;
	using System.Collections;
	using System.Windows.Forms;
	using RALDAREN.Signal;
	using RALDAREN.Signal.Capture;

	public class AD80206 : ADntfs
	{
		/// <summary>
		/// This one instance is returned by GetOpMode for Normal and read by Capture, so the flag
		/// set through the form is the one that capture uses.
		/// </summary>
		private _NormalOpMode _normal_mode;

		/// <summary>
		/// Initializes a new instance of the AD80206 class.
		/// </summary>
		public AD80206(string name, int device_id, DeviceProgramMethod program_method)
			: base(name, device_id, program_method)
		{
			// Need to do this first 
			_normal_mode = new _NormalOpMode();
			// GetOpMode returns _normal_mode for this ID, which is why the field is assigned
			// first. The line below turns SPI format off, so ADntfs reads no device registers and
			// reports Real format at ClockFrequency.
			this.OpModeID = OperationModeID.Normal;

			// Don't use SPI format
			this.SPIFormat = false;
		}

		public AD80206(string name, int device_id)
			: this(name, device_id, DeviceProgramMethod.SPI)
		{
		}

		public AD80206(string name)
			: this(name, -1, DeviceProgramMethod.None)
		{
		}

		#region Method Overrides

		/// <summary>
		/// Only Normal is served from this class; every other ID is resolved by the base class.
		/// </summary>
		protected override OpModeBase GetOpMode(OperationModeID op_mode_id)
		{
			switch (op_mode_id)
			{
				case OperationModeID.Normal:
					return _normal_mode;
				default:
					// Fall through
					return base.GetOpMode(op_mode_id);
			}
		}

		/// <summary>
		/// Outside test mode this simply delegates. In test mode the base result is copied into a
		/// new list with a possibly corrected clock.
		/// </summary>
		protected override IList Capture(SourceHeader source_header, IList signal_header_list)
		{
			// Stuff only applies to _NormalOpMode
			if (_normal_mode.TestMode)
			{
				IList list = new ArrayList();

				// Get Data
				IList data_list = base.Capture(source_header, signal_header_list);

				// Correct the clock for the test mode
				double clk = this.ClockFrequency;
				foreach (DigitalData d in data_list)
				{
					// Only the first FD record in the list, for channel A or B, decides the clock,
					// because both branches leave the loop.
					if (d.Header.Key == (int)CaptureKey.Ch_A_FD || d.Header.Key == (int)CaptureKey.Ch_B_FD)
					{
						int[] dd = ((int[])(d.Data));
						int midPt = dd.Length / 2;
						// Example: with the default 150 MHz clock and 16384 FD samples, dd[8192]
						// == 0 gives 75 MHz, while a non-zero value keeps 150 MHz.
						if (dd[midPt] != 0)
							break;
						clk = clk / 2;
						break;
					}
				}

				// Create new Signal Data Objects that have the correct clock frequency
				// in TestMode
				foreach (DigitalData d in data_list)
				{
					// The same sample array is passed on, and only the clock given to the new
					// DigitalData changes.
					list.Add((new DigitalData(d.Header, (int[])(d.Data), d.Format, clk)));
				}

				return list;
			}
			else
			{
				// Fall through
				return base.Capture(source_header, signal_header_list);
			}
		}

		public override bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.FromXmlNode(doc, node))
			{
				// The op_mode element is optional; when it is absent, the test-mode flag keeps its
				// current value.
				XmlElement op_mode = node["op_mode"];
				if (op_mode != null)
				{
					_normal_mode.FromXmlNode(doc, op_mode);
				}

				return true;
			}

			return false;
		}

		public override bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			if (base.ToXmlNode(doc, node))
			{
				XmlElement nm = doc.CreateElement("op_mode");
				nm.SetAttribute("name", "normal");
				// The op_mode element is appended only when the mode serialises; on failure
				// nothing is appended and false is returned.
				if (_normal_mode.ToXmlNode(doc, nm))
				{
					node.AppendChild(nm);
					return true;
				}
				return false;
			}
			return false;
		}

		#endregion

		#region _NormalOpMode

		private class _NormalOpMode : OpModeBase
		{
			private bool _test_mode;

			// The settings form for this operation mode
			frmAD80206Settings _frm_settings;

			public _NormalOpMode()
			{
				_test_mode = false;
				_frm_settings = null;
			}

			#region Properties

			public override bool HasSettingsForm
			{
				get { return true; }
			}

			public bool TestMode
			{
				get { return _test_mode; }
				set { _test_mode = value; }
			}

			#endregion

			#region Method Overrides

			/// <summary>
			/// Creates the form and shows it modally only while none exists; otherwise it activates
			/// the existing form. The Closed handler disposes the form and clears the field so that
			/// the next call builds a fresh one.
			/// </summary>
			public override void ShowSettingsForm(Form owner_form)
			{
				if (_frm_settings == null)
				{
					_frm_settings = new frmAD80206Settings();
					_frm_settings.LoadingSettings += new System.ComponentModel.CancelEventHandler(this._frm_settings_LoadingSettings);
					_frm_settings.ValidatingSettings += new System.ComponentModel.CancelEventHandler(this._frm_settings_ValidatingSettings);
					_frm_settings.Closed += new EventHandler(this._frm_settings_Closed);
					_frm_settings.ShowDialog();
				}
				else
				{
					_frm_settings.Activate();
				}
			}

			public override void KillSettingsForm()
			{
				if (_frm_settings != null)
				{
					_frm_settings.Close();
				}
			}

			private void _frm_settings_LoadingSettings(object sender, System.ComponentModel.CancelEventArgs e)
			{
				// The form opens showing the current flag. The validating handler copies the
				// checkbox back and raises the settings-changed notification.
				_frm_settings.chkTestMode.Checked = _test_mode;
			}

			private void _frm_settings_ValidatingSettings(object sender, System.ComponentModel.CancelEventArgs e)
			{
				this._test_mode = _frm_settings.chkTestMode.Checked;
				this.NotifySettingsChanged();
			}

			private void _frm_settings_Closed(object sender, EventArgs e)
			{
				_frm_settings.Dispose();
				_frm_settings = null;
			}

			public override IList CaptureData(ISignalProvider sp)
			{
				return null;
			}

			public override bool FromXmlNode(XmlDocument doc, XmlElement node)
			{
				if (base.FromXmlNode(doc, node))
				{
					_test_mode = Convert.ToBoolean(node.GetAttribute("test_mode"));
					return true;
				}

				return false;
			}

			public override bool ToXmlNode(XmlDocument doc, XmlElement node)
			{
				if (base.ToXmlNode(doc, node))
				{
					// This is written as bool text, which FromXmlNode reads back with
					// Convert.ToBoolean.
					node.SetAttribute("test_mode", _test_mode.ToString());
					return true;
				}

				return false;
			}

			#endregion
		}
		#endregion
	}
}
