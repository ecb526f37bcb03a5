/*
 * Two filter query modes with explicit values; the first is the default zero.
 */
namespace SOLLAVO.Core.Linq
{
	public enum FilterQueryType
	{
		ChildrenAndSimpleProperties = 0,
		ParentAndComputedProperties = 1,
	}
}
