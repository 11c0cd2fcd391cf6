/*
 * Event data that carries one string, fixed at construction.
 */
using System;

namespace RALDAREN.Strings
{
  public class StringEventArgs : EventArgs
  {
    private string _value;

    public StringEventArgs(string value)
    {
      _value = value;
    }

    public string Value
    {
      get {
        return _value;
      }
    }
  }
}
