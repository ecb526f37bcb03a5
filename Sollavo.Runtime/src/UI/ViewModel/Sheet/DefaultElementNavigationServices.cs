/*
 * Keeps navigators by type and hands them out on request; by default only tab navigation is
 * registered.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class DefaultElementNavigationServices : INavigationServices
    {
        private readonly IDictionary<NavigatorType, IElementNavigator> _navigators =
            new Dictionary<NavigatorType, IElementNavigator>();

        protected void Add(NavigatorType navType, IElementNavigator navigator)
        {
            // A second Add for the same type replaces the earlier navigator.
            _navigators[navType] = navigator;
        }

        public virtual void Initialize(IEnumerable<SheetViewModelElement> items)
        {
            // Only elements implementing ISupportsTabNavigation take part; derived classes can
            // override this method to register more types.
            Add(NavigatorType.Tab, new TabBasedElementNavigator(items.OfType<ISupportsTabNavigation>()));
        }

        public IElementNavigator GetNavigator(NavigatorType type)
        {
            IElementNavigator result;
            // Null for a type that was never registered.
            return _navigators.TryGetValue(type, out result) ? result : null;
        }
    }
}
