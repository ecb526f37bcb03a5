/*
 * Stores preferences in one file on disk by giving the JSON base class two stream factories that
 * open the file on each call. Any failure to open a stream yields null, which the base class
 * treats as nothing to read or nowhere to write.
 */
using System.IO;
using Sollavo.IntelliForms.Infrastructure.Storage;

namespace Sollavo.IntelliForms.Preferences
{
    public class FileBasedPreferencesStorage
        : JsonStreamBasedPreferencesStorage
    {
        public FileBasedPreferencesStorage(string fileName)
            : base(() => TryOpenRead(fileName), () => TryOpenWrite(fileName))
        {
        }

        private static Stream TryOpenWrite(string fileName)
        {
            try
            {
                string directory = Path.GetDirectoryName(fileName);
                if (directory is null)
                    return null;

                if (!Directory.Exists(directory))
                {
                    StorageUtils.CreateReadWriteDirectory(directory);
                }

                // File.Create truncates an existing file, so each save rewrites the whole file.
                return File.Create(fileName);
            }
            catch
            {
                return null;
            }
        }

        private static Stream TryOpenRead(string fileName)
        {
            try
            {
                // A missing or locked file ends in the catch, and Load then returns no entries.
                return File.OpenRead(fileName);
            }
            catch
            {
                return null;
            }
        }
    }
}
