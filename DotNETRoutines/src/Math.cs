using System;
using RALDAREN;

namespace DotNETRoutines
{
    /// <summary>
    /// Array and bit routines. The tagged array methods are listed by the Array Math blocks through
    /// their DisplayInfo name and category; Invoke needs an instance, so the class is not static.
    /// Complex arrays are interleaved (re, im) pairs.
    /// </summary>
    public class Math
    {
        private const string ArraysCategory = "Double()\\Double()\\Double()\\Boolean";
        private const string ScalarCategory = "Double()\\Double()\\Double";

        public static void Swap(ref double a, ref double b)
        {
            double t = a;
            a = b;
            b = t;
        }

        /// <summary>
        /// Exact for powers of two, so callers can test the result for a whole number.
        /// </summary>
        public static double Log2(double x)
        {
            double r = System.Math.Log(x) / System.Math.Log(2.0);
            double n = System.Math.Round(r);
            return System.Math.Pow(2.0, n) == x ? n : r;
        }

        public static double dBSq(double x)
        {
            return 10.0 * System.Math.Log10(x);
        }

        public static double MagSq(double re, double im)
        {
            return re * re + im * im;
        }

        public static double MaxVal(double[] a)
        {
            double m = double.MinValue;
            foreach (double v in a) if (v > m) m = v;
            return m;
        }

        public static double MinVal(double[] a)
        {
            double m = double.MaxValue;
            foreach (double v in a) if (v < m) m = v;
            return m;
        }

        public static double Avg(double[] a)
        {
            double s = 0.0;
            foreach (double v in a) s += v;
            return s / a.Length;
        }

        public static double CalculateRMS(double[] a)
        {
            double s = 0.0;
            foreach (double v in a) s += v * v;
            return System.Math.Sqrt(s / a.Length);
        }

        public static double[] CopyConst(double value, int length)
        {
            double[] res = new double[length];
            for (int i = 0; i < length; i++) res[i] = value;
            return res;
        }

        /// <summary>
        /// Items first..last, both included.
        /// </summary>
        public static double[] SubSet(double[] a, int first, int last)
        {
            double[] res = new double[last - first + 1];
            Array.Copy(a, first, res, 0, res.Length);
            return res;
        }

        public static double[] Stack(double[] a, double[] b)
        {
            double[] res = new double[a.Length + b.Length];
            a.CopyTo(res, 0);
            b.CopyTo(res, a.Length);
            return res;
        }

        /// <summary>
        /// Rotates left by n: item n comes first.
        /// </summary>
        public static double[] Advance(double[] a, int n)
        {
            double[] res = new double[a.Length];
            for (int i = 0; i < a.Length; i++) res[i] = a[(i + n) % a.Length];
            return res;
        }

        /// <summary>
        /// a[0], b[0], a[1], b[1], ... for the first len items of each.
        /// </summary>
        public static double[] InterleaveArray(double[] a, double[] b, int len)
        {
            double[] res = new double[2 * len];
            for (int i = 0; i < len; i++)
            {
                res[2 * i] = a[i];
                res[2 * i + 1] = b[i];
            }
            return res;
        }

        /// <summary>
        /// Items offset, offset + step, ... below len of the source.
        /// </summary>
        public static double[] DeInterleaveArray(Array a, int len, int offset, int step)
        {
            double[] res = new double[System.Math.Max(0, (len - offset + step - 1) / step)];
            for (int i = 0; i < res.Length; i++) res[i] = Convert.ToDouble(a.GetValue(offset + i * step));
            return res;
        }

        [DisplayInfo("Add", "Adds a constant to each item of the array.", ScalarCategory)]
        public static double[] AddConst(double[] a, double c)
        {
            double[] res = new double[a.Length];
            for (int i = 0; i < a.Length; i++) res[i] = a[i] + c;
            return res;
        }

