/*
 * Represents one folder inside a zip archive and offers providers for its subfolders and its file
 * entries, both built for the same archive and folder path.
 */
using Sollavo.Core.Collections;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipFolderData : IIdentifiable<string>
    {
        private readonly IItemProvider<string, DataZipEntry> _files;
        private readonly IItemProvider<string, ZipFolderData> _folders;

        public ZipFolderData(ZipFileWrapper zfw, string folder)
        {
            ZipFileWrapper = zfw;
            Folder = folder;
            _folders = new ZipFoldersItemProvider(zfw, folder);
            _files = new ZipEntriesItemProvider(zfw, folder);
        }

        public ZipFileWrapper ZipFileWrapper { get; private set; }
        public string Folder { get; private set; }
        public IItemProvider<string, ZipFolderData> Folders => _folders;
        public IItemProvider<string, DataZipEntry> Files => _files;
        /// <summary>
        /// The trailing slash is trimmed, so the folder "docs/" has the Id "docs".
        /// </summary>
        public string Id => Folder.TrimEnd('/');
    }
}
