/*
 * Splits block data into one trace per bit and draws each trace as a discrete line in a graph
 * panel. Analyze converts Data to integers and fills one row of _logic_data for each bit from
 * LowBit to HighBit. SetPanelData and SetBounds then read those rows and counts, but only once
 * IsDataAnalyzed is set. A single settings form edits the bit range and rejects a low bit above
 * the high bit. Load and Save keep the range in XML attributes.
 */
#region Using Directives

using System;
using DotNETRoutines;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Collections;
using RALDAREN.Signal.Analysis;
using System.Xml.XPath;
using BlockGraphCtls;
using RALDAREN.Forms;
using VBRUN;

#endregion

namespace DataAnalysis  
{
	/// <summary>
	/// Defines class LogicAnalysis
	/// </summary>
	public class LogicAnalysis: DataAnalysisBase
	{
		#region Variables
		private int _high_bit;
		private int _low_bit;
		/// <summary>
		/// Number of rows in _logic_data, fixed when Analyze runs; later changes to the bit range
		/// do not affect it until the next analysis.
		/// </summary>
		private int _bit_count;
		private int _sample_count;
		private frmLogicSettings _frm_settings;
		/// <summary>
		/// Jagged array with one row per bit; row 0 holds LowBit and each row has _sample_count
		/// entries.
		/// </summary>
		private double[][] _logic_data;
		#endregion

		#region Constructor
		public LogicAnalysis()
		{
			// With these defaults the analysis covers 16 bits, from 0 to 15.
			_high_bit = 15;
			_low_bit = 0;
		}
		#endregion

		#region Properties
		public int HighBit
		{
			get {return _high_bit;}
			// The setters do not check the two bits against each other; only the settings form
			// rejects a low bit above the high bit.
			set
			{
				_high_bit = value;
			}
		}

		public int LowBit
		{
			get {return _low_bit;}
			set
			{
				_low_bit = value;
			}
		}
		#endregion
		#region Framework Methods
		#region DataAnalysisBase Implements
		protected override void SetPanelData(PanelData panel_data)
		{
			if (IsDataAnalyzed)
			{
				// Loops over _bit_count from the last analysis, so one interval series is added
				// per stored row.
				for (int index = 0; index <= _bit_count - 1; index ++)
				{
                    // The row is held as an Array because CreateIntervalData takes it by
                    // reference.
                    Array values = _logic_data[index];

                    ((_PanelData)panel_data).CreateIntervalData(0, 1, 
                        ref values, values.Length, 
                        GraphDataTypeConstants.gdtDiscreteLine, -1, "", true,
                        255, false, 255, 1,
                        DrawStyleConstants.vbSolid, DrawModeConstants.vbCopyPen);
				}
			}
		}

        [CLSCompliant(false)]
		protected override void SetBounds(GraphBounds graph_bounds)
		{
			// X runs from sample 0 to _sample_count - 1, and Y runs from LowBit - 1 to HighBit +
			// 1. With the defaults, Y spans -1 to 16.
			if (IsDataAnalyzed)
			{
                ((_GraphBounds)graph_bounds).Initialize(0, _low_bit - 1, _sample_count - 1, _high_bit + 1);                
			}
		}

		public override void UpdateAxes(
            Axis XAxis, 
            Axis YAxis, 
            GraphBounds Bounds)
		{
            ((_Axis)XAxis).AxisType =
                GraphAxisTypeConstants.gatLinear;
            AxisFormat xformat = ((_Axis)XAxis).Format;
            ((_AxisFormat)xformat).ValueFormat = GraphAxisValueFormatConstants.gavNormal;
            ((_AxisFormat)xformat).Origin = 0;
            ((_AxisFormat)xformat).ValuePrecision = 0;
            ((_AxisFormat)xformat).Units = "";
            ((_AxisFormat)xformat).Name = "Samples";

            ((_Axis)YAxis).AxisType =
                GraphAxisTypeConstants.gatLinear;
            AxisFormat yformat = ((_Axis)YAxis).Format;
            ((_AxisFormat)yformat).ValueFormat = GraphAxisValueFormatConstants.gavNormal;
            ((_AxisFormat)yformat).Origin = 0;
            ((_AxisFormat)yformat).ValuePrecision = 0;
            ((_AxisFormat)yformat).Units = "";
            ((_AxisFormat)yformat).Name = "Bit";
		}

