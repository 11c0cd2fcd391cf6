/*
 * Computes base-two logarithms through the native MathLib.dll Log2 entry point, either for one
 * value or element by element into a new array of the same length.
 */
using System;
using RALDAREN;

namespace RALDAREN.Math
{
  public sealed class Common
  {
		[System.Runtime.InteropServices.DllImport("MathLib.dll", EntryPoint = "Log2")]
    public static extern double Log2(double x);

    public static double[] Log2(double[] x)
    {
      double[] result = new double[x.Length];

      for(long i = 0; i <= x.Length - 1; i++) {
        result[System.Convert.ToInt32(i)] = Log2(x[System.Convert.ToInt32(i)]);
      }

      return result;
    }
  }
}
