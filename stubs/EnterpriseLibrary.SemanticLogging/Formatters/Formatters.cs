// A stand-in for the text formatters and console colour mapping of
// EnterpriseLibrary.SemanticLogging, which no registry here serves.
using System;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters
{
    /// <summary>
    /// Writes an event as text.
    /// </summary>
    public interface IEventTextFormatter
    {
        void WriteEvent(EventEntry eventEntry, TextWriter writer);
    }

    /// <summary>
    /// Writes each event as one line of "name : value" pairs: provider, event id, level,
    /// message, payload (by the schema's names) and timestamp.
    /// </summary>
    public class EventTextFormatter : IEventTextFormatter
    {
        public string DateTimeFormat { get; set; }

        public void WriteEvent(EventEntry eventEntry, TextWriter writer)
        {
            if (eventEntry == null)
            {
                throw new ArgumentNullException(nameof(eventEntry));
            }

            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            var schema = eventEntry.Schema;
            string payload = string.Join(" ", eventEntry.Payload.Select((value, i) => string.Format(CultureInfo.InvariantCulture,
                "[{0} : {1}]", schema != null && i < schema.Payload.Length ? schema.Payload[i] : i.ToString(CultureInfo.InvariantCulture), value)));

            writer.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "ProviderId : {0}, EventId : {1}, Level : {2}, Message : {3}, Payload : {4}, Timestamp : {5}",
                eventEntry.ProviderId, eventEntry.EventId, schema != null ? schema.Level.ToString() : string.Empty,
                eventEntry.FormattedMessage, payload, eventEntry.GetFormattedTimestamp(DateTimeFormat)));
        }
    }

    /// <summary>
    /// Chooses the console colour for an event level; null keeps the console's colour.
    /// </summary>
    public interface IConsoleColorMapper
    {
        ConsoleColor? Map(EventLevel eventLevel);
    }

    /// <summary>
    /// Critical magenta, error red, warning yellow, verbose gray, the rest unchanged.
    /// </summary>
    public class DefaultConsoleColorMapper : IConsoleColorMapper
    {
        public ConsoleColor? Map(EventLevel eventLevel)
        {
            switch (eventLevel)
            {
                case EventLevel.Critical:
                    return ConsoleColor.Magenta;
                case EventLevel.Error:
                    return ConsoleColor.Red;
                case EventLevel.Warning:
                    return ConsoleColor.Yellow;
                case EventLevel.Verbose:
                    return ConsoleColor.Gray;
                default:
                    return null;
            }
        }
    }
}
