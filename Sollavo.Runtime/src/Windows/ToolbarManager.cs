/*
 * Process-wide registry mapping dock positions to toolbar trays, plus a flat collection of the
 * toolbars those trays held when registered. Add moves a toolbar out of whatever tray holds it
 * into the tray registered at a position.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Windows
{
	public static class ToolbarManager
	{
		static ToolbarManager()
		{
			ToolbarTrays = new Dictionary<Dock, IToolbarTray>();
			Toolbars = new SortableObservableCollection<ToolBar>();
		}

		#region Properties

		public static SortableObservableCollection<ToolBar> Toolbars { get; private set; }

		private static readonly Dictionary<Dock, IToolbarTray> ToolbarTrays;

		#endregion

		/// <summary>
		/// Replaces any tray already at that position; Add never updates Toolbars.
		/// </summary>
		public static void Register(IToolbarTray tray, Dock position)
		{
			ToolbarTrays[position] = tray;

			Toolbars.AddRange(tray.ToolBars);
		}

		/// <summary>
		/// If no tray is registered at the position, the toolbar is still removed from its old tray
		/// and left without one.
		/// </summary>
		public static void Add(ToolBar toolbar, Dock position)
		{
			if (toolbar == null) return;

			var oldTray = GetParentTray(toolbar);
			var newTray = GetParentTray(position);

			if (oldTray != null && oldTray.ToolBars != null && oldTray.ToolBars.Contains(toolbar))
			{
				oldTray.ToolBars.Remove(toolbar);
			}

			if (newTray != null && !newTray.ToolBars.Contains(toolbar))
			{
				newTray.ToolBars.Add(toolbar);
			}
		}

		public static IToolbarTray GetParentTray(Dock position)
		{
			IToolbarTray tray;
			ToolbarTrays.TryGetValue(position, out tray);
			return tray;
		}

		/// <summary>
		/// Always returns an adapter, whose ToolBars is null when the toolbar's parent is not a
		/// ToolBarTray.
		/// </summary>
		public static IToolbarTray GetParentTray(ToolBar toolbar)
		{
			return new ToolbarTrayAdapter(toolbar.Parent as ToolBarTray);
		}

		public static bool TrayExists(Dock position)
		{
			return ToolbarTrays.ContainsKey(position);
		}
	}
}
