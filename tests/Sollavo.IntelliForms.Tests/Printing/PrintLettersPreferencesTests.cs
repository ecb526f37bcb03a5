using System.Collections.Generic;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Printing.Preferences;
using Sollavo.Runtime.Printing.ViewModels;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Printing
{
    /// <summary>
    /// The letters editor's view model: an empty preference takes the filing letters, and each
    /// checkbox sets or clears only its own letter, written straight back to the preference.
    /// </summary>
    public class PrintLettersPreferencesTests
    {
        [Fact]
        public void AnEmptyPreferenceTakesTheFilingLettersAndEachCheckboxWritesItsOwnLetter()
        {
            var metadata = new DictionaryMetadataWithDefault(key => Variant.Empty);
            var model = new PrintLettersPreferencesViewModel(new PreferenceRepository(null, metadata));
            var item = new PreferenceItem(metadata, UserPrintingPreferences.PrintLettersOptions, null);

            model.Preference = item;
            Assert.Equal(LetterTypes.FilingClientLetter | LetterTypes.FilingCoverSheets | LetterTypes.FilingVoucherLetter, (LetterTypes)item.Value.AsInt32);

            model.IsFilingCoverSheetsChecked = false;
            model.IsPreparerVoucherLetterChecked = true;
            Assert.Equal(LetterTypes.FilingClientLetter | LetterTypes.FilingVoucherLetter | LetterTypes.PreparerVoucherLetter, (LetterTypes)item.Value.AsInt32);
            Assert.False(model.IsFilingCoverSheetsChecked);
        }
    }
}
