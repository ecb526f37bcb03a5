// A stand-in for SinkSubscription<TSink> of EnterpriseLibrary.SemanticLogging, which no registry here serves.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging
{
    /// <summary>
    /// A sink together with its subscription to an event stream. Disposing it ends the
    /// subscription, then disposes the sink (which flushes and closes it).
    /// </summary>
    public sealed class SinkSubscription<TSink> : IDisposable
    {
        private IDisposable _subscription;

        public SinkSubscription(IDisposable subscription, TSink sink)
        {
            _subscription = subscription ?? throw new ArgumentNullException(nameof(subscription));
            Sink = sink;
        }

        public TSink Sink { get; }

        public void Dispose()
        {
            var subscription = _subscription;
            _subscription = null;
            if (subscription == null)
            {
                return;
            }

            subscription.Dispose();
            (Sink as IDisposable)?.Dispose();
        }
    }
}
