using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace System.Reactive.Linq
{
	/// <summary>
	/// The implementation follows the recommendations outlined in https://blogs.msdn.microsoft.com/rxteam/2009/12/17/writing-idisposable-and-iobservablet-wrappers-for-popular-apis/.
	/// </summary>
	public class DisposableObservable<T> : IObservable<T>, IDisposable
	{
		private readonly object _gate = new object();
		private readonly IObservable<T> _source;
		private IConnectableObservable<T> _connectable;
		private IDisposable _connection;
		private ISubject<T> _subject;
		private bool isDisposed;

		public DisposableObservable(IObservable<T> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source), @"source is null.");
			}
			_source = source;
		}

		/// <summary>
		/// Subscribes an observer to the observable sequence.
		/// </summary>
		/// <param name="observer">The object that is to receive notifications.</param>
		/// <returns>An IDisposable reference that allows subscription to be canceled.</returns>
		public IDisposable Subscribe(IObserver<T> observer)
		{
			// The lock makes only one subscriber create and connect the shared subject; later
			// subscribers share the one source subscription.
			lock (_gate)
			{
				CheckDisposed();

				if (_connectable == null)
				{
					_subject = new Subject<T>();
					_connectable = _source.Multicast(_subject);
					// The first observer subscribes before the connection is made, so it receives
					// values the source emits at once on connect.
					var subscription = _connectable.Subscribe(observer);
					_connection = _connectable.Connect();
					return subscription;
				}
			}

			// This runs outside the lock, so it can race with Dispose and reach a connectable
			// whose subject has already completed.
			return _connectable.Subscribe(observer);
		}

		private void CheckDisposed()
		{
			if (isDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}
		}

		public void Dispose()
		{
			lock (_gate)
			{
				// The disposed flag is set first, so any later Subscribe throws
				// ObjectDisposedException.
				isDisposed = true;
				if (_connection != null)
				{
					_connection.Dispose();
					_connection = null;
				}

				if (_subject != null)
				{
					// Completing the subject ends every current subscriber after the source is cut
					// off.
					_subject.OnCompleted();
					_subject = null;
				}
			}
		}
	}
}
