// A stand-in for DispatcherObservable of System.Reactive.Wpf (Rx 7's WPF dispatcher support),
// which no registry here serves.
using System.Windows.Threading;

namespace System.Reactive.Linq
{
    public static class DispatcherObservable
    {
        /// <summary>
        /// Delivers the notifications on the dispatcher of the thread that makes this call.
        /// </summary>
        public static IObservable<TSource> ObserveOnDispatcher<TSource>(this IObservable<TSource> source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            return source.ObserveOn(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
        }
    }
}
