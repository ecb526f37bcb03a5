/*
 * Loads the repository of master forms and queries the stored item descriptors that are available.
 */
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Extensions;
using Sollavo.Core.Storage;
using Sollavo.Infrastructure.Utilities;
using Sollavo.Runtime.Structure.Forms.Masters;
using static System.FormattableString;

namespace Sollavo.Infrastructure.Taxes
{
    [ReviewDesign( "Review/eliminate interface once the Conversion/Update process for forms writes metadata for the master forms" )]
    public interface IFormPropertiesLoader
    {
        /// <summary>
        /// Builds the form master repository from the loaded form properties map.
        /// </summary>
        IFormMasterRepository LoadFormPropertiesMap();
        IQueryable<IStoredItemDescriptor> AvailableDescriptors();
    }
}
