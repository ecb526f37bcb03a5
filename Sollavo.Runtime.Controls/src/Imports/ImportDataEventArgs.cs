namespace Sollavo.Runtime.Controls.Imports
{
    /// <summary>
    /// Represents an import data event.
    /// </summary>
    public class ImportDataEventArgs
    {
        /// <summary>
        /// The enumeration of the event's occurrence.
        /// </summary>
        public ImportDataEvent Event;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportDataEventArgs"/> class.
        /// </summary>
        /// <param name="importEvent">The import event's occurrence.</param>
        public ImportDataEventArgs(ImportDataEvent importEvent)
        {
            Event = importEvent;
        }
    }
}
