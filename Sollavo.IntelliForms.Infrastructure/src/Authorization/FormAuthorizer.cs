using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Authorization;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Infrastructure.Authorization
{
    /// <summary>
    /// A form is open to the user only when an activated product covers its agency: the seeds of
    /// the installed programs (AuthorizationPreferences.InstalledPrograms, in the preferences that
    /// activation writes) are looked up in the
    /// product table, with the components of each product found, and a federal form needs a
    /// product of the group "Federal", a state form one whose group is the form's state. The
    /// product table that ships is empty, so every form is locked.
    /// </summary>
    public class FormAuthorizer : IFormAuthorizer
    {
        private const string FederalGroup = "Federal";

        private readonly PreferenceRepository _preferences;
        private readonly ProductCodeLookup _productCodeLookup;

        public FormAuthorizer(PreferenceRepository preferences, ProductCodeLookup productCodeLookup)
        {
            _preferences = preferences;
            _productCodeLookup = productCodeLookup;
        }

        public bool IsFormLocked(TaxFormDescriptor formDescriptor)
        {
            var agency = formDescriptor.Agency;
            if (agency == null)
                return true;

            var group = agency.AgencyLevel == FormAgencyLevel.Federal ? FederalGroup : agency.State;
            return !LicensedProducts().Any(p => string.Equals(p.Group, group, System.StringComparison.OrdinalIgnoreCase));
        }

        private IEnumerable<ProductTableEntry> LicensedProducts()
        {
            var installed = _preferences.Metadata[AuthorizationPreferences.InstalledPrograms];
            if (installed.IsEmpty || !installed.IsValueList)
                return Enumerable.Empty<ProductTableEntry>();

            return Expand(installed.AsValueList.Select(seed => seed.AsString));
        }

        private IEnumerable<ProductTableEntry> Expand(IEnumerable<string> seeds)
        {
            var products = (seeds ?? Enumerable.Empty<string>()).Select(_productCodeLookup.CodeLookup).Where(p => p != null).ToList();
            return products.Concat(products.SelectMany(p => Expand(p.ComponentSeeds)));
        }
    }
}
