/*
 * Contract for opening and saving items of any type. The overloads differ only in whether they
 * take progress reporting, cancellation, both or neither. Opening a sequence yields an array of
 * results and opening one item yields a single result, while the forms without TResult return a
 * plain Task. Any extra arguments travel as params object[] to whatever handler does the work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IItemHandler
    {
        /// <summary>
        /// Sequence overloads for opening. TResult must be a reference type, so a missing result
        /// can be represented as null.
        /// </summary>
        Task OpenAsync<T>(IEnumerable<T> items, params object[] parameters);
        Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, params object[] parameters) where TResult : class;
        Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, params object[] parameters) where TResult : class;
        Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, CancellationToken cancellationToken, params object[] parameters) where TResult : class;
        Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, CancellationToken cancellationToken, params object[] parameters) where TResult : class;

        /// <summary>
        /// Single-item overloads that mirror the sequence ones but return one result instead of an
        /// array.
        /// </summary>
        Task OpenAsync<T>(T item, params object[] parameters);
        Task<TResult> OpenAsync<T, TResult>(T item, params object[] parameters) where TResult : class;
        Task<TResult> OpenAsync<T, TResult>(T item, IProgress<TResult> progress, params object[] parameters) where TResult : class;
        Task<TResult> OpenAsync<T, TResult>(T item, CancellationToken cancellationToken, params object[] parameters) where TResult : class;
        Task<TResult> OpenAsync<T, TResult>(T item, IProgress<TResult> progress, CancellationToken cancellationToken, params object[] parameters) where TResult : class;

        /// <summary>
        /// Saving reports progress as the item type T, because a save produces no result type.
        /// </summary>
        Task SaveAsync<T>(IEnumerable<T> items, IProgress<T> progress, CancellationToken cancellationToken,
                          params object[] parameters);

        Task SaveAsync<T>(IEnumerable<T> items, CancellationToken cancellationToken, params object[] parameters);

        Task SaveAsync<T>(IEnumerable<T> items, IProgress<T> progress, params object[] parameters);

        Task SaveAsync<T>(IEnumerable<T> items, params object[] parameters);
    }
}
