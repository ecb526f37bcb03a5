/*
 * Carries a single export progress event to listeners.
 */
namespace Sollavo.Runtime.Controls.Exports
{
    public class ExportDataEventArgs
    {
        public ExportDataEvent Event;
        public ExportDataEventArgs(ExportDataEvent exportEvent)
        {
            Event = exportEvent;
        }
    }
}
