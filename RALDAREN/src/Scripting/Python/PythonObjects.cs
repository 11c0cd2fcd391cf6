using System;
using System.Collections;
using System.Collections.Generic;

namespace RALDAREN.Scripting.Python
{
  /// <summary>
  /// A managed model of the Python values exchanged with scripts. Base of all Py* values.
  /// </summary>
  public abstract class PyObject
  {
  }

  public class PyFloat : PyObject
  {
    private double _value;

    public PyFloat(double value)
    {
      _value = value;
    }

    public double ToDouble()
    {
      return _value;
    }

    public override string ToString()
    {
      return _value.ToString("R");
    }
  }

  public class PyInt : PyObject
  {
    private int _value;

    public PyInt(int value)
    {
      _value = value;
    }

    public int ToInt32()
    {
      return _value;
    }

    public override string ToString()
    {
      return _value.ToString();
    }
  }

  public class PyString : PyObject
  {
    private string _value;

    public PyString(string value)
    {
      _value = value;
    }

    public override string ToString()
    {
      return _value;
    }
  }

  /// <summary>
  /// A one-dimensional array of floats. ToArray returns a copy.
  /// </summary>
  public class PyArray : PyObject
  {
    private double[] _value;

    public PyArray(double[] value)
    {
      _value = (double[])value.Clone();
    }

    public Array ToArray()
    {
      return (double[])_value.Clone();
    }
  }

  /// <summary>
  /// A fixed sequence of values; a null element stands for None.
  /// </summary>
  public class PyTuple : PyObject
  {
    private PyObject[] _items;

    public PyTuple(params PyObject[] items)
    {
      _items = (PyObject[])items.Clone();
    }

    public int Count
    {
      get { return _items.Length; }
    }

    public PyObject this[int index]
    {
      get { return _items[index]; }
    }

    public override string ToString()
    {
      return "(" + PyList.Join(_items) + (_items.Length == 1 ? ",)" : ")");
    }
  }

  public class PyList : PyObject, IEnumerable
  {
    private List<PyObject> _items = new List<PyObject>();

    public void Add(PyObject item)
    {
      _items.Add(item);
    }

    /// <summary>
    /// Sorts as Python does for like items: numbers by value, anything else by its text.
    /// </summary>
    public void Sort()
    {
      _items.Sort(delegate(PyObject a, PyObject b)
      {
        if (IsNumber(a) && IsNumber(b))
          return ToNumber(a).CompareTo(ToNumber(b));
        return string.CompareOrdinal(Convert.ToString(a), Convert.ToString(b));
      });
    }

    public IEnumerator GetEnumerator()
    {
      return _items.GetEnumerator();
    }

    public override string ToString()
    {
      return "[" + Join(_items) + "]";
    }

    private static bool IsNumber(PyObject o)
    {
      return o is PyFloat || o is PyInt;
    }

    private static double ToNumber(PyObject o)
    {
      return o is PyFloat ? ((PyFloat)o).ToDouble() : ((PyInt)o).ToInt32();
    }

    internal static string Join(IEnumerable<PyObject> items)
    {
      List<string> parts = new List<string>();
      foreach (PyObject item in items)
        parts.Add(item == null ? "None" : item is PyString ? "'" + item + "'" : item.ToString());
      return string.Join(", ", parts.ToArray());
    }
  }

  /// <summary>
  /// A dictionary with string keys, kept in insertion order. Enumerates DictionaryEntry items.
  /// </summary>
  public class PyDict : PyObject, IEnumerable
  {
    private List<string> _keys = new List<string>();
    private Dictionary<string, PyObject> _items = new Dictionary<string, PyObject>();

    public void Add(string key, PyObject value)
    {
      _items.Add(key, value);
      _keys.Add(key);
    }

    public PyObject this[string key]
    {
      get { return _items[key]; }
    }

    public PyList Keys
    {
      get
      {
        PyList keys = new PyList();
        foreach (string key in _keys)
          keys.Add(new PyString(key));
        return keys;
      }
    }

    public IEnumerator GetEnumerator()
    {
      foreach (string key in _keys)
        yield return new DictionaryEntry(key, _items[key]);
    }
  }

  /// <summary>
  /// An error raised by the Python side, with the Python stack trace.
  /// </summary>
  public class PyAPIException : Exception
  {
    private string _py_stack_trace;

    public PyAPIException(string message, string py_stack_trace) : base(message)
    {
      _py_stack_trace = py_stack_trace;
    }

    public string PyStackTrace
    {
      get { return _py_stack_trace; }
    }
  }

  /// <summary>
  /// Makes the Python values handed to and read from scripts.
  /// </summary>
  public class PythonInterpreter
  {
    public PythonInterpreter()
    {
    }

    public PyTuple CreatePyTuple(params PyObject[] items)
    {
      return new PyTuple(items);
    }

    public PyArray CreatePyArray(double[] value)
    {
      return new PyArray(value);
    }

    public PyFloat CreatePyFloat(double value)
    {
      return new PyFloat(value);
    }

    public PyInt CreatePyInt(int value)
    {
      return new PyInt(value);
    }

    public PyString CreatePyString(string value)
    {
      return new PyString(value);
    }

    public PyList CreatePyList()
    {
      return new PyList();
    }

    public PyDict CreatePyDict()
    {
      return new PyDict();
    }
  }

  /// <summary>
  /// Wire data that converts itself to and from a Python tuple of TupleLength items.
  /// </summary>
  public interface IPyConvertible
  {
    void FromPyTuple(PythonInterpreter interpreter, PyTuple py_tuple);
    PyTuple ToPyTuple(PythonInterpreter interpreter);
    int TupleLength { get; }
  }

  /// <summary>
  /// Describes the Python tuple layout of a class, e.g. "Data : double [], Sample Frequency : double".
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class PythonParameterProviderAttribute : Attribute
  {
    private string _signature;

    public PythonParameterProviderAttribute(string signature)
    {
      _signature = signature;
    }

    public string Signature
    {
      get { return _signature; }
    }
  }
}
