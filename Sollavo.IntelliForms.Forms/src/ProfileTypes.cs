using System.ComponentModel;
using Sollavo.Core;

namespace Sollavo.IntelliForms.Forms
{
    /// <summary>
    /// Lists available profile types
    /// </summary>
    public enum ProfileTypes : int
    {

        /// <summary>
        /// The Description texts give the display names. The numeric values are explicit, so
        /// reordering members does not change stored values.
        /// </summary>
        [Description("Individual")]
        Individual = 0,
        [Description("Business (Company)")]
        Business = 1,
        [Description("Preparer")]
        Preparer = 2,
        [Description("Unknown")]
        Unknown = 3,

        /// <summary>
        /// The names that the profile imports and the Profiles manager give to two of the types
        /// above: the legacy IntelliForms individual layout and the business (corporation) profile.
        /// </summary>
        Legacy = Individual,
        Corporation = Business,

        /// <summary>
        /// Flags that the profile import layouts combine. They lie above the four types, whose
        /// numbers stay as they are: a stored profile's type, as a number, picks its tab in the
        /// Profiles manager.
        /// </summary>
        None = 1 << 2,
        Form = 1 << 3,
        IndividualTaxpayer = 1 << 4,
        Fiduciary = 1 << 5,
        IndividualOrBusiness = 1 << 6,
        All = Business | Preparer | Form | IndividualTaxpayer | Fiduciary | IndividualOrBusiness,
    }
}
