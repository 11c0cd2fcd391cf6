/*
 * Holds a fixed string key and value and formats them as "key = value", or as "key, value" when
 * the format starts with "csv". Subclasses can override GetValue to change what Value and
 * ToString() show.
 */
using System;

namespace Collections
{
	/// <summary>
	/// Summary description for KeyValuePair.
	/// </summary>
	public class KeyValuePair: IFormattable
	{
		private string mKey;
		private string mValue;

		public KeyValuePair(string Key, string Value)
		{
			mKey = Key;
			mValue = Value;
		}

		public string Key
		{
			get {return mKey;}	
		}

		public string SimpleValue
		{
			get {return mValue;}
		}
		
		/// <summary>
		/// Value passes the stored text through GetValue, while SimpleValue always returns it
		/// unchanged.
		/// </summary>
		public string Value
		{
			get {return GetValue(mValue);}
		}

		protected virtual string GetValue(string BaseValue) 
		{
			return BaseValue;			
		}

		public override string ToString()
		{
			return Key + " = " + Value;
		}

		public virtual string ToString(string format, IFormatProvider formatProvider)
		{
			// For "csvN" the "csv" part is removed and the rest, here "N", is applied to the
			// value. With a null formatProvider that leftover format is ignored.
			if (format != null && format.StartsWith("csv"))
			{
				format = format.Replace("csv","");
				if (formatProvider == null)
				{
					return string.Format("{0}, {1}", mKey, mValue);
				}
				else
				{
					return string.Format(formatProvider, "{0}, {1:" + format + "}", mKey, mValue);
				}
			}
			else
			{
				if (formatProvider == null)
				{
					return string.Format("{0} = {1}", mKey, mValue);
				}
				else
				{
					return string.Format(formatProvider, "{0} = {1:" + format + "}", mKey, mValue);
				}
			}
		}
	}
}
