/*
 * Defines data types that carry sample arrays between blocks, along with how each is graphed,
 * tabulated, edited in a grid, copied and exchanged with Python. WD_Samples keeps real values in
 * the inherited flat array together with a sample frequency in mFS. WD_SamplesComplex reads the
 * same array as interleaved I/Q pairs by overriding GetSampleCount, get_Sample and set_Sample, so
 * inherited members such as Samples and getToolTip work per pair. WD_FFT_Real plots those pairs as
 * dB over frequency, WD_Histogram relabels real samples as bins and hits, and WD_KeyValue_Col
 * wraps a string key/value collection. Each copy is an empty instance made by CreateNewCopy and
 * then filled by the CopyTo chain.
 */
#pragma warning disable 618

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;

using RALDAREN;using BaseBlockControls;using BlockGraphCtls;using Collections;using DataTypes;using DotNETRoutines;using VBRUN;
namespace WireDataTypes
{ 
	#region class WD_FFT_Real
	[DisplayInfo ("Real FFT Data", "Contains real frequency domain data and information.")]
	[PythonObjectProvider]
	[RALDAREN.Scripting.Python.PythonParameterProvider ("Data : double [], Sample Frequency : double")]
	public class WD_FFT_Real : WD_SamplesComplex, RALDAREN.Scripting.Python.IPyConvertible
	{
#region "Construction / Destruction"

		public WD_FFT_Real (double[] Data, double SampleFreq) : base (Data, SampleFreq)
		{
			mColor = System.Drawing.Color.Green;
		}

		public WD_FFT_Real (double SampleFreq) : base (SampleFreq)
		{
			mColor = System.Drawing.Color.Green;
		}

		public WD_FFT_Real ()
		{
			mColor = System.Drawing.Color.Green;
		}
#endregion

		public override GraphBounds GetBounds ()
		{
			GraphBounds ret = new GraphBoundsClass ();

			if (mLength > 0)
			{
				ret.XMin = 0;
				// The range runs from 0 to half the sample rate plus one bin width (fs/N in Hz, N
				// = SampleCount pairs). For fs = 1000 Hz and N = 8 that is 500 + 125 = 625. The Y
				// range is fixed at -150 to 10 whatever the data holds.
				ret.XMax = get_SampleFreq (Constants.FreqUnits.Hz) / 2 + get_SampleFreq (Constants.FreqUnits.Hz) / SampleCount;

				ret.YMin = -150;
				ret.YMax = 10;
			}
			else
			{
				// With no data, a fixed 0..10 square is returned so the graph still has a usable
				// extent.
				ret.Initialize (0, 0, 10, 10);
			}

			return ret;
		}

		public override PanelData GetPanel ()
		{
			PanelData ret = new PanelDataClass ();

			if (mLength > 0)
			{
				// The size works out to floor(N/2) + 1 bins, from DC up to half the sample rate.
				// For N = 8 this gives 5 bins, which read pairs 0 through 4 (mArray[0..9]).
				double[] yAxisArr = new double[System.Convert.ToInt32(System.Math.Floor(SampleCount / 2.0 + 1) - 1) + 1];
				int index = 0;
				for (int i = 0; i <= yAxisArr.Length - 1; i++)
				{
					// Each bin takes one interleaved re/im pair, squares its magnitude and
					// converts it with dBSq, so index advances by two per bin.
					yAxisArr[i] = DotNETRoutines.Math.dBSq(DotNETRoutines.Math.MagSq(mArray[index], mArray[index + 1]));
					index += 2;
				}
				// The bin spacing is fs/N Hz, so bin i sits at i*fs/N. With fs = 1000 and N = 8
				// the last bin (i = 4) lands at 500 Hz.
				double dx = get_SampleFreq(Constants.FreqUnits.Hz) / SampleCount;
				double x = 0;
				Array Values1dArray1 = yAxisArr;
				// CreateIntervalData takes the values by ref as an untyped Array, which is why
				// they are wrapped in Values1dArray1.
				ret.CreateIntervalData(x, dx, ref Values1dArray1, yAxisArr.Length, GraphDataTypeConstants.gdtLine , -1, "", true, 255, false, 255, 1,
				DrawStyleConstants.vbSolid, DrawModeConstants.vbCopyPen);
				yAxisArr = (double[])Values1dArray1;
			}

			return ret;
		}

