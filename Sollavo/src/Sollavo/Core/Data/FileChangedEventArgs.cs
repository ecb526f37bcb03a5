using System;
using System.IO;

namespace Sollavo.Core.Data
{
	/// <summary>
	/// Event data for a file system change, pairing the watcher change kind with the affected file
	/// name.
	/// </summary>
	public class FileChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileChangedEventArgs"/> class.
        /// </summary>
        /// <param name="type">The type of the change.</param>
        /// <param name="fileName">Name of the file.</param>
        public FileChangedEventArgs(WatcherChangeTypes type, string fileName)
        {
            // Both values are fixed at construction; the setters are private.
            EventType = type;
            FileName = fileName;
        }

        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public WatcherChangeTypes EventType { get; private set; }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; private set; }
    }
}
