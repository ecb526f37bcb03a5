using Sollavo.Core;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// The stored details of one form or profile: metadata values under the keys of
	/// <see cref="FormDescriptor"/> or <see cref="ProfileDescriptor"/>, identified by Id, the
	/// stored item's name.
	/// </summary>
	public interface IFormDescriptor : IMetadata, IIdentifiable<string>
	{
	}
}
