using System;
using System.Globalization;

namespace RALDAREN.Signal.Analysis
{
	/// <summary>
	/// Analysis routines on sample, spectrum and histogram buffers. Buffers are passed by their
	/// first element (ref x[0]) and must hold the counts given.
	/// <para>Spectra are power spectra of length N (one value per FFT bin). Real data (data type 0)
	/// uses bins 0..N/2; complex data (data type 1) has DC at bin N/2.</para>
	/// <para>Number formats are the values of NumberFormat. A code of resolution res sits in the
	/// top res bits of an align-bit word; Signed data holds plain signed values and Gray code is
	/// the Gray code of the two's complement code.</para>
	/// </summary>
	public static unsafe class adianalysis
	{
		/// <summary>
		/// How running averages and peak holds treat their input: FFT data (Absolute) by
		/// magnitude, other data (DB) value by value.
		/// </summary>
		public enum APHMode
		{
			APHM_UNDEFINED,
			APHM_ABSOLUTE,
			APHM_DB
		}

		/// <summary>
		/// Formats NumberFormat values as display text; other values format as usual.
		/// </summary>
		public class NumberFormatProvider : IFormatProvider, ICustomFormatter
		{
			public object GetFormat(Type formatType)
			{
				return (formatType == typeof(ICustomFormatter)) ? this : null;
			}

			public string Format(string format, object arg, IFormatProvider formatProvider)
			{
				if (arg is NumberFormat)
				{
					switch ((NumberFormat)arg)
					{
						case NumberFormat.Signed: return "Signed";
						case NumberFormat.OffsetBinary: return "Offset Binary";
						case NumberFormat.TwosComplement: return "Twos Complement";
						case NumberFormat.GrayCode: return "Gray Code";
					}
				}
				IFormattable f = arg as IFormattable;
				return (f != null) ? f.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(arg);
			}
		}

		#region Arrays

		/// <summary>
		/// Takes length values from each block of block_size source values, starting at offset in
		/// the block, until dest_length values are taken or the source ends.
		/// </summary>
		public static void DeInterleave(ref int dest, int dest_length, ref int src, int src_length, int offset, int block_size, int length)
		{
			fixed (int* d = &dest, s = &src)
			{
				for (int i = 0, b = 0; i < dest_length; b += block_size)
				{
					for (int k = 0; k < length && i < dest_length; k++, i++)
					{
						if (b + offset + k >= src_length) return;
						d[i] = s[b + offset + k];
					}
				}
			}
		}

		/// <summary>
		/// The reverse of DeInterleave: writes the source values into the destination blocks.
		/// </summary>
		public static void Interleave(ref int dest, int dest_length, ref int src, int src_length, int offset, int block_size, int length)
		{
			fixed (int* d = &dest, s = &src)
			{
				for (int i = 0, b = 0; i < src_length; b += block_size)
				{
					for (int k = 0; k < length && i < src_length; k++, i++)
					{
						if (b + offset + k >= dest_length) return;
						d[b + offset + k] = s[i];
					}
				}
			}
		}

		/// <summary>
		/// Splits n interleaved complex samples into real and imaginary parts.
		/// </summary>
		public static void ComplexSplit(ref double src, ref double re, ref double im, int n)
		{
			fixed (double* s = &src, r = &re, m = &im)
			{
				for (int i = 0; i < n; i++)
				{
					r[i] = s[2 * i];
					m[i] = s[2 * i + 1];
				}
			}
		}

		public static void ComplexMerge(ref double dest, ref double re, ref double im, int n)
		{
			fixed (double* d = &dest, r = &re, m = &im)
			{
				for (int i = 0; i < n; i++)
				{
					d[2 * i] = r[i];
					d[2 * i + 1] = m[i];
				}
			}
		}

		public static int[] ConvertToInteger(double[] values)
		{
			int[] result = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
				result[i] = (int)System.Math.Round(values[i]);
			return result;
		}

		public static double[] ConvertToDouble(int[] values)
		{
			double[] result = new double[values.Length];
			for (int i = 0; i < values.Length; i++)
				result[i] = values[i];
			return result;
		}

