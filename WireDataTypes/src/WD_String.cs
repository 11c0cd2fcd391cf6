/*
 * Wraps one string as wire data that can be shown in a one-row grid, copied, and exchanged with
 * Python scripts. For Python access, indexes below the base class's count go to the base, and any
 * index from that count upward maps to the string, which is loaded into a cached Python object on
 * each read.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using BaseBlockControls;
using RALDAREN;
using RALDAREN.Scripting.Python;

namespace WireDataTypes
{
	[DataTypes.PythonObjectProvider]
	[PythonParameterProvider("Value : string")]
	[RALDAREN.DisplayInfo("String", "Contains a string.")]
	public class WD_String : BaseBlockControls.WireData, DataTypes.IGridData, IPyConvertible
	{
		private String _Value;

		//*************************
		public WD_String():this(""){}

		/// <summary>
		/// The Python object starts empty; GetPythonObject copies the current string into it before
		/// handing it out.
		/// </summary>
		public WD_String(String Value) : base()
		{
			_Value = Value;

			// create python data objects
			_PyObj = new DataTypes.IPythonObject[1];
			_PyObj[0] = new DataTypes.PythonObjects.PythonString(
				"Value", DataTypes.PythonObjectAccess.Read_Write, String.Empty);

		}

		#region Data Access Properties and Accessor Methods

		public String Value 
		{
			get { return _Value; }
			set {
				_Value = value;
				// notify that the data changed
				NotifyDataChange();
			}
		}

		DataTypes.IPythonObject[] _PyObj;

		#endregion Data Access Properties and Accessor Methods
 
		protected override void OnDataReset(EventArgs e)
		{
			_Value = "";
			base.OnDataReset (e);
		}

		/// <summary>
		/// The grid binds to a one-item list holding this object, so it shows a single row whose
		/// Value column reads the Value property.
		/// </summary>
		public virtual IList GetTableSource() 
		{
			ArrayList ret = new ArrayList();
			ret.Add(this);
			return ret;
		}

		public virtual DataGridTableStyle GetTableStyle() 
		{
			DataGridTableStyle style = new DataGridTableStyle();

			// "ArrayList" is the type name of the list GetTableSource returns, which is how the
			// grid matches this style to that source.
			style.MappingName = "ArrayList";
			style.RowHeaderWidth = 24;

			DataGridTextBoxColumn colValue = new DataGridTextBoxColumn();
			colValue.HeaderText = "Value";
			colValue.MappingName = "Value";
			colValue.ReadOnly = true;
			style.GridColumnStyles.Add(colValue);

			return style;
		}

		protected override void CopyTo(BaseBlockControls.WireData Value, bool shallow)
		{
			base.CopyTo(Value, shallow);
			if (Value is WD_String)
			{
				((WD_String)Value)._Value = _Value;
			}
		}

		protected override BaseBlockControls.WireData CreateNewCopy(bool shallow)
		{
			WD_String wd = new WD_String();
			CopyTo(wd, shallow);
			return wd;
		}

		#region IPythonObjectWrapper Members

		protected override DataTypes.IPythonObject GetPythonObject(int Index)
		{
			// Every index from the base count upward resolves to the string slot; with a base
			// count of 3, indexes 3, 4 and up all return _PyObj[0].
			if (Index >= base.GetPythonObjectCount()) 
			{
				_PyObj[0].Value = _Value;
				return _PyObj[0];
			}

			return base.GetPythonObject (Index);
		}

		protected override int GetPythonObjectCount()
		{
			return _PyObj.Length + base.GetPythonObjectCount();
		}


		protected override void SetPythonObject(int Index, DataTypes.IPythonObject obj)
		{
			if (Index >= base.GetPythonObjectCount()) 
			{
				// Objects of any other type are ignored, and the field is written directly, so
				// unlike the Value setter no NotifyDataChange call is made.
				if (obj.Type == typeof(String)) 
					_Value = Convert.ToString(obj.Value);
			} 
			else
			{
				base.SetPythonObject (Index, obj);
			}
		}

		#endregion


		#region IPyConvertible Members

		public void FromPyTuple(PythonInterpreter interpreter, PyTuple py_tuple)
		{
			// A tuple of any other length leaves the value unchanged; the single element must be a
			// PyString or the cast throws.
			if (py_tuple.Count == 1)
			{
				PyString py_tuple_value = (PyString)py_tuple[0];

				_Value = py_tuple_value.ToString();
			}
		}

		public PyTuple ToPyTuple(PythonInterpreter interpreter)
		{
			PyTuple py_tuple = interpreter.CreatePyTuple(new PyObject[]{interpreter.CreatePyString(_Value)});

			return py_tuple;

		}

		public int TupleLength 
		{
			get 
			{
				return 1;
			}
		}

		#endregion

		/// <summary>
		/// This overide is to allow the object to provide useful information to the
		/// end user via the tooltip for a wire of this type.
		/// </summary>
		/// <returns>String to be used for wire tooltips</returns>
		public override string getToolTip()
		{
			return Value;
		}


 
	}
}
