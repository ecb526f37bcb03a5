using System.Collections.Generic;
using FileHelpers;
using Sollavo.Core.Authorization.Converters;

namespace Sollavo.Core.Authorization
{
    /// <summary>
    /// One row of the product table, read with FileHelpers from a comma-delimited file: the seed
    /// that an activation code carries, the product's group, the seeds of its component programs,
    /// its root item, whether it stands alone or is a tax-preparation product, its description,
    /// its program code and the instructions shown on activation.
    /// </summary>
    [DelimitedRecord(",")]
    [IgnoreEmptyLines]
    public class ProductTableEntry
    {
        public string Seed;

        public string Group;

        [FieldConverter(typeof(ProductComponentSeedConverter))]
        public IEnumerable<string> ComponentSeeds;

        public string RootItem;

        [FieldConverter(typeof(ProductIsStandaloneConverter))]
        public bool IsStandalone;

        [FieldConverter(typeof(ProductIsTaxprepConverter))]
        public bool IsTaxprep;

        [FieldQuoted(QuoteMode.OptionalForBoth)]
        public string ProgramDescription;

        public string ProgramCode;

        [FieldQuoted(QuoteMode.OptionalForBoth)]
        [FieldOptional]
        public string ActivationInstructions;
    }
}
