/*
 * Contract for one pluggable opener: CanOpen says whether it accepts the given items, and
 * OpenAsync opens them with progress and cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{

    public interface IItemOpener
    {
        bool CanOpen<T>(IEnumerable<T> items);
        Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, CancellationToken cancellationToken, params object[] parameters)
            where TResult : class;
    }
}
