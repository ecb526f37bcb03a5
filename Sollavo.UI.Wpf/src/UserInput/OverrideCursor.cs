using System;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace Sollavo.UI.Wpf.UserInput
{
    // Represents a cursor that overrides the application cursor as long as it's shown
    public class OverrideCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        /// <summary>
        /// Saves the current override so nested overrides unwind in order when each is disposed.
        /// </summary>
        public OverrideCursor(Cursor cursor)
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// Restores the cursor saved at construction, which may be null, meaning no override.
        /// </summary>
        public void Dispose()
        {
            // Reset the cursor
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
