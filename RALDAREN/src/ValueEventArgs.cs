/*
 * Event data that carries one value of type T, set only at construction.
 */
using System;

namespace RALDAREN
{
  public class ValueEventArgs<T> : EventArgs
  {
    private T _value;

    public ValueEventArgs(T value)
    {
      _value = value;
    }

    public T Value
    {
      get { return _value; }
    }
  }
}
