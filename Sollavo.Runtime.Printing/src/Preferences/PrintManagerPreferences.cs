/*
 * Defines the persisted metadata keys for the print manager: two string keys for the last chosen
 * printer and its display name, and one key for a dictionary of ChangePrinterSettings keyed by
 * string.
 */
using System.Collections.Generic;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.Preferences
{
    /// <summary>
    /// What the print manager remembers between sessions: the printer chosen last and the
    /// settings of each changed printer.
    /// </summary>
    public static class PrintManagerPreferences
    {
        public static readonly MetadataKey LastSelectedPrinter = new MetadataKey
        {
            Name = "PrintManager.LastSelectedPrinter",
            IntrinsicType = typeof(string),
            PersistValue = true
        };

        public static readonly MetadataKey LastSelectedPrinterDisplayName = new MetadataKey
        {
            Name = "PrintManager.LastSelectedPrinterDisplayName",
            IntrinsicType = typeof(string),
            PersistValue = true
        };

        /// <summary>
        /// The key's IntrinsicType is the whole Dictionary&lt;string, ChangePrinterSettings&gt;, so
        /// all those settings are stored and read as one value under this single key.
        /// </summary>
        public static readonly MetadataKey ChangePrinterSettings = new MetadataKey
        {
            Name = "PrintManager.ChangePrinterSettings",
            IntrinsicType = typeof(Dictionary<string, ChangePrinterSettings>),
            PersistValue = true
        };
    }
}
