/*
 * Decides whether a sheet's print area should be printed. Areas in the PrintToServer or
 * PrintToClient category are first checked against the page selection from the form's
 * "PrintThesePages" cell. All other areas, and unmatched pages, fall back to a cell named
 * "<Id>PrintBox" that must hold "X".
 */
using System.Collections.Generic;
using System.Linq;
using Gibraltar.Agent;
using Sollavo.Core;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Printing.Cycling;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.IntelliForms.Printing.Services
{
    public class PrintPageResolver
    {
        public bool ShouldPrint(IIfSheetViewModel sheet, ISheetPrintArea printArea)
        {
            // A missing print area is never printed.
            if (printArea == null)
            {
                return false;
            }

            var printableCategory = printArea.GetPageCategory();
            if ((printableCategory == PageCategory.PrintToServer || printableCategory == PageCategory.PrintToClient))
            {
                // If the form has no PrintThesePages cell, every page counts as selected.
                PageSelection printThesePages = GetPrintThesePages(sheet);
                if (printThesePages.AllPages)
                    return true;

                int number;
                // The page number is the Id with its category prefix cut off. For example,
                // "ClientPrint3" becomes "3", and "Print12" becomes "12".
                string pageNumberText = printArea.Id.Remove(0, printableCategory == PageCategory.PrintToClient ? "ClientPrint".Length : "Print".Length);
                // A suffix that is not a number skips the page list and goes to the checkbox test.
                if (int.TryParse(pageNumberText, out number))
                {
                    if (printThesePages.Pages != null && printThesePages.Pages.Contains(number))
                        return true;
                }
            }

            // This is also reached when the area is a print page but its number is not listed, so
            // a ticked box can still print it.
            var boolCell = sheet.Parent.Form.GetCellByName(string.Format("{0}PrintBox", printArea.Id));
            return boolCell != null && string.Equals(boolCell.Value.AsString, "X", System.StringComparison.CurrentCultureIgnoreCase);
        }

        private PageSelection GetPrintThesePages(IIfSheetViewModel sheet)
        {
            var cell = sheet.Parent.Form.GetCellByName("PrintThesePages");
            if (cell == null)
            {
                return new PageSelection
                {
                    AllPages = true
                };
            }
            else
            {
                return new PageSelection
                {
                    PagesSpecification = cell.Value.AsString
                };
            }
        }
    }
}
