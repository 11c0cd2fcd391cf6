/*
 * Declares one method that returns a KeyValueCollection built for a given precision.
 */
namespace Collections
{
	public interface IKeyValueProvider
	{
		Collections.KeyValueCollection GetKeyValuePairs(int precision);
	}
}
