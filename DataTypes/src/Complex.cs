using System;

namespace DataTypes
{
	/// <summary>
	/// A complex number I + jQ that formats its parts with an optional format and provider.
	/// </summary>
	public class Complex
	{
		private double mI;
		private double mQ;
		private string mFormat;
		private IFormatProvider mFormatInfo;

		public Complex(double i, double q) : this(i, q, null, null)
		{
		}

		public Complex(double i, double q, string format, IFormatProvider formatInfo)
		{
			mI = i;
			mQ = q;
			mFormat = format;
			mFormatInfo = formatInfo;
		}

		public double I
		{
			get { return mI; }
			set { mI = value; }
		}

		public double Q
		{
			get { return mQ; }
			set { mQ = value; }
		}

		public double IValue
		{
			get { return mI; }
		}

		public double QValue
		{
			get { return mQ; }
		}

		public string IValueString
		{
			get { return FormatPart(mI); }
		}

		public string QValueString
		{
			get { return FormatPart(mQ); }
		}

		/// <summary>
		/// Multiplies this number by c in place.
		/// </summary>
		public void Multiply(Complex c)
		{
			double i = mI * c.mI - mQ * c.mQ;
			mQ = mI * c.mQ + mQ * c.mI;
			mI = i;
		}

		public static Complex Multiply(Complex a, Complex b)
		{
			Complex ret = new Complex(a.mI, a.mQ, a.mFormat, a.mFormatInfo);
			ret.Multiply(b);
			return ret;
		}

		public static Complex Exp(Complex c)
		{
			double m = System.Math.Exp(c.mI);
			return new Complex(m * System.Math.Cos(c.mQ), m * System.Math.Sin(c.mQ), c.mFormat, c.mFormatInfo);
		}

		/// <summary>
		/// "I" when Q is zero, else "I + Qj" or "I - Qj".
		/// </summary>
		public override string ToString()
		{
			if (mQ == 0)
				return FormatPart(mI);
			return FormatPart(mI) + (mQ < 0 ? " - " : " + ") + FormatPart(System.Math.Abs(mQ)) + "j";
		}

		private string FormatPart(double value)
		{
			if (mFormat == null)
				return value.ToString(mFormatInfo);
			return String.Format(mFormatInfo, "{0:" + mFormat + "}", value);
		}
	}
}
