/*
 * Maps a cell element to the WPF Brush used to color it.
 */
using System.Windows.Media;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration
{
	public interface ICellColorRule
	{
		Brush GetCellColor(CellElement cell);
	}
}
