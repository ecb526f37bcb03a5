/*
 * Loads and saves a container's metadata as one named file in the container's configured folder.
 * When the container has a root context, the file bytes pass through that context's Unfilter on
 * load and Filter on save, and MetadataFileSupport parses or produces the buffer in memory.
 * Without a root context, MetadataFileSupport reads or writes the file directly. A missing file or
 * folder on load yields an empty provider, and saving creates the folder first.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Query;
using Sollavo.Core.Storage.Query;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.FileSystem
{
    public class FileDescriptorReaderWriter : IDescriptorReader, IDescriptorWriter
    {
        private readonly string _fileName;
        private readonly Func<string, bool> _onWriteAction;

        public FileDescriptorReaderWriter(string fileName, Func<string, bool> onWriteAction = null)
        {
            _fileName = fileName;
            _onWriteAction = onWriteAction;
        }

        public virtual IItemProvider<MetadataKey, IMetadataValue> LoadMetadata(IContainer container)
        {
            var fi = new FileInfo(Path.Combine(container.ContainerContext.Configuration.AsString, _fileName));
            var metaData = new ItemProviderMetadata();
            try
            {
                var rootContext = container.GetRootContainerContext();
                if (rootContext != null)
                {
                    // The whole file is read into memory because the root context filters a byte
                    // array, not a stream.
                    using (var s = fi.OpenRead())
                    {
                        using (var ms = new MemoryStream(rootContext.Unfilter(s.GetBytes())))
                        {
                            MetadataFileSupport.ReadMetadataFromStream(ms, metaData.InnerItemProvider);
                        }
                    }
                }
                else
                {
                    MetadataFileSupport.ReadMetadataFromFile(fi, metaData.InnerItemProvider);  
                }
            }
            catch (FileNotFoundException)
            {
                // Do nothing if no file exists
            }
            catch (DirectoryNotFoundException)
            {
                // Do nothing if the folder does not exist yet
            }
            // After a missing file or folder this provider comes back empty rather than null.
            return metaData.InnerItemProvider;
        }

        private void CallOnWrite(string filename)
        {
            if (_onWriteAction != null && File.Exists(filename))
            {
                _onWriteAction(filename);
            }
        }

        public virtual void SaveMetadata(IContainer container, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            var di = new DirectoryInfo(container.ContainerContext.Configuration.AsString);
            // Creating the folder first keeps a container that is saved for the first time from
            // failing on a missing directory.
            if(!di.Exists)
            {
                di.Create();
            }
            var fullName = Path.Combine(di.FullName, _fileName);
            // Called before the file is truncated, and only when it already exists.
            CallOnWrite(fullName);
            var fi = new FileInfo(fullName);
            var rootContext = container.GetRootContainerContext();
            if (rootContext != null)
            {
                var unfiltered = rootContext.Filter(MetadataFileSupport.WriteMetadataToBuffer(metadata));
                // FileMode.Create truncates any previous, possibly longer, contents;
                // FileShare.ReadWrite lets other handles keep the file open during the write.
                using (var s = fi.Open(FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    s.Write(unfiltered, 0, unfiltered.Length);
                }
            }
            else
            {
                MetadataFileSupport.WriteMetadataToFile(fi, metadata);
            }
        }
    }
}
