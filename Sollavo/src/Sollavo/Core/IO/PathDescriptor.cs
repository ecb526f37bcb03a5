/*
 * Pairs a path classification with a path relative to it; both are fixed once constructed.
 */
namespace Sollavo.Core.IO
{
    public class PathDescriptor
    {
        /// <summary>
        /// RelativePath is an empty string when omitted.
        /// </summary>
        public PathDescriptor(PathClassifications classification, string relativePath = "")
        {
            Classification = classification;
            RelativePath = relativePath;
        }

        public PathClassifications Classification { get; private set; }
        public string RelativePath { get; private set; }
    }
}
