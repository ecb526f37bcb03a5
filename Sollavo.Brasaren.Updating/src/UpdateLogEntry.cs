/*
 * Holds one row of the update log, whose nine columns GetHeader names in the same order as the
 * properties.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Brasaren.Updating {
    public class UpdateLogEntry {
        public UpdateLogEntry() {
            // new Guid() yields Guid.Empty rather than a newly generated value.
            UpdateId = new Guid();
            Name = "";
            FormName = "";
            FormDescription = "";
            FormVersion = "";
            // Both the download and processing statuses start as "Cancelled" until they are set,
            // and the completion time starts at the local time of construction.
            Downloaded = "Cancelled";
            Processed = "Cancelled";
            TimeCompleted = DateTime.Now;
            Info = "";
        }

        //UpdateID	Name	FormName	FormDescription	FormVersion	Downloaded	Processed	TimeCompleted	Info

        public Guid UpdateId { get; set; }

        public string Name { get; set; }

        public string FormName { get; set; }

        public string FormDescription { get; set; }

        public string FormVersion { get; set; }

        public string Downloaded { get; set; }

        public string Processed { get; set; }

        public DateTime TimeCompleted { get; set; }

        public string Info { get; set; }

        /// <summary>
        /// Each call builds a new list, so changing one returned header does not affect later
        /// calls.
        /// </summary>
        public static List<string> GetHeader() {
            return new List<string>(
                new[] {
                          "UpdateID", "Name", "FormName", "FormDescription", "FormVersion",
                          "Downloaded", "Processed", "TimeCompleted", "Info"
                      }
                );
        }
    }
}
