/*
 * Contract for a search filter that builds its controls and holds a UIEntityFilter.
 */
using SOLLAVO.Core.Linq;

namespace SOLLAVO.Core.Entities
{
	public interface IUISearcherFilter
	{
		void BuildControls();
		UIEntityFilter EntityFilter { get; set; }
     }
}
