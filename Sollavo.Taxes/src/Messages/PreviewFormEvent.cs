using Prism.Events;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// The PreviewFormEvent notifies the Open Tax Return Presenter to display the Sollavo.Runtime.Client WPF Viewer to review any form descriptor.
    /// </summary>
    public class PreviewFormEvent : PubSubEvent<TaxFormDescriptor>
    {
    }

}
