/*
 * Copies metadata values from one formset to another, skipping excluded keys. For each source item
 * it fetches or creates the destination item with the same key and lets a shared duplicator fill
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Data.Standard
{
	public static class FormsetDataExtensions
	{
		private static readonly FormsetDataDuplicator Duplicator = new FormsetDataDuplicator();

		public static void CopyMetadata(this IFormsetData src, IFormsetData dest, IDictionary<MetadataKey, string> exclusions = null)
		{
			if ((src == null) || (dest == null))
				return;

			CopyMetadata(src.MetadataValues, dest.MetadataValues, exclusions);
		}

		private static void CopyMetadata(IItemProvider<MetadataKey, IMetadataValue> src, IItemProvider<MetadataKey, IMetadataValue> dest, IDictionary<MetadataKey, string> exclusions = null)
		{
			if (src == null || src.Count == 0 || dest == null)
				return;

			// Only the exclusion keys matter; their string values are ignored. Destination items
			// whose keys are not in the source are left alone.
			var items = exclusions.IsNullOrEmpty() ? src.Items : src.Items.Where(i => !exclusions.ContainsKey(i.Key));
			items.ForEach(item =>
			{
				bool unused;
				Duplicator.DuplicateMetadataValueContents(item, dest.GetOrCreateItem(item.Key, out unused));
			});
		}
	}
}
