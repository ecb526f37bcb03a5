/*
 * Key-to-stream storage over one SharpZipLib ZipFile kept open for the object's lifetime and
 * closed by Dispose. PutStream commits each write by itself unless BeginUpdate has started a
 * batch; batched writes are committed together by CommitUpdate.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.IO;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipDataStorage : IStreamProvider, IStreamConsumer, ISupportsBatchUpdates, IDisposable
    {
        private readonly ZipFile _zipFile;
        /// <summary>
        /// True between BeginUpdate and CommitUpdate; it decides whether PutStream opens and
        /// commits its own update.
        /// </summary>
        private bool _updateStarted;

        public ZipDataStorage(string path)
        {
            _zipFile = new ZipFile(path);
        }

        public ZipDataStorage(FileStream file)
        {
            _zipFile = new ZipFile(file);
        }

        public ZipDataStorage(Stream stream)
        {
            _zipFile = new ZipFile(stream);
        }
        
        public void PutStream(string key, Stream stream)
        {
            if (_updateStarted)  
                _zipFile.Add(new ZipStaticDataSource(stream), key);
            else
            {
                _zipFile.BeginUpdate();
                try
                {
                    _zipFile.Add(new ZipStaticDataSource(stream), key);
                }
                finally
                {
                    _zipFile.CommitUpdate();
                }
            }
        }

        public Stream GetStream(string key)
        {
            var ze = _zipFile.GetEntry(key);

            // A missing key returns null instead of throwing.
            if (ze == null) return null;

            return _zipFile.GetInputStream(ze);
        }

        private class ZipStaticDataSource : IStaticDataSource
        {
            private readonly Stream _data;

            public ZipStaticDataSource(Stream data)
            {
                _data = data;
            }

            /// <summary>
            /// Returns the caller's stream itself, so within a batch it must stay readable until
            /// CommitUpdate runs.
            /// </summary>
            public Stream GetSource()
            {
                return _data;
            }
        }

        public void BeginUpdate()
        {
            _zipFile.BeginUpdate();
            _updateStarted = true;
        }

        public void CommitUpdate()
        {
            _zipFile.CommitUpdate();
            _updateStarted = false;
        }

        public void Dispose()
        {
            _zipFile.Close();
        }
    }
}
