/*
 * Adds width, height and a point hit test to a sheet element, which already carries a top and left
 * position.
 */
using System.Windows;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
	public interface IRectangleElement : ISheetViewModelElement
	{
		double Height { get; set; }
		double Width { get; set; }
		bool Contains(Point pt);
	}
}
