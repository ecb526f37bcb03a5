using Prism.Events;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event to determine if forms are relevant to/supported by the current return.
    /// </summary>
    public class ConversionCheckEvent : PubSubEvent<ConversionCheckEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to determine if forms are relevant to/supported by the current return.
    /// </summary>
    public class ConversionCheckEventArgs
    {
        /// <summary>
        /// Gets or sets Formset.
        /// </summary>
        /// <value>
        /// The Formset.
        /// </value>
        public IFormset Formset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [no forms available].
        /// </summary>
        /// <value>
        /// <c>true</c> if [no forms available]; otherwise, <c>false</c>.
        /// </value>
        public bool NoFormsAvailable { get; set; }
    }
}
