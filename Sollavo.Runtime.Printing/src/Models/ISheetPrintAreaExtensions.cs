using Sollavo.Core;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Extension methods for ISheetPrintAreas.
    /// </summary>
    public static class ISheetPrintAreaExtensions
    {
        /// <summary>
        /// Gets the name of the print area. A numbered print area whose sheet display name is a number is named "Page n".
        /// </summary>
        /// <param name="printArea">The print area.</param>
        /// <param name="sheetDisplayName">The display name of the sheet.</param>
        /// <returns>The created display name for the print print area.</returns>
        public static string GetPrintName(this ISheetPrintArea printArea, string sheetDisplayName)
        {
            // "Page n" is used only when the area id contains "Print" plus digits and the display
            // name parses as an int. For example, "Print3" with "2" gives "Page 2".
            int pgNo;
            var id = printArea.Id;
            // The timeout bounds the time spent matching an id.
            var regex = new System.Text.RegularExpressions.Regex(@"Print(\d+)", System.Text.RegularExpressions.RegexOptions.None, Constants.RegexTimeout);
            var match = regex.Match(id);

            // The number comes from the display name, not from the digits captured in the id.
            if (match.Success && int.TryParse(sheetDisplayName, out pgNo)) return "Page " + pgNo;

            return sheetDisplayName;
        }

        public static PageCategory GetPageCategory(this ISheetPrintArea printArea)
        {
            return PageCategoryResolver.GetPageCategory(printArea);
        }
    }
}
