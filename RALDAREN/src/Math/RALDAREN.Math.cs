using System;
using System.Runtime.InteropServices;

namespace RALDAREN.Math {
	/// <summary>
	/// Signal is a signal generation utility class.
	/// </summary>
	public sealed class Signal {
		#region Public Enums
		/// <summary>
		/// Defines a wave type.
		/// </summary>
		public enum WaveType {
			/// <summary>
			/// DC
			/// </summary>
			DC,
			/// <summary>
			/// Sine
			/// </summary>
			Sine,
			/// <summary>
			/// Square
			/// </summary>
			Square,
			/// <summary>
			/// Triangle
			/// </summary>
			Triangle
		}
		#endregion
		
		#region Signal.GeneratorParameters
		/// <summary>
		/// Defines the parameters that make up a signal 
		/// generator.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=4)]
		public struct GeneratorParameters {
			/// <summary>
			/// The frequency of the signal.
			/// </summary>
			public double freq;
			/// <summary>
			/// The fundamental level of the signal.
			/// </summary>
			public double fund_db;
			/// <summary>
			/// The phase of the signal.
			/// </summary>
			public double phase_deg;
			/// <summary>
			/// The noise level of the signal.
			/// </summary>
			public double noise_db;
			/// <summary>
			/// I input DC level.
			/// </summary>
			public double idc_db;
			/// <summary>
			/// Q input DC level.
			/// </summary>
			public double qdc_db;
			/// <summary>
			/// The phase error of the signal source.
			/// </summary>
			public double phaseErr_deg;
			/// <summary>
			/// The amplitude error of the signal source.
			/// </summary>
			public double ampErr_db;
			/// <summary>
			/// The input baseline.
			/// </summary>
			public double min_db;
			/// <summary>
			/// The object constructor.
			/// </summary>
			/// <param name="freq">The frequency.</param>
			/// <param name="fund_db">The fundamental level.</param>
			/// <param name="phase_deg">The phase.</param>
			public GeneratorParameters(double freq, double fund_db, double phase_deg) : this(freq, fund_db, phase_deg, -1000.0
								, -1000.0, -1000.0, 0.0, 0.0, -500.0) {
			}
			/// <summary>
			/// The object constructor.
			/// </summary>
			/// <param name="freq">The frequency.</param>
			/// <param name="fund_db">The fundamental level.</param>
			/// <param name="phase_deg">The phase.</param>
			/// <param name="noise_db">The noise level.</param>
			/// <param name="idc_db">The I DC level.</param>
			/// <param name="qdc_db">The Q DC level.</param>
			/// <param name="phaseErr_deg">The phase error.</param>
			/// <param name="ampErr_db">The amplitude error.</param>
			/// <param name="min_db">The baseline.</param>
			public GeneratorParameters(double freq, double fund_db, double phase_deg, double noise_db
							, double idc_db, double qdc_db, double phaseErr_deg, double ampErr_db, double min_db) {
				this.freq = freq;
				this.fund_db = fund_db;
				this.phase_deg = phase_deg;
				this.noise_db = noise_db;
				this.idc_db = idc_db;
				this.qdc_db = qdc_db;
				this.phaseErr_deg = phaseErr_deg;
				this.ampErr_db = ampErr_db;
				this.min_db = min_db;
			}
		}
		#endregion

		#region Signal Methods

		#region Public External C++ Methods
		/// <summary>
		/// Constucts a sine wave in the output array , given gen structure, fSamp, sample_count,
		/// fund_db and idc.
		/// </summary>
		[DllImport("SigGenLib.dll")] private static extern int	GetSineWave(ref GeneratorParameters Gen ,int gen_count,
			ref double	OutputArray       , int		  sample_count,  double		fSamp,			double		amp , short complex_data , short res);
		#endregion
		#region Public Methods
		/// <summary>
		/// Constucts a sine wave in the output array , given gen structure, fSamp, sample_count,
		/// fund_db and idc.
		/// </summary>
		public static double[] GetSineWave(GeneratorParameters[] Gen ,int gen_count,int sample_count,  double fSamp, double amp, bool ComplexData, short res) { 
			// Complex output holds two doubles per sample, so 1000 samples give an array of 2000;
			// real output holds one per sample.
			double [] Data = new double[Convert.ToInt32(((ComplexData)?(sample_count*2):(sample_count)))];
			// Only the first element is passed by ref, so the native side sees the whole array
			// from that address; an empty Gen array or a zero sample_count throws here before the
			// native call. gen_count is not checked against Gen.Length.
			GetSineWave(ref Gen[0],gen_count,ref Data[0],sample_count,fSamp,amp,(short)(System.Math.Abs(Convert.ToInt16(ComplexData))),res);
			return Data;
		}
		/// <summary>
		/// Constucts a sine wave in the output array , given gen structure, fSamp, sample_count,
		/// fund_db and idc.
		/// </summary>
		public static double[] GetSineWave(GeneratorParameters Gen, int gen_count, int sample_count, double fSamp, double amp, bool ComplexData, short res) { 
			// Complex output holds two doubles per sample, so 1000 samples give an array of 2000.
			double [] Data = new double[Convert.ToInt32(((ComplexData)?(sample_count*2):(sample_count)))];
			// This overload passes a single struct by ref, so any gen_count above 1 makes the
			// native side read past it.
			GetSineWave(ref Gen, gen_count, ref Data[0], sample_count, fSamp, amp, (short)(System.Math.Abs(Convert.ToInt16(ComplexData))), res);
			return Data;
		}
		#endregion

		#endregion
	}
}