		public static double Sum(ref double data, int low_bin, int high_bin)
		{
			double sum = 0;
			fixed (double* d = &data)
			{
				for (int i = low_bin; i <= high_bin; i++)
					sum += d[i];
			}
			return sum;
		}

		#endregion
		#region Magnitude, phase and dB

		public static void Mag(ref double dest, ref double re, ref double im, int n)
		{
			fixed (double* d = &dest, r = &re, m = &im)
			{
				for (int i = 0; i < n; i++)
					d[i] = System.Math.Sqrt(r[i] * r[i] + m[i] * m[i]);
			}
		}

		/// <summary>
		/// Phase of each sample, in degrees if degrees is 1, else in radians.
		/// </summary>
		public static void Phase(ref double dest, ref double re, ref double im, int n, short degrees)
		{
			fixed (double* d = &dest, r = &re, m = &im)
			{
				for (int i = 0; i < n; i++)
					d[i] = System.Math.Atan2(m[i], r[i]) * ((degrees == 1) ? 180 / System.Math.PI : 1);
			}
		}

		/// <summary>
		/// 20·log10|x| of each value (amplitudes).
		/// </summary>
		public static void dB(ref double dest, ref double src, int n)
		{
			fixed (double* d = &dest, s = &src)
			{
				for (int i = 0; i < n; i++)
					d[i] = 20 * System.Math.Log10(System.Math.Abs(s[i]));
			}
		}

		/// <summary>
		/// 10·log10|x| of each value (powers).
		/// </summary>
		public static void dB2(ref double dest, ref double src, int n)
		{
			fixed (double* d = &dest, s = &src)
			{
				for (int i = 0; i < n; i++)
					d[i] = dB2(s[i]);
			}
		}

		public static double dB2(double value)
		{
			return 10 * System.Math.Log10(System.Math.Abs(value));
		}

		#endregion
		#region Bins and frequencies

		/// <summary>
		/// The bin held within the bins of a spectrum of the given length: 0..N/2 for real data,
		/// 0..N-1 for complex data.
		/// </summary>
		public static int LimitBin(int data_type, int bin, int length)
		{
			int high = (data_type == 0) ? length / 2 : length - 1;
			return (bin < 0) ? 0 : ((bin > high) ? high : bin);
		}

		public static int FrequencyToBin(int data_type, double frequency, int length, double fs)
		{
			return (int)System.Math.Round(frequency * length / fs) + ((data_type == 0) ? 0 : length / 2);
		}

		public static double BinToFrequency(int data_type, int bin, int length, double fs)
		{
			return (bin - ((data_type == 0) ? 0 : length / 2)) * fs / length;
		}

		/// <summary>
		/// The frequency a sampled tone shows at: folded into 0..fs/2 for real data, wrapped into
		/// -fs/2..fs/2 for complex data.
		/// </summary>
		public static double AliasFrequency(int data_type, double frequency, double fs)
		{
			double f = frequency - fs * System.Math.Floor(frequency / fs);
			if (data_type == 0)
				return (f > fs / 2) ? fs - f : f;
			return (f >= fs / 2) ? f - fs : f;
		}

		public static int IsFrequencyInBand(double frequency, double low, double high)
		{
			return (frequency >= low && frequency <= high) ? 1 : 0;
		}

		#endregion
		#region FFT metrics

		/// <summary>
		/// The group around the largest bin outside the count given groups and outside ssb bins of
		/// DC.
		/// </summary>
		public static BinGroup FundamentalBins(ref double data, int length, int data_type, int ssb, double fs, ref BinGroup bins, int count)
		{
			int dc = FrequencyToBin(data_type, 0, length, fs);
			fixed (double* d = &data)
			fixed (BinGroup* g = &bins)
			{
				int peak = _Peak(d, LimitBin(data_type, 0, length), LimitBin(data_type, length, length), g, count, dc, ssb);
				return _Group(data_type, peak, ssb, length, BinToFrequency(data_type, peak, length, fs));
			}
		}

		/// <summary>
		/// The group around the largest bin from low_bin to high_bin outside the count given groups.
		/// </summary>
		public static BinGroup WorstOtherBins(ref double data, int length, int data_type, int ssb, double fs, int low_bin, int high_bin, ref BinGroup bins, int count)
		{
			fixed (double* d = &data)
			fixed (BinGroup* g = &bins)
			{
				int peak = _Peak(d, low_bin, high_bin, g, count, -1, -1);
				return _Group(data_type, peak, ssb, length, BinToFrequency(data_type, peak, length, fs));
			}
		}

