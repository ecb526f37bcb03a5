extern alias Runtime;

using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sollavo.Core.IO;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Tests.Start;
using Sollavo.IntelliForms.Update;
using Sollavo.Taxes.Structure.Forms.Masters;
using Runtime::Sollavo.Runtime.Structure.Forms.Client;
using Runtime::Sollavo.Runtime.Structure.Forms.Masters;
using Runtime::Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Updating
{
    /// <summary>
    /// A forms manifest row with empty cells (ChildOf of a form with no parent,
    /// an empty Set), laid out in the start's data folder as an update leaves it: the periodic
    /// check's forms check (Updater's filter) and Blank Forms' catalog read it.
    /// </summary>
    [Collection(ProgramDataCollection.Name)]
    public class ManifestEmptyCellsTests
    {
        [Fact]
        public async Task AManifestWithAnEmptyChildOfListsItsFormsAndAnEmptySetPassesTheUpdateFilter()
        {
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(Updater), typeof(UsedFormsProvider),
                typeof(ManifestChangeMonitorFactory), typeof(FormPropertyResolver)));
            var yearFolder = Path.Combine(composition.PathProvider.GetRoot(PathClassifications.Application).FullName, "Assets", "1902");
            Directory.CreateDirectory(Path.Combine(yearFolder, "Manifests"));
            Directory.CreateDirectory(Path.Combine(yearFolder, "Masters", "Latest"));
            try
            {
                File.WriteAllText(Path.Combine(yearFolder, "Manifests", "IF.mft"), "Year,Type,ServerFileName,ServerPath,Version\r\n1902,FRMFT,IF.frm,Forms1902,1\r\n");
                File.WriteAllText(Path.Combine(yearFolder, "Manifests", "IF.frm.full.00001"),
                    "MasterName,LatestRev,Year,Period,OriginalVer,Jurisdiction,FormType,FormGroup,FormVer,Set,FormDescription,TableName,MenuName,TabOrder,PrintSequence,PdfVer,HasInstruction,ChildOf\r\n" +
                    "W2,3,1902,0,1,US,01,f,3,,Wage and Tax Statement,W2,Form W-2,1,1,0,0,\r\n");
                var installed = StorageFormMasterIdFormatter.Default.Format(FormMasterId.Create(1902, "W2", 0, 2));
                File.WriteAllText(Path.Combine(yearFolder, "Masters", "Latest", installed + ".sfsfmz"), "W2 master v2");

                // Revision 3 of the installed W2 passes the filter and is found for the update.
                Assert.True(await composition.Mef.GetExportedValue<IUpdater>().CheckForFormsUpdatesAsync());

                var w2 = Assert.Single(composition.Mef.GetExportedValue<IFormDescriptorCatalog<TaxFormDescriptor>>()
                    .GetInstalledDescriptors(), d => d.MasterId.Year == 1902);
                Assert.Equal("Form W-2", w2.Name);
                Assert.Empty(w2.FormChildOfs);
            }
            finally
            {
                Directory.Delete(yearFolder, true);
            }
        }
    }
}
