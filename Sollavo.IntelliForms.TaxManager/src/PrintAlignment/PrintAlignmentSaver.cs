/*
 * Saves a form's row and column size overrides as a customized master for the form's year. It
 * builds a throwaway formset with a fresh id and adds a new form with the same master id. It
 * copies only the override metadata onto matching cells, then hands the new form's data to that
 * year's customized master repository. Everything else about the source form is left out of the
 * saved data.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.IntelliForms.TaxManager.PrintAlignment
{
	[Export(typeof(IPrintAlignmentSaver))]
	public class PrintAlignmentSaver : IPrintAlignmentSaver
	{
		private readonly IMultiYearFormsetFactory _formsetFactory;
		/// <summary>
		/// Lazy, so the repository is resolved only when a save actually happens.
		/// </summary>
		private readonly Lazy<IMultiYearCustomizedMasterRepository> _multiYearCustomizedMasterRepository;

		[ImportingConstructor]
		public PrintAlignmentSaver(IMultiYearFormsetFactory formsetFactory,
			Lazy<IMultiYearCustomizedMasterRepository> multiYearCustomizedMasterRepository)
		{
			_formsetFactory = formsetFactory;
			_multiYearCustomizedMasterRepository = multiYearCustomizedMasterRepository;
		}

		public void Save(IForm form)
		{
			var year = form.MasterId.Year;
			var formsetId = Guid.NewGuid();
			var formsetData = new FormsetData(formsetId.ToString(), DefaultFormKeyComparer.Instance);

			// The formset is disposed after the repository save, so the added form's data must be
			// saved inside this block.
			using (var formset = _formsetFactory.Create(year, formsetId, formsetData))
			{
				var addedForm = formset.AddForm(form.MasterId, null);
				// Only cells that carry the override are visited, and each is found in the new
				// form by sheet name and cell position.
				form.Sheets.SelectMany(s => s.Cells).Where(c => c.Metadata.HasValue(StandardRuntimeMetadata.OverrideRowColSize)).ForEach(cell =>
				{
					var sheet = addedForm.GetSheet(cell.Sheet.Name);
					var addedCell = sheet.Cell(cell.Position);
					addedCell.Metadata.SetValue(StandardRuntimeMetadata.OverrideRowColSize, cell.Metadata.GetValue(StandardRuntimeMetadata.OverrideRowColSize));
				});

				var customizedMasterRepository = _multiYearCustomizedMasterRepository.Value.GetCustomizedMasterRepository(year);
				customizedMasterRepository.Save(addedForm.Data);
			}
		}
	}
}
