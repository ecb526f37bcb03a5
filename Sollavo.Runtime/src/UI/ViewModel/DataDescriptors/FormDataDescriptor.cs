/*
 * Lists a form's table name and master name, plus the year, version and period of its master.
 * After these come conversion details taken from the form view model's presentation metadata,
 * where each absent field is shown as "UNKNOWN".
 */
using System;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class FormDataDescriptor : DataDescriptorAdapter<IForm>
	{
		private const string Unknown = "UNKNOWN";
		public FormDataDescriptor(IFormViewModel formViewModel, IForm form)
			:base(form)
		{
			this.AddData("Table Name", form.TableName);
			this.AddData("Master Name", form.MasterName);
			// Year, version and period are stored as their own typed values and become text only
			// when the entry is formatted.
			this.AddData("Form Year", form.MasterId.Year);
			this.AddData("Form Version", form.MasterId.Version);
			this.AddData("Form Period", form.MasterId.Period);

			var metadata = formViewModel.FormPresentationMetadata;

			var converterVersion = metadata.HasValue(StandardRuntimeMetadata.ConverterVersion)
				? metadata[StandardRuntimeMetadata.ConverterVersion].AsString
				: Unknown;
			this.AddData("Converter Version", converterVersion);

			var conversionMachine = metadata.HasValue(StandardRuntimeMetadata.ConversionMachine)
				? metadata[StandardRuntimeMetadata.ConversionMachine].AsString
				: Unknown;
			this.AddData("Conversion Machine", conversionMachine);

			var conversionUser = metadata.HasValue(StandardRuntimeMetadata.ConversionUser)
				? metadata[StandardRuntimeMetadata.ConversionUser].AsString
				: Unknown;
			this.AddData("Conversion User", conversionUser);

			// Conversion Date is added only when the metadata holds it, and a stored
			// DateTime.MinValue is shown as "UNKNOWN" rather than as that date.
			if (metadata.HasValue(StandardRuntimeMetadata.ConversionDate))
			{
				var date = metadata[StandardRuntimeMetadata.ConversionDate].AsDateTime;
				var dateString = date == DateTime.MinValue
					? Unknown
					: date.ToString();

				this.AddData("Conversion Date", dateString);
			}
		}
	}
}
