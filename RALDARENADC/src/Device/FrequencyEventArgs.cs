/*
 * Event data carrying one frequency, set once in the constructor.
 */
using System;

namespace RALDAREN.ADC.Device
{
	public class FrequencyEventArgs : EventArgs
	{
		public FrequencyEventArgs(double freq)
		{
			Frequency = freq;
		}

		public double Frequency { get; private set; }
	}
}
