/*
 * Defines the secContentType entity, which Entity Framework maps to table dbo.secContentType. It
 * holds a Guid id, a key string, names and plural names in three variants, two audit dates and a
 * collection of related secContent objects. Each stored value sits in a private backing field
 * behind a plain get/set property, so assignments run no checks. Key, _UpdatedDateTS,
 * _CreatedDateTS and ToString compute their results on each call from GuidContentType, the two
 * dates and Name. The two-argument constructor chains to the parameterless one first, so
 * ModifiedProperties and secContents exist before the id and name are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SOLLAVO.Core;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.Entities;
using Convert = System.Convert;
using System.Xml.Serialization;
using System.Dynamic;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// IsReference on both the DataContract and the JsonObject attribute means an instance met more
    /// than once in one serialized graph is written once and then referred to, not repeated.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidContentType", PropertyDefaultText = "Name"
        , CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secContentType", Schema = "dbo")]
    [DynamicLinqType]
    public class secContentType : ITrackable, IMyEntity
    {
         /// <summary>
         /// The properties below read and write these fields directly, so the value read back is
         /// exactly the value assigned, with no trimming or validation.
         /// </summary>
         private string __Name;
         private string __ContentTypeKey;
         private Guid __GuidContentType;
         private string __Name_ES;
         private string __Name_EN;
         private string __PluralName;
         private string __PluralName_ES;
         private string __PluralName_EN;
         private int? __Bytes;
         private DateTime? __CreatedDate;
         private DateTime? __UpdatedDate;
         public static readonly string EntityName = "secContentType";
         public static readonly string EntitySetName = "secContentTypes";
         /// <summary>
         /// String copies of the property names, including the secContents navigation, for code
         /// that refers to members by name. They are static readonly fields rather than constants,
         /// and nothing ties them to the properties, so renaming a property needs a matching edit
         /// here.
         /// </summary>
         public struct PropertyNames
         {
            public static readonly string Name = "Name";
            public static readonly string ContentTypeKey = "ContentTypeKey";
            public static readonly string GuidContentType = "GuidContentType";
            public static readonly string Name_ES = "Name_ES";
            public static readonly string Name_EN = "Name_EN";
            public static readonly string PluralName = "PluralName";
            public static readonly string PluralName_ES = "PluralName_ES";
            public static readonly string PluralName_EN = "PluralName_EN";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secContents = "secContents";
         }

        /// <summary>
        /// Constructor for secContentType.
        /// </summary>
        public secContentType(Guid? guidContentType, string name) : this()
        {
            // With a null id nothing is assigned, so the name is dropped as well. This constructor
            // chains to the parameterless one for ModifiedProperties and secContents.
            if (guidContentType != null)
            {
                // The test above is for null only, so any Guid passed becomes the id and the name
                // is stored with it.
                this.GuidContentType = (Guid)guidContentType;
                    this.Name = name;
            }
        }
        /// <summary>
        /// Get and set the key of this secContentType.
        /// </summary>
        [NotMapped]
        public string Key
        {
                // Key is the Guid's default text form: 32 hex digits in five hyphen-separated
                // groups, always 36 characters.
                get
                {
                    var builder = new System.Text.StringBuilder();
                    builder.Append(this.GuidContentType.ToString());
                    return builder.ToString();
                }
                set
                {
                        // Guid.Parse throws on null or on text that is not a Guid, and the id
                        // keeps its old value in that case. Other accepted Guid formats, such as
                        // one wrapped in braces, are read back by the getter in the plain
                        // hyphenated form.
                        this.GuidContentType = Guid.Parse(value);
                }
        }

        /// <summary>
        /// Gets the updated date in Unix time.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                // Subtracting the Unix epoch gives seconds as a double, with fractions kept. For
                // example, 1970-01-02 06:00:00 gives 108000. DateTime subtraction ignores Kind, so
                // a stored local time is counted as if it were UTC.
                if (UpdatedDate.HasValue)
                    return (UpdatedDate.Value - (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                else
                    return new Nullable<double>();
            }
        }

        /// <summary>
        /// Gets the created date in Unix time.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                // Same conversion for CreatedDate. A date before 1970 gives a negative value; for
                // example, 1969-12-31 00:00 gives -86400.
                if (CreatedDate.HasValue)
                    return (CreatedDate.Value - (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                else
                    return new Nullable<double>();
            }
        }

        /// <summary>
        /// Gets the CreatedByUser. This property links to a UserInfo object
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Converts this secContentType to a string representation.
        /// </summary>
        public override string ToString()
        {
            // Returns the same property that EntityInfo names as PropertyDefaultText, and never
            // returns null: a missing name becomes the empty string.
            if (this.Name != null)
                return this.Name.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Constructor for secContentType.
        /// </summary>
        public secContentType()
        {
            // Both collections start empty rather than null, so a new instance can be enumerated
            // or added to at once. The two-argument constructor gets this through its this()
            // chain.
            this.ModifiedProperties = new List<string>();
            this.secContents = new HashSet<secContent>();
        }


        /// <summary>
        /// Gets or sets the secContents for this secContentType.
        /// </summary>
        public virtual ICollection<secContent> secContents { get; set; }


        [DataMember]
        public string Name
        {
            get => __Name;
            set => __Name = value;
        }

        [DataMember]
        public string ContentTypeKey
        {
            get => __ContentTypeKey;
            set => __ContentTypeKey = value;
        }

        [DataMember]
        public Guid GuidContentType
        {
            get => __GuidContentType;
            set => __GuidContentType = value;
        }

        [DataMember]
        public string Name_ES
        {
            get => __Name_ES;
            set => __Name_ES = value;
        }

        [DataMember]
        public string Name_EN
        {
            get => __Name_EN;
            set => __Name_EN = value;
        }

        [DataMember]
        public string PluralName
        {
            get => __PluralName;
            set => __PluralName = value;
        }

        [DataMember]
        public string PluralName_ES
        {
            get => __PluralName_ES;
            set => __PluralName_ES = value;
        }

        [DataMember]
        public string PluralName_EN
        {
            get => __PluralName_EN;
            set => __PluralName_EN = value;
        }

        [DataMember]
        public int? Bytes
        {
            get => __Bytes;
            set => __Bytes = value;
        }

        /// <summary>
        /// This is one of the two dates that EntityInfo names for the audit settings.
        /// _CreatedDateTS reads it on every call, so a change here shows in the Unix value
        /// immediately.
        /// </summary>
        [DataMember]
        public DateTime? CreatedDate
        {
            get => __CreatedDate;
            set => __CreatedDate = value;
        }

        [DataMember]
        public DateTime? UpdatedDate
        {
            get => __UpdatedDate;
            set => __UpdatedDate = value;
        }

        /// <summary>
        /// Gets or sets the state of this TrackableEntity.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Gets or sets modified properties of this TrackableEntity.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

    }
}
