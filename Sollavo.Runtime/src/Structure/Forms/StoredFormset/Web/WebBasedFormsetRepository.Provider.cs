/*
 * Builds the repository's formset provider from delegates, so counting, lookup, creation, deletion
 * and enumeration go through the repository's own methods and the database's stored descriptors.
 * Enumeration wraps each descriptor in a new WebBasedFormset sharing the repository's database and
 * accessor.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Web
{
    public partial class WebBasedFormsetRepository
    {
        /// <summary>
        /// The formsets as the database's descriptors list them; each lookup builds a new
        /// WebBasedFormset, as the file-based repository does.
        /// </summary>
        private IItemProvider<FormsetId, WebBasedFormset> CreateFormsetProvider()
        {
            // Count and both enumerations query the database anew on every call; sorted items are
            // ordered by descriptor Id before wrapping.
            return new DelegateItemProvider<FormsetId, WebBasedFormset>()
            {
                CountDelegate = () => GetAllDescriptors().Count,
                DeleteDelegate = key => DeleteFormset(key),
                GetItemDelegate = key => LoadExistingFormset(key),
                IsCreatedDelegate = key => IsFormsetMissing(key),
                GetOrCreateItemDelegate = key => GetOrCreateFormset(key),
                ItemsDelegate = () => GetAllDescriptors().Select(d => new WebBasedFormset(d, _db, _accessor)),
                SortedItemsDelegate = () => GetAllDescriptors().OrderBy(d => d.Id).Select(d => new WebBasedFormset(d, _db, _accessor)),
            };
        }

        private List<FormsetDescriptor> GetAllDescriptors()
        {
            using (var session = _db.OpenSession())
            {
                // ToList runs the query while the session is still open.
                return session.Query<FormsetDescriptor>().ToList();
            }
        }
    }
}
