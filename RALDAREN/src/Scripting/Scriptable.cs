using System;
using System.Collections.Generic;

namespace RALDAREN.Scripting
{
  /// <summary>
  /// Marks a method or property accessor that scripts may call. Name defaults to the member name
  /// when not given.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
  public class ScriptableAttribute : Attribute
  {
    private string _name;
    private string _description;

    public ScriptableAttribute()
    {
    }

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }
  }

  /// <summary>
  /// An object scripts can reach by its Name.
  /// </summary>
  public interface IScriptable
  {
    string Name { get; set; }
    string Description { get; set; }
  }

  /// <summary>
  /// An object that exposes further script objects.
  /// </summary>
  public interface IScriptableProvider
  {
    IScriptable[] ScriptItems { get; }
  }

  /// <summary>
  /// Gives each added object a script name unique in this dictionary, made of its base name and
  /// the lowest free number ("Graph1", "Graph2", ...). Remove frees the name for reuse.
  /// </summary>
  public class ScriptObjectDictionary
  {
    private Dictionary<string, IScriptable> _objects = new Dictionary<string, IScriptable>();

    public ScriptObjectDictionary()
    {
    }

    public void Add(IScriptable obj, string baseScriptName)
    {
      string name;
      int i = 1;
      while (_objects.ContainsKey(name = baseScriptName + i))
        i++;
      _objects.Add(name, obj);
      obj.Name = name;
    }

    public void Remove(IScriptable obj)
    {
      foreach (KeyValuePair<string, IScriptable> entry in _objects)
      {
        if (entry.Value == obj)
        {
          _objects.Remove(entry.Key);
          return;
        }
      }
    }
  }
}
