using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Taxes.Structure.Forms.Masters
{
    /// <summary>
    /// The catalog of tax form descriptors: those a user can add to a formset and those it
    /// already holds. It is Sollavo.Runtime's form descriptor catalog, named for the tax descriptors.
    /// </summary>
    public interface IUserAddableFormDescriptorCatalog<TDescriptor> : IFormDescriptorCatalog<TDescriptor>
        where TDescriptor : TaxFormDescriptorBase<TDescriptor>
    {
    }
}
