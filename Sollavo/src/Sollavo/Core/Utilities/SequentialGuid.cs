using System;
using System.Security.Cryptography;

namespace SOLLAVO.Core.Utilities
{
    /// <summary>
    /// Guids that sort in the order they were made under SQL Server's uniqueidentifier order:
    /// ten random bytes, then the time (UTC ticks, with a counter within one tick) big-endian in
    /// the last six bytes, which SQL Server compares first.
    /// </summary>
    public static class SequentialGuid
    {
        private static readonly object sync = new object();
        private static long last;

        public static Guid NewSequentialGuid()
        {
            long stamp;
            lock (sync)
            {
                stamp = Math.Max(DateTime.UtcNow.Ticks / 10, last + 1);
                last = stamp;
            }
            byte[] bytes = new byte[16];
            RandomNumberGenerator.Fill(bytes.AsSpan(0, 10));
            for (int i = 0; i < 6; i++)
                bytes[15 - i] = (byte)(stamp >> (8 * i));
            return new Guid(bytes);
        }
    }
}
