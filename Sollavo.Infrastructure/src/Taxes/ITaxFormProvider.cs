/*
 * Turns a stored master descriptor into a tax form descriptor, using install state and the latest
 * installed version; the list of non-duplicatable forms is optional.
 */
using System.Collections.Generic;
using Sollavo.Core.Storage;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Infrastructure.Taxes
{
    public interface ITaxFormProvider
    {
        TaxFormDescriptor MasterToTaxFormDescriptor( IStoredItemDescriptor descriptor, bool installed, int latestInstalledVersion, IEnumerable<string> nonDuplicatableForms = null);
    }
}
