/*
 * Internal, read-only pair of flags: whether an entity can be recycled and whether it has been.
 */
namespace SOLLAVO.Core.Entities
{
	interface IRecyclableEntityInfo
	{
		bool IsRecyclable { get; }
		bool IsRecycled { get; }
	}
}
