using Sollavo.Core.Model;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event Arguments for Automatic Saving of an open formset.
    /// </summary>
    public class AutoSavingEvent : Prism.Events.PubSubEvent<CancelEventArgs<IFormset>>
    {
    }
}
