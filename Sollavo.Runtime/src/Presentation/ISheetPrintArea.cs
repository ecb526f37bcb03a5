/*
 * Describes one named print area of a sheet: the printed cell range, page margins, scale and page
 * counts, paper size, first page number, header and footer text, and print titles. Each of these
 * is readable and writable.
 */
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	public interface ISheetPrintArea : IIdentifiable<string>
	{
		MatrixRange PrintArea { get; set; }

		Dimension LeftMargin { get; set; }
		Dimension RightMargin { get; set; }
		Dimension TopMargin { get; set; }
		Dimension BottomMargin { get; set; }
		Dimension HeaderMargin { get; set; }
		Dimension FooterMargin { get; set; }

		PrintAreaOptions Options { get; set; }

		string Title { get; set; }
		int PrintScale { get; set; }
		int PagesWide { get; set; }
		int PagesTall { get; set; }

		PaperSize PaperSize { get; set; }

		int FirstPageNumber { get; set; }

		string Header { get; set; }
		string Footer { get; set; }
		string PrintAreaLocal { get; set; }

		string PrintTitles { get; set; }
		string PrintTitlesLocal { get; set; }
	}
}