		/// <summary>
		/// The group of ssb bins on each side of the bin of frequency.
		/// </summary>
		public static BinGroup FrequencyBins(ref double data, int length, int data_type, int ssb, double fs, double frequency)
		{
			return _Group(data_type, LimitBin(data_type, FrequencyToBin(data_type, frequency, length, fs), length), ssb, length, frequency);
		}

		/// <summary>
		/// Sets the power of the group: its bins less the average bin noise over them, and at
		/// least one bin of noise.
		/// </summary>
		public static void Power(ref double data, ref BinGroup bins, double avg_bin_noise)
		{
			double power = Sum(ref data, bins.LowBin, bins.HighBin) - avg_bin_noise * (bins.HighBin - bins.LowBin + 1);
			bins.Power = (power > 0) ? power : avg_bin_noise;
		}

		/// <summary>
		/// Cuts the bins of the group out of the spectrum (sets them to 0).
		/// </summary>
		public static void RemoveBins(ref double data, int length, int data_type, ref BinGroup bins)
		{
			fixed (double* d = &data)
			{
				for (int i = bins.LowBin; i <= bins.HighBin; i++)
					d[i] = 0;
			}
		}

		/// <summary>
		/// Noise of the bins from low_bin to high_bin outside the count given groups.
		/// </summary>
		public static NoiseCalc CalculateNoise(ref double data, int low_bin, int high_bin, ref BinGroup bins, int count)
		{
			NoiseCalc nc = new NoiseCalc();
			fixed (double* d = &data)
			fixed (BinGroup* g = &bins)
			{
				for (int i = low_bin; i <= high_bin; i++)
				{
					if (!_InGroups(i, g, count))
					{
						nc.NoisePower += d[i];
						nc.NumNoiseBins++;
					}
				}
			}
			nc.AvgBinNoise = (nc.NumNoiseBins > 0) ? nc.NoisePower / nc.NumNoiseBins : 0;
			return nc;
		}

		/// <summary>
		/// Ratio of signal power to noise power.
		/// </summary>
		public static double NcSNR(ref NoiseCalc nc, double signal_power)
		{
			return signal_power / nc.NoisePower;
		}

		/// <summary>
		/// Ratio of signal power to noise and distortion power.
		/// </summary>
		public static double NcSINAD(ref NoiseCalc nc, double signal_power, double thd)
		{
			return signal_power / (nc.NoisePower + thd);
		}

		/// <summary>
		/// Total power of the count given (harmonic) groups.
		/// </summary>
		public static double THD(ref BinGroup bins, int count)
		{
			double sum = 0;
			fixed (BinGroup* g = &bins)
			{
				for (int i = 0; i < count; i++)
					sum += g[i].Power;
			}
			return sum;
		}

		/// <summary>
		/// Ratio of signal power to the largest spur from low_bin to high_bin outside the count
		/// given groups; the spur is the power of the bins within ssb of its peak, less noise.
		/// </summary>
		public static double SFDR(ref double data, int low_bin, int high_bin, ref BinGroup bins, int count, double signal_power, double avg_bin_noise, int ssb)
		{
			double spur = 0;
			fixed (double* d = &data)
			fixed (BinGroup* g = &bins)
			{
				int peak = _Peak(d, low_bin, high_bin, g, count, -1, -1);
				for (int i = System.Math.Max(low_bin, peak - ssb); i <= System.Math.Min(high_bin, peak + ssb); i++)
				{
					if (!_InGroups(i, g, count))
						spur += d[i] - avg_bin_noise;
				}
			}
			return signal_power / ((spur > 0) ? spur : avg_bin_noise);
		}

		static int _Peak(double* d, int low_bin, int high_bin, BinGroup* g, int count, int skip_bin, int skip_width)
		{
			int peak = low_bin;
			double max = double.NegativeInfinity;
			for (int i = low_bin; i <= high_bin; i++)
			{
				if (d[i] > max && !_InGroups(i, g, count) && System.Math.Abs(i - skip_bin) > skip_width)
				{
					max = d[i];
					peak = i;
				}
			}
			return peak;
		}

