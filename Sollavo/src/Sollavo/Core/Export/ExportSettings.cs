/*
 * Option set for document exports: page orientation, margins, header and footer heights and HTML
 * fragments, font family, table font sizes, first-page header and footer exclusion, and column
 * count. The File path is where Office.BuildExcel writes, and PDF.BuildExcel writes there through
 * it.
 */
using System.IO;
using System.Data.SqlTypes;
using System.Drawing;
using System.Data.SqlClient;
using SOLLAVO.Core.Common;
using PdfFormatting = System.IO.Stream;
using Html = System.IO.Stream;

namespace SOLLAVO.Core.Export
{
    public class ExportSettings
    {
        /// <summary>
        /// Defaults are vertical orientation, 32 on each of the four margins and a single column.
        /// Every other member starts at its type default, so the font sizes and File are null until
        /// set.
        /// </summary>
        public ExportSettings() {
            Orientation = PageOrientation.Vertical;
            MarginBootom = 32f;
            MarginTop = 32f;
            MarginLeft = 32f;
            MarginRight = 32f;
            Columns = 1;
        }
        public bool PreventFooter { get; set; }
        public bool PreventPageInfo{ get; set; }
        public PageOrientation Orientation { get; set; }
        public string File { get; set; }
        public float MarginTop { get; set; }
        public float MarginBootom { get; set; }
        public float MarginLeft { get; set; }
        public float MarginRight { get; set; }
        public float HeaderHeight { get; set; }
        public float FooterHeight { get; set; }
        public string HtmlHeader { get; set; }
        public string HtmlStart { get; set; }
        public string HtmlEnd { get; set; }
        public string HtmlFooter { get; set; }
        public string FontFamily { get;set; }
        public int? FontFizeInTableHeader { get;  set; }
        public int? FontFizeInTableContent { get; set; }
        public int? FontFizeInTableFooter { get; set; }
        public bool ExcludeHeaderInFirstPage { get;  set; }
        public bool ExcludeFooterInFirstPage { get;  set; }
        public int Columns { get;  set; }
    }
}
