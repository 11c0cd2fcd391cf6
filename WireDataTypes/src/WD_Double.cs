/*
 * Holds one double as wire data and exposes it as a one-row grid, a Python object slot, a
 * one-element Python tuple and a tooltip. Only the Value setter raises NotifyDataChange; the
 * constructors, Python setters and reset write the field directly. Format and FormatInfo are used
 * only when building grid rows.
 */
using System;
using RALDAREN.Scripting.Python;

namespace WireDataTypes
{
	/// <summary>
	/// Summary description for WD_Double.
	/// </summary>
	[RALDAREN.DisplayInfo("Numeric Value", "Contains a double-precision value.")]
	[DataTypes.PythonObjectProvider()]
	[RALDAREN.Scripting.Python.PythonParameterProvider(
		"Value : double")]
	public class WD_Double :
		BaseBlockControls.WireData,
		DataTypes.IGridData,
		IPyConvertible, DataTypes.INumberColumnFormatter
	{
		private double _Value;
		private string _format;
		private IFormatProvider _formatInfo;
		/// <summary>
		/// A single Python slot reused for every read. GetPythonObject refreshes its Value from
		/// _Value before returning it.
		/// </summary>
		private DataTypes.IPythonObject[] _PyObj = {
													   new DataTypes.PythonObjects.PythonDouble("Value", 0, 0)};
		
		public WD_Double() : this(0)
		{	
		}
		public WD_Double(double Value) : base()
		{
			_Value = Value;
		}
		
		public double Value
		{
			get { return _Value; }
			set
			{
				_Value = value;
				NotifyDataChange();
			}
		}
		protected override void OnDataReset(EventArgs e)
		{
			_Value = 0;
			base.OnDataReset(e);
		}
		#region IGridData Implementation

		public virtual
			System.Collections.IList
			GetTableSource()
		{
			// One row: a Complex with a zero imaginary part that carries the current format
			// settings.
			return new System.Collections.ArrayList()
					{new DataTypes.Complex(this._Value, 0, this._format, this._formatInfo)};
		}
		public virtual
			System.Windows.Forms.DataGridTableStyle
			GetTableStyle()
		{
			System.Windows.Forms.DataGridTableStyle aStyle
				= new System.Windows.Forms.DataGridTableStyle();
			aStyle.MappingName = "ArrayList";
			aStyle.RowHeaderWidth = 24;
			System.Windows.Forms.DataGridTextBoxColumn tbStyle
				= new System.Windows.Forms.DataGridTextBoxColumn();
			tbStyle.HeaderText = "Value";
			// The only column binds to IValueString, so only the real part is shown.
			tbStyle.MappingName = "IValueString";
			tbStyle.ReadOnly = true;
			aStyle.GridColumnStyles.Add(tbStyle);
			return aStyle;
		}

		#endregion

		#region WireData Implementation
		// Implementation of the abstract CreateNewCopy function is required
		protected override void CopyTo(BaseBlockControls.WireData Value, bool shallow)
		{
			base.CopyTo(Value, shallow);
			// Copies only the value; Format and FormatInfo stay unset on the clone.
			if (Value is WD_Double)
				((WD_Double)Value)._Value = _Value;
		}

		protected override BaseBlockControls.WireData CreateNewCopy(bool shallow)
		{
			WD_Double theClone = new WD_Double();
			this.CopyTo(theClone, shallow);
			return theClone;
		}
		#endregion
	
		#region PythonObject

		protected override DataTypes.IPythonObject GetPythonObject(int Index)
		{
			// Indexes below the base count belong to the base class. Any index at or above it maps
			// to the single value slot.
			if(Index >= base.GetPythonObjectCount())
			{
				_PyObj[0].Value = _Value;
				return _PyObj[0];
			}
			else
				return base.GetPythonObject(Index);
		}

		protected override int GetPythonObjectCount()
		{
			return _PyObj.Length +
				base.GetPythonObjectCount();
		}

		protected override void SetPythonObject(
			int Index, DataTypes.IPythonObject obj)
		{
			if (Index >= base.GetPythonObjectCount())
			{
				// Objects whose type is not double are ignored without error.
				if (obj.Type == typeof(double))
				{
					_Value = Convert.ToDouble(obj.Value);
				}
			}
			else
				base.SetPythonObject(Index, obj);
		}
		#endregion

		#region IPyConvertible Members

		public void FromPyTuple(PythonInterpreter interpreter, RALDAREN.Scripting.Python.PyTuple py_tuple)
		{
			// Tuples of any other length are ignored, leaving the value unchanged. The single item
			// must be a PyFloat.
			if (py_tuple.Count == 1)
			{
				PyFloat value_py = (PyFloat)py_tuple[0];
				_Value = value_py.ToDouble();
			}
		}

		public RALDAREN.Scripting.Python.PyTuple ToPyTuple(PythonInterpreter interpreter)
		{
			PyFloat value_py = interpreter.CreatePyFloat(_Value);
			return interpreter.CreatePyTuple(new PyObject[]{value_py});
		}

		public int TupleLength
		{
			get { return 1; }
		}

		#endregion

		public override string getToolTip()
		{
			return _Value.ToString();
		}


		#region INumberColumnFormatter Members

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

		#endregion
	}
}
