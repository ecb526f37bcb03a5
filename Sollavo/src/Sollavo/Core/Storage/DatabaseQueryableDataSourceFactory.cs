/*
 * Hands out queryable data sources that all share the one IDatabase injected by MEF; each Create
 * overload builds a new DatabaseQueryableDataSource, and the overloads differ only in whether an
 * index name and a non-stale results timeout are passed on.
 */
using System;
using System.ComponentModel.Composition;
using Sollavo.Core.Data;

namespace Sollavo.Core.Storage
{
    [Export(typeof(IQueryableDataSourceFactory))]
    public class DatabaseQueryableDataSourceFactory : IQueryableDataSourceFactory
    {
        private readonly IDatabase _database;

        [ImportingConstructor]
        public DatabaseQueryableDataSourceFactory(IDatabase database)
        {
            // Rejecting null here means every source created later holds a non-null database.
            if (database == null) {
                throw new ArgumentNullException(nameof(database), "database is null.");
            }
            _database = database;
        }

        public IQueryableDataSource<T> Create<T>()
        {
            return new DatabaseQueryableDataSource<T>(_database);
        }

        public IQueryableDataSource<T> Create<T>(string index)
        {
            return new DatabaseQueryableDataSource<T>(_database, index);
        }

        public IQueryableDataSource<T, TIndexShape> Create<T, TIndexShape>(string index, TimeSpan? nonStaleResultsTimeout = null)
        {
            return new DatabaseQueryableDataSource<T, TIndexShape>(_database, index, nonStaleResultsTimeout);
        }
    }
}
