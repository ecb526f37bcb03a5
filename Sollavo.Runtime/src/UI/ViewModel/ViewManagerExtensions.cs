using System.Linq;
using Sollavo.Runtime.Structure.Forms.Active;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// Extensions that pick one of a form view manager's available views.
    /// </summary>
    public static class ViewManagerExtensions
    {
        /// <summary>
        /// Obtains an available view that corresponds to the given sheet
        /// </summary>
        public static IAvailableSheetView ChooseAvailableViewBySheetName<TViewModelOwner>(this IFormViewManager<TViewModelOwner> formViewManager, UniformIds.INavigableByUniformId sheet)
        {
            // Matching is by exact, case-sensitive comparison of the sheet name from the uniform
            // id with the localized display name.
            var sheetName = sheet.UniformId.GetSheetName();
            // Returns null when no view matches. If two views share a display name, the first in
            // AvailableViews wins.
            return formViewManager.AvailableViews.FirstOrDefault(vi => vi.ViewInfo.DisplayName == sheetName);
        }
    }
}
