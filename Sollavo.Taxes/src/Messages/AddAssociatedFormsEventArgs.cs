using System;

using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// The AddAssociatedForms event commands return types to add/modify.
    /// </summary>
    public class AddAssociatedFormsEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether [prepare database link print].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [prepare database link print]; otherwise, <c>false</c>.
        /// </value>
        public bool DbLinkPrint { get; set; }
        /// <summary>
        /// Gets or sets the formset.
        /// </summary>
        /// <value>
        /// The formset.
        /// </value>
        public IFormset Formset { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddAssociatedFormsEventArgs"/> class.
        /// </summary>
        /// <param name="formset">The formset.</param>
        /// <param name="dbLinkprint">if set to <c>true</c> [prepare database link print].</param>
        public AddAssociatedFormsEventArgs(IFormset formset, bool dbLinkprint = false)
        {
            // The formset is stored as given; a null formset is not rejected here.
            Formset = formset;
            // Defaults to false when the caller omits it, so associated forms are added without
            // the database link print preparation.
            DbLinkPrint = dbLinkprint;
        }
    }
}
