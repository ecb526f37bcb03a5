using System;
using System.Linq;
using System.Xml;
using System.IO;

namespace Sollavo.Taxes.BclExtensions
{
    /// <summary>
    /// Stream and XML helpers shared by the packagers.
    /// </summary>
    public static class BCLExtensions
    {
        //
        // CopyTo clears the target stream and copies the source stream
        // into it, starting from the beginning of the source when possible.
        //
        public static void CopyTo(this Stream source, Stream target)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (!source.CanRead) throw new ArgumentException("The 'source' Stream must be readable");
            if (!target.CanWrite) throw new ArgumentException("The 'target' Stream must be writeable");

            // Truncates the target first, so it needs to support SetLength; stale bytes past the
            // new end can never remain.
            target.SetLength(0);

            try
            {
                // Streams that cannot seek are copied from their current position instead of from
                // the start.
                source.Position = 0;
            }
            catch (NotSupportedException)
            {
            }

            int currentBlockSize;
            byte[] buffer = new byte[4096];
            do
            {
                currentBlockSize = source.Read(buffer, 0, buffer.Length);

                // The final pass writes zero bytes before the loop ends, which has no effect.
                target.Write(buffer, 0, currentBlockSize);
            }
            while (currentBlockSize > 0);
        }

        //
        // UpdateNode sets the inner text of the node found at the specified 
        // XPath to the specified value.
        //
        public static void UpdateNode(this XmlDocument xml, string xPath, string value)
        {
            // Only the first match is updated; when no node matches, the call silently does
            // nothing.
            XmlNode node = xml.SelectSingleNode(xPath);

            if (node == null)
            {
                return;
            }

            node.InnerText = value;
        }
    }
}
