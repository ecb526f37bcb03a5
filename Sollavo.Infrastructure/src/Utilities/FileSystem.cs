using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Infrastructure.Utilities
{
    /// <summary>
    /// This class allows to heavily test things related to file management and file writing using a fake file system
    /// </summary>
    [Export(typeof(IFileSystem))]
    public class FileSystem : IFileSystem
    {
        /// <summary>
        /// Lets know if the file passed in parameter exists
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <returns>True if the file name exists</returns>
        public bool HasFile(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// Deletes the file name passed in parameter
        /// </summary>
        /// <param name="fileName">The file name</param>
        public void DeleteFile(string fileName)
        {
            // Does nothing when the file is missing, but throws when its folder does not exist.
            File.Delete(fileName);
        }

        public void CopyFile(string sourcePath, string destinationPath)
        {
            // Throws if the destination already exists; it never overwrites.
            File.Copy(sourcePath, destinationPath);
        }

        /// <summary>
        /// Created the folder containing the current selected file
        /// </summary>
        /// <param name="fileName">The file name that will be part of the path of the container directory that we want to create</param>
        public void CreateContainerDirectory(string fileName)
        {
            // Only the folder part of the path is created, never the file.
            var path = new FileInfo(fileName).DirectoryName;
            CreateDirectory(path);
        }

        /// <summary>
        /// Creates a directory from the file path passed as parameter
        /// </summary>
        /// <param name="filePath">the directory we want to create</param>
        public void CreateDirectory(string filePath)
        {
            // Creates every missing parent and does nothing when the folder already exists.
            Directory.CreateDirectory(filePath);
        }

        public bool DirectoryExists(string filePath)
        {
            return Directory.Exists(filePath);
        }

        /// <summary>
        /// Reads the lines of the selected lines of the selected file
        /// </summary>
        /// <param name="fileName">The file we want to read</param>
        /// <returns>Each lines of the file</returns>
        public IEnumerable<string> ReadLines(string fileName)
        {
            // A missing file gives an empty sequence instead of an exception.
            if (!HasFile(fileName))
            {
                return Enumerable.Empty<string>();
            }
            // Lazy: the file is opened when enumeration starts and stays open until it ends.
            return File.ReadLines(fileName);
        }

        /// <summary>
        /// Loads and parses an XML document to a XDocument
        /// </summary>
        /// <param name="fileName">The path of the file we want to load</param>
        /// <returns>An XML document</returns>
        public XDocument LoadXDocument(string fileName)
        {
            return XDocument.Load(fileName);
        }

        /// <summary>
        /// Reads all the text of a file
        /// </summary>
        /// <param name="path">The given path</param>
        /// <returns>The contents of the file as a string</returns>
        public string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Writes all bytes to a file
        /// </summary>
        /// <param name="filename">The file to write to</param>
        /// <param name="data">The bytes to write</param>
        public void WriteFile(string filename, byte[] data)
        {
            // Creates the file or overwrites it.
            File.WriteAllBytes(filename, data);
        }

        /// <summary>
        /// Writes a new archive holding only contentFile and replaces any existing zipFile.
        /// Example: contentFile C:\data\a.txt with relativePath "logs" gives the entry
        /// "logs/a.txt", because CleanName turns backslashes into slashes.
        /// </summary>
        public void ZipFile(string zipFile, string contentFile, string relativePath = null)
        {
            var includedFilesPath = Path.GetFileName(contentFile);

            if (!string.IsNullOrEmpty(relativePath))
            {
                includedFilesPath = Path.Combine(relativePath, includedFilesPath);
            }

            using (var fsOut = File.Create(zipFile))
            using (var zipStream = new ZipOutputStream(fsOut))
            {
                var newEntry = new ZipEntry(ZipEntry.CleanName(includedFilesPath));
                zipStream.PutNextEntry(newEntry);
                var buffer = new byte[4096];

                using (var fileStream = File.OpenRead(contentFile))
                {
                    StreamUtils.Copy(fileStream, zipStream, buffer);
                }

                // The entry has to be closed before the stream so that its sizes and checksum get
                // written.
                zipStream.CloseEntry();

                // With IsStreamOwner set, Close also closes fsOut. The using blocks then dispose
                // streams that are already closed, which has no further effect.
                zipStream.IsStreamOwner = true;
                zipStream.Close();
            }
        }

        /// <summary>
        /// Returns an array of all the files of a directory that match a pattern search
        /// </summary>
        /// <returns>A string array containing all the files of a folder matching a particular pattern search</returns>
        public string[] GetDirectoryFiles(string directory, string searchPattern)
        {
            // Returns full paths from the top level only.
            return Directory.GetFiles(directory, searchPattern);
        }

        /// <summary>
        /// Starts a process specified by the process start info that that is passed in.
        /// </summary>
        public void StartProcess(ProcessStartInfo processStartInfo)
        {
            // The returned Process is dropped, so callers cannot wait on the started process or
            // watch it.
            Process.Start(processStartInfo);
        }
    }
}
