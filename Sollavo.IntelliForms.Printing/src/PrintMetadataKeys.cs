/*
 * Declares the printing metadata keys as shared static fields: watermark printing, the last chosen
 * printer and its display name, change-printer settings keyed by string, and a "print without
 * zeros" preference shown in the Forms/Print preferences group. Each key is created with a name
 * string, an initial value and a flag.
 */
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.Metadata;
using Sollavo.Runtime.Printing.Models;
using System.Collections.Generic;

namespace Sollavo.IntelliForms.Printing
{
    public class PrintMetadataKeys
    {
        public static readonly MetadataKey<bool> ShouldPrintWatermarksKey = new MetadataKey<bool>("PrintWatermarks", true, true);
        public static readonly MetadataKey<string> LastSelectedPrinterDisplayNameKey =
            new MetadataKey<string>("LastSelectedPrinterDisplayName", null, true);
        public static readonly MetadataKey<string> LastSelectedPrinterKey =
            new MetadataKey<string>("LastSelectedPrinter", null, true);
        public static readonly MetadataKey<IDictionary<string, ChangePrinterSettings>> ChangePrinterSettingsKey =
            new MetadataKey<IDictionary<string, ChangePrinterSettings>>("ChangePrinterSettings", new Dictionary<string, ChangePrinterSettings>(), true);

        /// <summary>
        /// The Preference attribute puts this key in the Forms group, Print subgroup, at rank 3,
        /// with "z" as the access key in its label.
        /// </summary>
        [Preference(Group = "Forms", SubGroup = "Print", SubGroupRank = 1, AccessText = "Print without _zeros", Rank = 3)]
        public static readonly MetadataKey<bool> PrintWithoutZeros = new MetadataKey<bool>("PrintWithoutZeros", false, true);

    }
}
