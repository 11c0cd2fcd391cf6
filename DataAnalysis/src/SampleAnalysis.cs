/*
 * Computes summary statistics over a block's sample data and feeds them to a graph, treating the
 * data as one real set or, when Complex is true, as interleaved I/Q pairs split into two sets.
 * Analyze fills _data_set, _calc_set, _sample_count and the Y extremes. SetPanelData, SetBounds
 * and AddKeyValuePairs read those fields afterwards, so what they show reflects the last
 * successful Analyze. Complex is read both in Analyze and in AddKeyValuePairs, so it decides the
 * shape of the data as well as the labels reported for it.
 */
#region Using Directives

using System;
using DotNETRoutines;
using Collections;

#endregion

namespace DataAnalysis  
{
	/// <summary>
	/// Defines class SampleAnalysis
	/// </summary>
	public class SampleAnalysis : DataAnalysisBase
	{
		#region Variables
        double[][] _data_set;
        SampleSetCalculations[] _calc_set;
        /// <summary>
        /// Largest and smallest value across all sets, seeded by Analyze at 1 and 0; SetBounds
        /// scales the Y axis from them.
        /// </summary>
        double _y_max;
        double _y_min;
		/// <summary>
		/// Points per set, which for complex data is half the raw length.
		/// </summary>
		int _sample_count;
		bool _complex;
		#endregion

		#region Constructor
		public SampleAnalysis()
		{
			_complex = false;
		}
		#endregion

        #region Properties
        /// <summary>
        /// Set before Analyze; it picks between one real set and two I/Q sets, and AddKeyValuePairs
        /// labels the statistics from it.
        /// </summary>
        public bool Complex
        {
            get {return _complex;}
            set
            {
                _complex = value;
            }
        }
        #endregion

        #region Misc Methods
        /// <summary>
        /// Returns a copy of the struct, so changing the result does not touch the stored
        /// statistics; before Analyze the array is null, and an index past the set count throws.
        /// </summary>
        public SampleSetCalculations CalcSet(int index)
        {
            return _calc_set[index];
        }
        #endregion


        #region Framework Methods
        #region IAnalysis Implements
        /// <summary>
        /// No settings form exists, so Complex is the only switch for this analysis.
        /// </summary>
        public override bool HasSettings
        {
            get {return false;}
        }
        #endregion

		#region DataAnalysisBase Implements
		protected override void SetPanelData(BlockGraphCtls.PanelData panel_data)
		{
			if (IsDataAnalyzed)
			{
				// Draws one line trace per set: one for real data, two for complex data.
				for (int index = 0; index <= _data_set.Length - 1; index ++)
				{
                    Array values = _data_set[index];
                    ((BlockGraphCtls._PanelData)panel_data).CreateIntervalData(0, 1, 
                        ref values, values.Length, 
                        BlockGraphCtls.GraphDataTypeConstants.gdtLine, -1, "", true,
                        255, false, 255, 1,
                        VBRUN.DrawStyleConstants.vbSolid, VBRUN.DrawModeConstants.vbCopyPen);
				}
			}
		}

		public override void UpdateAxes(
            BlockGraphCtls.Axis XAxis, 
            BlockGraphCtls.Axis YAxis, 
            BlockGraphCtls.GraphBounds Bounds)
		{
            // X-Axis
            ((BlockGraphCtls._Axis)XAxis).AxisType = BlockGraphCtls.GraphAxisTypeConstants.gatLinear;
            BlockGraphCtls.AxisFormat xformat = ((BlockGraphCtls._Axis)XAxis).Format;
            ((BlockGraphCtls._AxisFormat)xformat).ValueFormat = BlockGraphCtls.GraphAxisValueFormatConstants.gavNormal;
            ((BlockGraphCtls._AxisFormat)xformat).Origin = 0;
            ((BlockGraphCtls._AxisFormat)xformat).ValuePrecision = 0;
            ((BlockGraphCtls._AxisFormat)xformat).Units = "";
            ((BlockGraphCtls._AxisFormat)xformat).Name = "Samples";

            // Y-Axis
            ((BlockGraphCtls._Axis)YAxis).AxisType = BlockGraphCtls.GraphAxisTypeConstants.gatLinear;
            BlockGraphCtls.AxisFormat yformat = ((BlockGraphCtls._Axis)YAxis).Format;
            ((BlockGraphCtls._AxisFormat)yformat).ValueFormat = BlockGraphCtls.GraphAxisValueFormatConstants.gavNormal;
            ((BlockGraphCtls._AxisFormat)yformat).Origin = 0;
            ((BlockGraphCtls._AxisFormat)yformat).ValuePrecision = 3;
            ((BlockGraphCtls._AxisFormat)yformat).Units = "";
            ((BlockGraphCtls._AxisFormat)yformat).Name = "Magnitude";
		}

