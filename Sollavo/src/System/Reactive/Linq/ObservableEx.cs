using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace System.Reactive.Linq
{
    public static class ObservableEx
	{
		public static IObservable<T> ThrottleByKey<T, TKey>(this IObservable<T> source,
			Func<T, TKey> keySelector,
			TimeSpan timeSpan,
			IScheduler scheduler = null)
		{
			// A group stays open until its key has been quiet for timeSpan, then it ends.
			// FirstOnComplete then emits that group's first value, not its latest one.
			// Scheduler.Default is used when none is given.
			return source
				.GroupByUntil(keySelector, g => g.Throttle(timeSpan, scheduler ?? Scheduler.Default))
				.SelectMany(x => x.FirstOnComplete(), (x, y) => y);
		}

		public static IObservable<T> ThrottleByKey<T>(this IObservable<T> source, TimeSpan timeSpan, IScheduler scheduler = null)
		{
			// The value is its own key, using that type's equality.
			return ThrottleByKey(source, t => t, timeSpan, scheduler);
		}
		public static IObservable<TSource> FirstOnComplete<TSource>(this IObservable<TSource> source)
		{
			return Observable.Create<TSource>(
				o =>
				{
					var hasValue = false;
					TSource value = default(TSource);
					// Only the first value is kept; later ones are ignored until completion.
					return source.Subscribe(
						t =>
						{
							if (!hasValue)
							{
								value = t;
								hasValue = true;
							}
						},
						o.OnError,
						() =>
						{
							if (!hasValue)
							{
								// An empty source ends with an error instead of completing
								// quietly, which matches First().
								o.OnError(new InvalidOperationException("Sequence contains no elements."));
							}
							else
							{
								o.OnNext(value);
								o.OnCompleted();
							}
						});
				});
		}

		/// <summary>
		/// Converts an observable sequence to a disposable observable sequence.  Described in https://blogs.msdn.microsoft.com/rxteam/2009/12/17/writing-idisposable-and-iobservablet-wrappers-for-popular-apis/
		/// </summary>
		/// <typeparam name="T">The type of the elements in the source sequence.</typeparam>
		/// <param name="source">The source sequence.</param>
		/// <returns>An observable sequence that can be disposed. Subscribing the observer on the resulting observable sequence will cause an underlying
		/// connection to the source sequence if no prior subscriptions were detected.</returns>
		public static DisposableObservable<T> AsDisposableObservable<T>(this IObservable<T> source)
		{
			return new DisposableObservable<T>(source);
		}
	}
}
