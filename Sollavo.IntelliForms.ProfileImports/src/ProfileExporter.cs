/*
 * Writes profiles to a stream as CSV. The first row holds only the profile type and the second
 * holds the headers. Each descriptor then adds one row, and its profile form is loaded in turn so
 * its cells can be read in header order.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Sollavo.Core.Serialization;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Profiles.Interfaces;

namespace Sollavo.IntelliForms.ProfileImports
{
    [Export(typeof (IProfileExporter))]
    public class ProfileExporter : IProfileExporter
    {
        private readonly IProfileFormLoader _profileFormLoader;

        [ImportingConstructor]
        public ProfileExporter(IProfileFormLoader profileFormLoader)
        {
            _profileFormLoader = profileFormLoader;
        }

        public async Task WriteProfiles(Stream stream, string profileType,
            System.Tuple<string, string>[] headersAndCells, IEnumerable<IFormDescriptor> items)
        {
            // The final true leaves the caller's stream open after both writers are disposed.
            using (var writer = new StreamWriter(stream, Encoding.UTF8, 1024, true))
            using (var streamWriter = new CsvWriter(writer))
            {
                streamWriter.WriteLine(new [] {profileType});
                streamWriter.WriteLine(headersAndCells.Select(p => p.Item1));

                foreach (var item in items)
                {
                    var profile = await _profileFormLoader.GetProfileFormFromDescriptor(item);

                    // Item2 names the form cell for each column, and a missing cell becomes an
                    // empty field, so every row keeps the header row's column count.
                    var data = headersAndCells.Select(p => p.Item2)
                        .Select(profile.GetCellByName)
                        .Select(cell => cell != null ? cell.Value.AsString : "")
                        .ToList();

                    streamWriter.WriteLine(data);
                }
            }
        }
    }
}
