/*
 * A description whose constructors all set the read-only flag after the base has copied the texts,
 * so the public setters ignore every write; Clone produces another read-only copy.
 */
namespace RALDAREN.Strings
{
  public sealed class ReadOnlyDescription : DescriptionBase
  {
    public ReadOnlyDescription(string name)
      : base(name)
    {
      SetReadOnly(true);
    }

    public ReadOnlyDescription(string name, string long_description)
      : base(name, long_description)
    {
      SetReadOnly(true);
    }

    public ReadOnlyDescription(string name, string short_description, string long_description)
      : base(name, short_description, long_description)
    {
      SetReadOnly(true);
    }

    /// <summary>
    /// Copying a writable source still gives a read-only result.
    /// </summary>
    public ReadOnlyDescription(IDescription obj)
      : base(obj)
    {
      SetReadOnly(true);
    }

    protected override object GetCopy()
    {
      return new ReadOnlyDescription(this);
    }
  }
}
