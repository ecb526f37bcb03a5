using Sollavo.Core.Identity;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    /// <summary>
    /// A form master's id together with its metadata (name, version, flags), known without loading
    /// the master itself.
    /// </summary>
    public interface IFormMasterDescriptor : IDescriptor<FormMasterId>
    {
    }
}
