/*
 * Holds real waveform samples with a sample frequency, drawn in blue, and converts them to and
 * from a Python tuple of (data array, sample frequency in Hz). WD_Samples supplies storage,
 * copying and the grid style; this class sets the color, relabels the first grid column and adds
 * the tuple mapping.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using BaseBlockControls;
using RALDAREN;
using static DotNETRoutines.Constants;
using RALDAREN.Scripting.Python;

namespace WireDataTypes
{
	[DataTypes.PythonObjectProvider]
	[PythonParameterProvider("Data : double [], Sample Frequency : double")]
	[RALDAREN.DisplayInfo("Real Waveform Data", "Contains real waveform data and information.")]
	public class WD_WaveformReal : WD_Samples, IPyConvertible
	{

		//*************************
		public WD_WaveformReal(Double[] Data, double SampleFreq) : base(Data, SampleFreq)
		{
			mColor = Color.Blue;
		}
		//*************************
		public WD_WaveformReal(double SampleFreq) : base(SampleFreq)
		{
			mColor = Color.Blue;
		}
		//*************************
		public WD_WaveformReal()
		{
			// This constructor does not chain to the other two, so it sets the color itself.
			mColor = Color.Blue;
		}

		public override DataGridTableStyle GetTableStyle() 
		{
			DataGridTableStyle style = base.GetTableStyle();

			// Only the first column's header text changes; the rest of the base style is kept as
			// is.
			style.GridColumnStyles[0].HeaderText = "I";

			return style;
		}

		protected override BaseBlockControls.WireData CreateNewCopy(bool shallow)
		{
			// Creating this type before copying keeps the copy a WD_WaveformReal, color included.
			WD_WaveformReal wd = new WD_WaveformReal();
			base.CopyTo(wd, shallow);
			return wd;
		}

		#region IPyConvertible Members

		public void FromPyTuple(PythonInterpreter interpreter, PyTuple py_tuple)
		{
			// Other tuple lengths are ignored; element 0 must be a PyArray of doubles and element
			// 1 a PyFloat read as Hz.
			if (py_tuple.Count == 2)
			{
				PyArray py_tuple_data = (PyArray)py_tuple[0];
				PyFloat py_tuple_sample_freq = (PyFloat)py_tuple[1];

				// set the internal data
				InitData((Double[])py_tuple_data.ToArray());
				// set the sample frequency
				set_SampleFreq(FreqUnits.Hz, py_tuple_sample_freq.ToDouble());

			}
		}

		public PyTuple ToPyTuple(PythonInterpreter interpreter)
		{
			PyTuple py_tuple = interpreter.CreatePyTuple(new PyObject[]{interpreter.CreatePyArray(this.Data),
																		  interpreter.CreatePyFloat(this.get_SampleFreq(FreqUnits.Hz))});

			return py_tuple;

		}

		public int TupleLength 
		{
			get 
			{
				return 2;
			}
		}

		#endregion

	}
}
