using System;

namespace Sollavo.Core.Data
{
    /// <summary>
    /// A document store: sessions load, query and store documents by id, and Changes reports
    /// document and index changes.
    /// </summary>
    public interface IDatabase : IDisposable
    {
        IDatabaseSession OpenSession();
        IAsyncDatabaseSession OpenAsyncSession();

        /// <summary>
        /// While the returned handle is held, reads bypass any aggressive cache.
        /// </summary>
        IDisposable DisableAggressiveCaching();
        IDisposable AggressivelyCacheFor(TimeSpan cacheDuration);

        IDatabaseChanges Changes();

        string Url { get; }
        string Identifier { get; }
        bool IsDisposed { get; }
    }
}
