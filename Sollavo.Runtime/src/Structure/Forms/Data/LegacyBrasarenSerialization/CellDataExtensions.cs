/*
 * Two extension methods read and write a cell's Estimated flag, which is stored as a metadata
 * value rather than a dedicated property.
 */
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Client;


namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization {
	public static class CellDataExtensions {
		public static bool IsEstimated(this ICellData cell) {
			IMetadataValue value = cell.MetadataValues.GetItem(StandardRuntimeMetadata.Estimated);
			// A missing metadata entry counts as not estimated, so cells that were never flagged
			// need no entry.
			return value != null && value.Value.AsBool;
		}

		public static void SetEstimated(this ICellData cell, bool estimated) {
			bool created;
			// GetOrCreateItem adds the entry on first use, so later IsEstimated calls find it;
			// whether it was newly created is ignored.
			IMetadataValue estimatedValue = cell.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.Estimated, out created);
			estimatedValue.Value = estimated;
		}
	}
}
