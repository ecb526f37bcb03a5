/*
 * Declares loads by ValueType or string id, singly, as params or as a sequence, plus queries and
 * per-session settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Data
{
    /// <summary>
    /// A unit of work over an IDatabase: stores and deletes take effect on SaveChanges.
    /// </summary>
    public interface IDatabaseSession : IDisposable
    {
        void Delete(object entity);

        T[] Load<T>(IEnumerable<ValueType> ids);
        T[] Load<T>(params ValueType[] ids);
        T Load<T>(ValueType id);
        T[] Load<T>(IEnumerable<string> ids);
        T[] Load<T>(params string[] ids);
        T Load<T>(string id);

        IQueryable<T> Query<T>();
        /// <summary>
        /// The Query overloads differ in how stale results may be: waiting up to a timeout, as of a
        /// point in time, or on a named index with an optional timeout that defaults to null.
        /// </summary>
        IQueryable<T> Query<T>(TimeSpan waitForNonStaleResultsAsOfNowTimeout);
        IQueryable<T> Query<T>(DateTime waitForNonStaleResultsAsOf);
        IQueryable<T> Query<T>(string indexName, TimeSpan? waitForNonStaleResultsAsOfNowTimeout = default(TimeSpan?));

        void SaveChanges();

        void Store(object entity, string id);
        void Store(object entity);

        int MaxNumberOfRequestsPerSession { get; set; }
        bool UseOptimisticConcurrency { get; set; }
    }
}
