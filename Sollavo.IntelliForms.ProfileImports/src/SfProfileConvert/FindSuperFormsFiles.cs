/*
 * Walks a folder tree depth first and collects the path of every file ending in .profile or
 * .preparer.
 */
using System.Collections.Generic;
using System.IO;

namespace Sollavo.IntelliForms.ProfileImports.SfProfileConvert
{
    public static class FindSuperFormsFiles
    {
        public static IEnumerable<string> Find(string folder)
        {
            var path = new List<string>();

            // Results from subfolders are added before this folder's own files, so deeper paths
            // come first. Within each folder, all .profile paths come before the .preparer paths.
            foreach (var newFolder in Directory.EnumerateDirectories(folder))
            {
                path.AddRange(Find(newFolder));
            }

            path.AddRange(Directory.EnumerateFiles(folder, "*.profile"));
            path.AddRange(Directory.EnumerateFiles(folder, "*.preparer"));

            return path;
        }
    }
}
