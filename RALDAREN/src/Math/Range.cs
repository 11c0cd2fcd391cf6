/*
 * An integer interval with settable ends and an inclusive Contains. Nothing keeps Min at or below
 * Max; when Min exceeds Max, Contains is false for every value and Span is negative.
 */
using System;

namespace RALDAREN.Math
{
  public struct Range
  {
    private int _min;
    private int _max;

    public Range(int min,int max)
    {
      _min = min;
      _max = max;
    }

    public int Max
    {
      get { return _max; }
      set { _max = value; }
    }

    public int Min
    {
      get { return _min; }
      set { _min = value; }
    }

    public int Span
    {
      get { return _max - _min; }
    }

    public bool Contains(int value)
    {
      return (_min <= value) && (_max >= value);
    }

    public override bool Equals(Object obj)
    {
      if(obj is Range)
        return (_max == ((Range)obj)._max) && (_min == ((Range)obj)._min);
      else
        return false;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode ();
    }

    /// <summary>
    /// Multiplies both ends rather than widening around the centre, so [2, 5] inflated by 3 becomes
    /// [6, 15].
    /// </summary>
    public void Inflate(int value)
    {
      _min *= value;
      _max *= value;
    }

    /// <summary>
    /// The static forms return a new Range and leave r as it was, while the instance forms change
    /// the struct in place.
    /// </summary>
    public static Range Inflate(Range r,int value)
    {
      return new Range(r._min * value,r._max * value);
    }

    /// <summary>
    /// Adds the same amount to both ends, so Span is unchanged: [2, 5] offset by -1 becomes [1, 4].
    /// </summary>
    public void Offset(int value)
    {
      _min += value;
      _max += value;
    }

    public static Range Offset(Range r,int value)
    {
      return new Range(r._min + value,r._max + value);
    }

    public static Range Zero
    {
      get { return new Range(0, 0); }
    }

    public override string ToString ()
    {
      return "[ " + _min.ToString() + ", " + _max.ToString() + " ]";
    }
  }
}
