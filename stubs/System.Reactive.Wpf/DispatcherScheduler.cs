// A stand-in for DispatcherScheduler of System.Reactive.Wpf (Rx 7's WPF dispatcher support),
// which no registry here serves.
using System.Reactive.Disposables;
using System.Threading;
using System.Windows.Threading;

namespace System.Reactive.Concurrency
{
    /// <summary>
    /// Runs the scheduled work on a WPF dispatcher: at once through BeginInvoke, after a delay
    /// through a DispatcherTimer.
    /// </summary>
    public class DispatcherScheduler : LocalScheduler
    {
        public DispatcherScheduler(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        }

        /// <summary>
        /// The scheduler of the calling thread's dispatcher; a thread without a dispatcher throws.
        /// </summary>
        public static DispatcherScheduler Current
        {
            get
            {
                var dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
                if (dispatcher == null)
                    throw new InvalidOperationException("The current thread has no Dispatcher associated with it.");

                return new DispatcherScheduler(dispatcher);
            }
        }

        public Dispatcher Dispatcher { get; }

        public override IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var work = new SingleAssignmentDisposable();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!work.IsDisposed)
                    work.Disposable = action(this, state);
            }));
            return work;
        }

        public override IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var delay = Scheduler.Normalize(dueTime);
            if (delay.Ticks == 0)
                return Schedule(state, action);

            var work = new MultipleAssignmentDisposable();
            var timer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher) { Interval = delay };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                work.Disposable = action(this, state);
            };
            timer.Start();
            work.Disposable = Disposable.Create(timer.Stop);
            return work;
        }
    }
}
