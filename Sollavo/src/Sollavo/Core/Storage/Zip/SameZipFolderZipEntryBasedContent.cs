/*
 * Exposes the entries of the parent's zip whose names end in a dot plus the item type's file name,
 * each wrapped as DataZipEntryContainerContent. The parent's context must be a
 * ZipContainerContext: ZipFileWrapper throws otherwise, and the constructor already reads it. Keys
 * drop the suffix going out and regain it coming in.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Zip
{
    public class SameZipFolderZipEntryBasedContent : ItemProviderAdapter<string, ContainerKey, DataZipEntry, IContainerContent>
    {
        private readonly ContentDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;
        private readonly string _suffix;

        public SameZipFolderZipEntryBasedContent(IContainer parent, ContentDefinition definition, Variant itemType) : base(null)
        {
            _parent = parent;
            _definition = definition;
            _itemType = itemType;
            // Example: an item type whose file name is "xml" gives suffix ".xml", so entry "a.xml"
            // is keyed by "a", and key "a" maps back to "a.xml".
            _suffix = "."+FileNameConverter.VariantToFilename(itemType);

            // Only a parent with a SubFolder supplies a folder path, its own item id; any other
            // parent passes an empty path.
            var parentFolderPath = !_parent.SubFolder.IsNullOrEmpty() ? _parent.Id.ItemId.AsString : "";

            _inner = new SuffixedZipEntriesItemProvider(ZipFileWrapper, parentFolderPath, _suffix);
        }

        public ZipFileWrapper ZipFileWrapper
        {
            get
            {
                var context = _parent.ContainerContext as ZipContainerContext;
                if (context == null)
                    throw new Exception("SameZipFolderZipEntryBasedContent should have a definition with a ZipContainerContext.");
                return context.ZipFileWrapper;
            }
        }
        
        protected override IContainerContent WrapItem(DataZipEntry innerItem)
        {
            return new DataZipEntryContainerContent(_parent, _itemType, innerItem, _suffix);
        }

        protected override ContainerKey WrapKey(string innerKey)
        {
            return ContainerKey.Create(_itemType, DataZipEntryContainerContent.RemoveSuffix(_suffix, innerKey).FilenameToVariant());
        }

        protected override string UnWrapKey(ContainerKey outerKey)
        {
            return FileNameConverter.VariantToFilename(outerKey.ItemId) + _suffix;
        }
    }
}
