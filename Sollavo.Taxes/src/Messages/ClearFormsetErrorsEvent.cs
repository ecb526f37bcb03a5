using Prism.Events;

using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// The ClearFormsetErrorsEvent Publish/Subscribe event is used to clear the validation issues
    /// (i.e. hide the diagnostics panel and the Core viewer's error collection)
    /// for the forms collection.
    /// </summary>
    public class ClearFormsetErrorsEvent : PubSubEvent<IFormset>
    {
    }
}
