/*
 * Adds named entries from streams or bytes and returns the archive as bytes, a stream or a length.
 */
using System;
using System.IO;

namespace Sollavo.Taxes.ElectronicFiling.ZipArchiver
{
    public interface IZipArchiveBuilder
    {
        void Add(string filename, Stream stream);

        void Add(string filename, byte[] bytes);

        byte[] ToBytes();

        Int64 ByteCount();

        Stream ToStream();
    }
}