		public override void UpdateAxes (Axis XAxis, Axis YAxis, GraphBounds Bounds)
		{
			XAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			AxisFormat format_ = XAxis.Format;
			format_.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			format_.Origin = 0;
			format_.ValuePrecision = 3;
			format_.Units = "Hz";
			format_.Name = "Frequency";

			YAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			AxisFormat format2 = YAxis.Format;
			format2.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			format2.Origin = 0;
			format2.ValuePrecision = 3;
			format2.Units = "dB";
			format2.Name = "Amplitude";
		}

		public override System.Collections.IList GetTableSource ()
		{
			ArrayList ret = new ArrayList ();
			// Builds one row per interleaved pair; get_Sample is the complex override, so each row
			// is a Complex whose parts feed the Re and Im columns.
			for (long i = 0; i <= SampleCount - 1; ++i)
			{
				ret.Add (this.get_Sample (i));
			}

			return ret;
		}

		public override DataGridTableStyle GetTableStyle ()
		{
			DataGridTableStyle ret = new DataGridTableStyle ();
			ret.MappingName = "ArrayList";
			ret.RowHeaderWidth = 24;

			DataGridTextBoxColumn col = new DataGridTextBoxColumn ();
			// The format shows up to 32 fractional digits without padding trailing zeros.
			col.Format = "0.################################";
			col.HeaderText = "Re";
			col.MappingName = "IValue";
			col.ReadOnly = true;
			ret.GridColumnStyles.Add (col);
			col = new DataGridTextBoxColumn ();
			col.Format = "0.################################";
			col.HeaderText = "Im";
			col.MappingName = "QValue";
			col.ReadOnly = true;
			ret.GridColumnStyles.Add (col);

			return ret;
		}

#region "Protected Methods"
		protected override WireData CreateNewCopy (bool shallow)
		{
			WD_FFT_Real ret = new WD_FFT_Real ();
			// base.CopyTo resolves to WD_Samples.CopyTo, which copies the array state and then the
			// sample frequency.
			base.CopyTo (ret, shallow);
			return ret;
		}
#endregion
#region "IPyConvertible Members"

		public void FromPyTuple (RALDAREN.Scripting.Python.PythonInterpreter interpreter, RALDAREN.Scripting.Python.PyTuple py_tuple)
		{
			// A tuple of any other length is ignored and leaves the current data untouched. A
			// wrong element type at either position throws on the cast before anything changes.
			if (py_tuple.Count == 2)
			{
				RALDAREN.Scripting.Python.PyArray data = ((RALDAREN.Scripting.Python.PyArray)py_tuple[0]);
				RALDAREN.Scripting.Python.PyFloat sf = (RALDAREN.Scripting.Python.PyFloat)py_tuple[1];
				// The data is loaded first, then the frequency is given in Hz. set_SampleFreq
				// drops non-positive values and notifies only on an actual change.
				InitData ((double[])data.ToArray ());
				set_SampleFreq (Constants.FreqUnits.Hz, sf.ToDouble ());
			}
		}

		public RALDAREN.Scripting.Python.PyTuple ToPyTuple (RALDAREN.Scripting.Python.PythonInterpreter interpreter)
		{
			return interpreter.CreatePyTuple (
				interpreter.CreatePyArray (Data),
				interpreter.CreatePyFloat (get_SampleFreq (Constants.FreqUnits.Hz))
			);
		}

		/// <summary>
		/// Must match the two elements that ToPyTuple produces and FromPyTuple expects: data, then
		/// the sample frequency in Hz.
		/// </summary>
		public int TupleLength
		{
			get { return 2; }
		}
#endregion
	}
#endregion
#region class WD_Histogram
	[DisplayInfo ("Histogram Data", "Contains histogram data.")]
	[RALDAREN.Scripting.Python.PythonParameterProvider ("Data : double [], Sample Frequency : double")]
	public class WD_Histogram : WD_Samples, RALDAREN.Scripting.Python.IPyConvertible
	{
#region "Construction / Destruction"

