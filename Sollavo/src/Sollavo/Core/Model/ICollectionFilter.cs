/*
 * A predicate over objects, with an emptiness flag and an event raised when the condition changes.
 */
using System;

namespace Sollavo.Core.Model
{
    public interface ICollectionFilter
    {
        event EventHandler<EventArgs> FilterConditionChanged;
        Predicate<object> Filter { get;}
        bool IsEmpty { get; }
    }
}
