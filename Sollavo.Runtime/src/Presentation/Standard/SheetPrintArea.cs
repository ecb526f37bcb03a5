/*
 * Holds the settings of one named print area: the range, margins, scaling and page fit, paper
 * size, page numbering, and header, footer and title strings. Only Id is fixed at construction.
 * Options starts as PrintAreaOptions.None, and every other property keeps its type's default until
 * a caller assigns it.
 */
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Standard
{
    public class SheetPrintArea : ISheetPrintArea, IIdentifiable<string>
    {
        #region FIELDS
        private readonly string _id;

        public SheetPrintArea(string id)
        {
            _id = id;
            Options = PrintAreaOptions.None;
        }

        #endregion

        #region ISheetPrintDefinition Members

        public MatrixRange PrintArea
        {
            get; set; }
        public Dimension LeftMargin { get; set; }

        public Dimension RightMargin { get; set; }

        public Dimension TopMargin { get; set; }

        public Dimension BottomMargin { get; set; }

        public Dimension HeaderMargin { get; set; }

        public Dimension FooterMargin { get; set; }

        public PrintAreaOptions Options { get; set; }

        public string Title { get; set; }

        public int PrintScale { get; set; }

        public int PagesWide { get; set; }

        public int PagesTall { get; set; }

        public PaperSize PaperSize { get; set; }

        public int FirstPageNumber { get; set; }

        public int AutoPageNumber { get; set; }

        public string Header { get; set; }

        public string Footer { get; set; }

        public string PrintAreaLocal { get; set; }
        public string PrintTitles { get; set; }
        public string PrintTitlesLocal { get; set; }
        #endregion

        #region IIdentifiable Members

        public string Id
        {
            get { return _id; }
        }

        #endregion
    }
}
