/*
 * Presents the suffixed files directly inside a parent container's folder as container content for
 * one item type. A SuffixedFilesItemProvider does the disk work, and the adapter maps its
 * file-name keys to ContainerKey values and each DataFile to a DataFileContainerContent.
 */
namespace Sollavo.Core.Storage.FileSystem
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reactive.Subjects;
    using Sollavo.Core.Collections;
    using Sollavo.Core.Values;

    public class SameFolderFileBasedContent :
        ItemProviderAdapter<
            string,
            ContainerKey,
            DataFile,
            IContainerContent>
    {
        private readonly ContentDefinition _definition;
        private readonly Variant _itemType;
        private readonly Func<string, bool> _onWriteAction;
        private readonly IContainer _parent;
        private readonly string _suffix;

        public SameFolderFileBasedContent(
            IContainer parent,
            ContentDefinition definition,
            Variant itemType,
            Func<string, bool> onWriteAction = null)
            : base(null)
        {
            // The suffix is "." plus the file-name form of the item type, so every item of this
            // type shares one extension.
            this._suffix = "." + FileNameConverter.VariantToFilename(itemType);

            // The base receives null, and the inner provider is set here once the suffix it
            // depends on is known.
            this._inner = new SuffixedFilesItemProvider(
                parent.ContainerContext.Configuration.AsString,
                this._suffix);

            this._parent = parent;
            this._definition = definition;
            this._itemType = itemType;
            this._onWriteAction = onWriteAction;
        }

        protected override IContainerContent WrapItem(DataFile innerItem)
        {
            return new DataFileContainerContent(
                        this._parent,
                        this._itemType,
                        innerItem,
                        this._suffix,
                        this._onWriteAction);
        }

        protected override ContainerKey WrapKey(string innerKey)
        {
            // Inverse of UnWrapKey: the suffix is removed and the rest is converted back to the
            // item id.
            return ContainerKey.Create(
                    this._itemType,
                    FileNameConverter.FilenameToVariant(
                        DataFileContainerContent.RemoveSuffix(
                                this._suffix,
                                innerKey)));
        }

        protected override string UnWrapKey(ContainerKey outerKey)
        {
            // Converts the item id to a file name and appends the suffix, giving the key that
            // SuffixedFilesItemProvider expects.
            return FileNameConverter.VariantToFilename(outerKey.ItemId) +
                    this._suffix;
        }
    }
}
