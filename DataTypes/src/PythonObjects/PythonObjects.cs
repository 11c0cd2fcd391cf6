using System;

namespace DataTypes.PythonObjects
{
	/// <summary>
	/// A named value shown to scripts; Type is the element type of the value.
	/// </summary>
	public abstract class PythonObjectBase : IPythonObject
	{
		private string mName;
		private Type mType;
		protected object mValue;

		protected PythonObjectBase(string name, Type type, object value)
		{
			mName = name;
			mType = type;
			mValue = value;
		}

		public string Name
		{
			get { return mName; }
		}

		public Type Type
		{
			get { return mType; }
		}

		public virtual object Value
		{
			get { return mValue; }
			set { mValue = value; }
		}
	}

	/// <summary>
	/// A double value; index is its place among the provider's objects.
	/// </summary>
	public class PythonDouble : PythonObjectBase
	{
		public PythonDouble(string name, int index, double value) : base(name, typeof(double), value) { }

		public override object Value
		{
			set { mValue = Convert.ToDouble(value); }
		}
	}

	/// <summary>
	/// An array of doubles; its Type is the element type, double.
	/// </summary>
	public class PythonDoubleArray : PythonObjectBase
	{
		public PythonDoubleArray(string name, int index, double[] value) : base(name, typeof(double), value) { }

		public override object Value
		{
			set { mValue = (double[])value; }
		}
	}

	public class PythonString : PythonObjectBase
	{
		public PythonString(string name, PythonObjectAccess access, string value) : base(name, typeof(string), value) { }

		public override object Value
		{
			set { mValue = Convert.ToString(value); }
		}
	}
}
