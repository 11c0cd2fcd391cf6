using System;

namespace DataTypes.PythonObjects
{
	/// <summary>
	/// A double value; Index is its place among the provider's objects.
	/// </summary>
	public class PythonDouble : IPythonObject
	{
		private string mName;
		private int mIndex;
		private double mValue;

		public PythonDouble(string name, int index, double value)
		{
			mName = name;
			mIndex = index;
			mValue = value;
		}

		public string Name
		{
			get { return mName; }
		}

		public int Index
		{
			get { return mIndex; }
		}

		public Type Type
		{
			get { return typeof(double); }
		}

		public object Value
		{
			get { return mValue; }
			set { mValue = Convert.ToDouble(value); }
		}
	}

	/// <summary>
	/// An array of doubles; its Type is the element type, double.
	/// </summary>
	public class PythonDoubleArray : IPythonObject
	{
		private string mName;
		private int mIndex;
		private double[] mValue;

		public PythonDoubleArray(string name, int index, double[] value)
		{
			mName = name;
			mIndex = index;
			mValue = value;
		}

		public string Name
		{
			get { return mName; }
		}

		public int Index
		{
			get { return mIndex; }
		}

		public Type Type
		{
			get { return typeof(double); }
		}

		public object Value
		{
			get { return mValue; }
			set { mValue = (double[])value; }
		}
	}

	public class PythonString : IPythonObject
	{
		private string mName;
		private PythonObjectAccess mAccess;
		private string mValue;

		public PythonString(string name, PythonObjectAccess access, string value)
		{
			mName = name;
			mAccess = access;
			mValue = value;
		}

		public string Name
		{
			get { return mName; }
		}

		public PythonObjectAccess Access
		{
			get { return mAccess; }
		}

		public Type Type
		{
			get { return typeof(string); }
		}

		public object Value
		{
			get { return mValue; }
			set { mValue = Convert.ToString(value); }
		}
	}
}
