using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Prism.Events;
using Sollavo.Core.Authorization;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Taxes.UI;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Taxes
{
    /// <summary>
    /// The activation dialog's logic stays a real check: the shipped product table is empty, so a
    /// made-up code is refused, and no test makes a code that passes it.
    /// </summary>
    public class ActivationTests
    {
        private const string InvalidCode = "An invalid activation code was entered. \nPlease check your code and re-enter.";

        private class NoStorage : IPreferencesStorage
        {
            public void Save(IEnumerable<IMetadataValue> metadata) { }
            public bool Load(IMetadata metadata) { return false; }
        }

        private class NoStates : IStatesAuthorizer
        {
            public int GetMaximumNumberOfStatesToActivate(ProductTableEntry productEntry) { return 0; }
        }

        private static ActivationViewModel Create(ProductCodeLookup lookup)
        {
            // A fresh installation: every preference reads empty.
            var model = new ActivationViewModel(new PreferenceRepository(new NoStorage(), new DictionaryMetadataWithDefault(key => Variant.Empty)), lookup, new EventAggregator(), new NoStates());
            model.Initialize();
            return model;
        }

        private static bool Enter(ActivationViewModel model, string code)
        {
            var parts = code.Split('-');
            model.Part1ActivationCode = parts[0];
            model.Part2ActivationCode = parts[1];
            model.Part3ActivationCode = parts[2];
            model.Part4ActivationCode = parts[3];
            Assert.True(model.CheckForCompletedCode());
            return model.HasErrorMessage == false;
        }

        [Fact]
        public void MadeUpCodeIsRefusedByTheShippedProductTable()
        {
            var model = Create(new ProductCodeLookup());

            Assert.False(Enter(model, "12345-67890-43020-01234"));
            Assert.Equal(InvalidCode, model.ErrorMessage);
            Assert.Equal(MessageSeverity.Error, model.CodeMessageSeverity);
            Assert.Empty(model.AcceptedCodes);
            Assert.False(model.ActivateCodesCommand.CanExecute(null));

            // A code that is not four groups of five digits is refused the same way.
            Assert.False(model.ValidateCode("12345-6789A-43020-01234"));
            Assert.Equal(InvalidCode, model.ErrorMessage);
        }

        [Fact]
        public void PayrollGroupSeedsAreRefusedEvenWhenTheTableListsThem()
        {
            // seed, group, components, root, standalone, taxprep, description, program code
            var table = "430206,Payroll,,root,Y,1,Payroll W2,206,\n";
            var model = Create(new ProductCodeLookup(new MemoryStream(Encoding.UTF8.GetBytes(table))));

            Assert.False(Enter(model, "12345-67894-30206-00005"));
            Assert.Equal(InvalidCode, model.ErrorMessage);
            Assert.Empty(model.AcceptedCodes);
        }
    }
}
