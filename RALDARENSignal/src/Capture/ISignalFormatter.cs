using System.Collections;

namespace RALDAREN.Signal.Capture
{
	/// <summary>
	/// Describes an interface to an object that formats ISignalData objects into some other
	/// object cosmetically appropriate to allow the signals to be displayed in a human-readable manner.
	/// </summary>
	/// <seealso cref="RALDAREN.Signal.Capture.ISignalProvider"/>
	public interface ISignalFormatter
	{
		/// <summary>
		/// Formats the signals in the signal provider sp.
		/// </summary>
		/// <param name="sp">A reference to the ISignalProvider which contains the signals to format.</param>
		/// <returns>An IList which contains an object, cosmetically appropriate, which represents
		/// the signals in a human readable manner. The list will contain the same
		/// number of items as that returned by sp.CaptureSignalData().</returns>
		IList FormatData(ISignalProvider sp);
	}
}
