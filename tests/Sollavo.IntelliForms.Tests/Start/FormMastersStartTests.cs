extern alias Runtime;

using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Sollavo.Core.IO;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Runtime::Sollavo.Runtime.Structure.Forms.Client;
using Runtime::Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Start
{
    /// <summary>
    /// The start's form masters, per year over the data folder's Assets/{year}, as
    /// 006's updater lays them out.
    /// </summary>
    [Collection(ProgramDataCollection.Name)]
    public class FormMastersStartTests
    {
        [Fact]
        public void TheStartServesEachYearOfTheAssetsFolderFromItsMastersAndManifests()
        {
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(ManifestChangeMonitorFactory)));
            var dataRoot = composition.PathProvider.GetRoot(PathClassifications.Application).FullName;
            var yearFolder = Path.Combine(dataRoot, "Assets", "1901");
            var created = !Directory.Exists(yearFolder);
            Directory.CreateDirectory(yearFolder);
            try
            {
                var masters = composition.Unity.Resolve<IFileBasedMultiYearFormMasterRepository>();
                Assert.Same(masters, composition.Unity.Resolve<IMultiYearFormMasterRepository>());
                Assert.Equal(dataRoot, masters.RootDirectory);
                Assert.Contains(1901, masters.AvailableYears);

                var repository = Assert.IsType<FileBasedFormMasterRepository>(masters.GetRepository(1901));
                Assert.Same(masters.GetManifestServer(1901), repository.ManifestServer);
                Assert.True(Directory.Exists(Path.Combine(yearFolder, "Masters", "Latest")));
                Assert.Empty(repository.Descriptors);

                // No manifest stored yet: the loader lists nothing for the year.
                var loader = composition.Unity.Resolve<IFormPropertiesLoader>();
                Assert.Same(masters, loader.LoadFormPropertiesMap());
                Assert.Empty(loader.AvailableDescriptors());

                Assert.Same(composition.Unity.Resolve<IMultiYearFormsetFactory>(), composition.Unity.Resolve<IFormsetPreCalculateInterceptor>());
                Assert.IsType<FileBasedCustomizedMasterRepository>(
                    composition.Unity.Resolve<IMultiYearCustomizedMasterRepository>().GetCustomizedMasterRepository(1901));
                Assert.True(Directory.Exists(Path.Combine(yearFolder, "Masters", "Customized")));
            }
            finally
            {
                if (created)
                    Directory.Delete(yearFolder, true);
            }
        }
    }

    /// <summary>
    /// The tests that lay out years in the program's data folder, which the start's repository
    /// reads as a whole, run one at a time.
    /// </summary>
    public class ProgramDataCollection
    {
        public const string Name = "The program's data folder";
    }
}
