/*
 * Converts byte counts into larger storage units by dividing by powers of 1024, returning
 * fractional doubles without rounding.
 */
using System;

namespace SOLLAVO.Core.Utilities
{
    /// <summary>Storage size conversions (1 KB = 1024 bytes).</summary>
    public static class Converter
    {
        public static double ConvertBytesToKilobytes(long bytes)
        {
            return bytes / 1024d;
        }

        public static double ConvertBytesToMegabytes(long bytes)
        {
            return bytes / 1024d / 1024d;
        }

        /// <summary>A byte count in the unit named: "KB", "MB", "GB" or "TB".</summary>
        public static double ConvertSize(double bytes, string unit)
        {
            // Null is treated as empty and case is ignored, so "mb" matches; a null or
            // unrecognised unit falls to the default and returns the bytes unchanged.
            switch ((unit ?? string.Empty).ToUpperInvariant())
            {
                case "KB": return bytes / 1024d;
                // For example, 3145728 bytes gives 3.0.
                case "MB": return bytes / Math.Pow(1024, 2);
                case "GB": return bytes / Math.Pow(1024, 3);
                case "TB": return bytes / Math.Pow(1024, 4);
                default: return bytes;
            }
        }
    }
}
