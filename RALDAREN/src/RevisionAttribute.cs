/*
 * An attribute allowed on any target that records a release level and a revision level once, at
 * construction, and exposes both as read-only properties.
 */
using System;

namespace RALDAREN
{
  [AttributeUsage(AttributeTargets.All)]
  public class RevisionAttribute : Attribute
  {
    private ReleaseLevel _release_level;
    private RevisionLevel _revision_level;

    public RevisionAttribute(ReleaseLevel release_level,RevisionLevel revision_level)
    {
      _release_level = release_level;
      _revision_level = revision_level;
    }

    public ReleaseLevel ReleaseLevel
    {
      get { return _release_level; }
    }

    public RevisionLevel RevisionLevel
    {
      get { return _revision_level; }
    }
  }
}
