/*
 * Abstracts the file-system and process operations this code needs behind one interface, so
 * callers depend on it rather than on static file APIs. It covers existence checks, copying,
 * creating directories, reading lines or whole text, writing bytes, deleting, loading XML, zipping
 * a file, listing directory files by pattern and starting processes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;

namespace Sollavo.Infrastructure.Utilities
{
    public interface IFileSystem
    {
        bool HasFile( string fileName );

        void CopyFile( string sourcePath, string destinationPath );

        void CreateContainerDirectory(string fileName);

        void CreateDirectory( string filePath );

        bool DirectoryExists( string filePath );

        IEnumerable<string> ReadLines( string fileName );

        void DeleteFile( string fileName );

        XDocument LoadXDocument( string fileName );

        string ReadAllText(string path);

        void WriteFile( string filename, byte[] data );

        void ZipFile( string zipFile, string contentFile, string relativePath = null );

        string[] GetDirectoryFiles( string directory, string searchPattern );

        void StartProcess( ProcessStartInfo processStartInfo );
    }
}
