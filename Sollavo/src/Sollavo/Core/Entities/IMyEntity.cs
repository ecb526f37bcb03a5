/*
 * Generic entity contract exposing a key of type TKey and a read-only query-string identifier.
 */
using SOLLAVO.Core.Entities.Base;

namespace SOLLAVO.Core.Entities
{
	public interface IMyEntity<TKey>
	{
		string IdQueryString { get; }
		TKey CompositeKey { get; }
	}
}
