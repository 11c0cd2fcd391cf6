using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using RALDAREN.Signal.Device;
using RALDAREN.ADC.Device;

namespace RALDAREN.ADC.Device
{
	/// <summary>
	/// Finds ADC devices connected through evaluation boards.
	/// </summary>
	public class ADCDeviceFinder : IXmlLoadable, IXmlWriteable, IDeviceFinder
	{
		IList _found_boards;
		IList _found_devices;
		IList _all_devices;
		string _config_name;
		bool _auto_config;
		bool _display_message;

		/// <summary>
		/// Constructor
		/// </summary>
		public ADCDeviceFinder()
		{
			_all_devices	= ADCBase.GetADCList();
			_found_devices	= new ArrayList();
			_display_message = true;
			_auto_config = false;
		}

		/// <summary>
		/// Indicates whether or not to automatically load an FPGA file if appropriate.
		/// </summary>
		public bool AllowAutoConfig
		{
			get
			{
				return _auto_config;
			}
			set
			{
				_auto_config = value;
			}
		}

		/// <summary>
		/// Indicates whether or not to display a message about what will be done in automatically loading an FPGA file.
		/// </summary>
		public bool DisplayMessage
		{
			get
			{
				return _display_message;
			}
			set
			{
				_display_message = value;
			}
		}

		/// <summary>
		/// The name of the configuration being used by the finder (as specified in the ini file).
		/// </summary>
		public string ConfigName
		{
			get
			{
				return _config_name;
			}
			set
			{
				_config_name = value;
			}
		}

		/// <summary>
		/// All devices that were found in the ini file.
		/// </summary>
		public IList AllDevices
		{
			get
			{
				return _all_devices;
			}
		}

		/// <summary>
		/// All devices that were found while searching for devices.
		/// </summary>
		public IList DetectedDevices
		{
			get
			{
				return _found_devices;
			}
		}

		/// <summary>
		/// Searches all connection methods for known devices and returns them in a IList object.
		/// </summary>
		public IList FindDevices()
		{
			_found_boards = ADCEvalBase.GetBoardList();
			_found_devices.Clear();
			foreach( ADCEvalBase board in _found_boards )
			{
				// Assigns the first matching board to the ADC definition; if several boards match
				// the same definition, the last one assigned wins and that ADC appears more than
				// once in the list.
				int i = board.FindConnected( _all_devices );
				if( i>-1 )
				{
					( _all_devices[i] as ADCBase ).Board = board;
					_found_devices.Add( _all_devices[i] );
				}
			}
			return _found_devices;
		}

		/// <summary>
		/// Automatically loads the specified device if allowed.
		/// </summary>
		/// <param name="message_owner">The owner window to display message windows in.</param>
		/// <param name="device">The device to automatically configure.</param>
		public void AutoConfigure( IWin32Window message_owner, IDevice device )
		{
			// IsSubclassOf excludes ADCBase itself, which is abstract anyway, so every concrete
			// device passes.
			if( device.GetType().IsSubclassOf( typeof( ADCBase ) ) )
			{
				ADCBase _adc = (ADCBase) device;
				if( !_adc.Configurable )
				{
					// Tries each found board in turn and keeps the first one that makes the device
					// configurable; if none does, Board is left set to the last board tried. This
					// needs FindDevices to have run first, or _found_boards is null.
					foreach( ADCEvalBase board in _found_boards )
					{
						_adc.Board = board;
						if( device.Configurable )
						{
							break;
						}
					}
					if( !_adc.Configurable )
					{
						// We couldn't autoload a file because none of the boards allowed.
						return;
					}
				}
				try
				{
					if( _display_message )
					{
						// Dipswitch settings are shown only for C and C_GX boards; other boards
						// get no extra text.
						string config_informer = string.Format( "\nAlso make sure the dipswitch U4 on the {0} is set to the following configuration:", _adc.Board.Name );
						if( _adc.Board.BoardType==ADCEvalBase.EvalBoardType.C_GX )
						{
							config_informer		+= "\n\n\t1 - OFF\n\t2 - ON\n\t3 - OFF\n\t4 - ON\n\t5 - ON\n";
						}
						else if( _adc.Board.BoardType==ADCEvalBase.EvalBoardType.C )
						{
							config_informer		+= "\n\n\tM0 - ON\n\tM1 - OFF\n\tM2 - OFF\n";
						}
						else
						{
							config_informer = string.Empty;
						}
						RALDAREN.Forms.CheckDialogForm dialog = new RALDAREN.Forms.CheckDialogForm(
							String.Format( "{0} will now attempt to program the on-board FPGA with a default file for the {1}.\r\n\r\nPlease click Yes to program the FPGA.  If you prefer to use the current FPGA configuration, click No.\r\n\r\nBefore clicking Yes, please make sure the {2} is powered with the correct supply and that the board is connected to the computer.\r\n{3}\r\nIf the configuration is successful, you will see the DONE light.", Application.ProductName, _adc.Name, _adc.Board.Name, config_informer ),
							Application.ProductName,
							"Do not show this message again.",
							MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk );
						if( dialog.ShowDialog( message_owner )==DialogResult.Yes )
						{
							_adc.AutoConfigure();
							// Ticking "Do not show" after choosing Yes turns on silent
							// auto-configuration; after choosing No, it leaves auto_config off, so
							// the FPGA is never programmed silently.
							_auto_config = dialog.Checked;
						}
						_display_message = !dialog.Checked;
					}
					else
					{
						if( _auto_config )
						{
							_adc.AutoConfigure();
						}
					}
				}
				catch( Exception error )
				{
					MessageBox.Show( message_owner, error.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
		}

		#region XML
		/// <summary>
		/// Sets the property values using the given document element.
		/// </summary>
		/// <param name="doc">The document to extract elements from.</param>
		/// <param name="node">The elment to extract the relavent elements from.</param>
		public bool FromXmlNode( XmlDocument doc, XmlElement node )
		{
			// Convert.ToBoolean throws FormatException on a missing attribute, because
			// GetAttribute returns an empty string.
			_display_message = System.Convert.ToBoolean( node.GetAttribute( "display_message" ) );
			_auto_config = System.Convert.ToBoolean( node.GetAttribute( "auto_config" ) );
			return false;
		}

		/// <summary>
		/// Adds the property to the given element.
		/// </summary>
		/// <param name="doc">The document to create elements from.</param>
		/// <param name="node">The node to add the elements to.</param>
		public bool ToXmlNode( XmlDocument doc, XmlElement node )
		{
			node.SetAttribute( "display_message", _display_message.ToString() );
			node.SetAttribute( "auto_config", _auto_config.ToString() );
			return true;
		}
		#endregion
	}
}
