extern alias Runtime;

using System;
using System.IO;
using System.Linq;
using Sollavo.Core.Data.Accessor;
using Sollavo.IntelliForms.Forms;
using FormAvailability = Sollavo.Runtime.Structure.Forms.Common.FormAvailability;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Forms.Static.Standard;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.Taxes;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Taxes
{
    /// <summary>
    /// The forms that AddFormsManager adds to a formset, named by master name and looked up in one
    /// year's manifest and installed masters, laid out in a temp folder as the start joins them.
    /// </summary>
    public class AddFormsTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "addforms-" + Guid.NewGuid().ToString("N"));

        public AddFormsTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        /// <summary>
        /// Assets/2023: the installed masters in Masters/Latest, the app manifest IF.mft and the
        /// forms manifest it names in Manifests; the master repository and manifest server know
        /// each other, as IntelliFormsComposition makes them.
        /// </summary>
        private AddFormsManager Manager(out IFormMasterRepository masters, params string[] installed)
        {
            var latest = Path.Combine(_root, "Assets", "2023", "Masters", "Latest");
            Directory.CreateDirectory(latest);
            foreach (var name in installed)
            {
                var id = FormMasterId.Create(2023, name, 0, 2);
                var file = Path.Combine(latest, StorageFormMasterIdFormatter.Default.Format(id) + ".sfsfmz");
                new FileBasedFormMaster(file, new FormMasterDescriptorAdaptor(id, null), null).SaveStaticCalcs(new StaticCalcForm(id));
            }

            var manifests = Path.Combine(_root, "Assets", "2023", "Manifests");
            Directory.CreateDirectory(manifests);
            File.WriteAllText(Path.Combine(manifests, "IF.mft"), "Year,Type,ServerFileName,ServerPath,Version\r\n2023,FRMFT,IF.frm,Forms2023,1\r\n");
            File.WriteAllText(Path.Combine(manifests, "IF.frm.full.00001"),
                "MasterName,MenuName,Year,Period,LatestRev,FormGroup\r\nF1040,Form 1040,2023,0,2,f\r\nW2,Form W-2,2023,0,2,f\r\nK1,Schedule K-1,2023,0,2,f\r\n");

            var accessor = new FileDataAccessor(_root);
            accessor.RegisterSerializer(new BinaryDataSerializer());
            var manifestServer = new ManifestServer("2023", "IF.mft", accessor, new LocalManifestChangeMonitor());
            masters = AppFormMasterRepository.CreateFileBasedRepo(Path.Combine(_root, "Assets", "2023", "Masters"), manifestServer);
            var repository = masters;
            var years = new FileBasedMultiYearFormMasterRepository(_root, new[] { 2023 },
                year => Tuple.Create<IFormMasterRepository, IManifestServer>(repository, manifestServer), System.Reactive.Linq.Observable.Never<System.Reactive.Unit>());
            return new AddFormsManager(manifestServer, masters, new FormPropertyResolver(new MultiYearFormPropertiesLoader(years)));
        }

        // HandleAddForms hands each descriptor's MasterId to IFormset.AddForm, and 026's Formset
        // resolves it first through AppStaticCalcFormResolver with updates allowed; no IFormset can
        // be made here (its MessageBoxRequest holds WPF enums) and HandleAddForms runs under a
        // WaitCursor (PresentationCore), so the adding is followed up to that resolution.
        [Fact]
        public void NamedInstalledFormsResolveToTheMastersThatAreAdded()
        {
            var manager = Manager(out var masters, "F1040", "W2");

            var descriptors = manager.NameToDescriptor(new[] { "W2", "F1040" }, null).ToList();

            Assert.Equal(new[] { "Form 1040", "Form W-2" }, descriptors.Select(d => d.Name));
            Assert.All(descriptors, d => Assert.Equal(FormAvailability.Installed, d.Availability));
            Assert.Equal(FormMasterId.Create(2023, "W2", 0), descriptors[1].MasterId);
            var resolver = new AppStaticCalcFormResolver(masters);
            Assert.Equal(new[] { FormMasterId.Create(2023, "F1040", 0, 2), FormMasterId.Create(2023, "W2", 0, 2) },
                descriptors.Select(d => resolver.Resolve(d.MasterId, Enumerable.Empty<FormMasterId>(), true).Id));
        }

        [Fact]
        public void AFormNotInstalledGoesToTheDownloadAndAnUnknownNameIsLeftOut()
        {
            var manager = Manager(out var masters, "F1040");

            var k1 = Assert.Single(manager.NameToDescriptor(new[] { "K1", "X9" }, null));

            Assert.Equal(FormAvailability.AvailableNow, k1.Availability);
            Assert.Equal(new FormMasterId { Name = "K1", Year = 2023 }, k1.MasterId);
            Assert.Null(new AppStaticCalcFormResolver(masters).Resolve(k1.MasterId, Enumerable.Empty<FormMasterId>(), true));
        }

        /// <summary>The three-service constructor sets no event aggregator; disposing such a
        /// manager has no subscription to remove and must not throw.</summary>
        [Fact]
        public void AManagerBuiltWithoutAnEventAggregatorDisposes()
        {
            var manager = Manager(out _, "F1040");

            manager.Dispose();
        }
    }
}
