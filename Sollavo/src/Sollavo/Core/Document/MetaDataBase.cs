using System;

namespace Sollavo.Core.Document
{
    public class MetaDataBase
    {
        private string _typeName;

        /// <summary>
        /// Returns the primary key of the model object from the primary key of the metadata
        /// object.
        /// </summary>
        public string Id => MetaDataKey.Trim();
        public string TypeName
        {
            // The type name is resolved lazily from the runtime type and cached, so a value set
            // explicitly always wins over the derived one.
            get => _typeName ?? (_typeName = GetType().AssemblyQualifiedName);
            set => _typeName = value;
        }

        public int Version { get; set; }
        public string MetaDataKey { get; set; }

        public string DocumentId { get; set; }

        public DateTime LastUpdateTime { get; set; }
    }
}