		static bool _InGroups(int bin, BinGroup* g, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (bin >= g[i].LowBin && bin <= g[i].HighBin)
					return true;
			}
			return false;
		}

		static BinGroup _Group(int data_type, int bin, int ssb, int length, double frequency)
		{
			BinGroup bg = new BinGroup();
			bg.BinLoc = bin;
			bg.LowBin = LimitBin(data_type, bin - ssb, length);
			bg.HighBin = LimitBin(data_type, bin + ssb, length);
			bg.Frequency = frequency;
			return bg;
		}

		#endregion
		#region Number formats

		/// <summary>
		/// Decodes each align-bit word from the number format to a signed value (only if convert
		/// is set); with weight set it is scaled to full scale +/- 1.
		/// </summary>
		public static void ConvertToSigned(ref double dest, ref double src, int n, int res, int align, int number_format, ushort convert, ushort weight)
		{
			int shift = _Shift(res, align);
			fixed (double* d = &dest, s = &src)
			{
				for (int i = 0; i < n; i++)
				{
					long word = (long)System.Math.Round(s[i]) >> shift;
					long value = (number_format == (int)NumberFormat.Signed) ? word : word & _Mask(res);
					if (convert != 0)
						value = _ToSigned(value, res, number_format);
					d[i] = (weight != 0) ? value / (double)(1L << (res - 1)) : value;
				}
			}
		}

		/// <summary>
		/// The reverse of ConvertToSigned: encodes signed values into align-bit words of the number
		/// format.
		/// </summary>
		public static void ConvertFromSigned(ref double dest, ref double src, int n, int res, int align, int number_format, ushort convert, ushort weight)
		{
			int shift = _Shift(res, align);
			fixed (double* d = &dest, s = &src)
			{
				for (int i = 0; i < n; i++)
				{
					long value = (long)System.Math.Round((weight != 0) ? s[i] * (1L << (res - 1)) : s[i]);
					if (convert != 0)
						value = _FromSigned(value, res, number_format);
					d[i] = value * (double)(1L << shift);
				}
			}
		}

		/// <summary>
		/// Re-encodes res-bit codes from one number format to another.
		/// </summary>
		public static void ConvertNumberFormat(ref int dest, ref int src, int n, int res, int from_format, int to_format)
		{
			fixed (int* d = &dest, s = &src)
			{
				for (int i = 0; i < n; i++)
				{
					long code = (from_format == (int)NumberFormat.Signed) ? s[i] : s[i] & _Mask(res);
					d[i] = (int)_FromSigned(_ToSigned(code, res, from_format), res, to_format);
				}
			}
		}

		/// <summary>
		/// Counts each sample's align-bit code into a histogram of 2^align bins (cleared first if
		/// clear is set).
		/// </summary>
		public static void Histogram(ref int hist, ref int data, int n, int align, int clear)
		{
			long mask = _Mask(align);
			fixed (int* h = &hist, s = &data)
			{
				if (clear != 0)
				{
					for (int i = 0; i <= mask; i++)
						h[i] = 0;
				}
				for (int i = 0; i < n; i++)
					h[s[i] & mask]++;
			}
		}

		/// <summary>
		/// Turns a histogram of 2^align raw codes into one of the res-bit values in the number
		/// format, ordered from the most negative value; dest holds min(src_length, 2^res) bins.
		/// </summary>
		public static void HistFormat(ref int dest, ref int src, int src_length, int res, int align, int number_format)
		{
			int shift = _Shift(res, align);
			long half = 1L << (res - 1);
			int format = (number_format == (int)NumberFormat.Signed) ? (int)NumberFormat.TwosComplement : number_format;
			int dest_length = (int)System.Math.Min(src_length, 1L << res);
			fixed (int* d = &dest, s = &src)
			{
				for (int i = 0; i < dest_length; i++)
					d[i] = 0;
				for (int i = 0; i < System.Math.Min(src_length, 1L << align); i++)
				{
					long code = (i >> shift) & _Mask(res);
					// Sign-magnitude bins stay in code order: the negative codes follow the positive ones.
					long bin = (format == (int)NumberFormat.SignedMagnitude) ? code : _ToSigned(code, res, format) + half;
					if (bin < dest_length)
						d[bin] += s[i];
				}
			}
		}

