/*
 * Keeps metadata providers in an instance dictionary, keyed by the container's configuration and
 * the file name given to the constructor. Loading an unknown key creates and stores an empty
 * provider. Saving replaces the stored one. Everything lives only as long as this object.
 */
namespace Sollavo.Core.Storage.Memory
{
    using System;
    using System.Collections.Generic;
    using Collections;
    using Metadata;

    public class MemoryDescriptorReaderWriter : IDescriptorReader, IDescriptorWriter
    {
        private readonly string _fileName;

        public MemoryDescriptorReaderWriter(string fileName)
        {
            _fileName = fileName;
        }

        private readonly Dictionary<string, IItemProvider<MetadataKey, IMetadataValue>> _metaDataDict =
            new Dictionary<string, IItemProvider<MetadataKey, IMetadataValue>>();

        /// <summary>
        /// The key is the configuration string, a dot, then the file name, so one instance keeps a
        /// separate entry per configuration.
        /// </summary>
        private static string WrapKey(string fileName, IContainerContext containerContext)
        {
            return "{0}.{1}".FormatWith(containerContext.Configuration.AsString, fileName);
        }

        public IItemProvider<MetadataKey, IMetadataValue> LoadMetadata(IContainer container)
        {
            var key = WrapKey(_fileName, container.ContainerContext);

            // The created provider is stored before it is returned, so repeated loads return the
            // same instance. Changes made to it are visible without calling SaveMetadata.
            if (!_metaDataDict.ContainsKey(key))
            {
                _metaDataDict.Add(
                    key,
                    new ItemProviderMetadata().InnerItemProvider);
            }

            return _metaDataDict[key];
        }

        public void SaveMetadata(IContainer container, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            var key = WrapKey(_fileName, container.ContainerContext);

            // Adds or overwrites; nothing from the previous provider is merged.
            _metaDataDict[key] = metadata;
        }
    }
}
