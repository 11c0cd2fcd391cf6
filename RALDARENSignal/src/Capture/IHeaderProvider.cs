using System;
using System.Collections;
using System.Collections.Generic;
namespace RALDAREN.Signal.Capture
{
	/// <summary>
	/// An abstraction which allows the consumer of signal data to get at header information quickly
	/// and inexpensively without needing to query the actual data. 
	/// </summary>
	public interface IHeaderProvider
	{
		/// <summary>
		/// Gets a reference to a list of all the headers in this container.
		/// </summary>
		IList Headers
		{
			// This is the list of every header in the container, reachable without querying the
			// signal data.
			get;
		}

		/// <summary>
		/// Gets the set of keys for the signals available from this container.
		/// </summary>
		/// <returns>An array of ints which are the keys to the various signals in the container.</returns>
		int[] GetKeys();
		
		/// <summary>
		/// Get the header for the signal specified by key.
		/// </summary>
		/// <param name="key">The key that specifies the signal from this container.</param>
		/// <returns>The signal header for the specified key, or <code>null</code> if the key does not exist in thsi container.</returns>
		SignalHeader GetHeader(int key);

		/// <summary>
		/// Gets an IFormatProvider used to format keys.
		/// </summary>
		IFormatProvider KeyFormatter
		{
			// This formatter controls how the integer signal keys are shown as text.
			get; set;
		}

		/// <summary>
		/// Gets the lengths of the signal specified by key.
		/// </summary>
		/// <param name="key">The key that specifies a signal in the container.</param>
		/// <returns>An array of length two, the first element is the real signal length
		/// and the second is the imaginary signal length.</returns>
		int[] GetLengths(int key);

	}
}

namespace RALDAREN.Signal.Capture
{
	/// <summary>
	/// Describes event handlers used to process events raised by an ISignalProvider object.
	/// </summary>
	/// <param name="obj">The object that raises the event. Cast this to the correct interface type.</param>
	/// <param name="e">The event args appropriate to the event encountered.</param>
	public delegate void CaptureEventHandler(object obj, CaptureEventArgs e);

	/// <summary>
	/// Describes delegates that can process system level events in an ISignalProvider
	/// object.
	/// </summary>
	/// <param name="obj">The ISignalProvider object that raises the event.</param>
	/// <param name="e">The signal provider event args that describes which system event occurred.</param>
	public delegate void CaptureListEventHandler(object obj, CaptureListEventArgs e);
}
