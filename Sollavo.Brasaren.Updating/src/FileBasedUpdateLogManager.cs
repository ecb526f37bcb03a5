/*
 * Holds update log entries in memory by key and writes them to one CSV file per day under a log
 * folder, and reads a day's file back into an UpdateLog. Callers fill entries through the indexer,
 * which creates an entry the first time a key is read, then call MergeOrAdd to write every entry
 * currently held; Clear empties the set. Writing and reading share the same field order and the
 * same culture-dependent file name rule. Failures on either side are only logged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Gibraltar;

using Sollavo.Core.Serialization;

using SollavoLog=Gibraltar.Agent.Log;

namespace Sollavo.Brasaren.Updating
{
    /// <summary>
    /// This one writes a new file for each UpdateLog day
    /// </summary>
    public class FileBasedUpdateLogManager : IUpdateLogManager
    {
        private readonly string _updateLogPath;
        /// <summary>
        /// Entries are written in this dictionary's enumeration order; one entry per key.
        /// </summary>
        private readonly Dictionary<string, UpdateLogEntry> _logItems = new Dictionary<string, UpdateLogEntry>();

        public FileBasedUpdateLogManager(string updateLogPath)
        { _updateLogPath = updateLogPath; }

        public bool ReadyToLog { get; set; }

        public UpdateLogEntry this[string key]
        {
            get
            {
                // The getter never returns null: reading an absent key stores a new empty entry,
                // so HasItem is true for that key afterwards.
                if (_logItems.TryGetValue(key, out var value) == false)
                { _logItems[key] = new UpdateLogEntry(); }
                return _logItems[key];
            }
            set => _logItems[key] = value;
        }

        public bool HasItem(string key) { return _logItems.ContainsKey(key); }

        public void Clear() { _logItems.Clear(); }

        /// <summary>
        /// Just writes the logged items to the csv
        /// </summary>
        public void MergeOrAdd()
        {
            try
            {
                Directory.CreateDirectory(_updateLogPath);

                // The file name is today's short date in the current culture with slashes removed,
                // so GetLog finds the same file only when given the same day under the same
                // culture.
                using (var fileWriter =
                        new CsvWriter(Path.Combine(_updateLogPath, DateTime.Today.ToShortDateString().Replace("/", "") + ".csv"), true)
                )
                {
                    foreach (var formEntry in _logItems.Values)
                    {
                        fileWriter.WriteLine(formEntry.UpdateId.ToString(),
                            formEntry.Name,
                            formEntry.FormName,
                            formEntry.FormDescription,
                            formEntry.FormVersion,
                            formEntry.Downloaded,
                            formEntry.Processed,
                            formEntry.TimeCompleted.ToString(CultureInfo.InvariantCulture),
                            formEntry.Info
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the entries stay in memory.
                SollavoLog.Warning("MastersUpdate", "Failure to write UpdateLog", ex.Message);
            }
        }

        public UpdateLog GetLog(DateTime date)
        {
            var updateLog = new UpdateLog { Items = new List<UpdateLogEntry>() };
            try
            {
                // A missing log folder yields an empty log.
                if (DirectoryEx.SafeExists(_updateLogPath))
                {
                    var fileName = Path.Combine(_updateLogPath, date.ToShortDateString().Replace("/", "") + ".csv");
                    using (var fileReader = new CsvReader(fileName, true))
                    {
                        foreach (var line in fileReader)
                        {
                            // Fields are positional and must follow the order MergeOrAdd writes
                            // them: id, name, form name, description, version, downloaded,
                            // processed, time completed, info.
                            var fields = line.ToList();
                            var entry = new UpdateLogEntry();
                            var count = 0;
                            try
                            {
                                // A bad GUID or date, or a line with too few fields, ends the
                                // whole read at that line; entries already added are kept and
                                // later lines are not read.
                                entry.UpdateId = Guid.Parse(fields[count++]);
                                entry.Name = fields[count++];
                                entry.FormName = fields[count++];
                                entry.FormDescription = fields[count++];
                                entry.FormVersion = fields[count++];
                                entry.Downloaded = fields[count++];
                                entry.Processed = fields[count++];
                                entry.TimeCompleted = DateTime.Parse(fields[count++], CultureInfo.InvariantCulture);
                                entry.Info = fields[count];
                            }
                            catch (Exception)
                            {
                                // wrapped in this try-catch because the above will throw if there are any truncated fields
                                break;
                            }
                            
                            updateLog.Items.Add(entry);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries added before the failure are still returned.
                SollavoLog.Warning("MastersUpdate", "Failure to read UpdateLog", ex.Message);
            }
            return updateLog;
        }
    }
}
