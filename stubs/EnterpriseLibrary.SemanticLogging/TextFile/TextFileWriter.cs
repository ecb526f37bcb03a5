// Part of a stand-in for the text-file sinks of EnterpriseLibrary.SemanticLogging, which no
// registry here serves: the file writing that FlatFileSink and RollingFlatFileSink share.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.TextFile
{
    /// <summary>
    /// Appends text to one file, which it opens for appending (making its folder) and keeps open,
    /// readable by others. Each text is flushed when written. With isAsync the texts are queued
    /// and written by a background task, in order. beforeWrite runs before each text is written,
    /// on the writing thread; a rolling sink uses it to roll the file.
    /// </summary>
    public sealed class TextFileWriter : IDisposable
    {
        private readonly object _sync = new object();
        private readonly Action<TextFileWriter, string> _beforeWrite;
        private readonly BlockingCollection<string> _queue;
        private readonly Task _consumer;
        private StreamWriter _writer;
        private bool _disposed;

        public TextFileWriter(string fileName, bool isAsync, Action<TextFileWriter, string> beforeWrite = null)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("File name is required.", nameof(fileName));
            }

            FileName = Path.GetFullPath(Environment.ExpandEnvironmentVariables(fileName));
            _beforeWrite = beforeWrite;
            Open();

            if (isAsync)
            {
                _queue = new BlockingCollection<string>();
                _consumer = Task.Factory.StartNew(() =>
                {
                    foreach (string text in _queue.GetConsumingEnumerable())
                    {
                        WriteNow(text);
                    }
                }, TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>The full path of the file written.</summary>
        public string FileName { get; }

        /// <summary>When the file now being written was begun.</summary>
        public DateTime FileStarted { get; private set; }

        /// <summary>How many bytes the file now holds.</summary>
        public long Length
        {
            get
            {
                lock (_sync)
                {
                    return _writer.BaseStream.Length;
                }
            }
        }

        public void Append(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (_queue != null)
            {
                if (!_queue.IsAddingCompleted)
                {
                    _queue.Add(text);
                }
            }
            else
            {
                WriteNow(text);
            }
        }

        /// <summary>
        /// Closes the file, lets moveFile move it away (it gets the file's path), and begins a new
        /// file under the same name.
        /// </summary>
        public void Restart(Action<string> moveFile)
        {
            lock (_sync)
            {
                _writer.Dispose();
                moveFile(FileName);
                Open();
            }
        }

        public void Dispose()
        {
            if (_queue != null && !_queue.IsAddingCompleted)
            {
                _queue.CompleteAdding();
                _consumer.Wait();
            }

            lock (_sync)
            {
                if (!_disposed)
                {
                    _disposed = true;
                    _writer.Dispose();
                }
            }
        }

        private void WriteNow(string text)
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                _beforeWrite?.Invoke(this, text);
                _writer.Write(text);
                _writer.Flush();
            }
        }

        private void Open()
        {
            string folder = Path.GetDirectoryName(FileName);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            bool existed = File.Exists(FileName);
            var stream = new FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
            _writer = new StreamWriter(stream, new UTF8Encoding(false));
            FileStarted = existed ? File.GetLastWriteTime(FileName) : DateTime.Now;
            if (existed && stream.Length == 0)
            {
                FileStarted = DateTime.Now;
            }
        }
    }
}
