namespace Sollavo.IntelliForms.BaseModels.Utils
{
    using System;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Disables the application's active window (the main window when none is active) for as long
    /// as it lives, so the user cannot act on it while a long operation or another dialog runs.
    /// Dispose enables it again; a window that was already disabled is left as it was.
    /// </summary>
    public sealed class DisableActiveWindow : IDisposable
    {
        private readonly Window _window;

        public DisableActiveWindow()
        {
            var application = Application.Current;
            if (application == null)
            {
                return;
            }

            var window = application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application.MainWindow;
            if (window != null && window.IsEnabled)
            {
                window.IsEnabled = false;
                _window = window;
            }
        }

        public void Dispose()
        {
            if (_window != null)
            {
                _window.IsEnabled = true;
            }
        }
    }
}
