/*
 * Parses an update file's name into a master name, a file type and version numbers, and keeps the
 * file name and full path with them. GetUpdateFileInfo splits the file name on dots, takes the
 * first part as the master name, picks the type from the second part regardless of case, and reads
 * the version from the third part. Patch names go on to ParsePatchFileName. A name that does not
 * fit this pattern yields null instead of an exception.
 */
using System;
using System.IO;

namespace Sollavo.Brasaren.Updating {
    public class UpdateFileInfo {
        public string Name { get; set; }

        public string FullName { get; set; }

        public UpdateFileType UpdateFileType { get; set; }

        public string MasterName { get; set; }

        public int Version { get; set; }

        public int PatchFromVersion { get; set; }

        public int PatchToVersion { get; set; }

        /// <summary>
        /// Returns null if parsing fails.
        /// </summary>
        public static UpdateFileInfo GetUpdateFileInfo(string fullPathToFile) {
            var item = new UpdateFileInfo {
                                              Name = Path.GetFileName(fullPathToFile),
                                              FullName = fullPathToFile
                                          };
            // For example, "Tax.SFSFMZ.12" splits into Tax, SFSFMZ and 12, which gives a form at
            // version 12; any parts after the third are ignored.
            var parts = item.Name.Split('.');
            if (parts.Length < 3) {
                return null;
            }
            item.MasterName = parts[0];
            try {
                switch (parts[1].ToLower()) {
                    case "sfsfmz":
                        item.UpdateFileType = UpdateFileType.Form;
                        item.Version = int.Parse(parts[2]);
                        return item;
                    case "sfspmz":
                        item.UpdateFileType = UpdateFileType.Patch;
                        return ParsePatchFileName(item, parts);
                }
            }
            catch (Exception) {
                return null;
            }
            return null;
        }

        private static UpdateFileInfo ParsePatchFileName(UpdateFileInfo item, string[] parts) {
            try {
                // A patch part such as "3_5" gives patch-from version 3 and patch-to version 5,
                // which also becomes Version; "3_5_7" and "35" yield null.
                var split = parts[2].Split('_');
                if (split.Length != 2) {
                    return null;
                }
                item.PatchFromVersion = int.Parse(split[0]);
                item.PatchToVersion = int.Parse(split[1]);
                item.Version = item.PatchToVersion;
                return item;
            }
            catch (Exception) {
                return null;
            }
        }
    }
}