		/// <summary>
		/// Chains through this(SampleFreq) so the frequency is set before InitData loads the
		/// values.
		/// </summary>
		public WD_Histogram (double[] Data, double SampleFreq) : this (SampleFreq)
		{
			InitData (Data);
		}

		public WD_Histogram (double SampleFreq) : base (SampleFreq)
		{
		}

		public WD_Histogram ()
		{
		}
#endregion
#region "Protected Methods"
		protected override WireData CreateNewCopy (bool shallow)
		{
			WD_Histogram ret = new WD_Histogram ();
			CopyTo (ret, shallow);
			return ret;
		}
#endregion

		/// <summary>
		/// Zero precision on both axes shows whole bin numbers and hit counts.
		/// </summary>
		public override void UpdateAxes (Axis XAxis, Axis YAxis, GraphBounds Bounds)
		{
			XAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			AxisFormat format_ = XAxis.Format;
			format_.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			format_.Origin = 0;
			format_.ValuePrecision = 0;
			format_.Units = "";
			format_.Name = "Bin";

			YAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			AxisFormat format2 = YAxis.Format;
			format2.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			format2.Origin = 0;
			format2.ValuePrecision = 0;
			format2.Units = "";
			format2.Name = "Hits";
		}

		/// <summary>
		/// Same contract as the FFT type: only a two-element (array, float) tuple is read, with the
		/// frequency in Hz.
		/// </summary>
		public void FromPyTuple (RALDAREN.Scripting.Python.PythonInterpreter interpreter, RALDAREN.Scripting.Python.PyTuple py_tuple)
		{
			if (py_tuple.Count == 2)
			{
				RALDAREN.Scripting.Python.PyArray data = ((RALDAREN.Scripting.Python.PyArray)py_tuple[0]);
				RALDAREN.Scripting.Python.PyFloat sf = (RALDAREN.Scripting.Python.PyFloat)py_tuple[1];
				InitData ((double[])data.ToArray ());
				set_SampleFreq (Constants.FreqUnits.Hz, sf.ToDouble ());
			}
		}

		public RALDAREN.Scripting.Python.PyTuple ToPyTuple (RALDAREN.Scripting.Python.PythonInterpreter interpreter)
		{
			return interpreter.CreatePyTuple (
				interpreter.CreatePyArray (Data),
				interpreter.CreatePyFloat (get_SampleFreq (Constants.FreqUnits.Hz))
			);
		}

		public int TupleLength
		{
			get { return 2; }
		}
	}
#endregion
	#region class WD_KeyValue_Col
	[DisplayInfo ("Dictionary", "Contains a collection of key/value pairs.")]
	[RALDAREN.Scripting.Python.PythonParameterProvider ("Dictionary : dictionary")]
	public class WD_KeyValue_Col : WireData, IGridData, RALDAREN.Scripting.Python.IPyConvertible, IGridSourceData
	{
		/// <summary>
		/// Never null: the constructor creates it and the Items setter ignores null.
		/// </summary>
		private KeyValueCollection mCol;

		public WD_KeyValue_Col ()
		{
			mCol = new KeyValueCollection ();
			mColor = System.Drawing.Color.Purple;
		}

		#region IPyconvertible
		public int TupleLength
		{
			get { return 1; }
		}

		public KeyValueCollection Items
		{
			get { return mCol; }
			set
			{
				if (value != null) { mCol = value; }
			}
		}
		public RALDAREN.Scripting.Python.PyTuple ToPyTuple (RALDAREN.Scripting.Python.PythonInterpreter interpreter)
		{
			RALDAREN.Scripting.Python.PyDict dict = interpreter.CreatePyDict ();
			// Keys go into the dictionary as they are, while each value is wrapped as a Python
			// string.
			foreach (KeyValuePair kvi in mCol)
			{
				dict.Add (kvi.Key, interpreter.CreatePyString (kvi.Value));
			}
			return interpreter.CreatePyTuple (dict);
		}

