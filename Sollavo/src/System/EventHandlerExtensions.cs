/*
 * Extension methods that call an event's handler only when it has subscribers, so a possibly null
 * delegate can be raised without a check at each call site. The PropertyChanged overload builds
 * the event arguments from the property name.
 */
using System;
using System.ComponentModel;

namespace System
{
    public static class EventHandlerExtensions
    {
        public static void RaiseEvent<T>(this EventHandler<T>? target, object sender, T eventArgs)
            where T : EventArgs
        {
            var eventToRaise = target;

            if (eventToRaise != null)
            {
                eventToRaise(sender, eventArgs);
            }
        }

        /// <summary>
        /// Raises a non-generic EventHandler with any EventArgs subclass; T only constrains the
        /// argument.
        /// </summary>
        public static void RaiseEvent<T>(this EventHandler? target, object sender, T eventArgs)
            where T : EventArgs
        {
            var eventToRaise = target;

            if (eventToRaise != null)
            {
                eventToRaise(sender, eventArgs);
            }
        }

        public static void RaiseEvent(this PropertyChangedEventHandler? target, object sender, string name)
        {
            var eventToRaise = target;

            if (eventToRaise != null)
            {
                // A new PropertyChangedEventArgs is created on each raise, only when there are
                // subscribers.
                eventToRaise(sender, new PropertyChangedEventArgs(name));
            }
        }

    }
}
