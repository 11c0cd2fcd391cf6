/*
 * Holds complex waveform samples with a sample frequency and converts them to and from a Python
 * tuple of (data array, sample frequency in Hz). WD_SamplesComplex supplies storage, copying and
 * frequency handling; this class adds the tuple mapping and a copy factory for its own type.
 */
using System;

using BaseBlockControls;
using RALDAREN;
using static DotNETRoutines.Constants;
using RALDAREN.Scripting.Python;

namespace WireDataTypes
{
	[DataTypes.PythonObjectProvider]
	[PythonParameterProvider("Data : double [], Sample Frequency : double")]
	[RALDAREN.DisplayInfo("Complex Waveform Data", "Contains complex waveform data and information.")]
	public class WD_WaveformComplex : WD_SamplesComplex, IPyConvertible
	{

		//*************************
		public WD_WaveformComplex(Double[] Data, double SampleFreq) : base(Data, SampleFreq){}
		//*************************
		public WD_WaveformComplex(double SampleFreq) : base(SampleFreq){}
		//*************************
		public WD_WaveformComplex()
		{
		}

		protected override BaseBlockControls.WireData CreateNewCopy(bool shallow)
		{
			// Creating this type before copying keeps the copy a WD_WaveformComplex rather than
			// the base type.
			WD_WaveformComplex wd = new WD_WaveformComplex();
			base.CopyTo(wd, shallow);
			return wd;
		}

		#region IPyConvertible Members

		public void FromPyTuple(PythonInterpreter interpreter, PyTuple py_tuple)
		{
			// Other tuple lengths are ignored; element 0 must be a PyArray of doubles and element
			// 1 a PyFloat read as Hz, the same order ToPyTuple writes.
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
