using System;
using System.IO;
using System.Reflection.PortableExecutable;
using Sollavo.IntelliForms.About;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Updating
{
    /// <summary>
    /// About's "Last updated" is the link time in the PE header of About's own
    /// assembly (AboutDialogViewModel.RetrieveLinkerTimestamp). Its view model cannot be made in
    /// this host, which loads the test adapter twice (LoadVersionsInfo throws on the duplicate
    /// name), so the header is read here.
    /// </summary>
    public class AboutLastUpdatedTests
    {
        [Fact]
        public void AboutAssemblyHeaderHoldsItsBuildTime()
        {
            var file = typeof(AboutDialogViewModel).Assembly.Location;
            using var reader = new PEReader(File.OpenRead(file));
            var linked = DateTime.UnixEpoch.AddSeconds(reader.PEHeaders.CoffHeader.TimeDateStamp);

            Assert.InRange(linked, File.GetLastWriteTimeUtc(file).AddHours(-1), File.GetLastWriteTimeUtc(file));
        }
    }
}
