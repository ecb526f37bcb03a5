/*
 * Builds a descriptive entry list for the active form and sheet of a formset. It merges the
 * entry-assembly, form and formset descriptors, adds a master location entry, then merges the
 * sheet descriptor. Because Merge appends, this order is also the order of the resulting Data
 * entries.
 */
using System.Reflection;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UI.ViewModel.Application;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class ActiveFormsetDataDescriptor : DataDescriptorAdapter<IFormsetViewModel>
	{
		public ActiveFormsetDataDescriptor(IFormsetViewModel formsetViewModel)
			: base(formsetViewModel)
		{
			var sheetView = formsetViewModel.ActiveSheetView;
			var formKey = formsetViewModel.ActiveFormView.FormKey;
			var form = formsetViewModel.Formset.GetForm(formKey);
			var formView = formsetViewModel.ActiveFormView;

			var assemblyDescriptor = new AssemblyDataDescriptor(Assembly.GetEntryAssembly());
			var formsetDescriptor = new FormsetDataDescriptor(form.Formset);
			var formDescriptor = new FormDataDescriptor(formView, form);
			var sheetDescriptor = new SheetDataDescriptor(sheetView);

			this.Merge(assemblyDescriptor);
			this.Merge(formDescriptor);
			this.Merge(formsetDescriptor);

			var masterLocation = "Unknown";
			// The master location is read from the form's own metadata and falls back to "Unknown"
			// when it is not set.
			var formMetadata = ((IHasMetadata)form).Metadata;
			if (formMetadata.HasValue(FormsetMetadata.MasterLocation))
			{
				masterLocation = formMetadata[FormsetMetadata.MasterLocation].AsString;
			}
			this.AddData("SFSFMZ Location", masterLocation);

			this.Merge(sheetDescriptor);
		}
	}
}
