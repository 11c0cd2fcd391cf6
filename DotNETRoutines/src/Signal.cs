/*
 * Managed front end for SignalLib.dll, covering transforms, the Hilbert routine, histograms,
 * filter gain and window generation. Each wrapper allocates or copies a managed array and hands
 * its first element by reference to the native routine, which works on that buffer in place.
 * Array-returning methods answer an empty input with an empty array. Complex data is held as
 * interleaved pairs of doubles. RealFFT and RealIFFT build on FFT and IFFT, which in turn use
 * helpers from the library's own Math class.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DotNETRoutines
{
    public sealed class Signal
    {
        [DllImport("SignalLib.dll", EntryPoint = "FFT")]
        private static extern void FFT(ref double Data, int n, short iSign);
        [DllImport("SignalLib.dll", EntryPoint = "Hilbert")]
        private static extern void Hilbert(ref double Res, ref double A, int n);
        [DllImport("SignalLib.dll", EntryPoint = "Histogram")]
        private static extern void Histogram(ref double Res, ref double A, int n, int b);
        [DllImport("SignalLib.dll", EntryPoint = "Gain")]
        private static extern double Gain(ref double Coef, int nTaps, double f);
        [DllImport("SignalLib.dll", EntryPoint = "IRGain")]
        private static extern double IRGain(ref double NCoef, int nNTaps, ref double DCoef, int nDTaps, double f);
        [DllImport("SignalLib.dll", EntryPoint = "GetWindowArray")]
        private static extern int GetWindowArray(ref double Wnd, int Length, short WndType);

        public static double[] FFT(double[] Data)
        {
            if (Data.Length > 0)
            {
                // The native transform runs on the array returned by Math.DivConst rather than on
                // Data. The divisor Data.Length / 2 uses integer division, so 8 doubles give 4.0.
                double[] src = Math.DivConst(Data, (double)(Data.Length / 2));
                FFT(ref src[0], src.Length, -1);
                return src;
            }
            return new double[0];
        }

        public static double[] IFFT(double[] Data)
        {
            if (Data.Length > 0)
            {
                double[] src = new double[Data.Length];
                Array.Copy(Data, src, Data.Length);
                // Runs the same native call as FFT, with sign -1 and no divisor; the swaps below
                // turn the result into the transform of opposite sign.
                FFT(ref src[0], src.Length, -1);
                // Reverses complex bins 1 to N-1, where N = src.Length / 2, leaving bin 0 and, for
                // even N, bin N/2 in place. A reversed forward transform equals the inverse up to
                // scale. Example: 8 doubles give N = 4, so only i = 2 runs and bin 1 swaps with
                // bin 3. With 10 doubles, N = 5, so i reaches 4 and swaps bins 1↔4 and 2↔3.
                if (src.Length / 2 % 2 == 0)
                {
                    for (int i = 2; i <= Convert.ToInt32(src.Length / 2 - 2); i += 2)
                    {
                        Math.Swap(ref src[i], ref src[src.Length - i]);
                        Math.Swap(ref src[i + 1], ref src[src.Length - i + 1]);
                    }
                }
                else
                {
                    for (int j = 2; j <= Convert.ToInt32(src.Length / 2 - 1); j += 2)
                    {
                        Math.Swap(ref src[j], ref src[src.Length - j]);
                        Math.Swap(ref src[j + 1], ref src[src.Length - j + 1]);
                    }
                }
                return src;
            }
            return new double[0];
        }

        public static double[] RealFFT(double[] Data)
        {
            if (Data.Length > 0)
            {
                // Pairs each sample with a zero from Math.CopyConst, so FFT sees Data.Length
                // complex points with no imaginary part; every output value is then doubled.
                double[] src = FFT(Math.InterleaveArray(Data, Math.CopyConst(0.0, Data.Length), Data.Length));
                for (long num = 0L; num <= (src.Length - 1); num += 1L)
                {
                    src[(int)num] *= 2.0;
                }
                return src;
            }
            return new double[0];
        }

        public static double[] RealIFFT(double[] Data)
        {
            if (Data.Length > 0)
            {
                double[] src = new double[(int)(Data.Length - 1) + 1];
                Array.Copy(Data, src, Data.Length);
                for (long num = 0L; num <= (src.Length - 1); num += 1L)
                {
                    // Halves each value, undoing the doubling that RealFFT applies, before the
                    // inverse transform and the deinterleave.
                    src[(int)num] /= 2.0;
                }
                return Math.DeInterleaveArray(IFFT(src), src.Length, 0, 2);
            }
            return new double[0];
        }

        public static double[] ComplexFFT(double[] Data)
        {
            if (Data.Length > 0)
            {
                // Gives the same result as FFT for any input, including the empty case;
                // ComplexIFFT likewise mirrors IFFT.
                return FFT(Data);
            }
            return new double[0];
        }

        public static double[] ComplexIFFT(double[] Data)
        {
            if (Data.Length > 0)
            {
                return IFFT(Data);
            }
            return new double[0];
        }

        public static double[] Hilbert(double[] A)
        {
            if (A.Length > 0)
            {
                long num = A.Length;
                // The output has the same length as A, since num - 1 + 1 = num; A itself is passed
                // by reference, not copied.
                double[] res = new double[Convert.ToInt32((long)(num - 1L)) + 1];
                Hilbert(ref res[0], ref A[0], Convert.ToInt32(num));
                return res;
            }
            return new double[0];
        }

        public static double[] Histogram(double[] A, int b)
        {
            if (A.Length > 0)
            {
                long num = A.Length;
                // One bin per code of a b-bit value: b = 8 gives 2^8 = 256 bins, and b = 0 gives a
                // single bin.
                double[] res = new double[Convert.ToInt32((double)(System.Math.Pow(2.0, (double)b) - 1.0)) + 1];
                Histogram(ref res[0], ref A[0], Convert.ToInt32(num), b);
                return res;
            }
            return new double[0];
        }

        public static double Gain(double[] Coef, double f)
        {
            // Coef must not be empty, since Coef[0] supplies the native pointer.
            return Gain(ref Coef[0], Coef.Length, f);
        }

        public static double[] Gain(double[] Coef, double[] f)
        {
            if (f.Length > 0)
            {
                long count = f.Length;
                long coefCount = Coef.Length;
                double[] res = new double[Convert.ToInt32(count - 1L) + 1];
                // Makes one native call per frequency, each reading the whole coefficient array;
                // the output has one gain per entry of f.
                for (long i = 0L; i <= (count - 1L); i += 1L)
                {
                    res[Convert.ToInt32(i)] = Gain(ref Coef[0], Convert.ToInt32(coefCount), f[Convert.ToInt32(i)]);
                }
                return res;
            }
            return new double[0];
        }

        public static double IRGain(double[] NCoef, double[] DCoef, double f)
        {
            // Both coefficient arrays must hold at least one element; their lengths go to the
            // native routine as the tap counts.
            return IRGain(ref NCoef[0], NCoef.Length, ref DCoef[0], DCoef.Length, f);
        }

        public static double[] IRGain(double[] NCoef, double[] DCoef, double[] f)
        {
            if (f.Length > 0)
            {
                long count = f.Length;
                long nCoefCount = NCoef.Length;
                long dCoefCount = DCoef.Length;
                double[] res = new double[Convert.ToInt32(count - 1L) + 1];
                for (long i = 0L; i <= (count - 1L); i += 1L)
                {
                    res[Convert.ToInt32(i)] = IRGain(ref NCoef[0], Convert.ToInt32(nCoefCount), ref DCoef[0], Convert.ToInt32(dCoefCount), f[Convert.ToInt32(i)]);
                }
                return res;
            }
            return new double[0];
        }

        public static double[] GetWindowArray(int Length, Constants.WindowConstants WndType)
        {
            if (Length > 0)
            {
                double[] res = new double[Length];
                // The enum's numeric value (wndNone 0, wndBH4 1, wndHanning 2) is what the native
                // routine receives, so the enum order must stay in step with it.
                GetWindowArray(ref res[0], Length, Convert.ToInt16((int)WndType));
                return res;
            }
            return new double[0];
        }
    }
}
