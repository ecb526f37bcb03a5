/*
 * Plain data holder for one accepted product row. The view model fills the description, program
 * code, seed and state settings, and the FieldConverter attributes name FileHelpers converters for
 * three fields.
 */
using Sollavo.Core.Authorization.Converters;
using System.Collections.Generic;
using FileHelpers;

namespace Sollavo.Taxes.UI
{
    public class ActivationItemViewModel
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
        public string ProgramDescription { get; set; }
        public string ProgramCode { get; set; }
        public string ActivationInstructions { get; set; }
        public int NumberOfStates;

        public bool ShowSelectStatesLink { get; set; }
    }
}
