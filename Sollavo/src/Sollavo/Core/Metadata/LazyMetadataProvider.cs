/*
 * Defers building an object's metadata until Metadata is first read; Lazy's default mode runs the
 * factory once even under concurrent first access.
 */
using System;
using System.Runtime.Serialization;

namespace Sollavo.Core.Metadata
{
    [DataContract]
    public class LazyMetadataProvider : IHasMetadata
    {
        private readonly Lazy<IMetadata> _metadata;

        public LazyMetadataProvider(Func<IMetadata> metadataFactory)
        {
            _metadata = new Lazy<IMetadata>(metadataFactory);
        }

        /// <summary>
        /// Excluded from data-contract serialization, so reading the property during serialization
        /// does not force the factory to run.
        /// </summary>
        [IgnoreDataMember]
        public IMetadata Metadata
        {
            get { return _metadata.Value; }
        }
    }
}
