/*
 * Opens one SharpZipLib ZipFile for a path on first use and holds it until Close. Opening deletes
 * a zero-length file at the path, creates the directory if it is missing, then either opens the
 * existing archive or creates a new one. IO errors other than end-of-stream are retried after a
 * pause.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Threading;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipFileWrapper
    {
        #region Fields

        private const int RetryMax = 3;

        private ICSharpCode.SharpZipLib.Zip.ZipFile _zipFile;

        #endregion Fields

        #region Constructors

        public ZipFileWrapper(string zipPath)
        {
            ZipPath = zipPath;
        }

        #endregion Constructors

        #region Properties

        public string ZipPath { get; private set; }

        #endregion Properties

        #region Methods

        public ICSharpCode.SharpZipLib.Zip.ZipFile GetZipFile()
        {
            // The same ZipFile is returned until Close clears it, and the next call after that
            // opens the archive again.
            return _zipFile ?? (_zipFile = Create());
        }

        public void Close()
        {
            if (_zipFile != null)
            {
                _zipFile.Close();
                _zipFile = null;
            }
        }

        public ICSharpCode.SharpZipLib.Zip.ZipFile Create()
        {
            var retryCount = 0;
            while (true)
            {
                try
                {
                    var zipFileInfo = new FileInfo(ZipPath);

                    // An empty file is deleted here, so a new archive is created at that path in
                    // its place.
                    if (zipFileInfo.Exists && zipFileInfo.Length == 0)
                    {
                        zipFileInfo.Delete();
                    }

                    if (!zipFileInfo.Directory.Exists)
                    {
                        zipFileInfo.Directory.Create();
                    }

                    zipFileInfo.Refresh();
                    return zipFileInfo.Exists ? new ICSharpCode.SharpZipLib.Zip.ZipFile(ZipPath) : ICSharpCode.SharpZipLib.Zip.ZipFile.Create(ZipPath);
                }
                catch (IOException exception)
                {
                    // The exact-type check rethrows at once only for EndOfStreamException itself,
                    // not for types derived from it.
                    if (exception.GetType() == typeof(EndOfStreamException))
                        throw;
                    else if (retryCount++ < RetryMax)
                    {
                        Thread.Sleep(450);
                    }
                    else
                        throw;
                }
            }
        }

        #endregion Methods
    }
}
