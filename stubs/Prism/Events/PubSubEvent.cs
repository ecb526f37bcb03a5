// A stand-in for Prism's PubSubEvent<TPayload> (library Prism, which no registry here serves).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>
    /// An event that carries a payload of type TPayload from its publishers to its subscribers.
    /// By default a subscriber is held weakly and called on the publisher's thread with every
    /// payload; the overloads choose the thread, a strong reference and a filter.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
            {
                throw new InvalidOperationException(
                    "To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");
            }

            var subscription = new Subscription(
                new DelegateReference(action, keepSubscriberReferenceAlive),
                filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                threadOption,
                SynchronizationContext);
            return InternalSubscribe(subscription);
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            // Every subscription of this delegate is removed, whereas Prism's PubSubEvent removes
            // only the first it finds, so there a delegate subscribed twice keeps one
            // subscription.
            RemoveSubscriptions(s => s is Subscription sub && sub.Action.Refers(subscriber));
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            return Subscriptions.Any(s => s is Subscription sub && sub.Action.Refers(subscriber));
        }

        private sealed class Subscription : IEventSubscription
        {
            private readonly DelegateReference _filter;
            private readonly ThreadOption _threadOption;
            private readonly SynchronizationContext _context;

            public Subscription(DelegateReference action, DelegateReference filter, ThreadOption threadOption, SynchronizationContext context)
            {
                Action = action;
                _filter = filter;
                _threadOption = threadOption;
                _context = context;
            }

            public DelegateReference Action { get; }

            public SubscriptionToken SubscriptionToken { get; set; }

            public Action<object[]> GetExecutionStrategy()
            {
                var action = (Action<TPayload>)Action.Target;
                if (action == null)
                {
                    return null;
                }

                Predicate<TPayload> filter = null;
                if (_filter != null)
                {
                    filter = (Predicate<TPayload>)_filter.Target;
                    if (filter == null)
                    {
                        return null;
                    }
                }

                return arguments =>
                {
                    TPayload payload = arguments != null && arguments.Length > 0 && arguments[0] != null
                        ? (TPayload)arguments[0]
                        : default(TPayload);

                    if (filter != null && !filter(payload))
                    {
                        return;
                    }

                    switch (_threadOption)
                    {
                        case ThreadOption.UIThread:
                            _context.Post(_ => action(payload), null);
                            break;
                        case ThreadOption.BackgroundThread:
                            Task.Run(() => action(payload));
                            break;
                        default:
                            action(payload);
                            break;
                    }
                };
            }
        }
    }
}
