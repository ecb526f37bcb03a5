/*
 * Prism pub/sub event that delivers a ShowPrintPacketsEventArgs payload to subscribers.
 */
using Prism.Events;

namespace Sollavo.Runtime.Printing.Messages
{
    public class ShowPrintPacketsEvent : PubSubEvent<ShowPrintPacketsEventArgs>
    {
    }
}
