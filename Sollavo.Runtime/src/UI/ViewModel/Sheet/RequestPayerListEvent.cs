/*
 * Prism pub-sub event whose payload holds a settable payer list typed only as objects.
 */
using System.Collections.Generic;
using Prism.Events;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class RequestPayerListEvent : PubSubEvent<RequestPayerListEventArgs>
    {
    }

    public class RequestPayerListEventArgs
    {
        public IEnumerable<object> PayerList { get; set; }
    }
}
