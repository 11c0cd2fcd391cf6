using System;

namespace RALDAREN.Signal.Simulation 
{
	/// <summary>
	/// GenericSimulation is a pulse mode file (PMF) base implementation.
	/// </summary>
	public class GenericSimulation : SimulationBase 
	{
		/// <summary>
		/// Construct simulation using the given PMF.
		/// </summary>
		/// <param name="pmf_name">Full path of PMF.</param>
		public GenericSimulation(string pmf_name) : base(pmf_name)
		{
			// Both number formats start as Signed, and nothing in this class changes them.
			Name = "";
			Description = "";
			_input_format = NumberFormat.Signed;
			_output_format = NumberFormat.Signed;
		} // GenericSimulation

		/// <summary>
		/// Input format used in conversions between +-rail and code extremes.
		/// </summary>
		public NumberFormat InputNumberFormat
		{
			get
			{
				return _input_format;
			} // get
		} // InputNumberFormat

		/// <summary>
		/// Output format used in conversions between +-rail and code extremes.
		/// </summary>
		public NumberFormat OutputNumberFormat
		{
			get
			{
				return _output_format;
			} // get
		} // OutputNumberFormat

		/// <summary>
		/// Output frequency.
		/// </summary>
		public double OutputFrequency
		{
			get
			{
				return _fout;
			} // get

			set
			{
				_fout = value;
			} // set
		} // OutputFrequency

		/// <summary>
		/// Access to simulation properties.
		/// </summary>
		public SimulationPropertyList ModelProperties
		{
			get
			{
				// Each read calls QueryProperties again rather than returning a cached list.
				return QueryProperties();
			} // get
		} // ModelProperties

		/// <summary>
		/// Runs the model on one analog block. fclk and dt are written back to the caller as set by
		/// SetRunParameters.
		/// </summary>
		public AnalogData Run(
			AnalogData input_data, 
			ref double fclk, 
			ref double dt)
		{
			if (input_data != null)
			{
				// This must run before the size calculation, because it loads _fin and _fout from
				// InterfaceInfo.
				SetRunParameters(input_data.SampleFrequency, ref fclk, ref dt);

				// Make sure what we're given is what we expected
				if (InterfaceInfo.InputFormat != input_data.Format)
					throw new SignalException(string.Format("{0} input format does not match expected {1} format.", 
						input_data.Format, InterfaceInfo.InputFormat));

				// Verify the output sample size
				//  Case: Real input -> Real output
				//  Case: Real input -> Complex output
				//  Case: Complex input -> Real output
				//  Case: Complex input -> Complex output
				int output_data_size;
				// Worked example with 1000 values and fout/fin = 0.5. Same format gives
				// 2*floor(250) = 500. Real to Complex gives 2*ceil(500) = 1000, an interleaved
				// array of 500 complex samples. Complex to Real gives ceil(250) = 250.
				if (InterfaceInfo.OutputFormat == InterfaceInfo.InputFormat)
					output_data_size = 2*(int)System.Math.Floor(input_data.Data.Length/2.0*_fout/_fin);
				else if (InterfaceInfo.OutputFormat == SignalFormat.Complex)
					output_data_size = 2*(int)System.Math.Ceiling(input_data.Data.Length*_fout/_fin);
				else
					output_data_size = (int)System.Math.Ceiling(input_data.Data.Length/2.0*_fout/_fin);

				double [] input_samples = new double[input_data.Data.Length];
				// Copies the samples into a fresh array, so the model never writes into the
				// caller's array.
				input_data.Data.CopyTo(input_samples, 0);

				double [] output_samples = new double[output_data_size];

				int sample_count = input_samples.Length;
				// RunSamples takes a count of samples, not array elements. Each complex sample
				// takes two doubles.
				if (InterfaceInfo.InputFormat == SignalFormat.Complex)
					sample_count /= 2;

				// Run simulation
				SimulationBase.RunSamples(ref input_samples[0], ref output_samples[0], sample_count, this.Key);
				return new AnalogData(
					new SignalHeader("Output Data", 0, output_samples.Length), 
					output_samples,
					InterfaceInfo.OutputFormat,
					_fout);
			} // if
			throw new SimulationException("Input data must a non-null instance of AnalogData for this simulation.");
		} // Run

		public override System.Collections.IList Run(System.Collections.IList input_data)
		{
			// Only the first element is used, and any other entries are ignored. If it is not
			// AnalogData, the 'as' cast gives null and the inner Run throws SimulationException.
			if (input_data.Count > 0)
			{
				double fclk=0, dt=0;
				return new System.Collections.ArrayList(new AnalogData [] {
					Run(input_data[0] as AnalogData, ref fclk, ref dt)});
			} // if

			throw new SimulationException("Input data must exist to run this simulation.");
		} // Run

		
		public override Type GetInputSignalType(int key)
		{
			return typeof(AnalogData);
		} // GetInputSignalType

		protected override void OnSelectedModeChanged(EventArgs e) 
		{
			base.OnSelectedModeChanged (e);
		} // OnSelectedModeChanged

		/// <summary>
		/// Sets the model's time step and clock from the input frequency for each domain pair. A
		/// value of -1 marks the one that does not apply. For example, analog to digital with fin =
		/// 1e6 and OSR = 64 gives dt = 1e-6 and fclk = 15625.
		/// </summary>
		void SetRunParameters(double fin, ref double fclk, ref double dt)
		{
			if (InterfaceInfo.InputDomain == SignalDomain.Analog) 
			{
				if (InterfaceInfo.OutputDomain == SignalDomain.Analog) 
				{
					dt = 1/fin;
					fclk = -1;
					SetProp("GLOBAL", "dt", dt.ToString());
				} 
				else if (InterfaceInfo.OutputDomain == SignalDomain.Digital) 
				{
					dt = 1/fin;
					// OSR is read from the model's GLOBAL properties. Double.Parse throws if that
					// property is not numeric.
					fclk = fin / Double.Parse(this.GetProp("GLOBAL", "OSR"));
					SetProp("GLOBAL", "fclk", fclk.ToString());
				} 
				else 
					throw new SimulationException("Output domain unspecified.");
			} 
			else if (InterfaceInfo.InputDomain == SignalDomain.Digital) 
			{
				if (InterfaceInfo.OutputDomain == SignalDomain.Analog) 
				{
					fclk = fin;
					dt = 1 / (fclk*Double.Parse(this.GetProp("GLOBAL", "OSR")));
					SetProp("GLOBAL", "fclk", fclk.ToString());
				} 
				else if (InterfaceInfo.OutputDomain == SignalDomain.Digital) 
				{
					fclk = fin;
					dt = -1;
					SetProp("GLOBAL", "fclk", fclk.ToString());
				} 
				else 
					throw new SimulationException("Output domain unspecified.");
			} 
			else 
				throw new SimulationException("Input domain unspecified.");
			
			// Update input/output frequencies
			_fin = InterfaceInfo.Fin;
			_fout = InterfaceInfo.Fout;			
		} // SetRunParameters
		
		NumberFormat  _input_format;
		NumberFormat  _output_format;
		double _fout;
		double _fin;
	} // GenericSimulation
} // RALDAREN.Signal.Simulation
