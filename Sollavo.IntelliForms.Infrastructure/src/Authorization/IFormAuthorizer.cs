/*
 * Contract for asking whether the tax form given by a descriptor is locked.
 */
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Infrastructure.Authorization
{
    public interface IFormAuthorizer
    {
        bool IsFormLocked(TaxFormDescriptor formDescriptor);
    }
}
