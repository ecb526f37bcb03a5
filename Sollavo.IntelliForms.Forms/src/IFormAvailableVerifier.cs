/*
 * Narrows a sequence of form master ids to the ones an implementation accepts as available.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Forms
{
    public interface IFormAvailableVerifier
    {
        IEnumerable<FormMasterId> FilterAvailableForms(IEnumerable<FormMasterId> formMasters);
    }
}
