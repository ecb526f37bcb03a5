using System;
using System.Linq;
using System.Threading;


namespace Sollavo.Core.Metrics.SemanticLogging
{
	/// <summary>
	/// Stolen from Microsoft Semantic Logging.
	/// 
	/// A utility class for projecting from one <see cref="IObservable{Tin}"/> to an <see cref="IObserver{Tout}"/>.
	/// </summary>
	internal static class ObservableProjection
	{
		/// <summary>
		/// Creates a subscription between a source <see cref="IObservable{Tin}"/>
		/// and a destination <see cref="IObserver{Tout}"/>.
		/// </summary>
		/// <typeparam name="Tin">The source observable event type.</typeparam>
		/// <typeparam name="Tout">The destination observer event type.</typeparam>
		/// <param name="source">The source observable.</param>
		/// <param name="observer">The notification target.</param>
		/// <param name="selector">A projection function.</param>
		/// <returns>the new observable subscription.</returns>
		public static IDisposable CreateSubscription<Tin, Tout>(this IObservable<Tin> source, IObserver<Tout> observer, Func<Tin, Tout> selector)
			where Tin : class
		{
			// The projection is built before it subscribes, because Connect hands the projection
			// itself to the source as the observer.
			var projection = new Projection<Tin, Tout>(observer, selector);
			return projection.Connect(source);
		}

		/// <summary>
		/// A subscription to an observable projection. This class cannot be inherited.
		/// </summary>
		private sealed class Projection<Tin, Tout> : IObserver<Tin>
			where Tin : class
		{
			private readonly Func<Tin, Tout> selector;
			private IObserver<Tout> observer;
			private ProjectionSubscription subscription;

			/// <summary>
			/// Initializes a new instance of the <see cref="Projection{Tin, Tout}"/> class.
			/// </summary>
			/// <param name="observer">The destination target.</param>
			/// <param name="selector">The projection function.</param>
			public Projection(IObserver<Tout> observer, Func<Tin, Tout> selector)
			{
				this.observer = observer;
				this.selector = selector;
			}

			/// <summary>
			/// Connects this observer to an observable sequence.
			/// </summary>
			/// <param name="source">The observable sequence.</param>
			/// <returns>the sequence subscription.</returns>
			public IDisposable Connect(IObservable<Tin> source)
			{
				// source.Subscribe runs before the subscription field is assigned. If the source
				// completes or fails inside Subscribe, OnCompleted and OnError find this field
				// null, and a using block on null disposes nothing.
				this.subscription = new ProjectionSubscription(this, source.Subscribe(this));
				return this.subscription;
			}

			void IObserver<Tin>.OnCompleted()
			{
				// The destination is told first because disposing swaps in the no-op observer.
				// With the order reversed, the completion would be swallowed.
				this.observer.OnCompleted();

				// swap to a no-op observer so we break references and cleanup the subscription.
				using (this.subscription)
				{
				}
			}

			void IObserver<Tin>.OnError(Exception error)
			{
				// Same order as OnCompleted: the error reaches the real observer before the swap.
				this.observer.OnError(error);

				// swap to a no-op observer so we break references and cleanup the subscription.
				using (this.subscription)
				{
				}
			}

			void IObserver<Tin>.OnNext(Tin value)
			{
				// Null source events are dropped, so the selector never receives null.
				if (value != null)
				{
					this.observer.OnNext(this.selector(value));
				}
			}

			/// <summary>
			/// Target after disposal: every notification that arrives late is discarded instead of
			/// reaching the released observer.
			/// </summary>
			private class NoOpObserver : IObserver<Tout>
			{
				#region IObserver<Tout> Members

				void IObserver<Tout>.OnCompleted()
				{
				}

				void IObserver<Tout>.OnError(Exception error)
				{
				}

				void IObserver<Tout>.OnNext(Tout value)
				{
				}

				#endregion
			}

			/// <summary>
			/// This class provides a thread-safe shell on top of a transformation observer / subscription.
			/// </summary>
			private sealed class ProjectionSubscription : IDisposable
			{
				/// <summary>
				/// A null parent marks the subscription as already disposed.
				/// </summary>
				private Projection<Tin, Tout> parent;
				private IDisposable subscription;

				public ProjectionSubscription(Projection<Tin, Tout> parent, IDisposable subscription)
				{
					this.parent = parent;
					this.subscription = subscription;
				}

				public void Dispose()
				{
					// Parent on its own is a synchronization which ensures that
					// only one caller of Dispose() will see a non-null value, doesn't matter if
					// its coming from here or it will race against one of unsubscription routines.
					// In that case, all but one code paths will ignore the event because the
					// parent was already nulled out.
					var p = Interlocked.Exchange(ref parent, null);

					if (p != null)
					{
						// The StreamWriter writes its data in the background to the file stream.
						// If the client closes the subscription and immediatelly
						// disposes the file stream, we get an "Cannot access a closed file" error
						// since it is still writing. This is why we need to also dispose the subscription.
						// An alternative is to Close the StreamWriter but does not work 
						// if the client wants to append to the same stream 
						// after having unsubscribed.
						// Or, if the client does want to unsubscribe, then it can simply close the file stream itself.
						subscription.Dispose();

						// Break observer-subscription ref, so further calls end up in the noop.
						p.observer = new NoOpObserver();

						// Dropping the inner subscription lets it be collected. Later Dispose
						// calls return at the null check, so Dispose can run any number of times.
						subscription = null;
					}
				}
			}
		}
	}
}
