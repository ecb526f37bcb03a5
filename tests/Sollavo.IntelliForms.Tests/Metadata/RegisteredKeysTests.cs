using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Sollavo.IntelliForms.BlankForms;
using Sollavo.IntelliForms.ClientForms;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.IntelliForms.Profiles;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.Metadata;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Metadata
{
    /// <summary>
    /// The keys of 012, 013 and 021 are registered by their assemblies. (019's
    /// and 023's are too, but this host cannot read them: 019's PrintMetadataKeys holds a 028
    /// type over ReachFramework, and 023's XmlnsDefinition attribute needs System.Xaml.)
    /// </summary>
    public class RegisteredKeysTests
    {
        [Fact]
        public void AMarkSetAsMarkAllSetsItIsHeardAndReadByTheIndexerBinding()
        {
            var form = new FormDescriptor("1040");
            var profile = new ProfileDescriptor("p1");
            var heard = new List<string>();
            form.PropertyChanged += (s, e) => heard.Add(e.PropertyName);
            profile.PropertyChanged += (s, e) => heard.Add(e.PropertyName);

            // As the Mark All commands of 013 and 021 set them; the views bind [Form_IsMarked] and
            // [Profile_IsMarked].
            form[ClientFormsManagerViewModel.IsMarkedKey] = true;
            profile[TabItemViewModel.IsMarkedKey] = true;

            Assert.Equal(new[] { "Form_IsMarked", "Item[]", "Profile_IsMarked", "Item[]" }, heard);
            Assert.Equal(true, form["Form_IsMarked"]);
            Assert.Equal(true, profile["Profile_IsMarked"]);
        }

        [Fact]
        public void SavedPreferencesOfTheManagersAreReadBack()
        {
            var expected = new MetadataKey[]
            {
                BlankFormsMetadataKeys.DefaultState, BlankFormsMetadataKeys.ShowWelcomeMessage,
                ProfilesManagerMetadataKeys.ApplyProfileTabSelectedKey,
            };
            var json = "{\"DefaultState\":\"CA\",\"ShowWelcomeMessage\":false,\"ApplyProfileTabSelected\":1}";

            var read = new JsonMetadataSerializer().Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(json))).ToList();

            Assert.Equal(expected, read.Select(pair => pair.Key));
            Assert.Equal(new object[] { "CA", false, ProfileTypes.Business }, read.Select(pair => pair.Value));
        }
    }
}
