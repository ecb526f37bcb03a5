// A stand-in for BufferedEventPublisher<TEntry> of EnterpriseLibrary.SemanticLogging, which no
// registry here serves.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Utility
{
    /// <summary>
    /// Buffers entries and hands them to a publisher in batches of at most bufferingCount: when
    /// that many are waiting, when bufferingInterval has passed, or on FlushAsync. The publisher
    /// returns how many entries of the batch it handled; those leave the buffer, the rest are
    /// tried again later. TryPost refuses entries while maxBufferSize are waiting.
    /// </summary>
    public sealed class BufferedEventPublisher<TEntry> : IDisposable
    {
        private readonly string _sinkId;
        private readonly Func<IList<TEntry>, Task<int>> _eventPublisher;
        private readonly TimeSpan _bufferingInterval;
        private readonly int _bufferingCount;
        private readonly int _maxBufferSize;
        private readonly List<TEntry> _buffer = new List<TEntry>();
        private readonly SemaphoreSlim _publishing = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _countReached = new SemaphoreSlim(0, 1);
        private readonly CancellationTokenSource _stop;
        private Task _loop;

        private BufferedEventPublisher(string sinkId, Func<IList<TEntry>, Task<int>> eventPublisher, TimeSpan bufferingInterval,
            int bufferingCount, int maxBufferSize, CancellationToken cancellationToken)
        {
            if (eventPublisher == null)
            {
                throw new ArgumentNullException(nameof(eventPublisher));
            }

            if (bufferingInterval <= TimeSpan.Zero && bufferingInterval != Timeout.InfiniteTimeSpan)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferingInterval));
            }

            _sinkId = sinkId;
            _eventPublisher = eventPublisher;
            _bufferingInterval = bufferingInterval;
            _bufferingCount = bufferingCount > 0 ? bufferingCount : int.MaxValue;
            _maxBufferSize = maxBufferSize > 0 ? maxBufferSize : int.MaxValue;
            _stop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        }

        public static BufferedEventPublisher<TEntry> CreateAndStart(string sinkId, Func<IList<TEntry>, Task<int>> eventPublisher,
            TimeSpan bufferingInterval, int bufferingCount, int maxBufferSize, CancellationToken cancellationToken)
        {
            var publisher = new BufferedEventPublisher<TEntry>(sinkId, eventPublisher, bufferingInterval, bufferingCount, maxBufferSize,
                cancellationToken);
            publisher._loop = Task.Run(publisher.RunAsync);
            return publisher;
        }

        public bool TryPost(TEntry entry)
        {
            if (_stop.IsCancellationRequested)
            {
                return false;
            }

            lock (_buffer)
            {
                if (_buffer.Count >= _maxBufferSize)
                {
                    return false;
                }

                _buffer.Add(entry);
                if (_buffer.Count >= _bufferingCount && _countReached.CurrentCount == 0)
                {
                    _countReached.Release();
                }
            }

            return true;
        }

        /// <summary>
        /// Publishes everything buffered now; fails with FlushFailedException when the publisher
        /// handles none of a batch.
        /// </summary>
        public async Task FlushAsync()
        {
            await _publishing.WaitAsync().ConfigureAwait(false);
            try
            {
                while (true)
                {
                    List<TEntry> batch = NextBatch();
                    if (batch.Count == 0)
                    {
                        return;
                    }

                    int handled = await _eventPublisher(batch).ConfigureAwait(false);
                    if (handled <= 0)
                    {
                        throw new FlushFailedException("The sink " + _sinkId + " could not publish its buffered entries.");
                    }

                    Remove(handled);
                }
            }
            finally
            {
                _publishing.Release();
            }
        }

        public void Dispose()
        {
            if (!_stop.IsCancellationRequested)
            {
                _stop.Cancel();
            }

            try
            {
                _loop?.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        private async Task RunAsync()
        {
            CancellationToken token = _stop.Token;
            Task countReached = null;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    Task delay = _bufferingInterval == Timeout.InfiniteTimeSpan
                        ? Task.Delay(Timeout.Infinite, token)
                        : Task.Delay(_bufferingInterval, token);
                    // One wait for the count is kept across rounds, so that no signal is lost
                    // to a wait that an elapsed interval left behind.
                    countReached = countReached ?? _countReached.WaitAsync(token);
                    await Task.WhenAny(delay, countReached).ConfigureAwait(false);
                    if (countReached.IsCompleted)
                    {
                        countReached = null;
                    }

                    token.ThrowIfCancellationRequested();

                    await _publishing.WaitAsync(token).ConfigureAwait(false);
                    try
                    {
                        List<TEntry> batch = NextBatch();
                        if (batch.Count > 0)
                        {
                            Remove(await _eventPublisher(batch).ConfigureAwait(false));
                        }
                    }
                    finally
                    {
                        _publishing.Release();
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // A failing publisher keeps its entries for the next round.
                    Trace.TraceError("{0}: publishing buffered entries failed: {1}", _sinkId, ex);
                }
            }
        }

        private List<TEntry> NextBatch()
        {
            lock (_buffer)
            {
                return _buffer.Take(_bufferingCount).ToList();
            }
        }

        private void Remove(int handled)
        {
            if (handled <= 0)
            {
                return;
            }

            lock (_buffer)
            {
                _buffer.RemoveRange(0, Math.Min(handled, _buffer.Count));
            }
        }
    }
}
