/*
 * Factory that rejects a null inner repository and wraps it in a CachingStoredItemRepository<T>,
 * letting callers omit the type argument because it is inferred from inner.
 */
using System;
using System.Collections.Concurrent;
using NLog;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Concurrency;

namespace Sollavo.Core.Storage
{
    public static class CachingStoredItemRepository
    {
        public static CachingStoredItemRepository<T> Create<T>(
            IStoredItemRepository<T> inner) where T : IMetadataItemProvider
        {
            // Checked here so the wrapper is never built around null.
            if (inner == null)
            {
                throw new ArgumentNullException(nameof(inner), "inner is null.");
            }

            return new CachingStoredItemRepository<T>(inner);
        }
    }
}
