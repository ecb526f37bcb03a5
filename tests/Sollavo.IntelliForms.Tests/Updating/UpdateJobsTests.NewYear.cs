/*
 * Runs a forms update for year 2099 through the real IntelliFormsComposition and checks that a
 * subscription made before the year existed hears its new master. The repository is resolved and
 * subscribed first, and then the update runs with the change monitor that the MEF factory gives
 * for 2099. The test then polls the collected ids until W2 version 3 for 2099 shows up. Files are
 * written under the repository's own Assets root rather than the fixture's local folder, so
 * cleanup of the 2099 folder happens here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading;
using Sollavo.Brasaren.Updating;
using Sollavo.Core.Data.Accessor;
using Sollavo.IntelliForms.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Updating
{
    public partial class UpdateJobsTests
    {
        /// <summary>
        /// On a machine without the year, the start's repository is subscribed
        /// (as Blank Forms does at start); the year's first update, over the start's monitor for the
        /// year as 024's Updater makes it, brings the year and its masters to that subscription.
        /// </summary>
        [Fact]
        public void FormsUpdate_AYearThatAppearsAfterASubscriptionIsHeard()
        {
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(ManifestChangeMonitorFactory)));
            var masters = composition.Unity.Resolve<IFileBasedMultiYearFormMasterRepository>();
            var assets = Path.Combine(masters.RootDirectory, "Assets");
            // Year 2099 is used so that it is sure to be absent beforehand, which is the
            // precondition the test depends on.
            Assert.DoesNotContain(2099, masters.AvailableYears);
            var heard = new List<FormMasterId>();
            // heard is written by the subscription callback and read by the polling at the end, so
            // both places lock it.
            using var subscription = masters.RepositoryUpdated.Subscribe(id => { lock (heard) heard.Add(id); });
            try
            {
                ServerFile("IF.mft", "Year,Type,ServerFileName,ServerPath,Version\r\n2099,FRMFT,IF.frm,Forms2099,1\r\n");
                ServerFile("Forms2099/Revisions/W/W2.sfsfmz.0003", "W2 master v3");
                File.WriteAllBytes(Path.Combine(_serverFolder, "Forms2099", "IF.frm.full.zip.00001"), Zip("IF.frm.full.00001", "MasterName,LatestRev\r\nW2,3\r\n"));
                var serverList = Path.Combine(_local, "ServerInfo.csv");
                Directory.CreateDirectory(_local);
                // The server list is written here because the Facilitator helper always writes a
                // 2023 row.
                File.WriteAllText(serverList, "Year,Server,ServerType\r\n2099," + _server + ",Forms\r\n");

                // The assets path is the repository's root, so the downloaded masters land where
                // the subscribed repository looks. The program updater is null because only
                // UpdateTypes.Forms is run.
                Run(new UpdateFacilitator("2099", "IF.mft", assets, serverList, composition.Unity.Resolve<IDataAccessor>(),
                                          composition.Mef.GetExportedValue<IManifestChangeMonitorFactory>().GetChangeMonitor(2099),
                                          null, new FileBasedUpdateLogManager(UpdateLogs)), UpdateTypes.Forms);

                // Polls for up to 10000 ms, because the notification is awaited here rather than
                // assumed to be present when Run returns.
                Assert.True(SpinWait.SpinUntil(() => { lock (heard) return heard.Exists(id => id.Year == 2099 && id.Name == "W2" && id.Version == 3); }, 10000));
            }
            finally
            {
                // Dispose deletes only the fixture's server and local folders, so the 2099 folder
                // created under the repository root is removed here.
                if (Directory.Exists(Path.Combine(assets, "2099")))
                    Directory.Delete(Path.Combine(assets, "2099"), true);
            }
        }
    }
}
