/*
 * Identifies a versioned record in a stream by an ASCII signature followed by the type id and
 * version as 7-bit encoded ints. Write and Read handle that layout, and Read throws
 * VersionedRecordException when the signature is absent. Flags live only in memory. The id and
 * version select the field list a serializer uses for that version.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Core.IO.Records
{
    /// <summary>
    /// Record type header.
    /// </summary>
    public struct RecordTypeHeader
    {
        private const string Signature          = "#RH01";

        internal static readonly byte[] SignatureBytes = Encoding.ASCII.GetBytes(Signature);

        public int              TypeId;
        public int              TypeVersion;
        public RecordTypeFlags  Flags;

        /// <summary>
        /// This overload always sets SingleType; the other takes the flags from the caller.
        /// </summary>
        public static RecordTypeHeader Create(RecordAttribute attribute)
        {
            return new RecordTypeHeader
            {
                TypeId = attribute.Id,
                TypeVersion = attribute.Version,
                Flags = RecordTypeFlags.SingleType
            };
        }

        public static RecordTypeHeader Create(RecordAttribute attribute, RecordTypeFlags flags)
        {
            return new RecordTypeHeader
            {
                TypeId = attribute.Id,
                TypeVersion = attribute.Version,
                Flags = flags
            };
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(SignatureBytes);            
            // Values under 128 take one byte each, and a TypeId of 300 takes two; Flags are not
            // written.
            writer.Write7BitEncodedInt(TypeId);
            writer.Write7BitEncodedInt(TypeVersion);
        }

        public bool Matches(RecordTypeHeader other)
        {
           // Id and version must agree; Flags are not stored in the stream, so they are not compared.
           return other.TypeId == TypeId && other.TypeVersion == TypeVersion;
        }

        public IEnumerable<RecordFieldInfoAttribute> GetFieldVersionInformation()
        {
            // RecordSerializerBase caches this list per TypeVersion.
            return Record.GetFieldVersionInformation(TypeId, TypeVersion);
        }

        public static bool HasSignature(BinaryReader reader, bool resetPositionAfterRead=false)
        {
            return Record.HasSignature(reader, SignatureBytes, resetPositionAfterRead);
        }

        /// <summary>
        /// If a VersionedRecord doesn't have a signature it will barf.
        /// </summary>
        /// <remarks>Call HasSignature before trying to read the created type or you'll blow up</remarks>
        public static RecordTypeHeader Read(BinaryReader reader)
        {
            // The two ints are read right after the signature check, in the order Write emits
            // them.
            if ((HasSignature(reader, false)) == false)
            {
                throw new VersionedRecordException("Required RecordTypeHeader Signature is not present in the data being read.");
            }

            // Flags are not read, so a header read back has Flags None even if it was written with
            // SingleType.
            return new RecordTypeHeader
            {
                TypeId = reader.Read7BitEncodedInt(),
                TypeVersion = reader.Read7BitEncodedInt()
            };   
        }

    }

}
