/*
 * Watches one file chosen with SetupWatcher and raises FileChanged when it changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Infrastructure.Utilities
{
    public interface IFileSystemWatcher
    {
        event EventHandler FileChanged;

        void SetupWatcher( string fileToWatch );
    }
}