		public void FromPyTuple (RALDAREN.Scripting.Python.PythonInterpreter interpreter, RALDAREN.Scripting.Python.PyTuple pyTup)
		{
			// The cast comes before Clear, so a first element that is not a dictionary throws and
			// leaves the existing pairs in place.
			RALDAREN.Scripting.Python.PyDict dict = (RALDAREN.Scripting.Python.PyDict)pyTup[0];
			mCol.Clear ();
			foreach (System.Collections.DictionaryEntry de in dict)
			{
				// Keys and values are both stored through ToString, so non-string Python values
				// become their text form.
				mCol.Add (new KeyValuePair (de.Key.ToString (), de.Value.ToString ()));
			}
		}
		#endregion
		#region IGridData
		/// <summary>
		/// Builds and returns a new instance; this object's collection is left unchanged. A null
		/// grid yields null.
		/// </summary>
		public object parseFromGridData (System.Windows.Forms.DataGridView dataGrid)
		{
			WD_KeyValue_Col GridData = new WD_KeyValue_Col ();

			if (dataGrid == null)
			{
				return null;
			}

			foreach (System.Windows.Forms.DataGridViewRow dr in dataGrid.Rows)
			{
				// Rows where either the key cell or the value cell is empty are skipped.
				if (dr.Cells[0].Value != null && dr.Cells[1].Value != null)
				{
					GridData.mCol.Add (new KeyValuePair (dr.Cells[0].Value.ToString (), dr.Cells[1].Value.ToString ()));
				}
			}

			return GridData;
		}

		/// <summary>
		/// Replaces every column with Key and Value, clears existing rows and lets the user append
		/// new ones. This is the grid layout that parseFromGridData later reads by cell index 0 and
		/// 1.
		/// </summary>
		public void formatGridView (ref System.Windows.Forms.DataGridView dataGrid)
		{
			System.Windows.Forms.DataGridView gridForm = new System.Windows.Forms.DataGridView ();

			System.Windows.Forms.DataGridViewTextBoxCell template = new System.Windows.Forms.DataGridViewTextBoxCell ();
			System.Collections.ArrayList columns = new System.Collections.ArrayList ();
			System.Windows.Forms.DataGridViewColumn col1 = new System.Windows.Forms.DataGridViewColumn (template);
			System.Windows.Forms.DataGridViewColumn col2 = new System.Windows.Forms.DataGridViewColumn (template);

			col1.HeaderText = "Key";
			col2.HeaderText = "Value";

			columns.Clear ();
			columns.Add (col1);
			columns.Add (col2);

			dataGrid.Columns.Clear ();
			dataGrid.Columns.Add (((System.Windows.Forms.DataGridViewColumn)columns[0]));
			dataGrid.Columns.Add (((System.Windows.Forms.DataGridViewColumn)columns[1]));
			dataGrid.AllowUserToAddRows = true;
			dataGrid.Rows.Clear ();
			dataGrid.Visible = true;
		}
		#endregion

		/// <summary>
		/// Copies the pairs into a new list, so changes to the returned list do not touch mCol.
		/// </summary>
		public System.Collections.IList GetTableSource ()
		{
			ArrayList ret = new ArrayList ();

			for (int i = 0; i <= mCol.Count - 1; ++i)
			{
				ret.Add (mCol[i]);
			}

			return ret;
		}

		public DataGridTableStyle GetTableStyle ()
		{
			DataGridTableStyle ret = new DataGridTableStyle ();
			ret.MappingName = "ArrayList";
			ret.RowHeaderWidth = 24;

			DataGridTextBoxColumn col = new DataGridTextBoxColumn ();
			col.HeaderText = "Key";
			// The mapping names bind to the Key and Value properties of each KeyValuePair in the
			// table source.
			col.MappingName = "Key";
			col.ReadOnly = true;
			col.Width = 1;
			ret.GridColumnStyles.Add (col);
			col = new DataGridTextBoxColumn ();
			col.HeaderText = "Value";
			col.MappingName = "Value";
			col.ReadOnly = true;
			col.Width = 1;
			ret.GridColumnStyles.Add (col);

			return ret;

		}

		#region overrides
		/// <summary>
		/// Each pair is appended as a new KeyValuePair whatever the shallow flag says, so source
		/// and copy never share pair objects. The target is expected to start empty, as it does
		/// from CreateNewCopy.
		/// </summary>
		protected override void CopyTo (WireData Value, bool shallow)
		{
			base.CopyTo (Value, shallow);
			if (Value is WD_KeyValue_Col)
			{
				WD_KeyValue_Col Target = (WD_KeyValue_Col)Value;
				for (int i = 0; i <= mCol.Count - 1; ++i)
				{
					Target.mCol.Add (new KeyValuePair (mCol[i].Key, mCol[i].Value));
				}
			}

		}

