namespace RALDAREN.Signal.Device
{
	/// <summary>
	/// Describes any data provider that can provide data specific to only a single device
	/// for which this object can provide data.
	/// </summary>
	public interface IPerDeviceDataProvider
	{
		/// <summary>
		/// Gets a blob of data which is specific to a single device 
		/// as represented by this data provider.
		/// </summary>
		/// <remarks>This should not be used for file read/write,
		/// only for locating a file which is specific to a given 
		/// device which this object knows about.
		/// </remarks>
		byte[] BlobData
		{
			// Use this blob only to locate a device-specific file, not to read or write files.
			get; set;
		}
	}
}
