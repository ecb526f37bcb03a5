using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    ///  The ClosingReturnEvent publisher sets the result and the subscriber(s) take the action.
    /// </summary>
    public class ClosingReturnEventArgs
    {
        /// <summary>
        /// Gets or sets the formset.
        /// </summary>
        /// <value>
        /// The formset.
        /// </value>
        public IFormset Formset { get; set; }
    }
}
