/*
 * Checks whether a static calc form has a sheet with a given name by scanning its sheets and
 * comparing each name with EqualsIgnoreCase.
 */
using System;
using System.Linq;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    public static class IStaticCalcExtensions
    {
        public static bool HasSheet(this IStaticCalcForm form, string sheetName)
        {
            return form.Sheets.Items.Any(s => s.Name.EqualsIgnoreCase(sheetName));
        }
    }
}
