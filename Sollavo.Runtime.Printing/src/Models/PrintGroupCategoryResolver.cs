/*
 * Maps a page category to the print group it is printed under. Form, worksheet, statement and
 * report pages each get their own group, and the five document categories listed together share
 * the client documents group.
 */
using Sollavo.Core;
using Sollavo.Runtime.Presentation;
using System.Linq;

namespace Sollavo.Runtime.Printing.Models
{
    public static class PrintGroupCategoryResolver
    {
        /// <summary>
        /// Get the print group category from a page category
        /// </summary>
        public static PrintGroupCategory GetPrintGroupCategory(PageCategory pageCategory)
        {
            switch (pageCategory)
            {
                case PageCategory.Form:
                    return PrintGroupCategory.Forms;
                case PageCategory.Worksheet:
                    return PrintGroupCategory.Worksheets;
                case PageCategory.Statement:
                    return PrintGroupCategory.Statements;
                case PageCategory.Report:
                    return PrintGroupCategory.Reports;
                case PageCategory.ClientDoc:
                case PageCategory.ProSeriesDocument:
                case PageCategory.CPADocument:
                case PageCategory.CorplinkPwd:
                case PageCategory.CorplinkDocument:
                    return PrintGroupCategory.ClientDocuments;
                // Any category not listed here, such as one with no print group of its own, lands
                // in Unknown rather than throwing, so callers must handle that value.
                default:
                    return PrintGroupCategory.Unknown;
            }
        }
    }
}
