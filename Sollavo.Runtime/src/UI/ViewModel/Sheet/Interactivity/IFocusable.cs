/*
 * Exposes a settable flag for whether an object wants focus.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity
{
	public interface IFocusable
	{
		bool WantsFocus { get; set; }
	}
}
