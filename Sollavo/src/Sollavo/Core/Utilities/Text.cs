using System;

namespace SOLLAVO.Core.Utilities
{
    /// <summary>Small text helpers.</summary>
    public static class Text
    {
        /// <summary>A byte count as text in the largest unit that keeps it at 1 or more: 1536 gives "1.5 KB".</summary>
        public static string BytesToString(long byteCount)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
            if (byteCount == 0) return "0 " + units[0];
            long bytes = Math.Abs(byteCount);
            int place = Math.Min((int)Math.Floor(Math.Log(bytes, 1024)), units.Length - 1);
            double number = Math.Round(bytes / Math.Pow(1024, place), 1);
            return (Math.Sign(byteCount) * number).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + units[place];
        }

        /// <summary>The text between the first start mark and the next end mark after it; empty when either is missing.</summary>
        public static string GetStringBetween(string text, string start, string end)
        {
            int from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0) return string.Empty;
            from += start.Length;
            int to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? string.Empty : text.Substring(from, to - from);
        }
    }
}
