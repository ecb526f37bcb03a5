using Prism.Events;

using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event Arguments to handle CloseReturnEvents gracefully.
    /// </summary>
    public class CloseReturnEvent : PubSubEvent<CloseReturnEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to handle CloseReturnEvents gracefully.
    /// </summary>
    public class CloseReturnEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CloseReturnEventArgs" /> class.
        /// </summary>
        public CloseReturnEventArgs()
        {
            // Saving on close is allowed unless a publisher turns it off.
            this.AllowSave = true;
        }

        /// <summary>
        /// Gets or sets the formset.
        /// </summary>
        /// <value>
        /// The formset.
        /// </value>
        public IFormset Formset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow save].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow save]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowSave { get; set; }
    }
}
