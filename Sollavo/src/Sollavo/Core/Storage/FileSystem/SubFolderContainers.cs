/*
 * Presents each subfolder of one item-type folder under a parent container as a child Container,
 * giving nested containers on disk. A FoldersItemProvider does the disk work and supplies change
 * events; it is rooted at the parent's path plus the item type's file name. This class maps folder
 * names to ContainerKey values and folders to Container objects, both for lookups and for those
 * events.
 */
namespace Sollavo.Core.Storage.FileSystem
{
    using System;
    using System.IO;
    using System.Reactive.Linq;
    using Sollavo.Core.Collections;

    public class SubFolderContainers :
        ItemProviderAdapter<
            string,
            ContainerKey,
            FolderData,
            IContainer>,
        IItemProviderChanges<ContainerKey, IContainer>
    {
        private readonly ContainerDefinition _definition;
        private readonly Values.Variant _itemType;
        private readonly IContainer _parent;
        /// <summary>
        /// Kept with its concrete type so the change streams can be reached; _inner refers to the
        /// same object.
        /// </summary>
        private readonly FoldersItemProvider _foldersItemProvider;

        public SubFolderContainers(
            IContainer parent,
            ContainerDefinition definition,
            Values.Variant itemType)
            : base(null)
        {
            var rootPath = Path.Combine(
                            parent.ContainerContext.Configuration.AsString,
                            FileNameConverter.VariantToFilename(itemType));

            this._foldersItemProvider =
                new FoldersItemProvider(rootPath);
            this._inner = this._foldersItemProvider;

            this._parent = parent;
            this._definition = definition;
            this._itemType = itemType;
        }

        protected override IContainer WrapItem(FolderData innerItem)
        {
            // Each child gets a ContainerContext built from its folder's full path, so its own
            // content resolves beneath that folder.
            return
                new Container(
                    this._parent,
                    this.WrapKey(innerItem.Id),
                    new ContainerContext(
                        innerItem.DirectoryInfo.FullName),
                    this._definition);
        }

        protected override ContainerKey WrapKey(string innerKey)
        {
            return ContainerKey.Create(
                this._itemType,
                FileNameConverter.FilenameToVariant(innerKey));
        }

        protected override string UnWrapKey(ContainerKey outerKey)
        {
            return FileNameConverter.VariantToFilename(outerKey.ItemId);
        }

        #region implementation of IItemProviderChanges

        /// <summary>
        /// Each event is wrapped as it arrives, so every notification makes a new Container object.
        /// </summary>
        public IObservable<IContainer> ItemsAdded =>
            this._foldersItemProvider.ItemsAdded
                .Select(this.WrapItem);

        public IObservable<ContainerKey> ItemsDeleted =>
            this._foldersItemProvider.ItemsDeleted
                .Select(this.WrapKey);

        public IObservable<IContainer> ItemsModified =>
            this._foldersItemProvider.ItemsModified
                .Select(this.WrapItem);

        /// <summary>
        /// Both the old and the new folder names become keys of this item type.
        /// </summary>
        public IObservable<Tuple<ContainerKey, ContainerKey>> KeyChanges =>
            this._foldersItemProvider.KeyChanges
                .Select(i => Tuple.Create(this.WrapKey(i.Item1), this.WrapKey(i.Item2)));

        /// <summary>
        /// Delegates to FoldersItemProvider, whose setter always throws, so setting this property
        /// throws too.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this._foldersItemProvider.Enabled;
            }
            set
            {
                this._foldersItemProvider.Enabled = value;
            }
        }

        #endregion implementation of IItemProviderChanges
    }
}
