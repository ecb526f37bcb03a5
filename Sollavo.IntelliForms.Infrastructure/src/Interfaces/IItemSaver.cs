/*
 * Contract for one pluggable saver: CanSave says whether it accepts the items, and SaveAsync
 * stores them with progress and cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IItemSaver
    {
        bool CanSave<T>(IEnumerable<T> items);

        Task SaveAsync<T>(IEnumerable<T> items, IProgress<T> progress, CancellationToken cancellationToken,
                          params object[] parameters);
    }
}
