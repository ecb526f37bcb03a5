/*
 * Prism pub-sub event whose payload describes one payer: a Guid id plus name, SsnEin, domestic and
 * foreign address parts and phone. All are settable strings, and the payload itself checks none of
 * them.
 */
using System;
using Prism.Events;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class RequestSelectedPayerEvent: PubSubEvent<RequestSelectedPayerEventArgs>
    {
    }

    public class RequestSelectedPayerEventArgs
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string SsnEin { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string ForeignProvince { get; set; }
        public string ForeignPostalCode { get; set; }
        public string Phone { get; set; }
    }
}
