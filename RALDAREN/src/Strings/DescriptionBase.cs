/*
 * Holds a name plus short and long description texts behind IDescription, together with a
 * read-only flag that makes the public setters silently ignore writes. Subclasses set the flag
 * through SetReadOnly and supply GetCopy, which Clone returns, so each clone keeps its concrete
 * type. The protected Set methods write the fields whatever the flag says.
 */
using System;

namespace RALDAREN.Strings
{
  public abstract class DescriptionBase : ICloneable, 
    IDescription
  {
    private string _name;
    private string _sd;
    private string _ld;
    private bool _read_only;

    protected abstract object GetCopy();

    protected DescriptionBase(string name)
      : this (name, "", "")
    {
    }

    protected DescriptionBase(string name, string long_description)
      : this (name, "", long_description)
    {
    }

    protected DescriptionBase(string name, string short_description, string long_description)
    {
      _name = name;
      _sd = short_description;
      _ld = long_description;
    }

    /// <summary>
    /// The read-only flag is not copied, so a copy starts out writable and ReadOnlyDescription sets
    /// the flag afterwards. A null obj throws NullReferenceException at the first property read.
    /// </summary>
    protected DescriptionBase(IDescription obj)
    {
      IDescription o = obj as IDescription;

      _name = o.Name;
      _sd = o.ShortDescription;
      _ld = o.LongDescription;
    }

    public bool IsReadOnly {
      get {
        return _read_only;
      }
    }

    public string Name
    {
      get {
        return _name;
      }

      set {
        if(!_read_only) {
          _name = value;
        }
      }
    }
		
    public string ShortDescription
    {
      get {
        return _sd;
      }
			
      set {
        if(!_read_only) {
          _sd = value;
        }
      }
    }
		
    public string LongDescription
    {
      get {
        return _ld;
      }
			
      set {
        if(!_read_only) {
          _ld = value;
        }
      }
    }

    public object Clone()
    {
      return GetCopy();
    }

    protected void SetReadOnly(bool value)
    {
      _read_only = value;
    }

    protected void SetName(string value)
    {
      _name = value;
    }
		
    protected void SetShortDescription(string value)
    {
      _sd = value;
    }

    protected void SetLongDescription(string value)
    {
      _ld = value;
    }
  }
}
