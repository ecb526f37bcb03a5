using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Authorization;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.BlankForms.Authorization;
using Sollavo.IntelliForms.BlankForms.UI;
using Sollavo.IntelliForms.Infrastructure.Authorization;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Tests.Research;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Taxes;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.UI.Wpf.UI.FilterStack;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Managers
{
    /// <summary>
    /// 012 Blank Forms: the list of blank forms a state offers, and Select States within the
    /// subscription's allowance.
    /// </summary>
    public class BlankFormsTests
    {
        private static TaxFormDescriptor Form(int year, string name, string state) => new TaxFormDescriptor
        {
            Name = name,
            MasterId = FormMasterId.Create(year, name),
            Agency = new FormAgency(FormAgencyLevel.State, state),
        };

        [Fact]
        public void AStatesBlankFormsAreListedOpenOnlyWhereAnInstalledProductCoversTheState()
        {
            // SelectFormsViewModel cannot be built here (its constructor observes on the WPF
            // dispatcher), so its list is built as LoadItems builds it: one FormItemModel per
            // installed form, enabled unless IFormAuthorizer locks it. The product table, laid
            // out in a temp folder, holds CA and NY; activation installed CA.
            var table = Path.Combine(Path.GetTempPath(), "blankforms-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(table, "CA1,CA,,root,0,1,California,1,\nNY1,NY,,root,0,1,New York,2,\n");
            try
            {
                var preferences = new PreferenceRepository(null);
                preferences.Metadata[AuthorizationPreferences.InstalledPrograms] = Variant.Create(new[] { Variant.Create("CA1") });
                IFormAuthorizer authorizer = new FormAuthorizer(preferences, ProductCodeLookup.FromFile(table));
                var items = new[] { Form(2024, "CA 540", "CA"), Form(2024, "NY IT-201", "NY") }
                    .Select(d => new FormItemModel<TaxFormDescriptor>(d) { IsEnabled = !authorizer.IsFormLocked(d) })
                    .ToList();
                var ca = items[0];
                var ny = items[1];
                var changes = 0;
                ca.IsSelectedChanged += (s, e) => changes++;

                Assert.Equal((true, false), (ca.IsEnabled, ny.IsEnabled));
                ca.IsSelected = true;
                ny.IsSelected = true;
                Assert.Equal((true, false), (ca.IsSelected, ny.IsSelected));
                Assert.Equal(1, changes);

                // A form that can no longer be picked loses its selection.
                ca.IsEnabled = false;
                Assert.False(ca.IsSelected);
            }
            finally
            {
                File.Delete(table);
            }
        }

        [Fact]
        public void TheYearFilterKeepsOnlyTheChosenYearsForms()
        {
            // The year drop-down (014's DropDownPropertyFilter, a WPF control) filters as its base
            // ContentFilter does: its Contains rule holds the chosen year (SelectFormsViewModel's
            // SelectedYear, a year of Years as text) and matches the values found along its
            // PropertyName, SelectFormsViewModel.YearPropertyName, on each listed item.
            var items = new[] { Form(2023, "CA 540", "CA"), Form(2024, "CA 540", "CA"), Form(2024, "NY IT-201", "NY") }
                .Select(d => new FormItemModel<TaxFormDescriptor>(d))
                .ToList();
            var rule = new Contains { Value = 2024.ToString() };
            bool Passes(object item) => PropertyPathHelper.GetPropertyInfos(item, SelectFormsViewModel.YearPropertyName)
                .Where(p => p.Item2 != null)
                .Select(p => p.Item2.GetValue(p.Item1, null))
                .Any(rule.Matches);

            Assert.Equal(new[] { items[1], items[2] }, items.Where(Passes));
        }

        [Fact]
        public void SelectStatesRefusesMorePicksThanTheSubscriptionAllows()
        {
            // An account whose subscription allows 5 states (products 8469/8477), 2 already active.
            IList<string> saved = null;
            var authentication = Fake<IAuthentication>.With(
                ("get_AuthorizedStates", _ => new List<string> { "NY", "CA" }),
                ("get_MaximumStatesToAuthorize", _ => 5),
                ("set_AuthorizedStates", a => saved = (IList<string>)a[0]),
                ("FireAuthorizationInfoChanged", _ => null));
            var viewModel = new SelectStatesViewModel(authentication);
            StateSelection State(string s) => viewModel.StateSelections.Single(x => x.State == s);

            Assert.Equal((true, false), (State("CA").Selected, State("CA").Enabled));
            Assert.False(viewModel.AddStateCommand.CanExecute(null));

            State("TX").Selected = true;
            State("AZ").Selected = true;
            State("OH").Selected = true;
            // The three picks fill the allowance: every other free state is switched off.
            Assert.True(viewModel.AddStateCommand.CanExecute(null));
            Assert.False(State("WA").Enabled);
            Assert.True(State("OH").Enabled);

            // A sixth state is refused.
            State("WA").Selected = true;
            Assert.False(viewModel.AddStateCommand.CanExecute(null));
            State("WA").Selected = false;

            viewModel.UpdateSelectedStates();
            Assert.Equal(new[] { "AZ", "CA", "NY", "OH", "TX" }, saved);
        }
    }
}
