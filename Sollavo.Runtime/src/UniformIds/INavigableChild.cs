/*
 * A navigable child exposes its parent. The out variance on the parent and key types lets a child
 * typed with derived types be used where base types are expected.
 */
using System;
using Sollavo.Core;

namespace Sollavo.Runtime.UniformIds
{
	public interface INavigableChild<out TParentNavigable, TParentKey, out TKey> : INavigable<TKey>, INavigableByUniformId, IIdentifiable<TKey>
		where TParentNavigable : INavigable<TParentKey>
		where TParentKey : IComparable<TParentKey>, IEquatable<TParentKey>
		where TKey : IComparable<TKey>, IEquatable<TKey>
	{
		TParentNavigable Parent { get; }
	}
}
