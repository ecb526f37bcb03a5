/*
 * Declares an asynchronous lookup that turns a form descriptor into a loaded profile form.
 */
using System.Threading.Tasks;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.Profiles.Interfaces
{
    public interface IProfileFormLoader
    {
        Task<IForm> GetProfileFormFromDescriptor(IFormDescriptor descriptor);
    }
}