		protected override WireData CreateNewCopy (bool shallow)
		{
			WD_KeyValue_Col ret = new WD_KeyValue_Col ();
			CopyTo (ret, shallow);
			return ret;
		}

		public override string getToolTip ()
		{
			DisplayInfoAttribute di = new DisplayInfoAttribute ("Undefined");
			// The type is looked up from the string returned by ToString; when it carries no
			// DisplayInfo, the name stays "Undefined".
			if (Attribute.IsDefined (Type.GetType (this.ToString ()), typeof (DisplayInfoAttribute)))
			{
				di = (DisplayInfoAttribute)Attribute.GetCustomAttribute (Type.GetType (this.ToString ()), typeof (DisplayInfoAttribute));
			}

			string xmsg = "";
			xmsg = xmsg + di.Name + "\n";
			xmsg = xmsg + "Data Length : " + mCol.Count.ToString () + "\n";

			xmsg += "Data:\n";
			// Shows at most 20 entries. Under 20 pairs, every pair is listed. Otherwise the first
			// 10 are shown, then "...", then the last 10. For 25 pairs, i = 10..19 maps to indices
			// 15..24.
			for (int i = 0; i <= 19; ++i)
			{
				if (mCol.Count == i)
				{
					break;
				} // end if

				if (mCol.Count < 20 || i < 10)
				{
					xmsg = xmsg + mCol[i].ToString () + "\n";
				}
				else if (i >= 10)
				{
					if (i == 10)
					{
						xmsg = xmsg + "...\n";
					}
					// i + Count - 20 shifts the loop's second half onto the tail. With exactly 20
					// pairs it maps to indices 10..19, so "..." sits between two adjacent halves.
					xmsg = xmsg + mCol[i + mCol.Count - 20].ToString () + "\n";
				}
			}

			return xmsg;
		}
		#endregion
	}
	#endregion
	#region class WD_Samples
	 
	[DisplayInfo ("Real Sample Data", "Contains real discrete data and information.")]
	public class WD_Samples : WD_Array, ISampleData
	{
#region "Construction / Destruction"

		public WD_Samples (double[] Data, double SampleFreq) : this (SampleFreq)
		{
			InitData (Data);
		}

		/// <summary>
		/// A non-positive frequency is ignored, leaving the default from the parameterless
		/// constructor. Positive values are multiplied by 1,000,000 before storage.
		/// </summary>
		public WD_Samples (double SampleFreq) : this ()
		{
			if (0.0 < SampleFreq)
			{
				mFS = SampleFreq * 1000000;
			}
		}

		public WD_Samples ()
		{
			mFS = 1.0E+08;
			mColor = System.Drawing.Color.Blue;
			// This single Python parameter is numbered after the base class's parameters. Its
			// value is refreshed from mFS every time it is read.
			_PyObj = new IPythonObject[]{new DataTypes.PythonObjects.PythonDouble("Sample Frequency", 
											base.GetPythonObjectCount(), 0.0)};
		}
#endregion

		[DisplayInfo ("Sample Frequency")]
		public double SampleFreq
		{
			get { return get_SampleFreq (Constants.FreqUnits.MHz); }
			set { set_SampleFreq (Constants.FreqUnits.MHz, value); }
		}

		/// <summary>
		/// Divides the stored value by the unit's integer value; set_SampleFreq multiplies by the
		/// same value, so the two calls round-trip.
		/// </summary>
		public double get_SampleFreq (Constants.FreqUnits Units)
		{
			return mFS / (int)Units;
		}

		public void set_SampleFreq (Constants.FreqUnits Units, double Value)
		{
			Value *= (int)Units;
			// The check is made after scaling, so zero or negative input is dropped silently.
			// Setting the current value again fires no NotifyDataChange.
			if (0.0 < Value)
			{
				if (Value != mFS)
				{
					mFS = Value;
					NotifyDataChange ();
				}
			}
		}

		public virtual long SampleCount
		{
			// Goes through GetSampleCount so subclasses decide how many array slots form one
			// sample. For complex data, a Length of 8 gives 4 samples.
			get { return GetSampleCount (Length); }
		}

