/*
 * Declares the display mode of editing and the state of an edit; None is the zero value of each.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public enum EditDisplayMode
	{
		None,
		Selection,
		Edit,
	}

	public enum EditingState
	{
		None,
		Created,
		Editing,
	}
}
