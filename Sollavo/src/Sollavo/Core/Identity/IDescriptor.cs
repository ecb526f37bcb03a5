using Sollavo.Core.Metadata;

namespace Sollavo.Core.Identity
{
	/// <summary>
	/// Describes a stored item without loading it: its id and its metadata.
	/// </summary>
	public interface IDescriptor<out TId> : IIdentifiable<TId>, IHasMetadata
	{
	}
}
