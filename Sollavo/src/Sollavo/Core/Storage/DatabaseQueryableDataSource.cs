/*
 * Closes the two-parameter database data source over a single type T; the shorter constructor
 * passes an empty index name.
 */
using Sollavo.Core.Data;

namespace Sollavo.Core.Storage
{
    public class DatabaseQueryableDataSource<T> : DatabaseQueryableDataSource<T, T>, IQueryableDataSource<T>
    {
        public DatabaseQueryableDataSource(IDatabase database, string indexName) : base(database, indexName)
        {
        }

        public DatabaseQueryableDataSource(IDatabase database) : this(database, string.Empty)
        {
        }
    }
}
