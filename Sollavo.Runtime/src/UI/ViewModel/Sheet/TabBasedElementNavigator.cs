using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// Tab navigation: elements with a tab order (greater than zero) are visited in ascending
	/// TabOrder; next and previous follow that order.
	/// </summary>
	public class TabBasedElementNavigator : PrevNextLookupElementNavigator<ISupportsTabNavigation>
	{
		public TabBasedElementNavigator(IEnumerable<ISupportsTabNavigation> navigableItems)
			: base(navigableItems, item => item.Element, item => item.TabOrder > 0, items => items.OrderBy(item => item.TabOrder))
		{
		}
	}
}
