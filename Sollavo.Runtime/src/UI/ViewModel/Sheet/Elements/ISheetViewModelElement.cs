/*
 * Base contract for sheet elements: the owning sheet, top-left position, z-order and a Used flag.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
	public interface ISheetViewModelElement
	{
		SheetViewModel Sheet { get; }
		double Top { get; set; }
		double Left { get; set; }

		int ZOrder { get; set; }
		bool Used { get; set; }
	}
}
