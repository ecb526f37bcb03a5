/*
 * Serves attachments stored inside a zip archive. Each directory entry under "Attachments/" is one
 * attachment, whose id is the rest of its path with slashes trimmed. Each is wrapped in a
 * ZipBasedAttachment that shares the archive, the encryption flag and the key provider. Lookups
 * rescan the entries every time, and renaming and deleting throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Security;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class ZipBasedAttachmentProvider : IAttachmentProvider
    {
        private const string AttachmentsPrefix = "Attachments/";
        private readonly ICipherKeyProvider _keyProvider;
        private ZipFile _zipFile;

        public ZipBasedAttachmentProvider(ZipFile zipFile, ICipherKeyProvider keyProvider = null)
        {
            _keyProvider = keyProvider;
            _zipFile = zipFile;
        }

        public Variant StoragePath { get { return AttachmentsPrefix; } }

        public int Count
        {
            get
            {
                var result = 0;
                // Only directory entries are counted, not the files inside them. For example,
                // "Attachments/a/" together with "Attachments/a/data" counts as 1.
                foreach (ZipEntry zipEntry in _zipFile)
                {
                    if (zipEntry.Name.StartsWithIgnoreCase(StoragePath.AsString) && zipEntry.IsDirectory)
                    {
                        result++;
                    }
                }

                return result;
            }
        }

        public IEnumerable<IAttachment> Items
        {
            get
            {
                foreach (ZipEntry zipEntry in _zipFile)
                {
                    if (zipEntry.Name.StartsWithIgnoreCase(AttachmentsPrefix) && zipEntry.IsDirectory)
                    {
                        // Entry "Attachments/scan1/" gives id "scan1": the prefix is cut off, then
                        // leading and trailing slashes or backslashes are trimmed.
                        yield return new ZipBasedAttachment(zipEntry.Name.Substring(AttachmentsPrefix.Length).Trim('\\', '/'), IsEncrypted, _keyProvider, zipEntry, _zipFile);
                    }
                }
            }
        }

        public bool IsEncrypted { get; set; }

        public IEnumerable<IAttachment> SortedItems { get { return Items.OrderBy(i => i.Id.AsString); } }

        public bool IsReadOnly { get; set; }

        public IAttachment GetItem(Variant key)
        {
            // Linear scan over all entries; returns null when no id matches.
            return Items.FirstOrDefault(i => i.Id.Equals(key));
        }

        public IAttachment GetOrCreateItem(Variant key, out bool created)
        {
            var result = GetItem(key);
            created = result == null;
            // A missing key yields an attachment on a new entry. The archive itself is not changed
            // by this call.
            if (created)
            {
                result = new ZipBasedAttachment(key, IsEncrypted, _keyProvider, new ZipEntry(Path.Combine("attachments", key.AsString)), _zipFile);
            }

            return result;
        }

        public bool ChangeKey(Variant oldKey, Variant newKey)
        {
            throw new System.NotSupportedException();
        }

        public bool Delete(Variant key)
        {
            throw new System.NotSupportedException();
        }
    }
}
