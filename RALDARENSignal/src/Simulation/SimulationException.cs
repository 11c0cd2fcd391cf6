using System;

namespace RALDAREN.Signal.Simulation
{
	/// <summary>
	/// Raised when a simulation request or its response fails.
	/// </summary>
	public class SimulationException : Exception
	{
		public SimulationException(string message) : base(message)
		{
		}
	}
}
