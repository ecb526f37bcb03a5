using System;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>A return was opened (or is opening): its formset and the name it was opened under.</summary>
    public class ReturnOpenedEventArgs : EventArgs
    {
        public IFormset Formset { get; set; }

        public string ReturnName { get; set; }
    }

    /// <summary>A return was closed.</summary>
    public class ReturnClosedEventArgs : EventArgs
    {
        public IFormset formset { get; set; }
    }
}
