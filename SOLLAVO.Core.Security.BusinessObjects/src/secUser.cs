/*
 * Maps a platform user to its table: identity and login fields, profile data, audit columns and
 * flags, and navigation to the photo file, the user's company links and the user who added this
 * one. EntityInfo names GuidUser as the key, UserName as the default text, and the created,
 * updated and deleted columns, so generic code can find those fields by name. Members marked
 * NotMapped live only in memory; they include password choices, display values, the current
 * company and the computed security tree. The PropertyNames struct repeats the column and
 * navigation names as strings.
 */
using System;
using System.Collections.Generic;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// A user of the platform. Its columns are those that secUserModel (005) binds; the ones that
    /// the model computes are not mapped.
    /// </summary>
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secUser", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidUser", PropertyDefaultText = "UserName", CreatedByPropertyName = "CreatedBy", UpdatedByPropertyName = "UpdatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
    [Serializable()]
    public class secUser : ITrackable, IMyEntity
    {
        public static readonly string EntityName = "secUser";
        public static readonly string EntitySetName = "secUsers";

        #region Primitive Properties

        /// <summary>
        /// The text that EntityInfo names as the default; ToString returns it too.
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// UserId is a separate nullable Guid; the key is GuidUser below.
        /// </summary>
        [DataMember]
        public System.Guid? UserId { get; set; }

        /// <summary>
        /// Kept as its own column; nothing in this class fills it from UserName.
        /// </summary>
        [DataMember]
        public string LoweredUserName { get; set; }

        [DataMember]
        public bool? IsAnonymous { get; set; }

        [DataMember]
        public System.DateTime? LastActivityDate { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string ExtensibleInfo { get; set; }

        /// <summary>
        /// UpdatedDate, CreatedDate, CreatedBy and UpdatedBy are the columns that EntityInfo names
        /// for the audit fields.
        /// </summary>
        [DataMember]
        public System.DateTime? UpdatedDate { get; set; }

        [DataMember]
        public System.DateTime? CreatedDate { get; set; }

        [DataMember]
        public bool? EmailVerified { get; set; }

        /// <summary>
        /// The key; the Key property reads and writes this value as text.
        /// </summary>
        [DataMember]
        public System.Guid GuidUser { get; set; }

        [DataMember]
        public System.Guid? UpdatedBy { get; set; }

        [DataMember]
        public System.Guid? CreatedBy { get; set; }

        [DataMember]
        public System.Guid? GuidFilePhoto { get; set; }

        [DataMember]
        public string Bio { get; set; }

        [DataMember]
        public bool? IsInvited { get; set; }

        [DataMember]
        public string EmailCodeVerirication { get; set; }

        [DataMember]
        public bool? ENewsLetterSync { get; set; }

        [DataMember]
        public string Lang { get; set; }

        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public System.Guid? IntegrationID { get; set; }

        [DataMember]
        public System.Guid? GuidAddedBy { get; set; }

        [DataMember]
        public int? Bytes { get; set; }

        /// <summary>
        /// The column that EntityInfo names as the deleted flag. It is nullable, so null is a third
        /// state besides true and false.
        /// </summary>
        [DataMember]
        public bool? IsDeleted { get; set; }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public string TimeZoneId { get; set; }

        #endregion

        #region NotMapped Properties

        /// <summary>
        /// From here on the values are not columns. Entity Framework skips them, so they hold only
        /// what code sets on this instance.
        /// </summary>
        [NotMapped]
        public bool AutogeneratePassword { get; set; }

        [NotMapped]
        public bool SendPassword { get; set; }

        [NotMapped]
        public bool ExistFile { get; set; }

        [NotMapped]
        public System.Guid GuidSecFile { get; set; }

        [NotMapped]
        public string UrlImage { get; set; }

        /// <summary>
        /// Null until a count is set.
        /// </summary>
        [NotMapped]
        public int? NumRoles { get; set; }

        [NotMapped]
        public string FullName { get; set; }

        [NotMapped]
        public string InitialEmail { get; set; }

        [NotMapped]
        public string InitialUserName { get; set; }

        /// <summary>
        /// Non-nullable, so it is 0 until set.
        /// </summary>
        [NotMapped]
        public decimal TotalCredit { get; set; }

        [NotMapped]
        public string files_secFile { get; set; }

        /// <summary>The company that the user works in now (set when the company is chosen).</summary>
        [NotMapped]
        public System.Guid? GuidCompany { get; set; }

        [NotMapped]
        public secCompany secCompany { get; set; }

        /// <summary>What the user may do in the current company, built by Security.Permissions.</summary>
        [NotMapped]
        public SecurityStructureInfo SecurityInfo { get; set; }

        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        [NotMapped]
        public string Key
        {
            get { return this.GuidUser.ToString(); }
            // Guid.Parse throws on null or malformed text, so Key accepts only a GUID string, and
            // a valid one replaces GuidUser.
            set { this.GuidUser = Guid.Parse(value); }
        }

        #endregion

        #region Navigation Properties

        /// <summary>
        /// Besides the columns, it lists the navigation names secFile, AddedBy and
        /// secUserCompanies; a renamed member needs its constant changed too.
        /// </summary>
        public struct PropertyNames
        {

            public static readonly string UserName = "UserName";
            public static readonly string FirstName = "FirstName";
            public static readonly string LastName = "LastName";
            public static readonly string Email = "Email";
            public static readonly string DisplayName = "DisplayName";
            public static readonly string UserId = "UserId";
            public static readonly string LoweredUserName = "LoweredUserName";
            public static readonly string IsAnonymous = "IsAnonymous";
            public static readonly string LastActivityDate = "LastActivityDate";
            public static readonly string Password = "Password";
            public static readonly string ExtensibleInfo = "ExtensibleInfo";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string EmailVerified = "EmailVerified";
            public static readonly string GuidUser = "GuidUser";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string GuidFilePhoto = "GuidFilePhoto";
            public static readonly string Bio = "Bio";
            public static readonly string IsInvited = "IsInvited";
            public static readonly string EmailCodeVerirication = "EmailCodeVerirication";
            public static readonly string ENewsLetterSync = "ENewsLetterSync";
            public static readonly string Lang = "Lang";
            public static readonly string CountryCode = "CountryCode";
            public static readonly string IntegrationID = "IntegrationID";
            public static readonly string GuidAddedBy = "GuidAddedBy";
            public static readonly string Bytes = "Bytes";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string Token = "Token";
            public static readonly string TimeZoneId = "TimeZoneId";
            public static readonly string secFile = "secFile";
            public static readonly string AddedBy = "AddedBy";
            public static readonly string secUserCompanies = "secUserCompanies";
        }

        /// <summary>
        /// The photo file, joined on GuidFilePhoto.
        /// </summary>
        [ForeignKey("GuidFilePhoto")]
        public virtual secFile secFile { get; set; }

        /// <summary>
        /// Starts as an empty HashSet, created by the constructor.
        /// </summary>
        public virtual ICollection<secUserCompany> secUserCompanies { get; set; }

        /// <summary>
        /// Points to another secUser through GuidAddedBy, so users can form a chain of who added
        /// whom.
        /// </summary>
        [ForeignKey("GuidAddedBy")]
        public virtual secUser AddedBy { get; set; }

        #endregion

        #region Constructors

        public override string ToString()
        {
            // Falls back to an empty string when UserName is null.
            if (UserName != null)
                return UserName.ToString();
            else
                return string.Empty;
        }

        public secUser()
        {
            // Starts with no changed property names.
            this.ModifiedProperties = new List<string>();
            // An empty collection is created here, so company links can be added at once.
            this.secUserCompanies = new HashSet<secUserCompany>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the collections exist whatever
        /// guidUser holds.
        /// </summary>
        public secUser(Nullable<System.Guid> guidUser, string userName) : this()
        {
            // Both values are set only when guidUser has a value: new secUser(null, "x") keeps
            // GuidUser at Guid.Empty and UserName at null.
            if (guidUser.HasValue)
            {
                this.GuidUser = guidUser.Value;
                this.UserName = userName;
            }
        }

        #endregion

        #region ITrackable implementation

        /// <summary>
        /// The tracking members are kept out of the table like the other NotMapped values; the
        /// constructor gives ModifiedProperties an empty list.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion
    }
}
