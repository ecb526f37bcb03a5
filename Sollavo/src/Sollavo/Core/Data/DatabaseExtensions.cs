/*
 * Streams every result of a query out of a database session as an IObservable, paging through it
 * in batches instead of reading it in one request. The public QueryAll overloads validate their
 * arguments and build an IQueryable, either from a LINQ shaping function or from a named index.
 * They pass it with the session to QueryAllInternal. That method counts the results, raises the
 * session's request allowance by the expected number of batches, then emits items batch by batch
 * from a started task until the end, an error or disposal of the subscription.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Sollavo.Core.Data
{
	

	public static class DatabaseExtensions
    {
        /// <summary>
        /// A null query becomes the identity function, so every document of type T is streamed.
        /// </summary>
        public static IObservable<T> QueryAll<T>(this IDatabaseSession session, string nameOfLeadThatHasApprovedUsageOfThisTerribleIdea, Func<IQueryable<T>, IQueryable<T>> query = null, TimeSpan? waitForNonStaleResultsAsOfNowTimeout = null)
        {
            return QueryAll<T, T>(session, nameOfLeadThatHasApprovedUsageOfThisTerribleIdea, query ?? (q => q), waitForNonStaleResultsAsOfNowTimeout);
        }

        public static IObservable<TResult> QueryAll<T, TResult>(this IDatabaseSession session, string nameOfLeadThatHasApprovedUsageOfThisTerribleIdea, Func<IQueryable<T>, IQueryable<TResult>> query, TimeSpan? waitForNonStaleResultsAsOfNowTimeout = null)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session), $"{nameof(session)} is null.");
            if (query == null)
                throw new ArgumentNullException(nameof(query), $"{nameof(query)} is null.");
            // A null, empty or whitespace-only nameOfLeadThatHasApprovedUsageOfThisTerribleIdea
            // fails before any query is built or counted.
            if (string.IsNullOrWhiteSpace(nameOfLeadThatHasApprovedUsageOfThisTerribleIdea))
                throw new InvalidOperationException("This is a bad idea; ask leads if you should be doing this! Then pass true to the agreement parameter.");

            // With no timeout the parameterless Query is used, otherwise the TimeSpan overload;
            // query then shapes whichever IQueryable results.
            return QueryAllInternal(waitForNonStaleResultsAsOfNowTimeout == null
                    ? query(session.Query<T>())
                    : query(session.Query<T>(waitForNonStaleResultsAsOfNowTimeout.Value)),
                session);
        }

        public static IObservable<TResult> QueryAll<TResult>(this IDatabaseSession session, string nameOfLeadThatHasApprovedUsageOfThisTerribleIdea, string nameOfQuery, TimeSpan? waitForNonStaleResultsAsOfNowTimeout = null)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session), $"{nameof(session)} is null.");
            if (string.IsNullOrWhiteSpace(nameOfLeadThatHasApprovedUsageOfThisTerribleIdea))
                throw new InvalidOperationException("This is a bad idea; ask leads if you should be doing this! Then pass true to the agreement parameter.");

            return QueryAllInternal(waitForNonStaleResultsAsOfNowTimeout == null
                    ? session.Query<TResult>(nameOfQuery)
                    : session.Query<TResult>(nameOfQuery, waitForNonStaleResultsAsOfNowTimeout), session);
        }

        /// <summary>
        /// Each subscription runs its own count and paging task. Disposing the subscription only
        /// sets a cancellation flag, which the loop checks between items.
        /// </summary>
        private static IObservable<T> QueryAllInternal<T>(IQueryable<T> source, IDatabaseSession session = null, int batchSize = 1024)
        {
            return Observable.Create<T>(o =>
            {
                var cts = new CancellationTokenSource();

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        double total = source.Count();

                        // we want to manually update the MaxNumberOfRequestsPerSession; we currently only do our best guess
                        // to an estimate; it's going to be the number of batches, if we don't have a request limit, it
                        // becomes a no-op for us anyway.
                        if (session != null)
                        {
                            // total is a double so this division is not truncated: 2500 results
                            // with batchSize 1024 give Ceiling(2.44) = 3 batches added to the
                            // allowance.
                            var numberOfBatches = (int)Math.Ceiling(total / batchSize);
                            session.MaxNumberOfRequestsPerSession = session.MaxNumberOfRequestsPerSession + numberOfBatches;
                        }

                        var position = 0;
                        // position counts items already emitted and is the Skip offset of the next
                        // batch. With exactly 2048 results the second full batch brings position
                        // to 2048, and the loop ends without a third, empty request.
                        while (!cts.IsCancellationRequested && position < total)
                        {
                            var fetched = 0;
                            foreach (var datum in source.Skip(position).Take(batchSize))
                            {
                                o.OnNext(datum);

                                // The check comes after OnNext, so an item is still delivered when
                                // cancelled but not counted. fetched then falls short of
                                // batchSize, which ends the outer loop too.
                                if (cts.IsCancellationRequested)
                                    break;

                                ++position;
                                ++fetched;
                            }

                            // A short batch means the source ran out, even if total was larger
                            // when it was counted.
                            if (fetched < batchSize)
                                break;
                        }

                        o.OnCompleted();
                    }
                    catch (Exception e)
                    {
                        // Errors from counting, paging or a subscriber's OnNext end the stream
                        // through OnError instead of escaping the task.
                        o.OnError(e);
                    }
                }, cts.Token);

                return Disposable.Create(() =>
                {
                    cts.Cancel();  
                });
            });
        }


    }
}
