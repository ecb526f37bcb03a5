// A stand-in for RollingFlatFileSink of EnterpriseLibrary.SemanticLogging, which no registry here
// serves.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.TextFile;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks
{
    /// <summary>
    /// Appends each event, formatted, to a file, and rolls the file before a write that would
    /// take it past rollSizeKB (0: no size limit) or when its roll interval has passed. Rolling
    /// moves the file to "name.timestamp.ext" (timestamp in timestampPattern), adding ".n"
    /// before the extension when that name is taken and the behaviour is Increment (or there
    /// is no pattern), then begins a new file. With maxArchivedFiles above 0 only that many
    /// archives are kept, the newest.
    /// </summary>
    public class RollingFlatFileSink : FlatFileSink
    {
        private readonly long _rollSizeBytes;
        private readonly string _timestampPattern;
        private readonly RollFileExistsBehavior _rollFileExistsBehavior;
        private readonly RollInterval _rollInterval;
        private readonly int _maxArchivedFiles;

        public RollingFlatFileSink(string fileName, int rollSizeKB, string timestampPattern, RollFileExistsBehavior rollFileExistsBehavior,
            RollInterval rollInterval, int maxArchivedFiles, IEventTextFormatter formatter, bool isAsync)
            : base(formatter)
        {
            if (rollSizeKB < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(rollSizeKB));
            }

            if (maxArchivedFiles < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxArchivedFiles));
            }

            if (!string.IsNullOrEmpty(timestampPattern))
            {
                DateTime.Now.ToString(timestampPattern, CultureInfo.InvariantCulture);
            }

            _rollSizeBytes = rollSizeKB * 1024L;
            _timestampPattern = timestampPattern;
            _rollFileExistsBehavior = rollFileExistsBehavior;
            _rollInterval = rollInterval;
            _maxArchivedFiles = maxArchivedFiles;
            _file = new TextFileWriter(fileName, isAsync, RollIfNecessary);
        }

        private void RollIfNecessary(TextFileWriter file, string text)
        {
            long length = file.Length;
            if (length == 0)
            {
                return;
            }

            // The roll happens before the write that would pass the size limit. The logging block
            // instead rolls once the bytes already written exceed that limit.
            bool bySize = _rollSizeBytes > 0 && length + Encoding.UTF8.GetByteCount(text) > _rollSizeBytes;
            DateTime? due = NextRoll(file.FileStarted);
            bool byTime = due.HasValue && DateTime.Now >= due.Value;
            if (bySize || byTime)
            {
                file.Restart(Archive);
                Purge(file.FileName);
            }
        }

        private DateTime? NextRoll(DateTime started)
        {
            switch (_rollInterval)
            {
                case RollInterval.Minute: return started.AddMinutes(1);
                case RollInterval.Hour: return started.AddHours(1);
                case RollInterval.Day: return started.AddDays(1);
                case RollInterval.Week: return started.AddDays(7);
                case RollInterval.Month: return started.AddMonths(1);
                case RollInterval.Year: return started.AddYears(1);
                case RollInterval.Midnight: return started.Date.AddDays(1);
                default: return null;
            }
        }

        private void Archive(string path)
        {
            string folder = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string stem = string.IsNullOrEmpty(_timestampPattern)
                ? name
                : name + "." + DateTime.Now.ToString(_timestampPattern, CultureInfo.InvariantCulture);

            string target = Path.Combine(folder, stem + extension);
            // Here a number is added only when the plain archive name is taken, counting up from 1
            // to the first free name. The logging block, with Increment, always adds a number: one
            // above the highest it finds for that archive name.
            bool numbered = string.IsNullOrEmpty(_timestampPattern) || _rollFileExistsBehavior == RollFileExistsBehavior.Increment;
            if (numbered)
            {
                for (int n = 1; File.Exists(target) || string.Equals(target, path, StringComparison.Ordinal); n++)
                {
                    target = Path.Combine(folder, stem + "." + n.ToString(CultureInfo.InvariantCulture) + extension);
                }
            }
            else if (File.Exists(target))
            {
                File.Delete(target);
            }

            File.Move(path, target);
        }

        private void Purge(string path)
        {
            if (_maxArchivedFiles <= 0)
            {
                return;
            }

            string folder = Path.GetDirectoryName(path) ?? ".";
            string pattern = Path.GetFileNameWithoutExtension(path) + ".*" + Path.GetExtension(path);
            var archives = Directory.GetFiles(folder, pattern)
                .Where(f => !string.Equals(Path.GetFullPath(f), path, StringComparison.Ordinal))
                .Select(f => new FileInfo(f))
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .Skip(_maxArchivedFiles);
            foreach (FileInfo old in archives)
            {
                try
                {
                    old.Delete();
                }
                catch (IOException)
                {
                    // A file still in use is left for the next roll.
                }
            }
        }
    }
}
