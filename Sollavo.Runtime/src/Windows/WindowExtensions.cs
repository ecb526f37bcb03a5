using System;
using System.Linq;
using System.Windows;

namespace Sollavo.Runtime.Windows
{
	public static class WindowExtensions
	{
		/// <summary>
		/// Gets the current active window from in a given WPF application.
		/// </summary>
		/// <param name="currentApp"></param>
		/// <returns>A WPF Window (could null if there is not active window or the application has not been initialized yet.</returns>
		public static System.Windows.Window GetCurrentActiveWindow(this System.Windows.Application currentApp)
		{
			try
			{
				// Preference order: an active modal window, then any active window, then
				// MainWindow.
				var query = currentApp.Windows.Cast<System.Windows.Window>().Where(w => w.IsActive);

				var activeWindow = query.FirstOrDefault(w => w.IsWindowModal());
				activeWindow = activeWindow ?? query.FirstOrDefault();

				return activeWindow ?? currentApp.MainWindow;
			}
			catch
			{
				// Any failure, such as reading Windows from a thread other than the dispatcher's,
				// falls back to MainWindow.
				return currentApp.Dispatcher.Invoke(() => currentApp.MainWindow);
			}
		}

		/// <summary>
		/// Tells whether a WPF Window object is Modal or not..
		/// </summary>
		/// <param name="window"></param>
		/// <returns>true if it is a modal window, false otherwise</returns>
		public static bool IsWindowModal(this System.Windows.Window window)
		{
			try
			{
				// WPF exposes no public modal flag, so a private field is read through reflection.
				return (bool)typeof(System.Windows.Window).GetField("_showingAsDialog", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
			}
			catch
			{
				// If the field cannot be read, the window's IsActive value is used instead.
				return window.IsActive;
			}
		}

		/// <summary>
		/// Tells whether a WPF Window object has been already loaded and created in an application context.
		/// </summary>
		/// <param name="window"></param>
		/// <returns>true if it has been already created</returns>
		public static bool IsWindowLoaded(this System.Windows.Application currentApp, System.Windows.Window window)
		{
			// False for null, and for windows not in the application's Windows collection.
			return window != null && currentApp.Windows.OfType<System.Windows.Window>().Contains(window);
		}
	}
}