        [DisplayInfo("Subtract", "Subtracts a constant from each item of the array.", ScalarCategory)]
        public static double[] SubConst(double[] a, double c)
        {
            return AddConst(a, -c);
        }

        [DisplayInfo("Multiply", "Multiplies each item of the array by a constant.", ScalarCategory)]
        public static double[] MultConst(double[] a, double c)
        {
            double[] res = new double[a.Length];
            MultConst(res, a, c);
            return res;
        }

        /// <summary>
        /// Writes a * c into res, which may be a itself.
        /// </summary>
        public static void MultConst(double[] res, double[] a, double c)
        {
            for (int i = 0; i < a.Length; i++) res[i] = a[i] * c;
        }

        [DisplayInfo("Divide", "Divides each item of the array by a constant.", ScalarCategory)]
        public static double[] DivConst(double[] a, double c)
        {
            double[] res = new double[a.Length];
            for (int i = 0; i < a.Length; i++) res[i] = a[i] / c;
            return res;
        }

        /// <summary>
        /// Applies op to each complex item and (re, im); real data is taken with a zero imaginary
        /// part, so the result is always interleaved complex.
        /// </summary>
        private static double[] _ComplexConst(double[] a, double re, double im, bool complex, int op)
        {
            int n = complex ? a.Length / 2 : a.Length;
            double[] res = new double[2 * n];
            for (int i = 0; i < n; i++)
            {
                double x = complex ? a[2 * i] : a[i], y = complex ? a[2 * i + 1] : 0.0;
                _Op(op, x, y, re, im, out res[2 * i], out res[2 * i + 1]);
            }
            return res;
        }

        private static void _Op(int op, double x, double y, double u, double v, out double re, out double im)
        {
            switch (op)
            {
                case 0: re = x + u; im = y + v; break;
                case 1: re = x - u; im = y - v; break;
                case 2: re = x * u - y * v; im = x * v + y * u; break;
                default:
                    double d = u * u + v * v;
                    re = (x * u + y * v) / d;
                    im = (y * u - x * v) / d;
                    break;
            }
        }

        public static double[] AddComplexConst(double[] a, double re, double im, bool complex)
        {
            return _ComplexConst(a, re, im, complex, 0);
        }

        public static double[] SubComplexConst(double[] a, double re, double im, bool complex)
        {
            return _ComplexConst(a, re, im, complex, 1);
        }

        public static double[] MultComplexConst(double[] a, double re, double im, bool complex)
        {
            return _ComplexConst(a, re, im, complex, 2);
        }

        public static double[] DivComplexConst(double[] a, double re, double im, bool complex)
        {
            return _ComplexConst(a, re, im, complex, 3);
        }

        /// <summary>
        /// Item by item over the shorter array; complex arrays combine pair by pair.
        /// </summary>
        private static double[] _Arrays(double[] a, double[] b, bool complex, int op)
        {
            double[] res = new double[System.Math.Min(a.Length, b.Length)];
            if (complex)
                for (int i = 0; i + 1 < res.Length; i += 2)
                    _Op(op, a[i], a[i + 1], b[i], b[i + 1], out res[i], out res[i + 1]);
            else
                for (int i = 0; i < res.Length; i++)
                {
                    double im;
                    _Op(op, a[i], 0.0, b[i], 0.0, out res[i], out im);
                }
            return res;
        }

        [DisplayInfo("Add", "Adds the arrays item by item.", ArraysCategory)]
        public static double[] AddArrays(double[] a, double[] b, bool complex)
        {
            return _Arrays(a, b, complex, 0);
        }

        [DisplayInfo("Subtract", "Subtracts the second array from the first, item by item.", ArraysCategory)]
        public static double[] SubArrays(double[] a, double[] b, bool complex)
        {
            return _Arrays(a, b, complex, 1);
        }

        [DisplayInfo("Multiply", "Multiplies the arrays item by item.", ArraysCategory)]
        public static double[] MultArrays(double[] a, double[] b, bool complex)
        {
            return _Arrays(a, b, complex, 2);
        }

