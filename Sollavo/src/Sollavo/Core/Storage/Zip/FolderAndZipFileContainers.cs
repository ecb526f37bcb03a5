/*
 * Lists the zip files in a folder named after the item type, under the folder given by the
 * parent's configuration, and exposes each as a child container with its own ZipContainerContext.
 * Keys map both ways: a file name minus .zip becomes the item id, and an item id plus .zip gives
 * the file name back.
 */
using System.IO;
using Sollavo.Core.Collections;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Zip
{
    public class FolderAndZipFileContainers : ItemProviderAdapter<string, ContainerKey, DataFile, IContainer>
    {
        private readonly ContainerDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;
        private readonly string _rootFolder;
        private const string ZipSuffix = ".zip";

        /// <summary>
        /// _inner is assigned after base(null) because it needs _rootFolder, which depends on the
        /// parent's configuration.
        /// </summary>
        public FolderAndZipFileContainers(IContainer parent, ContainerDefinition definition, Variant itemType) : base(null)
        {
            _parent = parent;
            _definition = definition;
            _itemType = itemType;
            // VariantToFilename appends .zip, so the root folder name also ends in .zip:
            // configuration C:\store and a type whose file name is "doc" give C:\store\doc.zip.
            _rootFolder = Path.Combine(_parent.ContainerContext.Configuration.AsString, VariantToFilename(_itemType));
            _inner = new FoldersWithSuffixedFilesItemProvider(_rootFolder, ZipSuffix);
        }

        protected override IContainer WrapItem(DataFile innerItem)
        {
            return new Container(_parent, WrapKey(innerItem.Id), new ZipContainerContext(innerItem.FileInfo.FullName), _definition);
        }

        protected override ContainerKey WrapKey(string innerKey)
        {
            return ContainerKey.Create(_itemType, FilenameToVariant(innerKey));
        }

        protected override string UnWrapKey(ContainerKey outerKey)
        {
            return VariantToFilename(outerKey.ItemId);
        }

        public static string VariantToFilename(Variant value)
        {
            return value.VariantToFilename() + ZipSuffix;
        }

        public static Variant FilenameToVariant(string filename)
        {
            return DataZipEntryContainerContent.RemoveSuffix(ZipSuffix, filename).FilenameToVariant();
        }
    }
}
