/*
 * Asynchronously maps an array of form manifest descriptors to a result array, optionally given a
 * client name and formset.
 */
using System.Threading.Tasks;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.Forms.Processors
{
    public interface IFormsOpeningProcessor
    {
        Task<FormManifestDescriptor[]> ProcessAsync(FormManifestDescriptor[] formMasters,
             string clientName = null, IFormset formset = null);
    }
}
