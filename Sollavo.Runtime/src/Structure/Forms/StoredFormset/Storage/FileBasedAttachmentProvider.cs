/*
 * Keeps attachments on disk as one subfolder of the root per attachment, named by the key's
 * string. Each is wrapped in a FileBasedAttachment that shares this provider's encryption flag and
 * key provider. All mapping from key to path goes through FolderName, which rejects keys that
 * resolve outside the root. A missing root behaves as empty: Count is 0 and Items yields nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.IO;
using Sollavo.Core.Security;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class FileBasedAttachmentProvider : IAttachmentProvider
    {
        private readonly string _root;
        private readonly ICipherKeyProvider _keyProvider;

        public FileBasedAttachmentProvider(string root, ICipherKeyProvider keyProvider = null)
        {
            _root = root;
            _keyProvider = keyProvider ?? new ApplicationKeyProvider();
        }

        /// <summary>
        /// Read each time an attachment object is created, so a change affects only attachments
        /// obtained afterwards.
        /// </summary>
        public bool IsEncrypted { get; set; }

        public Variant StoragePath
        {
            get { return (Variant)_root; }
        }

        /// <summary>
        /// Renames the key's folder; returns false, leaving both folders untouched, when the old
        /// folder is missing or the new one already exists.
        /// </summary>
        public bool ChangeKey(Variant oldKey, Variant newKey)
        {
            var oldName = FolderName(oldKey);
            if (DirectoryEx.SafeExists(oldName) == false)
            {
                return false;
            }

            var newName = FolderName(newKey);
            if (DirectoryEx.SafeExists(newName))
            {
                return false;
            }

            Directory.Move(oldName, newName);
            return true;
        }

        public int Count
        {
            get
            {
                if (DirectoryEx.SafeExists(_root) == false) return 0;
                return Directory.GetDirectories(_root).Length;
            }
        }

        public bool Delete(Variant key)
        {
            var folder = FolderName(key);
            if (DirectoryEx.SafeExists(folder) == false)
            {
                return false;
            }

            // Removes the folder recursively, together with its data and metadata files.
            Directory.Delete(folder, true);
            return true;
        }

        public IAttachment GetItem(Variant key)
        {
            var subFolder = FolderName(key);
            if (DirectoryEx.SafeExists(subFolder) == false)
            {
                return null;
            }

            return new FileBasedAttachment(key, subFolder, IsEncrypted, _keyProvider);
        }

        public IAttachment GetOrCreateItem(Variant key, out bool created)
        {
            var item = GetItem(key);
            // created is true only when no folder existed and one is made here.
            created = item == null;
            if (created)
            {
                var subFolder = FolderName(key);
                Directory.CreateDirectory(subFolder);
                item = new FileBasedAttachment(key, subFolder, IsEncrypted, _keyProvider);
            }
            return item;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public IEnumerable<IAttachment> Items
        {
            get
            {
                if (DirectoryEx.SafeExists(_root) == false)
                {
                    yield break;
                }

                // Ids come from folder names, so each item's id is its key string as stored on
                // disk.
                var folders = Directory.GetDirectories(_root);
                foreach (var folder in folders)
                {
                    var id = Path.GetFileName(folder);//C# take care of "." and ".."
                    yield return new FileBasedAttachment(id, folder, IsEncrypted, _keyProvider);
                }
            }
        }

        public IEnumerable<IAttachment> SortedItems
        {
            get
            {
                return Items.OrderBy(x => x.Id.AsString);
            }
        }

        private string FolderName(Variant key)
        {
            var folder = Path.Combine(_root, key.AsString);
            // The root is made absolute with exactly one trailing separator, so a sibling such as
            // "C:\data2" does not pass as lying inside "C:\data".
            var rootFull = Path.GetFullPath(string.IsNullOrEmpty(_root) ? "." : _root)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var folderFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // For root "C:\data", key "a" gives "C:\data\a" and passes, while key "..\x" resolves
            // to "C:\x" and an absolute key "D:\y" replaces the root in Path.Combine; both of
            // those throw. The comparison ignores case.
            if (folderFull.StartsWith(rootFull, StringComparison.OrdinalIgnoreCase) == false)
            {
                throw new ArgumentException("The attachment key does not denote a folder inside the attachment root.", "key");
            }
            return folder;
        }

    }
}
