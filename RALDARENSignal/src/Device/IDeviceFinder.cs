using System.Windows.Forms;
using System.Collections;

namespace RALDAREN.Signal.Device
{
	/// <summary>
	/// Describes an interface to an object that can discover devices on a hadrware platform.
	/// </summary>
	public interface IDeviceFinder : IXmlLoadable, IXmlWriteable
	{
		/// <summary>
		/// Get or sets the device find configuration with which this device
		/// will perform the device discovery.
		/// <remarks>One example of the configuration name might be
		/// the name of the board configuration file used to describe
		/// the hardware configuration for a system with limited 
		/// hardware discovery capablilities. Support for finding multiple
		/// configurations should be handles with concepts like a combo box
		/// for slecting between different configurations.</remarks>
		/// </summary>
		string ConfigName
		{
			// The configuration name picks which devices AllDevices and DetectedDevices describe.
			get; set;
		}

		/// <summary>
		/// Gets the set of devices supported in the device configuration
		/// specified.
		/// </summary>
		/// <seealso cref="RALDAREN.Signal.Device.IDeviceFinder.ConfigName"/>
		IList AllDevices
		{
			// Covers every device the configuration supports, whether or not it was detected.
			get;
		}

		/// <summary>
		/// Gets the devices detected by this device finder, using the 
		/// supplied device configuration name.
		/// </summary>
		/// <seealso cref="RALDAREN.Signal.Device.IDeviceFinder.ConfigName"/>
		IList DetectedDevices
		{
			get;
		}

		/// <summary>
		/// Automatically configures the device specified to
		/// the appropriate firmware/configuration as decribed in 
		/// this device finder's configuration information.
		/// </summary>
		/// <param name="message_owner">The Win32 window that should be the owner of any message boxes this process must display.</param>
		/// <param name="device">The device to configure.</param>
		void AutoConfigure(IWin32Window message_owner, IDevice device);

		/// <summary>
		/// Finds the devices for this device finder using the
		/// specified device info, if any, and updates the
		/// DetectedDevice list accordingly.
		/// </summary>
		/// <seealso cref="RALDAREN.Signal.Device.IDeviceFinder.DetectedDevices"/>
		IList FindDevices();
	}
}
