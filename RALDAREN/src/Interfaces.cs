/*
 * Contracts shared across the library. They cover naming and description, reading from and writing
 * to XML, parsing formatted text back into values, settings panels that report edits, and data
 * security levels.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace RALDAREN
{
  public interface IDescription
  {
    string Name { get; set; }
    string ShortDescription { get; set; }
    string LongDescription { get; set; }
  }

  public interface IDescriptive
  {
    string Name { get; }
    string Description { get; }
  }

  public interface IXmlLoadable
  {
    /// <summary>
    /// Reads state from an existing element and reports whether that worked.
    /// </summary>
    bool FromXmlNode(XmlDocument doc, XmlElement node);
  }

  public interface IXmlWriteable
  {
    /// <summary>
    /// Writes into an element the caller supplies.
    /// </summary>
    bool ToXmlNode(XmlDocument doc, XmlElement node);
  }

  public interface IXmlSaveable
  {
    /// <summary>
    /// Creates and returns its own element.
    /// </summary>
    XmlElement ToXmlNode(XmlDocument doc);
  }

  /// <summary>
  /// The reverse of ICustomFormatter: turns formatted text back into a value.
  /// </summary>
  public interface ICustomUnformatter
  {
    object Unformat(string arg_fmt);
    object Unformat(string fmt, string arg);
  }

  public interface ISettingsControl
  {
    event EventHandler NotifySettingsChanged;
    Control AsControl();
  }

  public interface ISettingsControlProvider
  {
    ISettingsControl SettingsControl { get; }
    /// <summary>
    /// Receives the panel from SettingsControl after the user has edited it.
    /// </summary>
    void ApplySettings(ISettingsControl settings_control);
  }

  public interface ISecurityLevelProvider
  {
    DataSecurityLevel SecurityLevel { get; }
    event EventHandler SecurityLevelChanged;
  }

  public interface ISecurityLevelUser
  {
    DataSecurityLevel SecurityLevel { get; set; }
  }
}
