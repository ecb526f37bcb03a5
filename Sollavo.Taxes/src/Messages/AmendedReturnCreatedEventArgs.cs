using Prism.Events;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event to notify subscribers that an amended return was created.
    /// </summary>
    public class AmendedReturnCreatedEvent : PubSubEvent<AmendedReturnCreatedEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args for an amended return that was created.
    /// </summary>
    public class AmendedReturnCreatedEventArgs
    {
        /// <summary>
        /// Gets or sets Formset.
        /// </summary>
        /// <value>
        /// The Formset.
        /// </value>
        public IFormset Formset { get; set; }
    }
}
