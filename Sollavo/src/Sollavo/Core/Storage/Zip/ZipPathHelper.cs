/*
 * Joins two zip entry paths with a forward slash, adding one only when path1 is non-empty and
 * lacks a trailing slash: "a" and "b" give "a/b", while "a/" and "b" also give "a/b".
 */
using System.Linq;
using System.Text;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipPathHelper
    {
        public static string Combine(string path1, string path2)
        {
            var combined = new StringBuilder();
            combined.Append(path1);
            if (!path1.IsEmpty() && !path1.EndsWith("/"))
            {
                combined.Append("/");
            }

            combined.Append(path2);
            return combined.ToString();
        }
    }
}
