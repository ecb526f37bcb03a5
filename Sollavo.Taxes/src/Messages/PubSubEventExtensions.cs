/*
 * Wraps Prism's PubSubEvent.Subscribe overloads so each returns an IDisposable instead of a
 * SubscriptionToken, and disposing that object unsubscribes. Every overload runs the same three
 * steps: validate the event and action, subscribe with the given options, then wrap the returned
 * token in a Reactive Extensions disposable that calls Unsubscribe with it. Callers can therefore
 * collect subscriptions in a CompositeDisposable and release them together.
 */
using System;
using System.Reactive.Disposables;
using Prism.Events;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Subscribes to Publish/Subscribe events so that disposing the result removes the subscription.
    /// </summary>
    public static class PubSubEventExtensions
    {
        public static IDisposable SubscribeAsDisposable<TPayload>(this PubSubEvent<TPayload> presentationEvent, Action<TPayload> action)
        {
            // Validation comes before Subscribe, so a null argument throws before any subscription
            // exists that nothing could later remove.
            EnsureArguments(presentationEvent, action);
            return UnsubscribeOnDispose(presentationEvent, presentationEvent.Subscribe(action));
        }

        public static IDisposable SubscribeAsDisposable<TPayload>(this PubSubEvent<TPayload> presentationEvent, Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            EnsureArguments(presentationEvent, action);
            // When keepSubscriberReferenceAlive is false, Prism holds the action weakly; disposing
            // the result still removes the subscription explicitly.
            return UnsubscribeOnDispose(presentationEvent, presentationEvent.Subscribe(action, keepSubscriberReferenceAlive));
        }

        public static IDisposable SubscribeAsDisposable<TPayload>(this PubSubEvent<TPayload> presentationEvent, Action<TPayload> action, ThreadOption threadOption)
        {
            EnsureArguments(presentationEvent, action);
            return UnsubscribeOnDispose(presentationEvent, presentationEvent.Subscribe(action, threadOption));
        }

        public static IDisposable SubscribeAsDisposable<TPayload>(this PubSubEvent<TPayload> presentationEvent, Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            EnsureArguments(presentationEvent, action);
            return UnsubscribeOnDispose(presentationEvent, presentationEvent.Subscribe(action, threadOption, keepSubscriberReferenceAlive));
        }

        public static IDisposable SubscribeAsDisposable<TPayload>(this PubSubEvent<TPayload> presentationEvent, Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            EnsureArguments(presentationEvent, action);
            // This check runs after EnsureArguments, so a null event or action is reported ahead
            // of a null filter.
            if (filter == null)
            {
                throw new ArgumentNullException("filter", "filter is null.");
            }

            return UnsubscribeOnDispose(presentationEvent, presentationEvent.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter));
        }

        private static void EnsureArguments<TPayload>(PubSubEvent<TPayload> presentationEvent, Action<TPayload> action)
        {
            if (presentationEvent == null)
            {
                throw new ArgumentNullException("presentationEvent", "presentationEvent is null.");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action", "action is null.");
            }
        }

        /// <summary>
        /// Takes EventBase because Unsubscribe(SubscriptionToken) is declared there, so one helper
        /// serves every payload type.
        /// </summary>
        private static IDisposable UnsubscribeOnDispose(EventBase presentationEvent, SubscriptionToken token)
        {
            // The closure captures both the event and the token, keeping them reachable for as
            // long as the returned disposable is.
            return Disposable.Create(() => presentationEvent.Unsubscribe(token));
        }
    }
}
