#region Using Directives

using System;
using BlockGraphCtls;
using Collections;
using VBRUN;

#endregion

namespace DataAnalysis
{
	/// <summary>
	/// Plots Q against I of complex (interleaved I, Q) data and measures the offset and amplitude
	/// of each and the phase between them (90 degrees for a clean complex tone).
	/// </summary>
	public class IQAnalysis : DataAnalysisBase
	{
		#region Variables
		private double[] _i_data;
		private double[] _q_data;
		private double _i_offset, _q_offset, _i_amp, _q_amp, _phase, _max;
		private bool _complex;
		#endregion

		#region Properties
		public bool Complex
		{
			get {return _complex;}
			set {_complex = value;}
		}
		#endregion

		#region DataAnalysisBase Implements
		protected override bool Analyze()
		{
			if (!_complex || Data.Length < 2)
				return false;

			_i_data = DotNETRoutines.Math.DeInterleaveArray(Data, Data.Length, 0, 2);
			_q_data = DotNETRoutines.Math.DeInterleaveArray(Data, Data.Length, 1, 2);
			_i_offset = DotNETRoutines.Math.Avg(_i_data);
			_q_offset = DotNETRoutines.Math.Avg(_q_data);

			// Amplitudes are the peaks of sinusoids of the same RMS once the offsets are removed;
			// the phase comes from the correlation of I and Q: cos(phase) = 2 <I Q> / (Ai Aq).
			double[] i_ac = DotNETRoutines.Math.SubConst(_i_data, _i_offset);
			double[] q_ac = DotNETRoutines.Math.SubConst(_q_data, _q_offset);
			_i_amp = System.Math.Sqrt(2) * DotNETRoutines.Math.CalculateRMS(i_ac);
			_q_amp = System.Math.Sqrt(2) * DotNETRoutines.Math.CalculateRMS(q_ac);
			double corr = 2 * DotNETRoutines.Math.Avg(DotNETRoutines.Math.MultArrays(i_ac, q_ac, false)) / (_i_amp * _q_amp);
			_phase = System.Math.Acos(System.Math.Max(-1, System.Math.Min(1, corr))) * 180 / System.Math.PI;

			_max = 0;
			for (int i = 0; i < _i_data.Length; i++)
				_max = System.Math.Max(_max, System.Math.Max(System.Math.Abs(_i_data[i]), System.Math.Abs(_q_data[i])));
			return true;
		}

		protected override void SetPanelData(PanelData panel_data)
		{
			if (IsDataAnalyzed)
			{
				Array x = _i_data;
				Array y = _q_data;
				panel_data.CreateData(ref x, ref y, _i_data.Length, GraphDataTypeConstants.gdtDotted, -1, "", true,
					255, false, 255, 1, DrawStyleConstants.vbSolid, DrawModeConstants.vbCopyPen);
			}
		}

		protected override void SetBounds(GraphBounds graph_bounds)
		{
			// A square plot centred on zero, rounded up to a power of two like the waveform plot.
			double max = (_max > 0) ? System.Math.Pow(2, System.Math.Ceiling(DotNETRoutines.Math.Log2(_max))) : 1;
			graph_bounds.Initialize(-max, -max, max, max);
		}

		public override void UpdateAxes(Axis XAxis, Axis YAxis, GraphBounds Bounds)
		{
			XAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			XAxis.Format.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			XAxis.Format.Origin = 0;
			XAxis.Format.ValuePrecision = 3;
			XAxis.Format.Units = "";
			XAxis.Format.Name = "I";

			YAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			YAxis.Format.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			YAxis.Format.Origin = 0;
			YAxis.Format.ValuePrecision = 3;
			YAxis.Format.Units = "";
			YAxis.Format.Name = "Q";
		}

		protected override void AddKeyValuePairs(KeyValueCollection KeyValuePairs)
		{
			if (IsDataAnalyzed)
			{
				KeyValuePairs.Add(new KeyValuePair("Samples", _i_data.Length.ToString()));
				KeyValuePairs.Add(new KeyValuePair("I - Offset", Round(_i_offset).ToString()));
				KeyValuePairs.Add(new KeyValuePair("Q - Offset", Round(_q_offset).ToString()));
				KeyValuePairs.Add(new KeyValuePair("I - Amplitude", Round(_i_amp).ToString()));
				KeyValuePairs.Add(new KeyValuePair("Q - Amplitude", Round(_q_amp).ToString()));
				KeyValuePairs.Add(new KeyValueUnit("Phase", Round(_phase).ToString(), "deg"));
			}
		}
		#endregion
	}
}