		public Complex[] Samples
		{
			get
			{
				if (SampleCount > 0)
				{
					Complex[] ret = new Complex[System.Convert.ToInt32(SampleCount - 1) + 1];

					for (int i = 0; i <= ret.Length - 1; ++i)
					{
						ret[i] = this.get_Sample (i);
					}

					return ret;
				}
				// With no samples, an empty array is returned rather than null.
				return (Complex[])System.Array.CreateInstance (typeof (Complex), 0);
			}
		}

		public virtual Complex get_Sample (long Index)
		{
			// A real sample is returned as a Complex with a zero imaginary part.
			return new Complex (mArray[System.Convert.ToInt32(Index)], 0.0);
		}

		public virtual void set_Sample (long Index, Complex Value)
		{
			this[Index] = Value.I;
		}

		public override GraphBounds GetBounds ()
		{
			GraphBounds ret = new GraphBoundsClass ();

			if (mLength > 0)
			{
				double max = System.Math.Abs (mArray[0]);
				{
					double d;
					int i = 0;
					for (; i <= System.Convert.ToInt32(mLength - 1); ++i)
					{
						d = System.Math.Abs (mArray[i]);
						if (d > max)
						{
							max = d;
						}
					}
				}

				// The peak magnitude is truncated to an int, raised to at least 1 and rounded up
				// to a power of two. A peak of 5.7 gives 5, then log2 of about 2.32, then ceiling
				// 3, so the Y range is -8..8. A peak of 0.3 gives -1..1.
				max = System.Math.Pow (2, System.Math.Ceiling (DotNETRoutines.Math.Log2 (System.Math.Max (((int)max), 1))));

				ret.XMin = 0;
				ret.XMax = SampleCount - 1;

				ret.YMin = -max;
				ret.YMax = max;
			}
			else
			{
				ret.Initialize (0, 0, 10, 10);
			}

			return ret;
		}

		public override void UpdateAxes (Axis XAxis, Axis YAxis, GraphBounds Bounds)
		{
			XAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			AxisFormat format_ = XAxis.Format;
			format_.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			format_.Origin = 0;
			format_.ValuePrecision = 0;
			format_.Units = "";
			format_.Name = "Samples";

			YAxis.AxisType = GraphAxisTypeConstants.gatLinear;
			AxisFormat format2 = YAxis.Format;
			format2.ValueFormat = GraphAxisValueFormatConstants.gavNormal;
			format2.Origin = 0;
			format2.ValuePrecision = 3;
			format2.Units = "";
			format2.Name = "Magnitude";
		}
#region "Protected Methods"
		/// <summary>
		/// Converts a sample count to array slots, one for one here. The complex subclass doubles
		/// it.
		/// </summary>
		protected virtual long GetLength (long SampleCount)
		{
			return SampleCount;
		}

		protected virtual long GetSampleCount (long Length)
		{
			return Length;
		}

		protected override void CopyTo (WireData Value, bool shallow)
		{
			base.CopyTo (Value, shallow);
			if (Value is WD_Samples)
			{
				((WD_Samples)Value).SampleFreq = SampleFreq;
			}
		}

		protected override WireData CreateNewCopy (bool shallow)
		{
			WD_Samples ret = new WD_Samples ();
			CopyTo (ret, shallow);
			return ret;
		}

		protected override IPythonObject GetPythonObject(int Index)
		{
			// Any index at or past the base count maps to the one sample-frequency object. Lower
			// indices are passed to the base class.
			if (Index >= base.GetPythonObjectCount())
			{
				_PyObj[0].Value = this.mFS;
				return _PyObj[0];
			}
			return base.GetPythonObject(Index);
		}

		protected override int GetPythonObjectCount()
		{
			// The base's Python parameters plus this class's single frequency parameter.
			return (_PyObj.Length + base.GetPythonObjectCount());
		}

		protected override void SetPythonObject(int Index, IPythonObject obj)
		{
			if (Index >= base.GetPythonObjectCount())
			{
				if (obj.Type == typeof(double))
				{
					// Only a double-typed object updates mFS, which is written directly. Unlike
					// set_SampleFreq, there is no positivity check and no NotifyDataChange call.
					this.mFS = System.Convert.ToDouble(obj.Value);
				}
			}else
			{
				base.SetPythonObject(Index, obj);
			}
		}
        #endregion

