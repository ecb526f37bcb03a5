using System.Linq;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// External services for providing navigation information.
    /// </summary>
    public class LorviLinElementNavigationServices : DefaultElementNavigationServices
    {
        /// <summary>
        /// Adds the required element navigator.
        /// </summary>
        /// <param name="items"></param>
        public override void Initialize(System.Collections.Generic.IEnumerable<Sollavo.Runtime.UI.ViewModel.Sheet.Elements.SheetViewModelElement> items)
        {
            // Base navigators are registered first; the two below are added on top under their own
            // navigator types.
            base.Initialize(items);
            // Only elements that support tab navigation can be ordered for required-cell
            // navigation.
            Add(LorviLinNavigationTypes.Required, new RequiredEntryNavigator(items.OfType<ISupportsTabNavigation>()));
            Add(LorviLinNavigationTypes.ArrowKey, new DirectionBasedElementNavigator(items));
        }
    }
}
