/*
 * Enumerates filter combination modes: OR, AND, MASK and none.
 */
namespace RALDAREN.Signal.Analysis
{
	public enum FilterType
	{
		OR,
		AND,
		MASK,
		NONE
	}
}
