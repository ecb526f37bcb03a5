/*
 * Checks that a forms manifest zip that cannot be read ends "Collecting forms information" as
 * Failed, using the shared fixture's listener, ServerFile, Zip, Facilitator and Run helpers. Two
 * runs share one zip path on the server: the first misnames the entry, and the second names it
 * correctly but puts a non-numeric revision inside.
 */
using System.IO;
using Sollavo.Brasaren.Updating;
using Sollavo.Runtime.Structure.Manifests;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Updating
{
    public partial class UpdateJobsTests
    {
        /// <summary>
        /// A forms manifest zip whose entry is misnamed cannot be unzipped, and a
        /// manifest whose revision is no number throws while the forms are chosen; either ends
        /// "Collecting forms information" failed.
        /// </summary>
        [Fact]
        public void FormsUpdate_ManifestThatCannotBeUnzippedOrReadIsReportedAsFailedCollecting()
        {
            ServerFile("IF.mft", "Year,Type,ServerFileName,ServerPath,Version\r\n2023,FRMFT,IF.frm,Forms2023,3\r\n");
            var manifestZip = Path.Combine(_serverFolder, "Forms2023", "IF.frm.full.zip.00003");
            Directory.CreateDirectory(Path.GetDirectoryName(manifestZip));
            // The entry is named IF.frm.00003, not IF.frm.full.00003 as in the passing manifest
            // test, so the test expects a Failed download logged under IF.frm.
            File.WriteAllBytes(manifestZip, Zip("IF.frm.00003", "MasterName,LatestRev\r\nW2,3\r\n"));
            var events = Run(Facilitator(_server, Accessor(), new LocalManifestChangeMonitor()), UpdateTypes.Forms);
            // Removes a file named after the misnamed entry from the temp folder once the run is
            // over, so nothing is left there for later runs.
            File.Delete(Path.Combine(Path.GetTempPath(), "IF.frm.00003"));
            Assert.Equal(UpdateResult.Failed, Item(events, UpdateEvent.CollectingInfoSuccess).Result);
            Assert.Contains(new FileBasedUpdateLogManager(UpdateLogs).GetLog(System.DateTime.Today).Items,
                            e => e.Name == "IF.frm" && e.Downloaded == "Failed");

            // This overwrites the same server path with the correct entry name, but LatestRev is
            // "x", which is no number.
            File.WriteAllBytes(manifestZip, Zip("IF.frm.full.00003", "MasterName,LatestRev\r\nW2,x\r\n"));
            events = Run(Facilitator(_server, Accessor(), new LocalManifestChangeMonitor()), UpdateTypes.Forms);
            Assert.Equal(UpdateResult.Failed, Item(events, UpdateEvent.CollectingInfoSuccess).Result);
            // Even after the failure, the last reported event is still UpdateCompleted.
            Assert.Equal(UpdateEvent.UpdateCompleted, events[^1].Event);
        }
    }
}