		/// <summary>
		/// YMin goes negative only when some value is below zero, making the axis symmetric: a
		/// minimum of -700 with a maximum of 300 gives -1024 to 1024, while data from 0 to 300
		/// gives 0 to 512.
		/// </summary>
		protected override void SetBounds(BlockGraphCtls.GraphBounds graph_bounds)
		{
            // Rounds the largest magnitude up to a power of two so the Y axis ends on a round
            // value; peaks of 300 and -700 give 1024. Because Analyze starts _y_max at 1, the base
            // is never below 1 and the result never below 2^0.
            double max = System.Math.Pow(2, System.Math.Ceiling(
				DotNETRoutines.Math.Log2( System.Math.Max(_y_max, System.Math.Abs(_y_min)) ) ) );

            ((BlockGraphCtls._GraphBounds)graph_bounds).XMin = 0;
            ((BlockGraphCtls._GraphBounds)graph_bounds).XMax = _sample_count - 1;
            ((BlockGraphCtls._GraphBounds)graph_bounds).YMin = Convert.ToDouble( _y_min < 0 ? -max : 0);
            ((BlockGraphCtls._GraphBounds)graph_bounds).YMax = max;
        }

		protected override void AddKeyValuePairs(Collections.KeyValueCollection KeyValuePairs)
		{
			// The sample count is listed before the IsDataAnalyzed check, so it shows even when no
			// analysis has run.
			KeyValuePairs.Add(new KeyValuePair("Samples", _sample_count.ToString()));

			if (IsDataAnalyzed)
			{
				if (_complex)
				{
					KeyValuePairs.Add(new KeyValuePair("I - Min.", Round(_calc_set[0].Min).ToString()));
					KeyValuePairs.Add(new KeyValuePair("I - Max.", Round(_calc_set[0].Max).ToString()));
					KeyValuePairs.Add(new KeyValuePair("I - Range", Round(_calc_set[0].Range).ToString()));
					KeyValuePairs.Add(new KeyValuePair("I - Average", Round(_calc_set[0].Average).ToString()));
                    KeyValuePairs.Add(new KeyValuePair("Q - Min.", Round(_calc_set[1].Min).ToString()));
					KeyValuePairs.Add(new KeyValuePair("Q - Max.", Round(_calc_set[1].Max).ToString()));
					KeyValuePairs.Add(new KeyValuePair("Q - Range", Round(_calc_set[1].Range).ToString()));
					KeyValuePairs.Add(new KeyValuePair("Q - Average", Round(_calc_set[1].Average).ToString()));

                    double combined_rms = System.Math.Sqrt(_calc_set[0].RMS * _calc_set[0].RMS + _calc_set[1].RMS * _calc_set[1].RMS);
                    KeyValuePairs.Add(new KeyValuePair("RMS", Round(combined_rms).ToString()));
				}
				else
				{
					KeyValuePairs.Add(new KeyValuePair("Min.", Round(_calc_set[0].Min).ToString()));
					KeyValuePairs.Add(new KeyValuePair("Max.", Round(_calc_set[0].Max).ToString()));
					KeyValuePairs.Add(new KeyValuePair("Range", Round(_calc_set[0].Range).ToString()));
					KeyValuePairs.Add(new KeyValuePair("Average", Round(_calc_set[0].Average).ToString()));
                    KeyValuePairs.Add(new KeyValuePair("RMS", Round(_calc_set[0].RMS).ToString()));
				}
			}
		}

        /// <summary>
        /// Analyzes the Data of the block
        /// </summary>
        /// <returns>True if Data could be analyzed</returns>
        protected override bool Analyze()
        {
            // Empty Data returns false and leaves every field as the previous Analyze set it.
            if (Data.Length != 0)
            {
                if (_complex)
                {
                    _data_set = new double[][] {
                        DotNETRoutines.Math.DeInterleaveArray(Data, Data.Length, 0, 2),
                        DotNETRoutines.Math.DeInterleaveArray(Data, Data.Length, 1, 2) };

                    _calc_set = new SampleSetCalculations[2];
                    // For complex data the count is the number of I/Q pairs, not the raw length of
                    // Data.
                    _sample_count = _data_set[0].Length;
                }
                else
                {
                    // Real data forms a single set, so only _calc_set[0] is filled and reported.
                    _data_set = new double[][] { Data };

                    _calc_set = new SampleSetCalculations[1];
                    _sample_count = _data_set[0].Length;
                }

				// The bounds start at 1 and 0 so the axis always includes zero and at least one
				// unit, even for all-zero or all-negative data.
				_y_max = 1;
				_y_min = 0;
                for (int index = 0; index <= _data_set.Length - 1; index ++)
                {
					// _calc_set holds structs, so the fields are set in place in the array;
					// copying an element out first would leave the array unchanged.
					_calc_set[index].Max = DotNETRoutines.Math.MaxVal(_data_set[index]);
					_calc_set[index].Min = DotNETRoutines.Math.MinVal(_data_set[index]);
					// Range comes from the two values just stored: a maximum of 5 and a minimum of
					// -3 give 8.
					_calc_set[index].Range = _calc_set[index].Max - _calc_set[index].Min;
					_calc_set[index].Average = DotNETRoutines.Math.Avg(_data_set[index]);
					_calc_set[index].RMS = DotNETRoutines.Math.CalculateRMS(_data_set[index]);

					_y_max = System.Math.Max(_y_max, _calc_set[index].Max);
					_y_min = System.Math.Min(_y_min, _calc_set[index].Min);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
		
		#endregion
		#endregion

		#region Types
		/// <summary>
		/// Holds the statistics for one set; Analyze fills all five fields for each set before the
		/// data counts as analyzed.
		/// </summary>
		public struct SampleSetCalculations
		{
			public double Max;
			public double Min;
			public double Average;
			public double Range;
			public double RMS;
		}
		#endregion
	}
}
