// A stand-in for Prism's EventBase (library Prism, which no registry here serves).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Prism.Events
{
    /// <summary>
    /// Holds the subscriptions of one event. Subscriptions whose subscriber has been collected
    /// (weakly held ones) are dropped when the event is published.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        /// <summary>
        /// The context that UIThread subscribers are posted to; EventAggregator sets it to the
        /// context of the thread that made it.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        protected SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            if (eventSubscription == null)
            {
                throw new ArgumentNullException(nameof(eventSubscription));
            }

            eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions)
            {
                _subscriptions.Add(eventSubscription);
            }

            return eventSubscription.SubscriptionToken;
        }

        protected void InternalPublish(params object[] arguments)
        {
            List<Action<object[]>> strategies = new List<Action<object[]>>();
            lock (_subscriptions)
            {
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    Action<object[]> strategy = _subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        strategies.Add(strategy);
                    }
                }
            }

            // Subscribers are called in the order they subscribed, outside the lock, so that a
            // subscriber may subscribe or unsubscribe while it runs.
            for (int i = strategies.Count - 1; i >= 0; i--)
            {
                strategies[i](arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                IEventSubscription subscription = _subscriptions.FirstOrDefault(s => s.SubscriptionToken.Equals(token));
                if (subscription != null)
                {
                    _subscriptions.Remove(subscription);
                }
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => s.SubscriptionToken.Equals(token));
            }
        }

        /// <summary>
        /// A snapshot of the current subscriptions.
        /// </summary>
        protected IList<IEventSubscription> Subscriptions
        {
            get
            {
                lock (_subscriptions)
                {
                    return _subscriptions.ToList();
                }
            }
        }

        protected void RemoveSubscriptions(Func<IEventSubscription, bool> match)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => match(s));
            }
        }
    }

    /// <summary>
    /// One subscription: GetExecutionStrategy returns null once the subscriber is gone.
    /// </summary>
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }
}
