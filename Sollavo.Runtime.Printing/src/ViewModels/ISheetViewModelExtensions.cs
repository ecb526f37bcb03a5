/*
 * Classifies sheet views for printing by their presentation name and supplies their watermark
 * elements. A sheet is printable only when its view info, data source context and presentation all
 * exist, it is not hidden, it is not a details sheet and, unless the caller allows it, it is not
 * an input sheet. Names are matched by case-insensitive prefix under the current culture, and
 * names starting with an entry of ExemptDetails count as neither details nor input sheets.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public static class ISheetViewModelExtensions
    {
       
        private static readonly string[] ExemptDetails = {"Detail Report"};
        public static bool IsPrintable(this ISheetViewModel view, bool allowInputSheets = false)
        {
            // The null checks come first and short-circuit, because IsDetailsSheet and
            // IsInputSheet read SheetPresentation.Name without checking for null.
            return view.ViewInfo != null &&
                   view.DataSourceContext != null &&
                   view.DataSourceContext.SheetPresentation != null &&
                   !view.ViewInfo.IsHidden() &&
                   !view.IsDetailsSheet() &&
                   (allowInputSheets || !view.IsInputSheet());
        }

        public static bool IsDetailsSheet(this ISheetViewModel view)
        {
            var sheetName = view.DataSourceContext.SheetPresentation.Name;
            // For example, "Details 2" is a details sheet, while "Detail Report Summary" is not,
            // because it also matches the exempt prefix.
            return sheetName.StartsWith("detail",System.StringComparison.CurrentCultureIgnoreCase) && 
                   !ExemptDetails.Any(e=> sheetName.StartsWith(e, System.StringComparison.CurrentCultureIgnoreCase));
        }

        public static bool IsInputSheet(this ISheetViewModel view)
        {
            var sheetName = view.DataSourceContext.SheetPresentation.Name;
            return sheetName.StartsWith("input", System.StringComparison.CurrentCultureIgnoreCase) && 
                   !ExemptDetails.Any(e=> sheetName.StartsWith(e, System.StringComparison.CurrentCultureIgnoreCase));
        }
        
        public static IEnumerable<WatermarkElement> GetWaterMarks(this ISheetViewModel viewModel)
        {
            var empty = System.Linq.Enumerable.Empty<WatermarkElement>();
            // Only a SheetViewModel can build watermark elements, so any other view yields an
            // empty sequence.
            if (!(viewModel is SheetViewModel sheetView))
                return empty;

            // Elements already present on the view are returned as they are; new ones are built
            // only when that collection is null or empty.
            if (viewModel.Watermarks != null && viewModel.Watermarks.Count() > 0)
            {
                return viewModel.Watermarks;
            }

            var watermarks = sheetView.GetWatermarks();
            if (watermarks == null || watermarks.Count() == 0)
                return empty;

            // Selection is lazy, so CreateWatermarkElement runs again each time the result is
            // enumerated.
            return watermarks.Select(w => sheetView.CreateWatermarkElement(w, false));
        }
    }
}
