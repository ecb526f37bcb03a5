/*
 * Serializes metadata to and from byte buffers, streams and files. Every path meets in the two
 * stream methods, which wrap the stream in MetadataVariantWriter or MetadataVariantReader.
 * IMetadata sources are first copied into a fresh ItemProviderMetadata, because the writer works
 * on item providers. Reads either build a new ItemProviderMetadata or fill a provider the caller
 * supplies. Only the provider-filling file read retries when the file is busy; it polls for up to
 * ReadOperationCounter milliseconds.
 */
using System;
using System.IO;
using System.Threading;
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public static class MetadataFileSupport
    {
        /// <summary>
        /// Maximum time in milliseconds to wait for a metadata file to become readable
        /// </summary>
        public static int ReadOperationCounter = 500;


        public static byte[] WriteMetadataToBuffer(this IMetadata metadata)
        {
            using (var ms = new MemoryStream())
            {
                WriteMetadataToStream(ms, metadata);
                return ms.GetBytes();
            }
        }

        public static IMetadata ReadMetadataFromBuffer(byte[] buffer)
        {
            using (var ms = new MemoryStream(buffer))
            {
                return ReadMetadataFromStream(ms);
            }
        }

        public static byte[] WriteMetadataToBuffer(this IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            using (var ms = new MemoryStream())
            {
                WriteMetadataToStream(ms, metadata);
                return ms.GetBytes();
            }
        }

        public static void ReadMetadataFromBuffer(byte[] buffer,
            IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            using (var ms = new MemoryStream(buffer))
            {
                ReadMetadataFromStream(ms, metadata);
            }
        }

        public static void WriteMetadataToStream(Stream stream, IMetadata metadata)
        {
            // The copy runs through SetValue, so the source is enumerated once and the snapshot is
            // written even if the source changes afterwards.
            var im = new ItemProviderMetadata();
            im.CopyFrom(metadata);
            WriteMetadataToStream(stream, im.InnerItemProvider);
        }

        public static void WriteMetadataToStream(Stream stream, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            IIdentifiableItemWriter<MetadataKey, IMetadataValue> writer = new MetadataVariantWriter(
                VariantWriter.Create(stream)
                );
            // The writer is given a predicate on each entry's key PersistValue flag, so which
            // entries reach the stream depends on how each key was declared.
            writer.Write(metadata, item => item.Key.PersistValue);
        }

        public static IMetadata ReadMetadataFromStream(Stream stream)
        {
            var metadata = new ItemProviderMetadata();
            IIdentifiableItemReader<MetadataKey, IMetadataValue> reader = new MetadataVariantReader(
                VariantReader.Create(stream)
                );
          
            // Filling the inner provider directly adds entries without raising MetadataChanged on
            // the returned metadata.
            reader.Read(metadata.InnerItemProvider);
            return metadata;
        }

        public static void ReadMetadataFromStream(Stream stream, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            IIdentifiableItemReader<MetadataKey, IMetadataValue> reader = new MetadataVariantReader(
                VariantReader.Create(stream)
                );

            reader.Read(metadata);
        }

        public static void WriteMetadataToFile(FileInfo file, IMetadata metadata)
        {
            // FileMode.Create overwrites an existing file, and FileShare.None keeps other opens
            // out until the write finishes.
            using (var stream = file.Open(FileMode.Create, FileAccess.Write, FileShare.None))
            {
                WriteMetadataToStream(stream, metadata);
            }
        }

        public static IMetadata ReadMetadataFromFile(FileInfo file)
        {
            // Opens once with no retry; a file locked by a writer makes this throw immediately.
            using (var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return ReadMetadataFromStream(stream);
            }
        }

        public static void WriteMetadataToFile(FileInfo file, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            using (var stream = file.Open(FileMode.Create, FileAccess.Write, FileShare.None))
            {
                WriteMetadataToStream(stream, metadata);
            }
        }

        public static void ReadMetadataFromFile(FileInfo file, IItemProvider<MetadataKey, IMetadataValue> metadata)
        {
            Stream stream = null;
            // SpinUntil polls TryOpen until it succeeds or the timeout passes; the opened stream
            // comes back through the captured out variable.
            if (!SpinWait.SpinUntil(() => file.TryOpen(out stream), TimeSpan.FromMilliseconds(ReadOperationCounter)))
            {
                throw new IOException(string.Format("File {0} could not be accessed after half a second", file.FullName));
            }


            // The stream opened by TryOpen is disposed here once reading ends or throws.
            using (stream)
            {
                ReadMetadataFromStream(stream, metadata);
            }
        }
    }
}
