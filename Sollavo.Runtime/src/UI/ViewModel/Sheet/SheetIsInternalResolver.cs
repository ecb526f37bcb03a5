/*
 * Decides whether a sheet counts as internal: a name starting with "Hidden" or equal to one of
 * three fixed names matches, ignoring case, and otherwise the name is looked up in a '~'-separated
 * list that is built only when needed.
 */
using System;
using System.Linq;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class SheetIsInternalResolver : ISheetIsInternalResolver
    {
        public bool GetIsInternal(Presentation.ISheetPresentation sheetPresentation, Func<string> hiddenSheetsListFactory)
        {
            bool isHidden = sheetPresentation.Name.StartsWith("Hidden", StringComparison.OrdinalIgnoreCase) ||
                sheetPresentation.Name.EqualsIgnoreCase("CalcSheet") ||
                sheetPresentation.Name.EqualsIgnoreCase("Calculations") ||
                sheetPresentation.Name.EqualsIgnoreCase("Presentation Calculations");

            if (!isHidden)
            {
                var hiddenSheetStr = hiddenSheetsListFactory();

                if (!string.IsNullOrEmpty(hiddenSheetStr))
                {
                    // Blank entries are skipped, e.g. "Sheet2~~Totals~" yields Sheet2 and Totals
                    // to compare against.
                    isHidden = hiddenSheetStr
                        .Split('~')
                        .Where(s => !string.IsNullOrWhiteSpace(s))
                        .Any(n => n.EqualsIgnoreCase(sheetPresentation.Name));
                }
            }

            return isHidden;
        }
    }
}
