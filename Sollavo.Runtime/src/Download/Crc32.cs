/*
 * Computes CRC-32 checksums of files or byte buffers, either in one call or bit by bit across
 * chunks. The first instance builds a 256-entry lookup table, and all instances share it. Each
 * instance keeps its running value in _lastCrc, which starts at all ones, and callers pass
 * partial=true to continue from that value. Results are the running value inverted.
 */
using System.IO;

namespace Sollavo.Runtime.Download
{
    public class Crc32
    {
        static uint[] _tbl;
        uint _lastCrc;
        const uint InitCrc = 0xFFFFFFFF;

        public Crc32()
        {
            _lastCrc = InitCrc;
            if (_tbl != null)
            {
                return;
            }
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int j = 0; j < 8; j++)
                {
                    if ((c & 1) == 1)
                        c = ((uint)(0xEDB88320UL ^ (c >> 1)));
                    else
                        c >>= 1;
                }
                table[i] = c;
            }
            _tbl = table;
        }

        public uint GetCrc()
        {
            return ~_lastCrc;
        }

        /// <summary>
        /// With partial=true the file's bytes continue the running CRC instead of resetting it, so
        /// several files can be checksummed as one stream.
        /// </summary>
        public uint From(string path, bool partial = false)
        {
            if (!partial)
            {
                Reset();
            }
            byte[] buffer = new byte[1024];
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                uint goo;

                do
                {
                    goo = (uint)stream.Read(buffer, 0, buffer.Length);
                    From(buffer, goo, true);
                } while (goo > 0);
            }
            return GetCrc();
        }

        public void Reset()
        {
            _lastCrc = InitCrc;
        }

        public uint From(byte[] buffer, int len, bool partial = false)
        {
            return From(buffer, (uint)len, partial);
        }

        public uint From(byte[] buffer, uint len, bool partial = false)
        {
            // A zero length returns 0 and leaves _lastCrc untouched. From(path) relies on this:
            // its final Read returns 0, and the stored state still holds the file's CRC for
            // GetCrc. An empty file gives ~0xFFFFFFFF = 0.
            if (len == 0 || _tbl == null || buffer == null)
            {
                return 0;
            }

            // partial=false restarts from InitCrc. The first chunk of a sequence must therefore
            // pass false, or come after Reset, and later chunks must pass true.
            uint crc = partial ? _lastCrc : _lastCrc = InitCrc;
            for (int i = 0; i < len; i++)
            {
                // Table-driven, low-bit-first step: the low byte of crc XOR the input byte picks a
                // table entry, and that entry is XORed into crc shifted right by 8.
                crc = ((crc >> 8) & 0x00FFFFFF) ^ _tbl[((int)(crc ^ buffer[i])) & 0xFF];
            }
            return ~(_lastCrc = crc);
        }
    }
}
