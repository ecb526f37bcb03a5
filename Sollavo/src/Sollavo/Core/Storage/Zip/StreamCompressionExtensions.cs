/*
 * Packs a directory tree into a zip written to a stream, and unpacks such a zip into a target
 * folder. Entry names use backslashes and start at the source directory's own name.
 * DecompressDirectory drops each name up to its first backslash and places the rest under the
 * target, returning the folder of the first directory entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Core.Storage.Zip
{
    public static class StreamCompressionExtensions
    {
        public static void CompressDirectory(this Stream target, string sourcePath)
        {
            sourcePath = Path.GetFullPath(sourcePath);
            var parentPath = Path.GetDirectoryName(sourcePath);
            // Example: source C:\data\proj has parent C:\data, length 7, so names are cut at index
            // 7 and begin with "\proj". A source at a drive root has no parent, so the root's
            // length is used.
            var basePathLength = string.IsNullOrEmpty(parentPath) ? Path.GetPathRoot(sourcePath).Length : parentPath.Length;
            
            var filePaths = new List<string>();
            // The trailing backslash marks directory entries so the copy loop skips reading them
            // as files.
            filePaths.AddRange(Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories).Select(d => d + "\\"));
            filePaths.AddRange(Directory.GetFiles(sourcePath, "*", SearchOption.AllDirectories));

            using (var z = new ZipOutputStream(target))
            {
                z.SetLevel(9);

                z.PutNextEntry(new ZipEntry(sourcePath.Substring(basePathLength) + "\\"));
                foreach (var filePath in filePaths)
                {
                    z.PutNextEntry(new ZipEntry(filePath.Substring(basePathLength)));
                    if (filePath.EndsWith("\\")) continue;
                    var buffer = new byte[2048];
                    using (var stream = File.OpenRead(filePath))
                    {
                        int sourceBytes;
                        while ((sourceBytes = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            z.Write(buffer, 0, sourceBytes);
                        }
                    }
                }
                z.Finish();
            }
        }

        public static string DecompressDirectory(this Stream source, string targetPath)
        {
            targetPath = Path.GetFullPath(targetPath);

            var folder = string.Empty;

            using (var unzip = new ZipInputStream(source))
            {
                for (var d = unzip.GetNextEntry(); d != null; d = unzip.GetNextEntry())
                {
                    // Example: "\proj\a.txt" drops through its first backslash to "proj\a.txt",
                    // under target\proj; a name with no backslash has IndexOf -1 and is kept
                    // whole.
                    var directoryName = Path.GetFullPath(Path.Combine(targetPath, d.Name.Substring(d.Name.IndexOf(@"\") + 1)));
                    // The path must lie strictly inside the target, compared case-insensitively;
                    // resolving to the target itself or a sibling such as C:\out2 throws.
                    if (!IsInsideFolder(directoryName, targetPath))
                        throw new InvalidDataException("Zip entry '" + d.Name + "' resolves outside of the target directory.");
                    var fileName = Path.GetDirectoryName(directoryName);
                    if (string.IsNullOrEmpty(fileName)) continue;

                    // The first directory entry fixes the returned folder, and an existing folder
                    // there is deleted with its contents before files are written.
                    if (string.IsNullOrEmpty(folder) && d.IsDirectory)
                    {
                        folder = fileName;
                        if (folder.SafeExists())
                        {
                            Directory.Delete(fileName, true);
                        }
                    }

                    if (d.IsDirectory) continue;
                    Directory.CreateDirectory(fileName);
                    var buffer = new byte[2048];
                    using (var writer = File.Create(directoryName))
                    {
                        do
                        {
                            var readBytes = unzip.Read(buffer, 0, buffer.Length);
                            if (readBytes == 0) break;
                            writer.Write(buffer, 0, readBytes);
                        }
                        while (true);
                    }
                }
            }
            
            return folder;
        }

        private static bool IsInsideFolder(string path, string folder)
        {
            // Appending a separator stops a plain prefix match from accepting a sibling whose name
            // merely begins with the folder's name.
            var root = folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase) && path.Length > root.Length;
        }
    }
}
