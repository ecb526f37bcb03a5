using Sollavo.Core;

namespace Sollavo.Runtime.UniformIds
{
	/// <summary>
	/// A node of the navigable model, known by its key: it can be walked by uniform id and
	/// identified by TKey within its parent.
	/// </summary>
	public interface INavigable<out TKey> : INavigableByUniformId, IIdentifiable<TKey>
	{
	}
}
