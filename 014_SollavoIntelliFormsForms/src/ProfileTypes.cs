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
    }
}
