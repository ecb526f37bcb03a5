// Stand-in for StaTaskScheduler (System.Threading.Tasks.Schedulers, Parallel Extensions Extras),
// which no registry serves: a task scheduler that runs its tasks on a fixed number of its own
// single-threaded-apartment threads (the apartment is set where the platform has one), as the
// WPF printing code needs.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace System.Threading.Tasks.Schedulers
{
    public sealed class StaTaskScheduler : TaskScheduler, IDisposable
    {
        private readonly BlockingCollection<Task> _tasks = new BlockingCollection<Task>();
        private readonly List<Thread> _threads;

        public StaTaskScheduler(int numberOfThreads, string name)
        {
            if (numberOfThreads < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfThreads));
            }

            _threads = Enumerable.Range(0, numberOfThreads).Select(i =>
            {
                var thread = new Thread(() =>
                {
                    foreach (var task in _tasks.GetConsumingEnumerable())
                    {
                        TryExecuteTask(task);
                    }
                })
                {
                    IsBackground = true,
                    Name = name + " STA " + i
                };
                if (OperatingSystem.IsWindows())
                {
                    thread.SetApartmentState(ApartmentState.STA);
                }
                return thread;
            }).ToList();

            _threads.ForEach(t => t.Start());
        }

        public override int MaximumConcurrencyLevel
        {
            get { return _threads.Count; }
        }

        protected override void QueueTask(Task task)
        {
            _tasks.Add(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return _tasks.ToArray();
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // Inline only on one of this scheduler's own threads, so the task stays on STA.
            return _threads.Contains(Thread.CurrentThread) && TryExecuteTask(task);
        }

        /// <summary>Lets the queued tasks finish, then ends the threads.</summary>
        public void Dispose()
        {
            if (_tasks.IsAddingCompleted)
            {
                return;
            }

            _tasks.CompleteAdding();
            foreach (var thread in _threads.Where(t => t != Thread.CurrentThread))
            {
                thread.Join();
            }
            _tasks.Dispose();
        }
    }
}
