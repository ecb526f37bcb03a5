using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Zip
{
    /// <summary>
    /// Exposes the folders inside the parent's zip as child containers. Each child records its
    /// own folder path inside the folder it was listed from.
    /// </summary>
    public class ZipSubFolderContainers : ItemProviderAdapter<string, ContainerKey, ZipFolderData, IContainer>
    {
        private readonly ContainerDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;
        public string Folder;

        public ZipSubFolderContainers(IContainer parent, ContainerDefinition definition, Variant itemType) : base(null)
        {
            _parent = parent;
            _definition = definition;
            _itemType = itemType;
            // The folder is named after the item type, nested under the parent's subfolder if it
            // has one. For example, parent "x" with type "y" gives "x/y".
            var parentFolderPath = FileNameConverter.VariantToFilename(itemType);

            if (!_parent.SubFolder.IsNullOrEmpty())
            {
                parentFolderPath = ZipPathHelper.Combine(_parent.SubFolder, parentFolderPath);
            }
            Folder = parentFolderPath;
            // The inner provider is created here rather than passed to base, because it needs the
            // folder computed above.
            _inner = new ZipFoldersItemProvider(ZipFileWrapper, Folder);

        }

        /// <summary>
        /// Read on each access. It throws unless the parent's context is a ZipContainerContext.
        /// </summary>
        public ZipFileWrapper ZipFileWrapper
        {
            get
            {
                var context = _parent.ContainerContext as ZipContainerContext;
                if (context == null)
                    throw new Exception("ZipSubFolderContainers should have a definition with a ZipContainerContext.");
                return context.ZipFileWrapper;
            }
        }

        protected override IContainer WrapItem(ZipFolderData innerItem)
        {
            // Children share the parent's zip context and carry their own folder path (their id) as
            // their SubFolder, which content lookups use to detect nesting.
            return new Container(_parent, WrapKey(innerItem.Id), _parent.ContainerContext, _definition){SubFolder = innerItem.Id};
        }

        protected override ContainerKey WrapKey(string innerKey)
        {
            return ContainerKey.Create(_itemType, FileNameConverter.FilenameToVariant(innerKey));
        }

        protected override string UnWrapKey(ContainerKey outerKey)
        {
            return FileNameConverter.VariantToFilename(outerKey.ItemId);
        }
    }
}
