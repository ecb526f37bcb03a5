/*
 * Exposes a WPF ToolBarTray through IToolbarTray, returning an empty name and null toolbars for a
 * null tray; ToolBars is the tray's live collection.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Sollavo.Runtime.Windows
{
	public class ToolbarTrayAdapter : IToolbarTray
	{
		public ToolbarTrayAdapter(ToolBarTray tray)
		{
			Tray = tray;
		}

		public ToolBarTray   Tray     { get; set; }

		public string                 Name     {
			get { return Tray == null ? string.Empty : Tray.Name; }
		}

		public Collection<ToolBar>    ToolBars {
			get { return Tray == null ? null : Tray.ToolBars; }
		}
	}
}
