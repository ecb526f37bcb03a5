/*
 * Holds the last-updated time with lists of current and deleted update log entries.
 */
using System.Collections.Generic;

namespace Sollavo.Brasaren.Updating {
    public class UpdateLog {
        public System.DateTime LastUpdated { get; set; }

        public List<UpdateLogEntry> Items { get; set; }

        public List<UpdateLogEntry> DeletedItems { get; set; }
    }
}
