/*
 * Lists the formset's save count, last save time, return location and masters location, in that
 * order. Locations default to "Unknown" and save details to "Not Saved" when the metadata lacks
 * them.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class FormsetDataDescriptor : DataDescriptorAdapter<IFormset>
	{
		public FormsetDataDescriptor(IFormset formset)
			: base(formset)
		{
			var metadata = formset.Metadata;

			var formsetLocation = "Unknown";
			if (metadata.HasValue(FormsetMetadata.FormsetLocation))
			{
				formsetLocation = metadata[FormsetMetadata.FormsetLocation].AsString;
			}

			var masterLocation = "Unknown";
			if (formset.Metadata.HasValue(FormsetMetadata.MasterLocation))
			{
				masterLocation = metadata[FormsetMetadata.MasterLocation].AsString;
			}

			var saveCount = "Not Saved";
			if (metadata.HasValue(StorageMetadata.SavedCount))
			{
				saveCount = metadata[StorageMetadata.SavedCount].AsString;
			}

			var lastSaved = "Not Saved";
			if (metadata.HasValue(StorageMetadata.SavedLast))
			{
				// The last save time is formatted with DateTime.ToString, so its text follows the
				// current culture.
				lastSaved = metadata[StorageMetadata.SavedLast].AsDateTime.ToString();
			}

			this.AddData("Save Count", saveCount);
			this.AddData("Last Save", lastSaved);
			this.AddData("Return Location", formsetLocation);
			this.AddData("Masters Location", masterLocation);
		}
	}
}
