using Sollavo.Brasaren.Updating;
using Sollavo.Runtime.Structure.Manifests;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Updating
{
    public partial class UpdateJobsTests
    {
        /// <summary>
        /// A forms manifest that cannot be had ends "Collecting forms
        /// information" with its failure, which the progress dialog shows as not completed.
        /// </summary>
        [Fact]
        public void FormsUpdate_ManifestThatCannotBeHadIsReportedAsFailedCollecting()
        {
            // The app manifest has no forms record for 2023.
            ServerFile("IF.mft", "Year,Type,ServerFileName,ServerPath,Version\r\n2022,FRMFT,IF.frm,Forms2022,3\r\n");
            var events = Run(Facilitator(_server, Accessor(), new LocalManifestChangeMonitor()), UpdateTypes.Forms);
            Assert.Equal(UpdateResult.NotFound, Item(events, UpdateEvent.CollectingInfoSuccess).Result);

            // It names the forms manifest, which the server does not have.
            ServerFile("IF.mft", "Year,Type,ServerFileName,ServerPath,Version\r\n2023,FRMFT,IF.frm,Forms2023,3\r\n");
            events = Run(Facilitator(_server, Accessor(), new LocalManifestChangeMonitor()), UpdateTypes.Forms);
            Assert.NotEqual(UpdateResult.Success, Item(events, UpdateEvent.CollectingInfoSuccess).Result);
            Assert.DoesNotContain(events, e => e.Event == UpdateEvent.UpdateItemsChosen);
            Assert.Equal(UpdateEvent.UpdateCompleted, events[^1].Event);
        }
    }
}
