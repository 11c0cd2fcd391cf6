using System;

namespace RALDAREN
{
  /// <summary>
  /// Name, description and category shown for a block, wire data type or method. Category stays
  /// null when not given.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
  public class DisplayInfoAttribute : Attribute
  {
    private string _name;
    private string _description;
    private string _category;

    public DisplayInfoAttribute(string name)
      : this(name, "", null)
    {
    }

    public DisplayInfoAttribute(string name, string description)
      : this(name, description, null)
    {
    }

    public DisplayInfoAttribute(string name, string description, string category)
    {
      _name = name;
      _description = description;
      _category = category;
    }

    public string Name
    {
      get { return _name; }
    }

    public string Description
    {
      get { return _description; }
    }

    public string Category
    {
      get { return _category; }
    }
  }
}
