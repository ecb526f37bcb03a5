/*
 * Contract for entities exposing a query-string id and a composite key of type TKey.
 */
namespace SOLLAVO.Core.Common.Entities
{
    public interface IMyEntity<TKey>
    {
        string IdQueryString { get; }

        TKey CompositeKey { get; }
    }
}
