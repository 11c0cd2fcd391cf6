namespace RALDAREN.Signal.Capture
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Describes an interface to an object that can supply generic signal data objects.
	/// </summary>
	public interface ISignalProvider : IHeaderProvider
	{
		/// <summary>
		/// Gets the set of signals from this source.
		/// </summary>
		/// <returns>An array of <code>ISignalData</code> object backed by the same data as this
		/// objects internal representation of the signals.</returns>
		IList CaptureSignalData();

		/// <summary>
		/// Gets the Type of signals keys by key.
		/// </summary>
		/// <param name="key">The key of the signal for which the type will be obtained.</param>
		/// <returns>A type that is assignable from an object returned from a call to CaptureSignalData() 
		/// [which is an array of SignalDataWrapper&lt;T&gt; objects for various T] </returns>
		Type GetSignalType(int key);
	}

	/// <summary>
	/// Defines the modes that an ISignalProvider object can operate in.
	/// </summary>
	public enum OperationModeID
	{
		/// <summary>
		/// A normal mode of operation. Signals will be captured as pure data.
		/// </summary>
		Normal,
		/// <summary>
		/// A mode for capturing histograms. Signals will be modified to produce a histogram summary over multi data captures from a given set of signals.
		/// </summary>
		Histogram, // Requests a Histogram Capture
		/// <summary>
		/// A mode for capturing in interactive debug mode. The signal samples may be annotated with signal state information.
		/// </summary>
		Debug, // Puts a Source into Debug Mode
		/// <summary>
		/// Modes ordered from here on capture no chosen output channels.
		/// </summary>
		Quick,
		/// <summary>
		/// A mode whose captured signals are already wire data.
		/// </summary>
		Raw
	}
}
