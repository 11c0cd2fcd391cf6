/*
 * Declares a describable simulation that runs on a list of input data and reports input signal
 * types per key, plus two version strings.
 */
using System;
using System.Collections;

namespace RALDAREN.Signal.Simulation
{
	public interface ISimulation : IDescriptive
	{
		ISimulationVersion VersionInfo
		{
			get;
		}

		IList Run(IList input_data);

		Type GetInputSignalType(int key);
	}

	public interface ISimulationVersion : IDescriptive
	{
		string MotifVersion
		{
			get;
		}

		string PMFVersion
		{
			get;
		}
	}
}
