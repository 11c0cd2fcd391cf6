using System;

namespace RALDAREN
{
  public sealed class ArrayMethods
  {
    /// <summary>
    /// Copies items first..last (both included) into a new array of the same element type.
    /// </summary>
    public static Array SubSet(Array source, int first, int last)
    {
      Array result = Array.CreateInstance(source.GetType().GetElementType(), last - first + 1);
      Array.Copy(source, first, result, 0, result.Length);
      return result;
    }

    /// <summary>
    /// Alternates the items of a and b: a[0], b[0], a[1], b[1], ... over the shorter length.
    /// </summary>
    public static Array Interleave(Array a, Array b)
    {
      int len = System.Math.Min(a.Length, b.Length);
      Array result = Array.CreateInstance(a.GetType().GetElementType(), 2 * len);
      for(int i = 0; i < len; i++) {
        result.SetValue(a.GetValue(i), 2 * i);
        result.SetValue(b.GetValue(i), 2 * i + 1);
      }
      return result;
    }
  }
}
