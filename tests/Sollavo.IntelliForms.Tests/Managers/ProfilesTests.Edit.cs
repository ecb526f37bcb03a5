extern alias Runtime;

using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.Profiles;
using Runtime::Sollavo.Runtime.Structure.Forms.Data.Standard;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Managers
{
    /// <summary>
    /// EditProfilePlugin loads the profile with its lock and holds it while the
    /// editor is open; Save (SaveProfileData) takes the lock again through GetLockOrShowWarning, as
    /// LoadProfile takes it, around the write. The editor's own lock lets the save through, and the
    /// lock stays until the editor closes. (The save's ProfileViewViewModel holds WPF types.)
    /// </summary>
    public partial class ProfilesTests
    {
        [Fact]
        public async Task EditorSavesUnderItsOwnLockWhichStaysUntilTheEditorCloses()
        {
            using (var profiles = ProfileRepository())
            {
                var helper = new ProfilesRepositoryHelper(profiles, null);
                SaveNew(helper, profiles, IndividualProfile("John", "Smith"));

                var editor = await helper.LoadProfile(new DirectExecuter(), "John Smith", new FormsetDataFactory().Create("edit"), true);
                editor.FormData.Cells.GetItem("IndFFName").Value = Variant.Create("Jon");
                using ((await helper.LoadProfile(new DirectExecuter(), "John Smith", new FormsetDataFactory().Create("save"), true)).Lock)
                    await (await profiles.Items.GetItemAsync("John Smith")).UpdateAsync(editor.Descriptor, editor.FormData);
                Assert.Equal("John Smith", Assert.Single(profiles.Locks.ToEnumerable()).LockName);

                editor.Lock.Dispose();
                Assert.Empty(profiles.Locks.ToEnumerable());
                var saved = await helper.LoadProfile(new DirectExecuter(), "John Smith", new FormsetDataFactory().Create("check"), false);
                Assert.Equal("Jon", saved.FormData.Cells.GetItem("IndFFName").Value.AsString);
            }
        }
    }
}
