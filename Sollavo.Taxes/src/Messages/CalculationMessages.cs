/*
 * Callback for formset additions with a success flag, and duplication purposes.
 */
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Messages
{
    public delegate void FormsAdded(IFormset formset, bool Success);

    public enum ReturnDuplicatePurpose { Import, Duplicate, Amend }
}
