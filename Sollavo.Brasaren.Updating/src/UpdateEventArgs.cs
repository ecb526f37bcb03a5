/*
 * Event data pairing an update event kind with the update item it concerns.
 */
using System;

namespace Sollavo.Brasaren.Updating
{
    public class UpdateEventArgs : EventArgs
    {
        public UpdateEvent Event;
        public UpdateItem Item;

        public UpdateEventArgs(UpdateEvent updateEvent, UpdateItem updateItem)
        {
            Event = updateEvent;
            Item = updateItem;
        }
    }
}
