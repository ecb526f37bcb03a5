using System.Diagnostics;
using System.Runtime.Serialization;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    /// <summary>
    /// DataMember orders fix the serialized layout; changing them affects data that is already
    /// stored.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("Col(Id:{Id}, Width:{Width})")]
    public class ColInfo
    {
        /// <summary>
        /// The column number (0-based)
        /// </summary>
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public int Width { get; set; }

        [DataMember(Order = 3)]
        public bool IsHidden { get; set; }

        [DataMember(Order = 4)]
        public int FormatId { get; set; }

        /// <summary>
        /// Provided here since the cell formatting still uses a string format
        /// </summary>
        [IgnoreDataMember]
        public string Format { get; set; }
    }
}
