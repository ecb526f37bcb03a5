using Prism.Events;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event to determine if forms are relevant to/supported by the current return.
    /// </summary>
    public class RolloverCheckEvent : PubSubEvent<RolloverCheckEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to determine if forms are relevant to/supported by the current return.
    /// </summary>
    public class RolloverCheckEventArgs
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
