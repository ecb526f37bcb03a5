/*
 * Given a write-only Formset, reports the return's type as a string.
 */
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Interfaces
{
    public interface IReturnMetadataResolver
    {
        IFormset Formset { set; }
        string Type();
    }
}
