/*
 * Serializable pairing of a numeric format id with its format string; Default and new instances
 * have id 0 and an empty string.
 */
using System.Runtime.Serialization;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    [DataContract]
    public class FormatInfo
    {
        public static readonly FormatInfo Default = new FormatInfo();

        public FormatInfo()
        {
            Id = 0;
            Value = string.Empty;
        }

        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public string Value { get; set; }
    }
}