		static int _Shift(int res, int align)
		{
			return (align > res) ? align - res : 0;
		}

		static long _Mask(int bits)
		{
			return (1L << bits) - 1;
		}

		static long _ToSigned(long code, int res, int number_format)
		{
			long half = 1L << (res - 1);
			switch ((NumberFormat)number_format)
			{
				case NumberFormat.OffsetBinary:
					return code - half;
				case NumberFormat.GrayCode:
					for (long s = code >> 1; s != 0; s >>= 1)
						code ^= s;
					goto case NumberFormat.TwosComplement;
				case NumberFormat.TwosComplement:
					return (code >= half) ? code - 2 * half : code;
				case NumberFormat.SignedMagnitude:
					return (code >= half) ? half - code : code;
				default:
					return code;
			}
		}

		static long _FromSigned(long value, int res, int number_format)
		{
			long half = 1L << (res - 1);
			switch ((NumberFormat)number_format)
			{
				case NumberFormat.OffsetBinary:
					return (value + half) & _Mask(res);
				case NumberFormat.TwosComplement:
					return value & _Mask(res);
				case NumberFormat.GrayCode:
					value &= _Mask(res);
					return value ^ (value >> 1);
				case NumberFormat.SignedMagnitude:
					return (value < 0) ? half - value : value;
				default:
					return value;
			}
		}

		#endregion
		#region Logic, averaging and peak hold

		/// <summary>
		/// One logic-analyser trace: low_bit plus scale times the bits low_bit..high_bit of each
		/// nbits-bit sample, as a fraction of their full value.
		/// </summary>
		public static void GetBitForLA(ref double dest, ref int src, int n, int nbits, int low_bit, int high_bit, double scale)
		{
			long field = _Mask(high_bit - low_bit + 1);
			fixed (double* d = &dest)
			fixed (int* s = &src)
			{
				for (int i = 0; i < n; i++)
					d[i] = low_bit + scale * (((s[i] & _Mask(nbits)) >> low_bit) & field) / field;
			}
		}

		/// <summary>
		/// Adds (direction 1) or removes (direction -1) the input in a running average of count
		/// inputs; a count of max_count or more starts a new average. Returns the new count.
		/// </summary>
		public static int RunningAverage(ref double mem, ref double src, int n, int count, int max_count, int complex, int mode, int direction)
		{
			if (count >= max_count)
				count = 0;
			bool magnitude = complex != 0 && mode == (int)APHMode.APHM_ABSOLUTE;
			fixed (double* m = &mem, s = &src)
			{
				for (int i = 0; i < ((complex != 0) ? 2 * n : n); i++)
					m[i] += direction * (_Value(s, i, magnitude) - m[i]) / (count + 1);
			}
			return count + 1;
		}

		/// <summary>
		/// Keeps the largest of each sample (by magnitude for complex data); a count of max_count or
		/// more starts again from the input. Returns the new count.
		/// </summary>
		public static int PeakHold(ref double mem, ref double src, int n, int count, int max_count, int complex, int mode)
		{
			if (count >= max_count)
				count = 0;
			bool magnitude = complex != 0 && mode == (int)APHMode.APHM_ABSOLUTE;
			int width = (complex != 0) ? 2 : 1;
			fixed (double* m = &mem, s = &src)
			{
				for (int i = 0; i < n * width; i += width)
				{
					if (count == 0 || _Size(s, i, width) > _Size(m, i, width))
					{
						for (int k = i; k < i + width; k++)
							m[k] = _Value(s, k, magnitude);
					}
				}
			}
			return count + 1;
		}

		static double _Value(double* s, int i, bool magnitude)
		{
			if (!magnitude)
				return s[i];
			return (i % 2 == 0) ? System.Math.Sqrt(s[i] * s[i] + s[i + 1] * s[i + 1]) : 0;
		}

		static double _Size(double* s, int i, int width)
		{
			return (width == 1) ? s[i] : s[i] * s[i] + s[i + 1] * s[i + 1];
		}

		#endregion
	}
}
