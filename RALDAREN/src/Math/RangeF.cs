/*
 * A double-precision counterpart of Range with the same inclusive Contains, the same scaling
 * Inflate and the same shifting Offset. Each operation has an instance form that changes the
 * struct in place and a static form that returns a new value.
 */
using System;

namespace RALDAREN.Math
{
  public struct RangeF
  {
    private double _min;
    private double _max;

    public RangeF(double min,double max)
    {
      _min = min;
      _max = max;
    }

    public double Max
    {
      get { return _max; }
      set { _max = value; }
    }

    public double Min
    {
      get { return _min; }
      set { _min = value; }
    }

    public double Span
    {
      get { return _max - _min; }
    }

    /// <summary>
    /// A NaN value, or a NaN at either end, makes Contains return false.
    /// </summary>
    public bool Contains(double value)
    {
      return (_min <= value) && (_max >= value);
    }

    /// <summary>
    /// The ends are compared with exact ==, so a NaN end never equals anything, not even itself,
    /// and tiny rounding differences break equality.
    /// </summary>
    public override bool Equals(Object obj)
    {
      if(obj is RangeF)
        return (_max == ((RangeF)obj)._max) && (_min == ((RangeF)obj)._min);
      else
        return false;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode ();
    }

    /// <summary>
    /// A negative factor swaps which end is larger: [1, 2] inflated by -1 gives [-1, -2], and
    /// Contains is then false for every value.
    /// </summary>
    public void Inflate(double value)
    {
      _min *= value;
      _max *= value;
    }

    public static RangeF Inflate(RangeF r,double value)
    {
      return new RangeF(r._min * value,r._max * value);
    }

    public void Offset(double value)
    {
      _min += value;
      _max += value;
    }

    public static RangeF Offset(RangeF r,double value)
    {
      return new RangeF(r._min + value,r._max + value);
    }

    public static RangeF Zero
    {
      get { return new RangeF(0.0,0.0); }
    }

    public override string ToString ()
    {
      return "[ " + _min.ToString() + ", " + _max.ToString() + " ]";
    }
  }
}
