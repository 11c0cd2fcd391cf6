using System;

namespace ResultsBlockControls
{
	/// <summary>
	/// Formats numbers in the base named by the format text ("2", "10" or "16"); other formats
	/// are passed to the value's own formatting.
	/// </summary>
	public class BaseFormatter : IFormatProvider, ICustomFormatter
	{
		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if ((format == "16" || format == "2") && arg is IConvertible)
				return Convert.ToString(Convert.ToInt64(arg), Convert.ToInt32(format)).ToUpper();
			if (format == "10")
				format = null;
			return arg is IFormattable ? ((IFormattable)arg).ToString(format, null) : Convert.ToString(arg);
		}
	}
}
