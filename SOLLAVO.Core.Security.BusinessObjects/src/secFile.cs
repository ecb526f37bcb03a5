/*
 * Defines the secFile entity, which Entity Framework maps to table dbo.secFiles. It holds file
 * content as a byte array with its name, type, size, tags and storage text, plus company, creator
 * and updater ids, a deleted flag, audit dates and seven collections of related objects. Every
 * stored value is a plain property over a private field, with no checks on set. Key, the Unix-time
 * getters and ToString compute their results on each call from GuidFile, the dates and FileName.
 * Unlike UpdatedDate, CreatedDate is a non-nullable DateTime, which affects _CreatedDateTS. The
 * two-argument constructor runs the parameterless one first, so every collection exists before the
 * id is set.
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
    /// EntityInfo names GuidCompany, CreatedBy, UpdatedBy, CreatedDate, UpdatedDate, IsDeleted and
    /// FileSize by string. Renaming any of those properties needs the matching text changed here as
    /// well.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidFile", PropertyDefaultText = "FileName"
        , RequiredProperties = "CreatedDate", CompanyPropertyName ="GuidCompany", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted"
        , IsFile = true, ExtraSizeField ="FileSize")]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secFiles", Schema = "dbo")]
    [DynamicLinqType]
    public class secFile : ITrackable, IMyEntity
    {
         /// <summary>
         /// The properties below read and write these fields directly. __CreatedDate is the only
         /// non-nullable date among them, so it always holds a value.
         /// </summary>
         private Guid __GuidFile;
         private string __FileType;
         private string __FileName;
         private byte[] __FileData;
         private int? __FileSize;
         private DateTime __CreatedDate;
         private bool? __IsDeleted;
         private Guid? __UpdatedBy;
         private Guid? __CreatedBy;
         private string __Tags;
         private Guid? __GuidCompany;
         private int? __Bytes;
         private DateTime? __UpdatedDate;
         private string __FileStorage;
         public static readonly string EntityName = "secFile";
         public static readonly string EntitySetName = "secFiles";
         /// <summary>
         /// One name string per property and per navigation collection. secContents, secContents1
         /// and secContents2 are three distinct collections of the same type and must be addressed
         /// by their exact names.
         /// </summary>
         public struct PropertyNames
         {
            public static readonly string GuidFile = "GuidFile";
            public static readonly string FileType = "FileType";
            public static readonly string FileName = "FileName";
            public static readonly string FileData = "FileData";
            public static readonly string FileSize = "FileSize";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string Tags = "Tags";
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string Bytes = "Bytes";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string FileStorage = "FileStorage";
            public static readonly string secUsers = "secUsers";
            public static readonly string secCompanies = "secCompanies";
            public static readonly string secInvPaymentFiles = "secInvPaymentFiles";
            public static readonly string secUser_LoginProviders = "secUser_LoginProviders";
            public static readonly string secContents = "secContents";
            public static readonly string secContents1 = "secContents1";
            public static readonly string secContents2 = "secContents2";
         }

        /// <summary>
        /// Constructor for secFile.
        /// </summary>
        public secFile(Guid? guidFile, string fileName) : this()
        {
            // A null id leaves FileName unset. Collections and ModifiedProperties are created by
            // the default constructor.
            if (guidFile != null)
            {
                // Only a null id is turned away; any Guid value becomes GuidFile and FileName is
                // stored alongside it.
                this.GuidFile = (Guid)guidFile;
                    this.FileName = fileName;
            }
        }
        /// <summary>
        /// Get and set the key of this secFile.
        /// </summary>
        [NotMapped]
        public string Key
        {
                // Key is GuidFile in the default 36-character hyphenated text, so keys for all
                // instances share one format.
                get
                {
                    var builder = new System.Text.StringBuilder();
                    builder.Append(this.GuidFile.ToString());
                    return builder.ToString();
                }
                set
                {
                        // Guid.Parse rejects null and text that is not a Guid by throwing, and
                        // GuidFile keeps its previous value in that case.
                        this.GuidFile = Guid.Parse(value);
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
                // UpdatedDate minus the Unix epoch, in seconds with fractions. For example,
                // 1970-01-01 12:00:00 gives 43200. The subtraction ignores DateTimeKind, and a
                // null UpdatedDate gives null.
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
                // CreatedDate is a non-nullable DateTime, so it always holds a value. An instance
                // whose date was never set has DateTime.MinValue, which yields -62135596800
                // seconds.
                if (CreatedDate != null)
                    return (CreatedDate - (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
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
        /// Converts this secFile to a string representation.
        /// </summary>
        public override string ToString()
        {
            // Returns FileName, the default text named in EntityInfo. A null FileName becomes the
            // empty string, so the result is never null.
            if (this.FileName != null)
                return this.FileName.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Constructor for secFile.
        /// </summary>
        public secFile()
        {
            // Every navigation collection and the modified-property list start empty, not null, so
            // code can add to or enumerate any of them right after construction.
            this.ModifiedProperties = new List<string>();
            this.secUsers = new HashSet<secUser>();
            this.secCompanies = new HashSet<secCompany>();
            this.secInvPaymentFiles = new HashSet<secInvPaymentFile>();
            this.secUser_LoginProviders = new HashSet<secUser_LoginProviders>();
            // The three secContent collections are separate sets, so adding an item to one of them
            // does not place it in the others.
            this.secContents = new HashSet<secContent>();
            this.secContents1 = new HashSet<secContent>();
            this.secContents2 = new HashSet<secContent>();
        }


        /// <summary>
        /// Gets or sets the secUsers for this secFile.
        /// </summary>
        public virtual ICollection<secUser> secUsers { get; set; }
        /// <summary>
        /// Gets or sets the secCompanies for this secFile.
        /// </summary>
        public virtual ICollection<secCompany> secCompanies { get; set; }
        /// <summary>
        /// Gets or sets the secInvPaymentFiles for this secFile.
        /// </summary>
        public virtual ICollection<secInvPaymentFile> secInvPaymentFiles { get; set; }
        /// <summary>
        /// Gets or sets the secUser_LoginProviders for this secFile.
        /// </summary>
        public virtual ICollection<secUser_LoginProviders> secUser_LoginProviders { get; set; }
        /// <summary>
        /// Gets or sets the secContents for this secFile.
        /// </summary>
        public virtual ICollection<secContent> secContents { get; set; }
        /// <summary>
        /// Gets or sets the secContents1 for this secFile.
        /// </summary>
        public virtual ICollection<secContent> secContents1 { get; set; }
        /// <summary>
        /// Gets or sets the secContents2 for this secFile.
        /// </summary>
        public virtual ICollection<secContent> secContents2 { get; set; }


        [DataMember]
        public Guid GuidFile
        {
            get => __GuidFile;
            set => __GuidFile = value;
        }

        [DataMember]
        public string FileType
        {
            get => __FileType;
            set => __FileType = value;
        }

        [DataMember]
        public string FileName
        {
            get => __FileName;
            set => __FileName = value;
        }

        /// <summary>
        /// The setter stores the array reference itself, and the getter returns that same array.
        /// Changes made later to that array show through this property.
        /// </summary>
        [DataMember]
        public byte[] FileData
        {
            get => __FileData;
            set => __FileData = value;
        }

        /// <summary>
        /// FileSize is stored on its own and is not computed from FileData. Nothing in this class
        /// keeps the two in step when either one changes.
        /// </summary>
        [DataMember]
        public int? FileSize
        {
            get => __FileSize;
            set => __FileSize = value;
        }

        /// <summary>
        /// Because this is not nullable, a new instance starts at DateTime.MinValue until a date is
        /// assigned. EntityInfo lists this property under RequiredProperties.
        /// </summary>
        [DataMember]
        public DateTime CreatedDate
        {
            get => __CreatedDate;
            set => __CreatedDate = value;
        }

        /// <summary>
        /// Being a nullable bool, IsDeleted has three states. Code that tests it must decide how to
        /// treat null as well as true and false.
        /// </summary>
        [DataMember]
        public bool? IsDeleted
        {
            get => __IsDeleted;
            set => __IsDeleted = value;
        }

        [DataMember]
        public Guid? UpdatedBy
        {
            get => __UpdatedBy;
            set => __UpdatedBy = value;
        }

        [DataMember]
        public Guid? CreatedBy
        {
            get => __CreatedBy;
            set => __CreatedBy = value;
        }

        [DataMember]
        public string Tags
        {
            get => __Tags;
            set => __Tags = value;
        }

        /// <summary>
        /// GuidCompany, CreatedBy and UpdatedBy are nullable, so an instance may carry no company
        /// or user ids at all.
        /// </summary>
        [DataMember]
        public Guid? GuidCompany
        {
            get => __GuidCompany;
            set => __GuidCompany = value;
        }

        [DataMember]
        public int? Bytes
        {
            get => __Bytes;
            set => __Bytes = value;
        }

        [DataMember]
        public DateTime? UpdatedDate
        {
            get => __UpdatedDate;
            set => __UpdatedDate = value;
        }

        /// <summary>
        /// FileStorage is kept as plain text next to FileData; nothing here links its value to
        /// whether FileData is set.
        /// </summary>
        [DataMember]
        public string FileStorage
        {
            get => __FileStorage;
            set => __FileStorage = value;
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
