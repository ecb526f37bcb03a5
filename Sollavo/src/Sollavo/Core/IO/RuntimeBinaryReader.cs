/*
 * Adds a settable FormatVersion to BinaryReader; the reader itself never sets or consults it, so
 * callers must assign it before relying on it.
 */
using System.IO;
using System.Text;
using Sollavo.Core.Serialization;

namespace Sollavo.Core.IO
{
    public class RuntimeBinaryReader : BinaryReader 
    {

        public RuntimeBinaryReader(Stream input)
            : base(input)
        {
        }

        public RuntimeBinaryReader(Stream input, Encoding encoding)
            : base(input, encoding)
        {
        }

        /// <summary>
        /// Holds 0 until a caller assigns it.
        /// </summary>
        public int FormatVersion
        {
            get;
            set;
        }
    }
}
