using Collections;

namespace DataAnalysis
{
	/// <summary>
	/// A result with its unit; Value shows the unit after the number, SimpleValue the number alone.
	/// </summary>
	public class KeyValueUnit : KeyValuePair
	{
		private string _unit;

		public KeyValueUnit(string key, string value, string unit) : base(key, value)
		{
			_unit = unit;
		}

		public string Unit
		{
			get {return _unit;}
		}

		protected override string GetValue(string BaseValue)
		{
			return (_unit == null || _unit.Length == 0) ? BaseValue : BaseValue + " " + _unit;
		}
	}
}
