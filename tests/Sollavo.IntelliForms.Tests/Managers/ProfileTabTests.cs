/*
 * Builds two Individual profile descriptors and hands them to a TabItemViewModel. It then checks
 * that filter text narrows Items and drops a selection the filter hides, that a null filter brings
 * back the whole list, and that MarkedItems reports each descriptor whose mark key is set.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Profiles.UI;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Managers
{
    /// <summary>
    /// A profiles tab filters its profiles on the search fields of
    /// their type and reports the marked ones.
    /// </summary>
    public class ProfileTabTests
    {
        private static ProfileDescriptor Individual(string id, string lastName)
        {
            var profile = new ProfileDescriptor(id);
            profile.SetValue(ProfileDescriptor.ProfileTypeKey, ProfileTypes.Individual);
            profile.SetValue(ProfileDescriptor.IndividualLastNameKey, lastName);
            return profile;
        }

        [Fact]
        public void FilterMatchesSearchFieldsAndMarkedProfilesAreReported()
        {
            var smith = Individual("p1", "Smith");
            var jones = Individual("p2", "Jones");
            var tab = new TabItemViewModel(ProfileTypes.Individual, null, null, new ObservableCollection<IFormDescriptor> { smith, jones });

            // Jones is selected first so the test can show that the selection is cleared once the
            // filter hides it.
            tab.SelectedItem = jones;
            tab.OnFilterTextChanged("smi");
            Assert.Equal(new IFormDescriptor[] { smith }, tab.Items);
            Assert.Null(tab.SelectedItem);

            // A null filter, as when the search box is cleared, lists both profiles again.
            tab.OnFilterTextChanged(null);
            Assert.Equal(2, tab.Items.Count());

            jones.SetValue(TabItemViewModel.IsMarkedKey, true);
            Assert.Equal(new IFormDescriptor[] { jones }, tab.MarkedItems);
        }
    }
}
