using Prism.Events;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Published when the payer list has changed, so the cached payer drop list is built again on
    /// its next use.
    /// </summary>
    public class PayerListUpdatedEvent : PubSubEvent<object>
    {
    }
}
