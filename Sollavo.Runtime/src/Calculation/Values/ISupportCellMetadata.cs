/*
 * Maps matrix positions to per-cell metadata providers keyed by MetadataKey; the setter replaces
 * the whole dictionary.
 */
using System.Collections.Generic;

using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values
{
    public interface ISupportCellMetadata
    {
        IDictionary<MatrixPos, IItemProvider<MetadataKey, IMetadataValue>> CellMetadata { get; set; }
    }
}