		protected override void AddKeyValuePairs(KeyValueCollection KeyValuePairs)
		{
			// Reports the sample count from the last analysis.
			KeyValuePairs.Add(new KeyValuePair("Length", _sample_count.ToString()));
		}
		#endregion

        #region DataAnalysisBase Implements

        /// <summary>
        /// Analyzes the Data of the block
        /// </summary>
        /// <returns>True if Data could be analyzed</returns>
        protected override bool Analyze()
        {
            // Empty data yields false and leaves the earlier arrays and counts as they were.
            if (Data.Length != 0)
            {
                int index;
                int bit;
                int[] int_data = adianalysis.ConvertToInteger(Data);

                _sample_count = int_data.Length;
                // Inclusive range, so equal bits give one row; for example, high 7 and low 4 give
                // 4 rows.
                _bit_count = _high_bit - _low_bit + 1;
                _logic_data = new double[_bit_count][];

                bit = _low_bit;

                for (index = 0; index < _bit_count; index ++)
                {
                    _logic_data[index] = new double[_sample_count];

                    // Passes the first element of each array by reference, together with
                    // _sample_count, to fill the row for this bit.
                    adianalysis.GetBitForLA(ref _logic_data[index][0], ref int_data[0],
                        _sample_count, _high_bit + 1, bit, bit, 0.5);

                    // Row index and bit number advance together, so row i holds bit LowBit + i.
                    bit ++;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region IAnalysis Implements

        public override bool HasSettings
        {
            get {return true;}
        }

		public override void ShowSettings()
		{
			// Keeps a single form instance; a second call only brings the open form to the front.
			if (_frm_settings is null)
			{
				_frm_settings = new frmLogicSettings();
				_frm_settings.LoadingSettings += _frm_settings_LoadingSettings;
				_frm_settings.ValidatingSettings += _frm_settings_ValidatingSettings;
				// The Closed handler clears the field, so the next ShowSettings call creates a new
				// form.
				_frm_settings.Closed += _frm_settings_Closed;
				_frm_settings.Show();
			}
			else
			{
				_frm_settings.Activate();
			}
		}

		public override void HideSettings()
		{
			// Closing the form raises Closed, which disposes it and clears the field.
			if (!(_frm_settings is null))
				_frm_settings.Close();
		}
        #endregion
        #endregion

        #region Private Members

        #region Delegates
        private void _frm_settings_LoadingSettings(object sender, System.ComponentModel.CancelEventArgs e)
		{
            _frm_settings.nudHighBit.Value = Convert.ToDecimal(_high_bit);
            _frm_settings.nudLowBit.Value = Convert.ToDecimal(_low_bit);
		}

		private void _frm_settings_ValidatingSettings(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // Cancels without storing either value when the low bit is above the high bit; equal
            // values are accepted.
            if (_frm_settings.nudLowBit.Value > _frm_settings.nudHighBit.Value)
            {
                e.Cancel = true;
                return;
            }
            _high_bit = Convert.ToInt32(_frm_settings.nudHighBit.Value);
            _low_bit = Convert.ToInt32(_frm_settings.nudLowBit.Value);
		}

		private void _frm_settings_Closed(object sender, System.EventArgs e)
		{
			_frm_settings.Dispose();
			_frm_settings = null;
		}
		#endregion
        #endregion

		#region IBlockAnalysis
		/// <summary>
		/// Loads the settings of this block.
		/// </summary>
		/// <returns>True if settings could be loaded.</returns>
		protected override bool Load(XmlDocument doc, XmlElement node)
		{
            // Reads the same attribute names that Save writes.
            _high_bit = Convert.ToInt32(node.GetAttribute("high_bit"));
            _low_bit = Convert.ToInt32(node.GetAttribute("low_bit"));
			return true;
		}

		/// <summary>
		/// Saves the settings of this block.
		/// </summary>
		/// <returns>True if settings could be saved.</returns>
		protected override bool Save(XmlDocument doc, XmlElement node)
		{
            node.SetAttribute("high_bit", _high_bit.ToString());
            node.SetAttribute("low_bit", _low_bit.ToString());

			return true;
		}
		#endregion
	}
}
