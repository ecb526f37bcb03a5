/*
 * Declares an asynchronous session: loads by ValueType or string id, singly, as params or as a
 * sequence, with stores and saving returning Tasks while Delete and Query do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sollavo.Core.Data
{
    /// <summary>
    /// The asynchronous counterpart of IDatabaseSession.
    /// </summary>
    public interface IAsyncDatabaseSession : IDisposable
    {
        void Delete(object entity);

        Task<T[]> LoadAsync<T>(IEnumerable<ValueType> ids);
        Task<T[]> LoadAsync<T>(params ValueType[] ids);
        Task<T> LoadAsync<T>(ValueType id);
        Task<T[]> LoadAsync<T>(IEnumerable<string> ids);
        Task<T[]> LoadAsync<T>(params string[] ids);
        Task<T> LoadAsync<T>(string id);

        IQueryable<T> Query<T>();
        IQueryable<T> Query<T>(string indexName);

        Task SaveChangesAsync();

        Task StoreAsync(object entity, string id);
        Task StoreAsync(object entity);

        /// <summary>
        /// These are the same two settings the synchronous session declares.
        /// </summary>
        int MaxNumberOfRequestsPerSession { get; set; }
        bool UseOptimisticConcurrency { get; set; }
    }
}
