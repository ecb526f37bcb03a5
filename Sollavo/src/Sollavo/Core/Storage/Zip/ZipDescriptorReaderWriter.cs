/*
 * Keeps container metadata as an entry inside the container's zip, in the nested container's
 * folder or at the archive root. Loading reads the entry, applies the root context's Unfilter when
 * one exists, and parses it. Saving serializes, applies Filter, and writes the entry, asking for
 * it to be created when absent.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipDescriptorReaderWriter : IDescriptorReader, IDescriptorWriter
    {
        private readonly string _fileName;
        public ZipDescriptorReaderWriter(string fileName)
        {
            _fileName = fileName;
        }

        public IItemProvider<MetadataKey, IMetadataValue> LoadMetadata(IContainer container)
        {
            var itemProviderMetadata = new ItemProviderMetadata();
            try
            {
                var zipEntry = GetDataZipEntryForMetaData(_fileName, container, false);
                // An absent or zero-size entry leaves the provider empty, and the surrounding
                // catch swallows any read or parse exception, so loading never throws.
                if (zipEntry != null 
                    && zipEntry.ZipEntry != null 
                    && zipEntry.ZipEntry.Size > 0)
                {
                    var rootContext = container.GetRootContainerContext();
                    var data = zipEntry.Read();
                    var unfilteredData = rootContext != null ? rootContext.Unfilter(data) : data;
                    MetadataFileSupport.ReadMetadataFromBuffer(unfilteredData, itemProviderMetadata.InnerItemProvider);
                }
            }
            catch { }

            return itemProviderMetadata.InnerItemProvider;
        }

        public void SaveMetadata(IContainer container, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            // Unlike LoadMetadata, nothing is caught here, and createIfNotFound is true so a
            // missing entry is requested as new.
            var entry = GetDataZipEntryForMetaData(_fileName, container, true);
            var data = MetadataFileSupport.WriteMetadataToBuffer(metadata) ;
            var rootContext = container.GetRootContainerContext();
            var filteredData = rootContext != null ? rootContext.Filter(data) : data;
            entry.Write(filteredData);
        }

        private static DataZipEntry GetDataZipEntryForMetaData(string fileName, IContainer container, bool createIfNotFound)
        {
            var context = container.ContainerContext as ZipContainerContext;
            if (context == null)
                throw new System.Exception("Need a ZipContainerContext in order to read/write zip container meta-data");

            // A container with a SubFolder uses its own item id as the folder path; any other
            // container passes an empty path, the archive root.
            var folderPath = !container.SubFolder.IsNullOrEmpty() ? container.Id.ItemId.AsString : "";

            var metaData = new ZipEntriesItemProvider(context.ZipFileWrapper, folderPath);
            return metaData.GetItem(fileName, createIfNotFound);
        }
    }
}
