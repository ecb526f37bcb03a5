/*
 * A serialisable description of one row's id, height, visibility and format id.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    [DataContract]
    [DebuggerDisplay("Row(Id:{Id}, Height:{Height})")]
    public class RowInfo
    {
        public RowInfo()
        {
            // Starts Format as an empty string rather than null, because it is not serialised and
            // is not restored from stored data.
            Format = string.Empty;
        }

        /// <summary>
        /// The Order values fix the member order in the data contract.
        /// </summary>
        [DataMember(Order = 1)]
        public int Id { get; set; }

        [DataMember(Order = 2)]
        public int Height { get; set; }

        [DataMember(Order = 3)]
        public bool IsHidden { get; set; }

        [DataMember(Order = 4)]
        public int FormatId { get; set; }

        [IgnoreDataMember]
        public string Format { get; set; }
    }
}
