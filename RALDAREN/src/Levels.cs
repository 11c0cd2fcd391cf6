namespace RALDAREN
{
  public enum ReleaseLevel
  {
    Alpha,
    Beta,
    Release
  }

  /// <summary>
  /// Ordered: blocks below the configured level are hidden, so Release ranks above every Rev.
  /// </summary>
  public enum RevisionLevel
  {
    Rev0,
    Rev1,
    Rev2,
    Rev3,
    Release
  }

  /// <summary>
  /// Ordered, compared with &gt; and &gt;=. None, Unclassified, User and ALTERNATE all name the open
  /// level; Data and Encrypted name encrypted data; Restricted also locks saving.
  /// </summary>
  public enum DataSecurityLevel
  {
    None = 0,
    Unclassified = 0,
    User = 0,
    ALTERNATE = 0,
    Data = 1,
    Encrypted = 1,
    Restricted = 2
  }
}
