/*
 * Adapts the entries of one folder inside a zip archive into container content keyed by
 * ContainerKey. The folder name comes from the item type, nested under the parent's subfolder, and
 * the archive comes from the parent's ZipContainerContext. Keys map between entry names and
 * Variants through FileNameConverter. Each wrapped entry becomes a DataZipEntryContainerContent
 * tagged with the item type.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;
using System;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipEntryBasedContent : ItemProviderAdapter<string, ContainerKey, DataZipEntry, IContainerContent>
    {
        #region Fields

        private readonly ContentDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;

        #endregion Fields

        #region Constructors

        public ZipEntryBasedContent(IContainer parent, ContentDefinition definition, Variant itemType)
            :base(null)
        {
            _parent = parent;
            _definition = definition;
            _itemType = itemType;

            // The item type, converted to a file name, names the folder inside the archive whose
            // entries are listed, nested under the parent's subfolder if it has one.
            var folder = FileNameConverter.VariantToFilename(itemType);
            if (!_parent.SubFolder.IsNullOrEmpty())
            {
                folder = ZipPathHelper.Combine(_parent.SubFolder, folder);
            }
            // Reading ZipFileWrapper here means that a parent without a zip context fails at
            // construction, not on first use.
            _inner = new ZipEntriesItemProvider(ZipFileWrapper, folder);
        }

        #endregion Constructors

        #region Properties

        public ZipFileWrapper ZipFileWrapper
        {
            get
            {
                // Any other context type is rejected with a plain Exception that names both types.
                if (!(_parent.ContainerContext is ZipContainerContext zip))
                {
                    throw new Exception($"{nameof(ZipEntryBasedContent)} should have a definition with a {nameof(ZipContainerContext)}.");
                }

                return zip.ZipFileWrapper;
            }
        }

        #endregion Properties

        #region Methods

        protected override IContainerContent WrapItem(DataZipEntry innerItem)
        {
            // A new content wrapper is built on every call, with an empty string as its last
            // argument.
            return new DataZipEntryContainerContent(_parent, _itemType, innerItem, string.Empty);
        }

        protected override ContainerKey WrapKey(string innerKey)
        {
            // Entry names become Variants through FileNameConverter, and UnWrapKey applies the
            // reverse conversion to the key's item id.
            return ContainerKey.Create(_itemType, FileNameConverter.FilenameToVariant(innerKey));
        }

        protected override string UnWrapKey(ContainerKey outerKey)
        {
            return FileNameConverter.VariantToFilename(outerKey.ItemId);
        }

        #endregion Methods
    }
}
