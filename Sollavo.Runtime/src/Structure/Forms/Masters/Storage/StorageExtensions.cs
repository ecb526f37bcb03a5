/*
 * Converts FormMasterId values to and from the dotted "name.year.period.version" text used as
 * storage container item ids, and computes base64 SHA-1 hashes of zip entries. The formatter
 * writes an absent period or version as "0". The parser needs at least four non-empty segments and
 * a numeric year. It turns an empty, "null" or non-numeric period or version into an absent value.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public static class StorageExtensions
    {
        public static FormMasterId ToFormMasterId(this ContainerKey innerKey)
        {
            // Reverses ToContainerKey by parsing the item id with the storage parser;
            // FormMasterId.Parse receives the text and that parser.
            return FormMasterId.Parse(innerKey.ItemId.AsString, new StorageFormMasterIdParser());
        }

        public static ContainerKey ToContainerKey(this FormMasterId outerKey, string type)
        {
            return ContainerKey.Create(type, outerKey.ToString(new StorageFormMasterIdFormatter()));
        }

        /// <summary>
        /// One hash instance is shared by every GenerateHash call.
        /// </summary>
        private static readonly SHA1CryptoServiceProvider Sha1 = new SHA1CryptoServiceProvider();

        /// <summary>
        /// Hashes the entry's decompressed content as read from the zip, giving the same base64
        /// form that GetValidationFailures compares against the stored hashes.
        /// </summary>
        public static string GenerateHash(this ZipFile zip, ZipEntry entry)
        {
            Stream stream = zip.GetInputStream(entry);
            return GenerateHash(stream);
        }

        private static string GenerateHash(Stream stream)
        {
            return Convert.ToBase64String(Sha1.ComputeHash(stream));
        }
    }

    public class StorageFormMasterIdFormatter : IFormMasterIdFormatter
    {
        public static readonly IFormMasterIdFormatter Default = new StorageFormMasterIdFormatter();

        /// <summary>
        /// Example: Name "Abc", Year 12, no Period, Version 3 formats as "Abc.12.0.3".
        /// </summary>
        public string Format(FormMasterId id)
        {
            return string.Format(
                "{0}.{1}.{2}.{3}",
                id.Name,
                id.Year,
                id.Period.HasValue ? id.Period.Value.ToString() : "0",
                id.Version.HasValue ? id.Version.Value.ToString() : "0");
        }
    }

    public class StorageFormMasterIdParser : IFormMasterIdParser
    {
        public static readonly StorageFormMasterIdParser Default = new StorageFormMasterIdParser();

        /// <summary>
        /// Returns null for empty input, for "null" in any letter case, and for any text that is
        /// not an integer such as "x".
        /// </summary>
        private static int? GetValue(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            int convertedValue;
            if (int.TryParse(value, out convertedValue))
            {
                return convertedValue;
            }
            return null;
        }

        public FormMasterId Parse(string s)
        {
            FormMasterId id;
            if (TryParse(s, out id))
            {
                return id;
            }

            // Thrown for any text that TryParse rejects, such as one with fewer than four segments
            // or a non-numeric year.
            throw new ArgumentException("s");
        }

        public bool TryParse(string s, out FormMasterId id)
        {
            // Empty segments are dropped, so "Abc..12.0.3" still parses; a dot inside the name
            // shifts fields, so "a.b.12.0.3" puts "b" in the year slot and fails, and segments
            // after the fourth are ignored.
            string[] strings = s.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (strings.Length < 4)
            {
                id = null;
                return false;
            }

            string name = strings[0];
            int? year = GetValue(strings[1]);
            if (!year.HasValue)
            {
                id = null;
                return false;
            }
            int? period = GetValue(strings[2]);
            int? version = GetValue(strings[3]);

            // A "0" period or version written by the formatter reads back as 0, not as an absent
            // value.
            id = FormMasterId.Create(year.Value, name, period, version);
            return true;
        }
    }
}
