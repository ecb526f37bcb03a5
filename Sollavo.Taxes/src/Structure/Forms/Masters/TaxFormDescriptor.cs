/*
 * Closes the generic descriptor base over itself and adds no members.
 */
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Taxes.Structure.Forms.Masters
{
    public class TaxFormDescriptor : TaxFormDescriptorBase<TaxFormDescriptor>
    {
    }
}
