/*
 * Contract that builds a multi-year form master repository from form properties and exposes the
 * available stored item descriptors as a query.
 */
using Sollavo.Core;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters;
using System.Linq;

namespace Sollavo.IntelliForms.Forms
{
    [ReviewDesign("Review/eliminate interface once the Conversion/Update process for forms writes metadata for the master forms")]
    public interface IFormPropertiesLoader
    {
        IMultiYearFormMasterRepository LoadFormPropertiesMap();
        IQueryable<IStoredItemDescriptor> AvailableDescriptors();
    }
}
