/*
 * A named tray that holds a collection of WPF toolbars.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Sollavo.Runtime.Windows
{
	public interface IToolbarTray
	{
		string Name { get; }
		Collection<System.Windows.Controls.ToolBar> ToolBars { get; }
	}
}
