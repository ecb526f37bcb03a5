/*
 * Treats each file with a given extension in a folder as a container backed by its own zip
 * archive. The folder is the parent's configuration path, optionally with a subfolder named after
 * the item type. Inner keys are file names: wrapping strips the suffix before converting to a
 * Variant, and unwrapping converts back and appends the suffix, so keys only reach files that
 * carry it.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;
using System;
using System.IO;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipFileContainers : ItemProviderAdapter<string, ContainerKey, DataFile, IContainer>
    {
        #region Fields

        private readonly ContainerDefinition _definition;
        private readonly Variant _itemType;
        private readonly IContainer _parent;
        private readonly string _rootFolder;
        private readonly string _suffix;

        #endregion Fields

        #region Constructors

        public ZipFileContainers(IContainer parent, ContainerDefinition definition, Variant itemType, bool useSubFolder, string extension = ".zip")
            :base(null)
        {
            _parent = parent;
            _definition = definition;
            _itemType = itemType;
            // The extension is normalised so that "zip" and ".zip" both give ".zip".
            _suffix = GetValidFilennameSuffix(extension);
            // With useSubFolder, a configuration of "data" and an item type that converts to
            // "books" give the root "data/books" with the platform separator; without it, the root
            // is "data".
            _rootFolder = useSubFolder ? Path.Combine(_parent.ContainerContext.Configuration.AsString, FileNameConverter.VariantToFilename(_itemType)) : _parent.ContainerContext.Configuration.AsString;

            _inner = new SuffixedFilesItemProvider(_rootFolder, _suffix);
        }

        private static string GetValidFilennameSuffix(string extension)
        {
            return extension.StartsWith(".") ? extension : $".{extension}";
        }

        #endregion Constructors

        #region Methods

        protected override IContainer WrapItem(DataFile innerItem)
        {
            // Each wrapped file gets a new ZipContainerContext whose path joins the root folder
            // and the text of the file's FileInfo.
            var path = Path.Combine(_rootFolder, innerItem.FileInfo.ToString());
            return new Container(_parent, WrapKey(innerItem.Id), new ZipContainerContext(path), _definition);
        }

        protected override ContainerKey WrapKey(string innerKey)
        {
            return ContainerKey.Create(_itemType, FilenameToVariant(innerKey));
        }

        protected override string UnWrapKey(ContainerKey outerKey)
        {
            return VariantToFilename(outerKey.ItemId);
        }

        private string VariantToFilename(Variant value)
        {
            return FileNameConverter.VariantToFilename(value) + _suffix;
        }

        private Variant FilenameToVariant(string filename)
        {
            return FileNameConverter.FilenameToVariant(DataZipEntryContainerContent.RemoveSuffix(_suffix, filename));
        }

        #endregion Methods
    }
}
