/*
 * Keeps container metadata in a plain file beside the zip archive rather than inside it, named by
 * the constructor's argument. Both methods require a ZipContainerContext and take the folder from
 * the directory of its ZipPath.
 */
using System;
using System.IO;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Storage.Zip
{
    public class FolderAndZipDescriptorReaderWriter : IDescriptorReader, IDescriptorWriter
    {
        private readonly string _fileName;
        public FolderAndZipDescriptorReaderWriter(string fileName)
        {
            _fileName = fileName;
        }

        public IItemProvider<MetadataKey, IMetadataValue> LoadMetadata(IContainer container)
        {
            var context = container.ContainerContext as ZipContainerContext;
            if (context == null)
                throw new Exception("Expected ZipContainerContext");

            // Example: ZipPath C:\data\a.zip with file name meta.xml reads C:\data\meta.xml.
            var zipLocation = new FileInfo(context.ZipFileWrapper.ZipPath).Directory.FullName;
            var filePath = new FileInfo(Path.Combine(zipLocation, _fileName));

            var itemProviderMetadata = new ItemProviderMetadata();
            // A missing file is not an error; the empty provider is returned.
            if (filePath.Exists)
            {
                MetadataFileSupport.ReadMetadataFromFile(filePath, itemProviderMetadata.InnerItemProvider);
            }
            return itemProviderMetadata.InnerItemProvider;
        }

        public void SaveMetadata(IContainer container, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            var context = container.ContainerContext as ZipContainerContext;
            if (context == null)
                throw new Exception("Expected ZipContainerContext");

            var fileInfo = new FileInfo(context.ZipFileWrapper.ZipPath);

            var directory = fileInfo.Directory;
            // The zip's directory may not exist yet, so it is created before the metadata file is
            // written there.
            if (!directory.Exists)
            {
                directory.Create();
            }

            var filePath = new FileInfo(Path.Combine(directory.FullName, _fileName));
            MetadataFileSupport.WriteMetadataToFile(filePath, metadata);
        }
    }
}
