/*
 * Prism pub/sub event whose payload is a PrintPacketsSettingsEventArgs instance.
 */
using Prism.Events;

namespace Sollavo.Runtime.Printing.Messages
{
    public class PrintPacketsSettingsChangedEvent : PubSubEvent<PrintPacketsSettingsEventArgs>
    {
    }
}
