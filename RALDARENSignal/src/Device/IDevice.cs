namespace RALDAREN.Signal.Device
{
	/// <summary>
	/// Describes the interface to a device.
	/// </summary>
	public interface IDevice : IDescriptive
	{
		/// <summary>
		/// Informs whether or not this device can be configured programmatically.
		/// </summary>
		/// <seealso cref="RALDAREN.Signal.Device.IDevice.AutoConfigure"/>
		bool Configurable
		{
			// Check this before calling AutoConfigure.
			get;
		}
    
		/// <summary>
		/// Returns a value string information the app designs may need
		/// to load their firmware/hardware for this device.
		/// </summary>
		string AppLoadInfo
		{
			// Apps may need this string to load firmware or hardware for the device.
			get;
		}

		/// <summary>
		/// Automatically configures this device.
		/// </summary>
		/// <remarks>To check if this device can be configured appropriately, call 
		/// <code>IDevice.Configurable</code>.</remarks>
		/// <seealso cref="RALDAREN.Signal.Device.IDevice.Configurable"/>
		void AutoConfigure();
	}
	
}
