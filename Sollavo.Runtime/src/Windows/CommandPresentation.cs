/*
 * Enums for the drawing style of a command and for the surface that shows it.
 */
using System.Windows.Controls;

namespace Sollavo.Runtime.Windows
{
	public enum CommandPresentationStyle
	{
		None,
		DefaultStyle,
		ImageAndText,
		ImageOnly,
		TextOnly,
		TextOnlyInMenu
	}

	public enum CommandPresentationType
	{
		ContextMenu,
		Menubar,
		Toolbar
	}
}
