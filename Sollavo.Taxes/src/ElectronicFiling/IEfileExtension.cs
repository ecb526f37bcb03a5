/*
 * Treats an efile as an extension when ExtensionType is non-empty and is not "None" in any letter
 * case.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollavo.Taxes.ElectronicFiling
{
    [ComVisible(true)]
    public static class IEfileExtension
    {
        public static bool IsExtension(this IEfile efile)
        {
            return !string.IsNullOrEmpty(efile.ExtensionType) && !efile.ExtensionType.Equals("None", StringComparison.OrdinalIgnoreCase);
        }
    }
}
