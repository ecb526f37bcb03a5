/*
 * Lists the kinds of hosted controls; Default is the zero value.
 */
namespace Sollavo.Runtime.UI.Views.Interactivity
{
	public enum HostedControlType
	{
		Default,
		TextBox,
		Button,
		ListBox,
		CheckBox,
		ComboBox,
		Canvas
	}
}
