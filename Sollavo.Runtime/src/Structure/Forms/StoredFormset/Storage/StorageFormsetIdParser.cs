/*
 * Reads a formset id back from text. A bare GUID string yields a plain id. Otherwise a regex pulls
 * out prefix, name, braced id, optional version and suffix, and a non-empty name turns the result
 * into a backup id that keeps the whole input as its filename.
 */
using System;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Runtime.Backup.Forms.StoredFormset.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class StorageFormsetIdParser : IFormsetIdParser
    {
        private static Guid GetValue(string value)
        {
            // Empty text or "null" in any letter case maps to Guid.Empty. Any other text that is
            // not a GUID makes Guid.Parse throw FormatException.
            if (string.IsNullOrEmpty(value) || value.Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return Guid.Empty;
            }

            return Guid.Parse(value);
        }

        public FormsetId Parse(string s)
        {
            Guid guid;
            if (Guid.TryParse(s, out guid))
                return new FormsetId(guid);

            var id = new FormsetId();

            // Version stays -1 when the optional group is absent, which is the value the formatter
            // reads as no version.
            var version = -1;
            var regex = new Regex(@"(.*)Name=(.*)\.Id=({.*})(?:\.Version=(\d+))?(.*)", RegexOptions.None, Constants.RegexTimeout);
            var match = regex.Match(s);
            if (match.Groups.Count == 6)
            {
                var name = match.Groups[2].Value;
                id.Id = GetValue(match.Groups[3].Value);

                if (match.Groups[4].Success)
                {
                    version = int.Parse(match.Groups[4].Value);
                }

                if (!string.IsNullOrEmpty(name))
                {
                    // An empty name keeps the plain id built above, carrying only the parsed Guid.
                    id = new FormsetBackupId(id.Id, name, version) { PrefixedFileNameText = match.Groups[1].Value, SuffixedFileNameText = match.Groups[5].Value, Filename = s };
                }
            }

            return id;
        }
    }
}
