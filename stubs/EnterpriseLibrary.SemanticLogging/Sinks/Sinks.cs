// A stand-in for the console and flat-file sinks of EnterpriseLibrary.SemanticLogging, which no
// registry here serves.
using System;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.TextFile;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks
{
    /// <summary>
    /// Writes each event to the console with its formatter, in the colour that the colour mapper
    /// gives its level.
    /// </summary>
    public class ConsoleSink : IObserver<EventEntry>
    {
        private static readonly object ConsoleLock = new object();
        private readonly IEventTextFormatter _formatter;
        private readonly IConsoleColorMapper _colorMapper;

        public ConsoleSink(IEventTextFormatter formatter, IConsoleColorMapper colorMapper)
        {
            _formatter = formatter ?? throw new ArgumentNullException(nameof(formatter));
            _colorMapper = colorMapper ?? throw new ArgumentNullException(nameof(colorMapper));
        }

        public void OnNext(EventEntry value)
        {
            if (value == null)
            {
                return;
            }

            var text = new StringWriter();
            _formatter.WriteEvent(value, text);
            ConsoleColor? color = value.Schema == null ? null : _colorMapper.Map(value.Schema.Level);
            lock (ConsoleLock)
            {
                ConsoleColor before = Console.ForegroundColor;
                if (color.HasValue)
                {
                    Console.ForegroundColor = color.Value;
                }

                Console.Out.Write(text.ToString());
                Console.Out.Flush();
                if (color.HasValue)
                {
                    Console.ForegroundColor = before;
                }
            }
        }

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }
    }

    /// <summary>
    /// Appends each event, formatted, to one file.
    /// </summary>
    public class FlatFileSink : IObserver<EventEntry>, IDisposable
    {
        private readonly IEventTextFormatter _formatter;
        private protected TextFileWriter _file;

        public FlatFileSink(string fileName, IEventTextFormatter formatter, bool isAsync)
            : this(formatter)
        {
            _file = new TextFileWriter(fileName, isAsync);
        }

        /// <summary>
        /// For a sink that opens its own writer.
        /// </summary>
        private protected FlatFileSink(IEventTextFormatter formatter)
        {
            _formatter = formatter ?? throw new ArgumentNullException(nameof(formatter));
        }

        public void OnNext(EventEntry value)
        {
            if (value == null)
            {
                return;
            }

            var text = new StringWriter();
            _formatter.WriteEvent(value, text);
            _file.Append(text.ToString());
        }

        public void OnError(Exception error)
        {
            Dispose();
        }

        public void OnCompleted()
        {
            Dispose();
        }

        public void Dispose()
        {
            _file.Dispose();
        }
    }

    /// <summary>What happens when the name for an archived file is taken.</summary>
    public enum RollFileExistsBehavior
    {
        /// <summary>The older archive is replaced.</summary>
        Overwrite = 0,

        /// <summary>A sequence number is added to the new archive's name.</summary>
        Increment = 1
    }

    /// <summary>How often the file is rolled, whatever its size.</summary>
    public enum RollInterval
    {
        None,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year,
        Midnight
    }
}
