/*
 * Dispatches open and save requests to pluggable handlers that MEF collects. Every overload
 * funnels into one of three core methods, passing null progress and CancellationToken.None where
 * the caller gave none. The core open for a sequence asks each lazily created opener whether it
 * can open the items and delegates to the first one that can. The single-item open wraps the item
 * in a one-element array, runs that sequence path and returns the first result. Saving picks the
 * first saver that accepts the items in the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    /// <summary>
    /// Exported under the IItemHandler contract, so MEF importers of that interface receive this
    /// dispatcher.
    /// </summary>
    [Export(typeof(IItemHandler))]
    public class ItemHandler : IItemHandler
    {
        /// <summary>
        /// The openers and savers stay uncreated until a dispatch reads Value. The order of these
        /// sequences decides which handler wins when several accept the same items.
        /// </summary>
        private readonly IEnumerable<Lazy<IItemOpener>> _itemOpeners;
        private readonly IEnumerable<Lazy<IItemSaver>> _itemSavers;

        /// <summary>
        /// MEF calls this constructor with every exported IItemOpener and IItemSaver. If a sequence
        /// is empty, every open or save of that kind throws, because no handler can match.
        /// </summary>
        [ImportingConstructor]
        public ItemHandler(
            [ImportMany] IEnumerable<Lazy<IItemOpener>> itemOpeners,
            [ImportMany] IEnumerable<Lazy<IItemSaver>> itemSavers)
        {
            _itemOpeners = itemOpeners;
            _itemSavers = itemSavers;
        }

        /// <summary>
        /// An open without a result reuses the core sequence path with object as TResult. The
        /// results array is still produced, but the caller only sees a Task.
        /// </summary>
        public Task OpenAsync<T>(IEnumerable<T> items, params object[] parameters)
        {
            return OpenAsync<T, object>(items, (IProgress<object>)null, (CancellationToken)CancellationToken.None, parameters);
        }

        public Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, params object[] parameters) where TResult : class
        {
            return OpenAsync<T, TResult>(items, (IProgress<TResult>)null, (CancellationToken)CancellationToken.None, parameters);
        }

        public Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, params object[] parameters) where TResult : class
        {
            return OpenAsync<T, TResult>(items, progress, (CancellationToken)CancellationToken.None, parameters);
        }

        public Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, CancellationToken cancellationToken, params object[] parameters) where TResult : class
        {
            return OpenAsync<T, TResult>(items, (IProgress<TResult>)null, (CancellationToken)cancellationToken, parameters);
        }

        /// <summary>
        /// This is the core sequence open, and every other sequence overload ends here.
        /// </summary>
        public Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, CancellationToken cancellationToken, params object[] parameters) where TResult : class
        {
            // Reading Value creates each opener as it is tested, so openers tested before the
            // first match are also instantiated. The same items instance goes to each CanOpen call
            // and then to OpenAsync, and no copy is made here.
            var itemOpener = _itemOpeners.FirstOrDefault(opener => opener.Value.CanOpen(items));
            if (itemOpener == null)
            {
                // No opener accepted the items. For T = string, the message reads "No handler
                // registered for items of type String" and the caption is "Error".
                throw new OpenException($"No handler registered for items of type {typeof(T).Name}", "Error");
            }

            // The opener's task is returned without being awaited, so its faults appear when the
            // caller awaits the task.
            return itemOpener.Value.OpenAsync(items, progress, cancellationToken, parameters);
        }

        /// <summary>
        /// A single-item open without a result goes through the TResult overload with object, so
        /// the caller never sees the first result.
        /// </summary>
        public Task OpenAsync<T>(T item, params object[] parameters)
        {
            return OpenAsync<T, object>(item, parameters);
        }

        public Task<TResult> OpenAsync<T, TResult>(T item, params object[] parameters) where TResult : class
        {
            return OpenAsync<T, TResult>(item, (IProgress<TResult>)null, (CancellationToken)CancellationToken.None, parameters);
        }

        public Task<TResult> OpenAsync<T, TResult>(T item, IProgress<TResult> progress, params object[] parameters) where TResult : class
        {
            return OpenAsync<T, TResult>(item, progress, (CancellationToken)CancellationToken.None, parameters);

        }

        public Task<TResult> OpenAsync<T, TResult>(T item, CancellationToken cancellationToken, params object[] parameters) where TResult : class
        {
            return OpenAsync<T, TResult>(item, (IProgress<TResult>)null, (CancellationToken)cancellationToken, parameters);
        }

        /// <summary>
        /// This is the core single-item open. The item becomes a one-element array and follows the
        /// sequence path, including the opener lookup and its OpenException.
        /// </summary>
        public async Task<TResult> OpenAsync<T, TResult>(T item, IProgress<TResult> progress, CancellationToken cancellationToken, params object[] parameters) where TResult : class
        {
            var results = await OpenAsync<T, TResult>(new[] { item }, (IProgress<TResult>)progress, (CancellationToken)cancellationToken, parameters);
            // If the opener returns an empty array, this yields null. If it returns [a, b] for the
            // one item, only a comes back.
            return results.FirstOrDefault();
        }

        /// <summary>
        /// This is the core save, and the other three save overloads supply null progress,
        /// CancellationToken.None or both and end here.
        /// </summary>
        public Task SaveAsync<T>(IEnumerable<T> items, IProgress<T> progress, CancellationToken cancellationToken, params object[] parameters)
        {
            // The same first-match rule as opening applies, and each saver tested is instantiated
            // along the way.
            var saver = _itemSavers.FirstOrDefault(opener => opener.Value.CanSave(items));
            if (saver == null)
            {
                // Unlike opening, a missing saver raises ArgumentException rather than
                // OpenException, so handlers that only catch OpenException will not see it.
                throw new ArgumentException("Could not save items of type " + typeof(T).Name);
            }

            return saver.Value.SaveAsync(items, progress, cancellationToken, parameters);
        }

        public Task SaveAsync<T>(IEnumerable<T> items, CancellationToken cancellationToken, params object[] parameters)
        {
            return SaveAsync(items, null, cancellationToken, parameters);
        }

        public Task SaveAsync<T>(IEnumerable<T> items, IProgress<T> progress, params object[] parameters)
        {
            return SaveAsync(items, progress, CancellationToken.None, parameters);
        }

        public Task SaveAsync<T>(IEnumerable<T> items, params object[] parameters)
        {
            return SaveAsync(items, null, CancellationToken.None, parameters);
        }
    }
}
