/*
 * Contract for a keyed store of update log entries, with a readiness flag, clearing, merging and
 * lookup of a log by date.
 */
using System;

namespace Sollavo.Brasaren.Updating
{
    public interface IUpdateLogManager
    {
        bool ReadyToLog { get; set; }

        UpdateLogEntry this[string key] { get; set; }

        bool HasItem(string key);

        void Clear();

        void MergeOrAdd();

        UpdateLog GetLog(DateTime date);
    }
}
