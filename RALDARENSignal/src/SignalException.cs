using System;

namespace RALDAREN.Signal
{
	/// <summary>
	/// Raised when signal data does not fit what a signal provider or simulation expects.
	/// </summary>
	public class SignalException : Exception
	{
		public SignalException(string message) : base(message)
		{
		}
	}
}
