/*
 * Attributes that tag record types with an id, a version and a serializer, and tag each field with
 * an id and the versions it appears in.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Core.IO.Records
{
    /// <summary>
    /// AllowMultiple lets one type carry several record attributes, and Inherited false keeps them
    /// off derived types.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [AttributeUsage(AttributeTargets.Class|AttributeTargets.Struct|AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    public class RecordAttribute : Attribute
    {
         public int Id { get; set; }
         public int Version { get; set; }
         public Type SerializerType { get; set; }
         public Type[] RecordTypes { get; set; }

         public RecordAttribute()
         {}

         public RecordAttribute(int recordType, int version, Type serializer, params Type[] recordTypes)
         {
             Id = recordType;
             Version = version;
             SerializerType = serializer;
             RecordTypes = recordTypes;
         }
    }


    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class RecordFieldInfoAttribute : Attribute
    {

        public RecordFieldInfoAttribute(int id)
        {
            Id = id;
            // By default a field starts at version 1 and StopVersion is int.MaxValue, so it has no
            // upper version limit unless one is set.
            StartVersion = 1;
            StopVersion = int.MaxValue;
        }

        public int Id
        { get; set; }

        public int StartVersion
        { get; set; }

        public int StopVersion
        { get; set; }

        [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
        public Range<int> Versions
        { 
            get{  return Range.Create(StartVersion, StopVersion, true, true);}
        }

    }

}
