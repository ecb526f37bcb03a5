/*
 * Hands a fixed byte array to SharpZipLib as an IStaticDataSource, giving a new MemoryStream over
 * the same array on each GetSource call.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Core.Storage.Zip
{
    public class DataZipEntryStaticDataSource : IStaticDataSource
    {
        private readonly byte[] _data;

        public DataZipEntryStaticDataSource(byte[] data)
        {
            _data = data;
        }

        public Stream GetSource()
        {
            return new MemoryStream(_data);
        }
    }
}
