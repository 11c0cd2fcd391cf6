using System;

namespace DataTypes
{
	public enum PythonObjectAccess
	{
		Read_Write
	}

	/// <summary>
	/// A named value a wire data object shows to scripts. Type is the element type of the value.
	/// </summary>
	public interface IPythonObject
	{
		Type Type { get; }
		object Value { get; set; }
	}

	/// <summary>
	/// An object that shows its data to scripts as a list of IPythonObjects.
	/// </summary>
	public interface IPythonObjectProvider
	{
		int ObjectCount { get; }
		IPythonObject PythonObject(int Index);
		void PythonObject(int Index, IPythonObject Value);
	}

	/// <summary>
	/// Marks a class whose data is shown to scripts through IPythonObjectProvider.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PythonObjectProviderAttribute : Attribute
	{
		public PythonObjectProviderAttribute()
		{
		}
	}
}
