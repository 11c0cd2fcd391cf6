/*
 * Presents complex frequency-domain samples, stored by the base class as interleaved real and
 * imaginary values, as a centred dB spectrum plot, a two-column grid and a Python tuple. GetPanel
 * computes a dB value per sample, rotates the bins so the negative half comes first, and lays them
 * out on an X axis running from minus to plus half the sample frequency. GetBounds and UpdateAxes
 * give that plot fixed limits and labels. The Python tuple pairs the raw data with the sample
 * frequency in Hz.
 */
using System;
using Constants = DotNETRoutines.Constants;
using BlockGraphCtls;
using RALDAREN.Scripting.Python;

namespace WireDataTypes
{
	/// <summary>
	/// Summary description for WD_FFT_Complex.
	/// </summary>
	[RALDAREN.DisplayInfo("Complex FFT Data", "Contains complex frequency domain data and information.")]
	[DataTypes.PythonObjectProvider()]
	[RALDAREN.Scripting.Python.PythonParameterProvider(
		"Data : double [], " +
		"Sample Frequency : double")]
	public class WD_FFT_Complex :
		WD_SamplesComplex,
		IPyConvertible
	{
		public WD_FFT_Complex(double[] Data, double SampleFreq)
			: base(Data, SampleFreq)
		{	
		}
		public WD_FFT_Complex(double SampleFreq)
			: base(SampleFreq)
		{	
		}
		public WD_FFT_Complex()
			: base()
		{	
		}

		#region IPlotData Implementation

		/// <summary>
		/// Non-empty data gets X from minus to plus half the sample frequency and a fixed Y range
		/// of -150 to 10 dB. Empty data gets a default box.
		/// </summary>
		public override GraphBounds GetBounds()
		{
			GraphBounds bounds = new GraphBoundsClass();
			if(mLength > 0)
			{
				bounds.XMax = this.get_SampleFreq(Constants.FreqUnits.Hz) / 2;
				bounds.XMin = -bounds.XMax;
				bounds.YMin = -150;
				bounds.YMax = 10;
			}
			else
			{
				bounds.Initialize(0,0,10,10);
			}
			return bounds;
		}
		public override PanelData GetPanel()
		{
			PanelData panel = new PanelDataClass();
			if(mLength > 0)
			{
				double[]	YData = 
					new double[(int)(this.SampleCount-1)+1];
				double		XStart, XInterval;
				// Put this data on a global data panel
				long		idx = 0;
				for(long i = 0; i <= this.SampleCount - 1; i++)
				{
					// Each sample reads its real and imaginary values from consecutive slots, so
					// idx steps by two.
					YData[(int)i] = DotNETRoutines.Math.dBSq(
						DotNETRoutines.Math.MagSq(
						mArray[(int)idx],
						mArray[(int)(idx + 1)]));
					idx += 2;
				}
				// Rotates the bins so negative frequencies come first; the shift is the count of
				// non-negative bins, so for 7 samples split 3 advances by 4 and for 8 samples by 4.
				int split = (int)Math.Floor(YData.Length / 2.0);
				YData = DotNETRoutines.Math.Advance(YData, 
					YData.Length - split);
				// Bins are spaced by sample frequency over count, and the start moves by half a
				// bin for odd counts. For example, 8 Hz with 8 samples gives bins -4..3 Hz, and 7
				// Hz with 7 samples gives -3..3 Hz.
				XInterval = this.get_SampleFreq(Constants.FreqUnits.Hz)
					/ this.SampleCount;
				XStart = 
					-(this.get_SampleFreq(Constants.FreqUnits.Hz)
					- (this.SampleCount % 2) * XInterval) / 2;
				Array YArray = YData;
				panel.CreateIntervalData(
					XStart,
					XInterval,
					ref YArray,
					(int)this.SampleCount,
					GraphDataTypeConstants.gdtDotted,
					-1,
					"[None]",
					true,
					255,
					false,
					255,
					1,
					VBRUN.DrawStyleConstants.vbSolid,
					VBRUN.DrawModeConstants.vbCopyPen);
				YData = (double[])YArray;
			}
			return panel;
		}
		public override void UpdateAxes(Axis XAxis, Axis YAxis, GraphBounds Bounds)
		{
			// The X axis is linear frequency in Hz and Y is amplitude in dB with prefix
			// formatting, both at precision 3 with origin 0.
			XAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			AxisFormat	Format = XAxis.Format;
			Format.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			Format.Origin = 0;
			Format.ValuePrecision = 3;
			Format.Units = "Hz";
			Format.Name = "Frequency";
			YAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			Format = YAxis.Format;
			Format.ValueFormat = GraphAxisValueFormatConstants.gavPrefix;
			Format.Origin = 0;
			Format.ValuePrecision = 3;
			Format.Units = "dB";
			Format.Name = "Amplitude";
		}
		#endregion

		#region IGridData Implementation

		public override
			System.Collections.IList
			GetTableSource()
		{
			System.Collections.ArrayList tableSource = new System.Collections.ArrayList();
			// One row per sample from get_Sample; the columns below read its IValue and QValue.
			for(long i = 0; i <= this.SampleCount - 1; i++)
				tableSource.Add(get_Sample(i));
			return tableSource;
		}
		public override
			System.Windows.Forms.DataGridTableStyle
			GetTableStyle()
		{
			System.Windows.Forms.DataGridTableStyle retTableStyle
				= new System.Windows.Forms.DataGridTableStyle();
			retTableStyle.MappingName = "ArrayList";
			retTableStyle.RowHeaderWidth = 24;

			// Create column for the IValue.
			System.Windows.Forms.DataGridTextBoxColumn colFormat
							= new System.Windows.Forms.DataGridTextBoxColumn();
			// Optional decimal places show fine values without padding trailing zeros.
			colFormat.Format = "0.################################";
			colFormat.HeaderText = "Re";
			colFormat.MappingName = "IValue";
			colFormat.ReadOnly = true;
			retTableStyle.GridColumnStyles.Add(colFormat);

			// Create column for the QValue
			colFormat = new System.Windows.Forms.DataGridTextBoxColumn();
			colFormat.Format = "0.################################";
			colFormat.HeaderText = "Im";
			colFormat.MappingName = "QValue";
			colFormat.ReadOnly = true;
			retTableStyle.GridColumnStyles.Add(colFormat);

			return retTableStyle;
		}
		#endregion

		protected override BaseBlockControls.WireData CreateNewCopy(bool shallow)
		{
			// Creating this subclass keeps the FFT plotting and Python behaviour on copies, while
			// the inherited CopyTo fills in the data.
			WD_FFT_Complex theClone = new WD_FFT_Complex();
			this.CopyTo(theClone, shallow);
			return theClone;
		}


		#region IPyConvertible Members

		public void FromPyTuple(PythonInterpreter interpreter, RALDAREN.Scripting.Python.PyTuple py_tuple)
		{
			// Only two-item tuples are accepted; any other length leaves the data unchanged.
			// InitData loads the array, then the frequency is set in Hz.
			if (py_tuple.Count == 2)
			{
				PyArray data_py = (PyArray)py_tuple[0];
				PyFloat sample_freq_py = (PyFloat)py_tuple[1];
				InitData((double[])data_py.ToArray());
				set_SampleFreq(DotNETRoutines.Constants.FreqUnits.Hz, sample_freq_py.ToDouble());
			}
		}

		public RALDAREN.Scripting.Python.PyTuple ToPyTuple(PythonInterpreter interpreter)
		{
			PyArray data_py = interpreter.CreatePyArray(Data);
			PyFloat sample_freq_py = interpreter.CreatePyFloat(get_SampleFreq(DotNETRoutines.Constants.FreqUnits.Hz));
			return interpreter.CreatePyTuple(new PyObject[]{data_py, sample_freq_py});
		}

		public int TupleLength
		{
			// Matches the data array and frequency built by ToPyTuple.
			get { return 2; }
		}

		#endregion
	}
}
