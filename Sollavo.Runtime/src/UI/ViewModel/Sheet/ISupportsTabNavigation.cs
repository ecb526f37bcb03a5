/*
 * Pairs a sheet element with its tab order value.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public interface ISupportsTabNavigation
	{
		int TabOrder { get; }
		SheetViewModelElement Element { get; }
	}
}
