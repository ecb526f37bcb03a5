/*
 * Holds a drop table's settings: a BindingId, three flags, a mapping range, a table type and four
 * string settings. Write and Read handle the ten fields in one fixed order, and the two must match
 * field for field. The JSON side uses the same ten fields through their JsonProperty tags.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    using Sollavo.Core;
    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using Sollavo.Core.Matrix;
    using System.IO;
    using Newtonsoft.Json;

    [JsonObject(MemberSerialization.OptIn)]
    [Record(19, 1, typeof(DropTableRecordSerializer))]
    public struct DropTableRecord : IPresentationRecordReaderWriter, IInitializable
    {
        #region Properties
        [RecordFieldInfo(1, StartVersion = 1)]
        [JsonProperty]
        public int BindingId;

        [RecordFieldInfo(2, StartVersion = 1)]
        [JsonProperty]
        public bool LimitToList;

        [RecordFieldInfo(3, StartVersion = 1)]
        [JsonProperty]
        public bool IncludeBlank;

        [JsonProperty]
        [RecordFieldInfo(4, StartVersion = 1)]
        public bool EditOnly;

        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public MatrixRange MappingRange;

        [RecordFieldInfo(6, StartVersion = 1)]
        [JsonProperty]
        public DropTableType DropTableType;

        [RecordFieldInfo(7, StartVersion = 1)]
        [JsonProperty]
        public string ReturnColumn;

        [JsonProperty]
        [RecordFieldInfo(8, StartVersion = 1)]
        public string Source;

        [JsonProperty]
        [RecordFieldInfo(9, StartVersion = 1)]
        public string Destination;

        [JsonProperty]
        [RecordFieldInfo(10, StartVersion = 1)]
        public string DisplayColumns;
        #endregion

        #region IPresentationRecordReaderWriter
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            this.BindingId = reader.Read7BitEncodedInt();
            this.LimitToList = reader.ReadBoolean();
            this.IncludeBlank = reader.ReadBoolean();
            this.EditOnly = reader.ReadBoolean();
            this.MappingRange = reader.ReadMatrixRange();
            // The enum travels as its integer value. The cast accepts any integer, so a number not
            // declared in DropTableType comes back unchanged rather than failing.
            this.DropTableType = (DropTableType)reader.Read7BitEncodedInt();
            this.ReturnColumn = reader.ReadString();
            this.Source = reader.ReadString();
            this.Destination = reader.ReadString();
            this.DisplayColumns = reader.ReadString();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write7BitEncodedInt(this.BindingId);
            writer.Write(this.LimitToList);
            writer.Write(this.IncludeBlank);
            writer.Write(this.EditOnly);
            writer.Write(this.MappingRange);
            writer.Write7BitEncodedInt((int)this.DropTableType);
            // Null and empty strings are both written as empty, because BinaryWriter.Write(string)
            // rejects null. A record with ReturnColumn null therefore reads back with ReturnColumn
            // equal to "" rather than null. The same holds for the three lines below.
            writer.Write(string.IsNullOrEmpty(this.ReturnColumn) ? string.Empty : this.ReturnColumn);
            writer.Write(string.IsNullOrEmpty(this.Source) ? string.Empty : this.Source);
            writer.Write(string.IsNullOrEmpty(this.Destination) ? string.Empty : this.Destination);
            writer.Write(string.IsNullOrEmpty(this.DisplayColumns) ? string.Empty : this.DisplayColumns);
        }
        #endregion

        #region IInitializable
        /// <summary>
        /// Does nothing: a default instance keeps BindingId 0, all flags false and null strings,
        /// which Write turns into empty ones.
        /// </summary>
        public void Initialize()
        {
        }
        #endregion

    }
}
