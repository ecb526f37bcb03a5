/*
 * Prism event that carries a SetActiveFormEventArgs payload to subscribers.
 */
using Prism.Events;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Taxes.Messages
{
    public class SetActiveFormEvent : PubSubEvent<SetActiveFormEventArgs>
    {
    }
}
