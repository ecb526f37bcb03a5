/*
 * Prism pub/sub event that delivers a PrintPacketsSettingsEventArgs payload to subscribers.
 */
using Prism.Events;

namespace Sollavo.Runtime.Printing.Messages
{
    public class CheckPrintPacketsSettingsEvent : PubSubEvent<PrintPacketsSettingsEventArgs>
    {
    }
}
