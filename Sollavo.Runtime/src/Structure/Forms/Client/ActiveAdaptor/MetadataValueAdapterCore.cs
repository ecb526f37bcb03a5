/*
 * Wraps another metadata value and forwards all access to it: reads and writes of Value go to the
 * wrapped object, and both Id and Key return the wrapped object's Id.
 */
namespace Sollavo.Runtime.Structure.Forms.Client.ActiveAdaptor
{
    using Sollavo.Core;
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Values;
    
    [ReviewDesign("What is the value of this class?")]
    public class MetadataValueAdapterCore : IMetadataValue
    {
        private readonly IMetadataValue _namedValue;

        public MetadataValueAdapterCore(IMetadataValue namedValue)
        {
            _namedValue = namedValue;
        }

        public MetadataKey Id => _namedValue.Id;

        public Variant Value
        {
            get => _namedValue.Value;
            set => _namedValue.Value = value;
        }

        public MetadataKey Key => _namedValue.Id;
    }
}
