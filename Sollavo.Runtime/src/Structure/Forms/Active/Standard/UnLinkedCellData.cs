/*
 * Cell data not tied to a live sheet: a simple value slot plus metadata, where a null metadata
 * source is replaced by an empty provider and Metadata wraps the current provider in a new adapter
 * on each read.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class UnLinkedCellData : SimpleValueSlot, ICellData
    {
        public UnLinkedCellData(IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            MetadataValues = metadata ?? EmptyItemProvider<MetadataKey, IMetadataValue>.Default;
        }

        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues { get; private set; }

        public IMetadata Metadata => new MetadataAdapter(MetadataValues);
    }
}
