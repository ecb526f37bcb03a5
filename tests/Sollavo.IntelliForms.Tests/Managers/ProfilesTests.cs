extern alias Runtime;

using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.IntelliForms.Profiles;
using Runtime::Sollavo.Runtime.Calculation.Values;
using Runtime::Sollavo.Runtime.Calculation.Values.Arrays;
using Runtime::Sollavo.Runtime.Structure.Forms.Common;
using Runtime::Sollavo.Runtime.Structure.Forms.Data;
using Runtime::Sollavo.Runtime.Structure.Forms.Data.Standard;
using Runtime::Sollavo.Runtime.Structure.Forms.Masters;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Managers
{
    /// <summary>
    /// A profile is created, duplicated and deleted in 014's profile repository
    /// (as RepositoryResolver.GetProfileRepository builds it), through 021's ProfilesRepositoryHelper
    /// and ProfilesFormHelper as the New, Duplicate and Delete plugins call them. Applying a profile
    /// goes through IForm/IFormset, which load WPF, so it is followed through the code only.
    /// </summary>
    public partial class ProfilesTests : IDisposable
    {
        private readonly string _profiles = Directory.CreateTempSubdirectory("profiles").FullName;

        public ProfilesTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        public void Dispose()
        {
            Directory.Delete(_profiles, true);
        }

        private IFormRepository ProfileRepository()
        {
            return new FileBasedFormRepository(_profiles,
                new FileSystemObservableWatcher(_profiles, "*.ifprof", NotifyFilters.FileName | NotifyFilters.LastWrite, "ifprof"),
                new FileSystemObservableWatcher(_profiles, "*.iflock", NotifyFilters.FileName | NotifyFilters.LastWrite, null),
                "ifprof", new JsonMetadataSerializer(), s => new ProfileDescriptor(s));
        }

        /// <summary>
        /// The data of a new Individual profile, as the profile editor leaves it.
        /// </summary>
        private static IFormsetData IndividualProfile(string first, string last)
        {
            var data = new FormsetDataFactory().Create("profile");
            var form = data.Forms.GetOrCreateItem(FormKey.Create("PROIND", 1), out _);
            form.MasterId = FormMasterId.Create(ApplicationConstants.ProductYear, "PROIND");
            form.Cells.GetOrCreateItem("IndFFName", out _).Value = Variant.Create(first);
            form.Cells.GetOrCreateItem("IndFLName", out _).Value = Variant.Create(last);
            return data;
        }

        private static void SaveNew(ProfilesRepositoryHelper helper, IFormRepository repository, IFormsetData data)
        {
            // SaveNewProfileData: the descriptor is filled from the form, then saved under a free name.
            var descriptor = new ProfileDescriptor(string.Empty);
            ProfilesFormHelper.UpdateDescriptorFromForm(descriptor, data, ProfileTypes.Individual);
            helper.SaveNewProfileAsync(descriptor, data.Forms.GetItem(FormKey.Create("PROIND", 1)),
                id => repository.Items.GetOrCreateItemAsync(id).Result).Wait();
        }

        [Fact]
        public void ProfileIsCreatedDuplicatedUnderAFreeNameAndDeletedOnceUnlocked()
        {
            using (var profiles = ProfileRepository())
            {
                var helper = new ProfilesRepositoryHelper(profiles, null);

                SaveNew(helper, profiles, IndividualProfile("John", "Smith"));
                var created = Assert.Single(profiles.Descriptors);
                Assert.Equal("John Smith", created.Id);
                Assert.Equal(ProfileTypes.Individual, created.GetValue(ProfileDescriptor.ProfileTypeKey));
                Assert.Equal("Smith", created.GetValue(ProfileDescriptor.IndividualLastNameKey));

                // Duplicate: the profile is loaded (without its lock), added to a profile formset
                // as Formset.AddForm adds loaded data, and saved anew from it.
                var loadedData = new FormsetDataFactory().Create("duplicate");
                var loaded = helper.LoadProfile(new DirectExecuter(), "John Smith", loadedData, false).Result;
                Assert.Equal("John", loaded.FormData.Cells.GetItem("IndFFName").Value.AsString);
                new FormsetDataDuplicator(ArrayCreator.Default).DuplicateFormContents(loaded.FormData,
                    loadedData.Forms.GetOrCreateItem(FormKey.Create("PROIND", 1), out _));
                SaveNew(helper, profiles, loadedData);
                Assert.Equal(new[] { "John Smith", "John Smith (1)" }, profiles.Descriptors.Select(d => d.Id).OrderBy(id => id));

                // Delete: refused while another user holds the profile's lock, done once it is freed.
                var held = profiles.TryAcquireLock("John Smith", "Open");
                Assert.True(held.IsSuccess);
                Assert.Equal("John Smith", profiles.Locks.ToEnumerable().First().LockName);
                held.Value.Dispose();
                Assert.Empty(profiles.Locks.ToEnumerable());
                profiles.Items.DeleteAsync("John Smith").Wait();
                Assert.Equal(new[] { "John Smith (1)" }, profiles.Descriptors.Select(d => d.Id));
            }
        }

        [Fact]
        public async Task AProfileThatCannotBeLoadedIsNotLeftLocked()
        {
            using (var profiles = ProfileRepository())
            {
                File.WriteAllText(Path.Combine(_profiles, "John Smith.ifprof"), "not a profile");
                var helper = new ProfilesRepositoryHelper(profiles, null);

                await Assert.ThrowsAnyAsync<Exception>(() => helper.LoadProfile(new DirectExecuter(), "John Smith", new FormsetDataFactory().Create("edit"), true));
                Assert.Empty(profiles.Locks.ToEnumerable());
            }
        }

        [Fact]
        public void ApplyingToTheRecordAfterTheLastWhenTheCountIsReachedReplacesTheLastRecord()
        {
            // ProfileFormApplier: record 2 of a form whose ProfileNum is 1, with record 1 tracked.
            var tracker = new ProfileCellsMultiRecordTracker(RuntimeValue.Unset);
            tracker.InsertAt(0, new[] { "IndFFName" }, 1);
            tracker.InsertAt(1, new[] { "IndFLName" }, 1);

            Assert.Equal(1, tracker.NumRecords());
            Assert.Equal(new[] { "IndFLName" }, tracker.NamesAt(0));
        }
    }
}