        public override string getToolTip ()
		{
			DisplayInfoAttribute di = new DisplayInfoAttribute ("Undefined");
			if (Attribute.IsDefined (Type.GetType (this.ToString ()), typeof (DisplayInfoAttribute)))
			{
				di = (DisplayInfoAttribute)Attribute.GetCustomAttribute (Type.GetType (this.ToString ()), typeof (DisplayInfoAttribute));
			}

			string xmsg = di.Name + "\n";
			xmsg = xmsg + "Sample Count : " + SampleCount.ToString () + "\n";
			xmsg = xmsg + "Sample Frequency : " + get_SampleFreq (Constants.FreqUnits.MHz).ToString () +
				" MHz\n";

			xmsg += "Data:\n";
			// Same first-10, "...", last-10 layout as the dictionary tooltip, applied to samples.
			// get_Sample is virtual, so complex subclasses list I/Q pairs here.
			for (int i = 0; i <= 19; ++i)
			{
				if (SampleCount == i)
				{
					break;
				} // end if

				if (SampleCount < 20 || i < 10)
				{
					xmsg = xmsg + get_Sample (i).ToString () + "\n";
				}
				else if (i >= 10)
				{
					if (i == 10)
					{
						xmsg = xmsg + "...\n";
					}
					xmsg = xmsg + get_Sample (i + SampleCount - 20).ToString () + "\n";
				}
			}

			return xmsg;

		}

#region "Private Data"
		/// <summary>
		/// The sample frequency as stored. get_SampleFreq divides it by a unit value, and the
		/// default constructor sets it to 1.0E+08.
		/// </summary>
		protected double mFS;
        private IPythonObject[] _PyObj;
#endregion
	}
#endregion
	#region class WD_SamplesComplex
	[DisplayInfo ("Complex Sample Data", "Contains complex discrete data and information.")]
	public class WD_SamplesComplex : WD_Samples, INumberColumnFormatter
	{

#region "Construction / Destruction"

		public WD_SamplesComplex (double[] Data, double SampleFreq) : base (Data, SampleFreq)
		{
		}

		public WD_SamplesComplex (double SampleFreq) : base (SampleFreq)
		{
		}

		public WD_SamplesComplex()
		{
		}

        /// <summary>
        /// Together with FormatInfo, passed into every Complex that get_Sample creates, which
        /// controls how the I/Q strings shown in the table are formatted.
        /// </summary>
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        public IFormatProvider FormatInfo
        {
            get
            {
                return _formatInfo;
            }
            set
            {
                _formatInfo = value;
            }
        }
		private string _format;
		private IFormatProvider _formatInfo;
#endregion
#region "Virtual / Override Methods and Properties"

		protected override long GetLength (long SampleCount)
		{
			return SampleCount * 2;
		}

		protected override long GetSampleCount (long Length)
		{
			// Integer division truncates, so an odd Length of 7 gives 3 samples and the last array
			// value is never read as a sample.
			return System.Convert.ToInt64(Length / 2);
		}

		public override Complex get_Sample (long Index)
		{
			// Sample k occupies array slots 2k (I) and 2k+1 (Q).
			Index *= 2;
			return new Complex(Data[System.Convert.ToInt32 (Index)], 
				Data[System.Convert.ToInt32 (Index + 1)], 
				this._format, 
				this._formatInfo);
		}

		public override void set_Sample (long Index, Complex Value)
		{
			Index *= 2;
			Data[System.Convert.ToInt32 (Index)] = Value.I;
			Data[System.Convert.ToInt32 (Index + 1)] = Value.Q;
		}
#endregion

