using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Design
{
	/// <summary>
	/// Resolves the sheet name a watermark function gives to the sheets of the form's presentation
	/// with that name (ignoring case): one entry per print area of the sheet, or one entry with no
	/// print area for a sheet that has none.
	/// </summary>
	public class SheetWatermarkExtractor : IConverter<string, IEnumerable<Tuple<string, ISheetPrintArea>>>
	{
		private readonly IFormPresentation _formPresentation;

		public SheetWatermarkExtractor(IForm form, IFormPresentation formPresentation)
		{
			_formPresentation = formPresentation;
		}

		public IEnumerable<Tuple<string, ISheetPrintArea>> Convert(string sheetName)
		{
			if (string.IsNullOrEmpty(sheetName))
				return Enumerable.Empty<Tuple<string, ISheetPrintArea>>();

			return _formPresentation.Sheets.Items
				.Where(s => string.Equals(s.Name, sheetName, StringComparison.OrdinalIgnoreCase))
				.SelectMany(s => s.PrintAreas.Count == 0
					? new[] { Tuple.Create(s.Name, (ISheetPrintArea)null) }
					: s.PrintAreas.Items.Select(a => Tuple.Create(s.Name, a)))
				.ToList();
		}
	}
}
