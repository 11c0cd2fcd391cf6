using System;
using System.Collections.Generic;
using System.Reflection;

namespace RALDAREN.Scripting
{
  /// <summary>
  /// Answers one script request with one reply.
  /// </summary>
  public interface IScriptCommandHandler
  {
    string HandleCommand(string command);
  }

  /// <summary>
  /// The script objects a manager serves.
  /// </summary>
  public class ScriptConfig
  {
    private List<IScriptable> _objects = new List<IScriptable>();

    public void AddObject(IScriptable obj)
    {
      _objects.Add(obj);
    }

    public void Clear()
    {
      _objects.Clear();
    }

    public IScriptable[] Objects
    {
      get { return _objects.ToArray(); }
    }
  }

  /// <summary>
  /// Finds the script objects of its Config by name (items of an IScriptableProvider as
  /// "Provider.Item") and their [Scriptable] methods and property accessors; a reply format is
  /// left to the derived class.
  /// </summary>
  public abstract class ScriptManagerBase : IScriptCommandHandler
  {
    private string _name;
    private string _description;
    private string _version;
    private ScriptConfig _config = new ScriptConfig();

    protected ScriptManagerBase(string name, string description, string version)
    {
      _name = name;
      _description = description;
      _version = version;
    }

    public string Name
    {
      get { return _name; }
    }

    public string Description
    {
      get { return _description; }
    }

    public string Version
    {
      get { return _version; }
    }

    public ScriptConfig Config
    {
      get { return _config; }
    }

    public abstract string HandleCommand(string command);

    /// <summary>
    /// Every object by its script name, items of providers following their provider.
    /// </summary>
    protected List<KeyValuePair<string, IScriptable>> GetObjects()
    {
      List<KeyValuePair<string, IScriptable>> list = new List<KeyValuePair<string, IScriptable>>();
      foreach (IScriptable obj in _config.Objects)
        AddObject(list, "", obj);
      return list;
    }

    private static void AddObject(List<KeyValuePair<string, IScriptable>> list, string prefix, IScriptable obj)
    {
      if (obj == null)
        return;
      string name = prefix + obj.Name;
      list.Add(new KeyValuePair<string, IScriptable>(name, obj));
      if (obj is IScriptableProvider)
        foreach (IScriptable item in ((IScriptableProvider)obj).ScriptItems)
          AddObject(list, name + ".", item);
    }

    protected IScriptable FindObject(string name)
    {
      foreach (KeyValuePair<string, IScriptable> entry in GetObjects())
        if (entry.Key == name)
          return entry.Value;
      throw new ArgumentException("Unknown object '" + name + "'.");
    }

    /// <summary>
    /// The public methods and property accessors of obj marked [Scriptable].
    /// </summary>
    protected static List<MethodInfo> GetMembers(object obj)
    {
      List<MethodInfo> members = new List<MethodInfo>();
      foreach (MethodInfo method in obj.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
        if (GetAttribute(method) != null)
          members.Add(method);
      return members;
    }

    protected static ScriptableAttribute GetAttribute(MethodInfo method)
    {
      return (ScriptableAttribute)Attribute.GetCustomAttribute(method, typeof(ScriptableAttribute), true);
    }

    protected static string GetScriptName(MethodInfo method)
    {
      string name = GetAttribute(method).Name;
      return string.IsNullOrEmpty(name) ? method.Name : name;
    }

    /// <summary>
    /// The member of obj of that script name taking arg_count arguments (trailing optional ones
    /// may be left out).
    /// </summary>
    protected static MethodInfo FindMember(string obj_name, object obj, string name, int arg_count)
    {
      bool found = false;
      foreach (MethodInfo method in GetMembers(obj))
      {
        if (GetScriptName(method) != name)
          continue;
        found = true;
        ParameterInfo[] parameters = method.GetParameters();
        if (arg_count <= parameters.Length && (arg_count == parameters.Length || parameters[arg_count].IsOptional))
          return method;
      }
      if (found)
        throw new ArgumentException("Member '" + name + "' of '" + obj_name + "' does not take " + arg_count + " argument(s).");
      throw new ArgumentException("Unknown member '" + name + "' of '" + obj_name + "'.");
    }

    /// <summary>
    /// Calls method with args, filling left-out optional arguments with their defaults; an
    /// exception of the member itself is thrown as is, also from a member that runs its work
    /// through Control.Invoke (Mono wraps the exception of the UI thread in one more
    /// TargetInvocationException).
    /// </summary>
    protected static object Invoke(object obj, MethodInfo method, object[] args)
    {
      ParameterInfo[] parameters = method.GetParameters();
      object[] all = new object[parameters.Length];
      for (int i = 0; i < all.Length; i++)
        all[i] = i < args.Length ? args[i] : parameters[i].DefaultValue;
      try
      {
        return method.Invoke(obj, all);
      }
      catch (TargetInvocationException e)
      {
        Exception inner = e.InnerException;
        while (inner is TargetInvocationException && inner.InnerException != null)
          inner = inner.InnerException;
        throw inner;
      }
    }
  }
}
