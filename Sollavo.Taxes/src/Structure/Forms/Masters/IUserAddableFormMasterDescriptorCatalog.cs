/*
 * Lists the form master descriptors a user may add to a given formset.
 */
using System.Collections.Generic;

using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Taxes.Structure.Forms.Masters
{
    public interface IUserAddableFormMasterDescriptorCatalog
    {
        IEnumerable<IFormMasterDescriptor> GetAddableFormMasterDescriptors(IFormset formset);
    }
}
