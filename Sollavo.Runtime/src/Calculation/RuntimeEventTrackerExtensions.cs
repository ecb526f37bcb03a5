/*
 * Convenience overloads that check the tracker's mask before building an event. A null tracker, or
 * a type the EventMask does not cover, means no event is created. TrackEvent then returns an empty
 * disposable, so callers can always wrap work in a using block. The error, macro and feedback
 * helpers only fix the event type and forward.
 */
using System;
using System.Reactive.Disposables;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation
{
    public static class RuntimeEventTrackerExtensions
    {
        public static void RecordEvent(this IRuntimeEventTracker tracker, RuntimeEventType eventType,
            IUniformId context, string message, params object[] args)
        {
            if (tracker == null)
                return;
            // Every bit of eventType must be set in the mask; for example, a mask holding only
            // Error drops a Macro event.
            if ((tracker.EventMask & eventType) != eventType)
                return;

            // string.Format runs only when arguments are given, so a message with braces but no
            // arguments is kept as written.
            tracker.RecordEvent(args == null || args.Length == 0
                ? new RuntimeEvent(eventType, context, message)
                : new RuntimeEvent(eventType, context, string.Format(message, args)));
        }

        public static void RecordEvent(this IRuntimeEventTracker tracker, RuntimeEventType eventType,
            IUniformId context, string message, DateTime time)
        {
            if (tracker == null)
                return;
            if ((tracker.EventMask & eventType) != eventType)
                return;

            var rtEvent = new RuntimeEvent(eventType, context, message);
            // Start and stop are both set to the given time and no timestamps are taken, so
            // Duration stays zero.
            rtEvent.FakeTimes(time, time);
            
            tracker.RecordEvent(rtEvent);
        }

        public static IDisposable TrackEvent(this IRuntimeEventTracker tracker, RuntimeEventType eventType,
            IUniformId context, string message, params object[] args)
        {
            if (tracker == null)
                return Disposable.Empty;

            if ((tracker.EventMask & eventType) != eventType)
                return Disposable.Empty;

            return tracker.TrackEvent(args == null || args.Length == 0
                ? new RuntimeEvent(eventType, context, message)
                : new RuntimeEvent(eventType, context, string.Format(message, args)));
        }

        public static void RecordErrorEvent(this IRuntimeEventTracker tracker,
            IUniformId context, string errorMessage, params object[] args)
        {
            RecordEvent(tracker, RuntimeEventType.Error, context, errorMessage, args);
        }

        public static void RecordMacroEvent(this IRuntimeEventTracker tracker,
            IUniformId context, string message, params object[] args)
        {
            RecordEvent(tracker, RuntimeEventType.Macro, context, message, args);
        }

        public static void RecordFeedbackEvent(this IRuntimeEventTracker tracker,
            IUniformId context, string message, DateTime time)
        {
            RecordEvent(tracker, RuntimeEventType.Macro, context, message, time);
        }

    }
}