        [DisplayInfo("Divide", "Divides the first array by the second, item by item.", ArraysCategory)]
        public static double[] DivArrays(double[] a, double[] b, bool complex)
        {
            return _Arrays(a, b, complex, 3);
        }

        private static uint _Mask(ushort bits)
        {
            return bits >= 32 ? uint.MaxValue : (1u << bits) - 1;
        }

        /// <summary>
        /// Inverts the low bits of value.
        /// </summary>
        public static uint BitInvert(uint value, ushort bits)
        {
            return ~value & _Mask(bits);
        }

        /// <summary>
        /// Reverses the order of the low bits of value: with 4 bits 0001 gives 1000.
        /// </summary>
        public static uint BitReverse(uint value, ushort bits)
        {
            uint res = 0;
            for (int i = 0; i < bits; i++) res |= ((value >> i) & 1u) << (bits - 1 - i);
            return res;
        }

        /// <summary>
        /// Shifts up for a positive shift and down for a negative one, keeping the low bits.
        /// </summary>
        public static uint BitShift(uint value, ushort bits, short shift)
        {
            return (shift >= 0 ? value << shift : value >> -shift) & _Mask(bits);
        }

        public static double[] BitInvert(double[] a, ushort bits)
        {
            double[] res = new double[a.Length];
            for (int i = 0; i < a.Length; i++) res[i] = BitInvert(Convert.ToUInt32(a[i]), bits);
            return res;
        }

        public static double[] BitReverse(double[] a, ushort bits)
        {
            double[] res = new double[a.Length];
            for (int i = 0; i < a.Length; i++) res[i] = BitReverse(Convert.ToUInt32(a[i]), bits);
            return res;
        }

        public static double[] BitShift(double[] a, ushort bits, short shift)
        {
            double[] res = new double[a.Length];
            for (int i = 0; i < a.Length; i++) res[i] = BitShift(Convert.ToUInt32(a[i]), bits, shift);
            return res;
        }

        /// <summary>
        /// Rounds each item to a step of 1 / 2^bits into res (res may be a).
        /// </summary>
        public static void BitRound(double[] res, double[] a, int bits)
        {
            double lsb = System.Math.Pow(2.0, -bits);
            for (int i = 0; i < a.Length; i++) res[i] = System.Math.Floor(a[i] / lsb + 0.5) * lsb;
        }

        /// <summary>
        /// Truncates each item down to a step of 1 / 2^bits into res (res may be a).
        /// </summary>
        public static void BitTrunc(double[] res, double[] a, int bits)
        {
            double lsb = System.Math.Pow(2.0, -bits);
            for (int i = 0; i < a.Length; i++) res[i] = System.Math.Floor(a[i] / lsb) * lsb;
        }

        /// <summary>
        /// Quantizes each item to a step of full_scale / 2^bits, rounded or truncated, and limits it
        /// to [-full_scale, full_scale) when signed or [0, full_scale) when unsigned, by clipping or
        /// by wrapping around the range.
        /// </summary>
        public static void BitLim(double[] res, double[] a, int full_scale, int bits, Constants.BitLimConstants mode)
        {
            int m = (int)mode;
            bool unsigned = (m & 4) != 0, wrapped = (m & 2) != 0, truncated = (m & 1) != 0;
            double lsb = full_scale / System.Math.Pow(2.0, bits);
            double max = System.Math.Pow(2.0, bits) - 1, min = unsigned ? 0.0 : -max - 1;
            double span = max - min + 1;
            for (int i = 0; i < a.Length; i++)
            {
                double q = System.Math.Floor(a[i] / lsb + (truncated ? 0.0 : 0.5));
                if (wrapped)
                    q = q - span * System.Math.Floor((q - min) / span);
                else
                    q = System.Math.Max(min, System.Math.Min(max, q));
                res[i] = q * lsb;
            }
        }
    }
}
