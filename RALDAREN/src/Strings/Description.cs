/*
 * A writable concrete description whose constructors forward to DescriptionBase; Clone produces a
 * new Description built through the IDescription copy constructor.
 */
namespace RALDAREN.Strings
{
  public sealed class Description : DescriptionBase
  {
    public Description(string name)
      : base(name)
    {
    }

    public Description(string name, string long_description)
      : base(name, long_description)
    {
    }

    public Description(string name, string short_description, string long_description)
      : base(name, short_description, long_description)
    {
    }

    /// <summary>
    /// The copy is writable even when obj is read-only.
    /// </summary>
    public Description(IDescription obj)
      : base(obj)
    {
    }

    protected override object GetCopy()
    {
      return new Description(this);
    }
	}
}
