using System;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Core.Storage.Zip
{
    /// <summary>
    /// The files directly inside one folder of a zip file whose names end with a suffix, e.g.
    /// ".formset"; several kinds of item can so share one folder. Keys are full entry names,
    /// suffix included.
    /// </summary>
    public class SuffixedZipEntriesItemProvider : ZipEntriesItemProvider
    {
        private readonly string _suffix;

        public SuffixedZipEntriesItemProvider(ZipFileWrapper zipFileWrapper, string folder, string suffix)
            : base(zipFileWrapper, folder)
        {
            _suffix = suffix ?? string.Empty;
        }

        protected override bool IsListed(ZipEntry entry)
        {
            return base.IsListed(entry) && entry.Name.EndsWith(_suffix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
