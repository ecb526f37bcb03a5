using Prism.Events;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event Arguments to delete a tax return.
    /// </summary>
    public class DeleteReturnEvent : PubSubEvent<DeleteReturnEventArgs>
    {
    }

    /// <summary>
    /// Notifies subscribers that a return with the specified ID was deleted (and asks the user
    /// to close the corresponding Formset if opened).
    /// </summary>
    public class ReturnDeletedEvent : PubSubEvent<FormsetId>
    {
    }


    /// <summary>
    /// Publish/Subscribe Event Arguments to handle DeleteReturnEvents gracefully.
    /// </summary>
    public class DeleteReturnEventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether to skip this dialog.
        /// </summary>
        /// <value>
        /// A value indicating whether to skip this dialog.
        /// </value>
        public bool SkipConfirmation { get; set; }

        /// <summary>
        /// Gets or sets the the <see cref="IFormsetDescriptor"/> marked for deletion.
        /// </summary>
        public IFormsetDescriptor FormsetDescriptor { get; set; }
    }

}
