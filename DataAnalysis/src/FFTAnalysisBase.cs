namespace DataAnalysis
{
	/// <summary>
	/// Base of the analyses of FFT data: Complex tells whether the data holds a complex
	/// (two-sided) or a real (one-sided) spectrum.
	/// </summary>
	public abstract class FFTAnalysisBase : DataAnalysisBase
	{
		private bool _complex;

		public bool Complex
		{
			get {return _complex;}
			set {_complex = value;}
		}

		/// <summary>
		/// FFT blocks hand out interleaved re/im bins; the analysis (adianalysis) works on one
		/// power value |X|² per bin, with DC in the middle for complex data.
		/// </summary>
		protected override double[] FormatData(double[] data)
		{
			double[] power = new double[data.Length / 2];
			for (int i = 0; i < power.Length; i++)
				power[i] = DotNETRoutines.Math.MagSq(data[2 * i], data[2 * i + 1]);
			return _complex ? DotNETRoutines.Math.Advance(power, power.Length - power.Length / 2) : power;
		}
	}
}
