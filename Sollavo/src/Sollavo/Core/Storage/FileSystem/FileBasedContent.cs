/*
 * Exposes the files of one folder as container content keyed by ContainerKey. The folder is the
 * parent's configured path plus the escaped item type. Each file name maps to and from the key's
 * item id through FileNameConverter, so WrapKey and UnWrapKey undo each other. Each file is
 * wrapped as DataFileContainerContent under the same item type and write callback.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Extensions;
using Sollavo.Core.Metadata;
using Sollavo.Core.Query;
using Sollavo.Core.Storage.Query;

namespace Sollavo.Core.Storage.FileSystem
{
    public class FileBasedContent : ItemProviderAdapter<string, ContainerKey, DataFile, IContainerContent>
    {
        private readonly ContentDefinition _definition;
        private readonly Values.Variant _itemType;
        private readonly Func<string, bool> _onWriteAction;
        private readonly IContainer _parent;

        public FileBasedContent(IContainer parent, ContentDefinition definition, Values.Variant itemType, Func<string, bool> onWriteAction = null) : base(null)
        {
            // Item type "a/b" under configured root R gives the folder R/a#047b; the folder need
            // not exist yet, since FilesItemProvider treats a missing folder as empty.
            var filesFolder = Path.Combine(parent.ContainerContext.Configuration.AsString,
                FileNameConverter.VariantToFilename(itemType));
            _inner = new FilesItemProvider(filesFolder);
            _parent = parent;
            _definition = definition;
            _itemType = itemType;
            _onWriteAction = onWriteAction;
        }

        protected override IContainerContent WrapItem(DataFile innerItem)
        {
            // An empty suffix keeps the whole file name, extension included, as the item id.
            return new DataFileContainerContent(_parent, _itemType, innerItem, string.Empty, _onWriteAction);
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
