/*
 * Runs ProfileExporter against forms built with Fake, so each profile's form answers only
 * GetCellByName from a fixed map and each cell answers only its Value. Each (caption, cell name)
 * pair gives one header caption and says which cell fills that column. Any other member the
 * exporter touched on a form or cell would throw and fail the test.
 */
extern alias Runtime;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.ProfileImports;
using Sollavo.IntelliForms.Profiles.Interfaces;
using Sollavo.IntelliForms.Tests.Research;
using Runtime::Sollavo.Runtime.Calculation.Values;
using Runtime::Sollavo.Runtime.Structure.Forms;
using Xunit;

namespace Sollavo.IntelliForms.Tests.ProfileImports
{
    /// <summary>
    /// 020's ProfileExporter writes a profile type's CSV, one
    /// row per profile, cells in the header's order. The profiles' forms stand in through fakes
    /// that answer GetCellByName and Value only.
    /// </summary>
    public class ProfileExportTests
    {
        private static ICell Cell(string text) => Fake<ICell>.With(("get_Value", a => (RuntimeValue)text));

        private class Loader : IProfileFormLoader
        {
            public Task<IForm> GetProfileFormFromDescriptor(IFormDescriptor descriptor)
            {
                var cells = new Dictionary<string, string>
                {
                    { "IndFFName", descriptor.Id },
                    { "IndFLName", "Lee, Jr." }
                };
                // Names outside the map return null; IndFrIDNum is absent, which gives the
                // trailing empty SSN cell in each row.
                return Task.FromResult(Fake<IForm>.With(("GetCellByName", a => cells.TryGetValue((string)a[0], out var text) ? Cell(text) : null)));
            }
        }

        [Fact]
        public async Task ProfilesAreWrittenUnderTheirTypeAndHeaderWithMissingCellsLeftEmpty()
        {
            // Initializes the Runtime assembly's module before the fakes convert text to
            // RuntimeValue.
            Runtime::ModuleInitializer.Initialize();
            var stream = new MemoryStream();
            await new ProfileExporter(new Loader()).WriteProfiles(stream, "Individual",
                new[] { Tuple.Create("First Name", "IndFFName"), Tuple.Create("Last Name", "IndFLName"), Tuple.Create("SSN", "IndFrIDNum") },
                new IFormDescriptor[] { new ProfileDescriptor("Ann"), new ProfileDescriptor("Bob") });

            // The exporter is expected to leave the stream open; a disposed MemoryStream reports
            // CanWrite as false.
            Assert.True(stream.CanWrite);
            // Decoded as UTF-8 with a leading byte order mark dropped and CRLF reduced to LF; the
            // final empty string comes from splitting after the last newline.
            var lines = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF').Replace("\r\n", "\n").Split('\n');
            // The last name holds a comma and so is written quoted; the missing SSN cell leaves a
            // trailing comma.
            Assert.Equal(new[] { "Individual", "First Name,Last Name,SSN", "Ann,\"Lee, Jr.\",", "Bob,\"Lee, Jr.\",", "" }, lines);
        }
    }
}