        public override PanelData GetPanel()
        {
            PanelData ret = new PanelDataClass();

            if (this.SampleCount > 0)
            {
                Array Values1dArray1 = DotNETRoutines.Math.DeInterleaveArray((Array)this.mArray, System.Convert.ToInt32(this.mLength), 0, 2);

                ret.CreateIntervalData(0.0, 1.0, ref Values1dArray1, System.Convert.ToInt32(this.SampleCount), 
                    GraphDataTypeConstants.gdtLine, -1, "",  true,  0xff, false, (byte)0xff, 1, 
                    DrawStyleConstants.vbSolid, DrawModeConstants.vbCopyPen);
                
                Values1dArray1 = DotNETRoutines.Math.DeInterleaveArray((Array)this.mArray, System.Convert.ToInt32(this.mLength), 1, 2);
                
                ret.CreateIntervalData(0.0, 1.0, ref Values1dArray1, System.Convert.ToInt32(this.SampleCount), 
                    GraphDataTypeConstants.gdtLine, -1, "", true, byte.MaxValue, false, byte.MaxValue, 1, 
                    DrawStyleConstants.vbSolid, DrawModeConstants.vbCopyPen);
                
            }
            
            return ret;
        }

		public override System.Collections.IList GetTableSource ()
		{
			ArrayList ret = new ArrayList ();

			for (long i = 0; i <= SampleCount - 1; ++i)
			{
				ret.Add (this.get_Sample (i));
			}

			return ret;
		}

		public override DataGridTableStyle GetTableStyle ()
		{
			DataGridTableStyle ret = new DataGridTableStyle ();
			ret.MappingName = "ArrayList";
			ret.RowHeaderWidth = 24;

			DataGridTextBoxColumn col = new DataGridTextBoxColumn ();
			col.HeaderText = "I";
			// Maps to the string properties of Complex, so the Format and FormatInfo set on this
			// object decide what the table shows.
			col.MappingName = "IValueString";
			col.ReadOnly = true;
			ret.GridColumnStyles.Add (col);
			col = new DataGridTextBoxColumn ();
			col.HeaderText = "Q";
			col.MappingName = "QValueString";
			col.ReadOnly = true;
			ret.GridColumnStyles.Add (col);

			return ret;
		}

		protected override WireData CreateNewCopy (bool shallow)
		{
			WD_SamplesComplex ret = new WD_SamplesComplex ();
			// Reaches WD_Samples.CopyTo, since this class adds no fields to copy.
			base.CopyTo (ret, shallow);
			return ret;
		}

		public override object parseFromGridData (System.Windows.Forms.DataGridView dataGrid)
		{
			WD_SamplesComplex thisWD = new WD_SamplesComplex ();
			System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double> ();

			foreach (System.Windows.Forms.DataGridViewRow dr in dataGrid.Rows)
			{
				if (dr.Cells[0].Value != null && dr.Cells[1].Value != null)
				{
					values.Add (Convert.ToDouble (dr.Cells[0].Value));
					values.Add (Convert.ToDouble (dr.Cells[1].Value));
				}
			}

			// The result always gets a sample frequency of 100, which the constructor multiplies
			// by 1,000,000 into mFS; the grid's source frequency is not carried over.
			return new WD_SamplesComplex (values.ToArray (), 100);
		}

		/// <summary>
		/// Sets up the two-column I/Q layout that parseFromGridData reads back by cell index 0 and
		/// 1, and clears any existing rows.
		/// </summary>
		public override void formatGridView (ref System.Windows.Forms.DataGridView dataGrid)
		{
			System.Windows.Forms.DataGridView gridForm = new System.Windows.Forms.DataGridView ();

			System.Windows.Forms.DataGridViewTextBoxCell template = new System.Windows.Forms.DataGridViewTextBoxCell ();
			System.Collections.ArrayList columns = new System.Collections.ArrayList ();
			System.Windows.Forms.DataGridViewColumn col1 = new System.Windows.Forms.DataGridViewColumn (template);
			System.Windows.Forms.DataGridViewColumn col2 = new System.Windows.Forms.DataGridViewColumn (template);

			col1.HeaderText = "  I  ";
			col2.HeaderText = "  Q  ";

			columns.Clear ();
			columns.Add (col1);
			columns.Add (col2);

			dataGrid.Columns.Clear ();
			dataGrid.Columns.Add (((System.Windows.Forms.DataGridViewColumn)columns[0]));
			dataGrid.Columns.Add (((System.Windows.Forms.DataGridViewColumn)columns[1]));
			dataGrid.AllowUserToAddRows = true;
			dataGrid.Rows.Clear ();
			dataGrid.Visible = true;
		}

	}
#endregion
}
