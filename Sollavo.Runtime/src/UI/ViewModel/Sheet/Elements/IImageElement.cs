/*
 * A rectangle element that shows a WPF ImageSource, with a flag for keeping its aspect ratio.
 */
using System.Windows.Media;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
	public interface IImageElement : IRectangleElement
	{
		ImageSource Image { get; set; }

		bool PreserveAspect { get; set; }
	}
}
