/*
 * Holds one link between a user and an external login provider as a mapped, serializable entity
 * identified by its own Guid, which Key returns as text and parses back. Beside the profile data
 * received for the user (names, email, avatar and profile URLs, access token and provider-side
 * ids), it carries nullable ids for the user, the provider and a file, each paired with a
 * navigation object. A non-null navigation object copies its id into the key field. Setting an id
 * clears the object on null and swaps a mismatched loaded object for a stub that holds only the
 * id. IsDeleted is the deletion flag named in EntityInfo, and both dates are also exposed as epoch
 * seconds.
 */
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

// Automatically Generated Code
namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Entity for one link between a user and an external login provider. Navigation objects and
    /// their Guid foreign keys are kept in step by the setters, so assigning either side updates
    /// the other.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = nameof(secUser_LoginProviders.GuidUserLoginProvider), PropertyDefaultText = nameof(secUser_LoginProviders.UrlProfile), CreatedDatePropertyName = nameof(secUser_LoginProviders.CreatedDate), UpdatedDatePropertyName = nameof(secUser_LoginProviders.UpdatedDate), DeletedPropertyName = nameof(secUser_LoginProviders.IsDeleted))]
    [Table("secUser_LoginProviders", Schema = "dbo")]
    [DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secUser_LoginProviders : ITrackable, IMyEntity
    {
        /// <summary>
        /// Backing fields. UIDFirebase has none because it is an auto-property. The navigation
        /// setters write __GuidLoginProvider, __GuidUser and __GuidFile directly, so copying an id
        /// never runs the clearing or stub logic of the key properties.
        /// </summary>
        private secLoginProvider __secLoginProvider;
        private secUser __secUser;
        private secFile __secFile;
        private string __UrlProfile;
        private string __UserName;
        private string __FavoriteName;
        private string __FirstName;
        private string __LastName;
        private string __Email;
        private bool? __IsEmailValid;
        private Guid? __GuidUser;
        private Guid __GuidUserLoginProvider;
        private Guid? __GuidLoginProvider;
        private string __IdUserProvider;
        private int? __Bytes;
        private DateTime? __CreatedDate;
        private DateTime? __UpdatedDate;
        private Guid? __GuidFile;
        private string __AccessToken;
        private string __AvatarUrl;
        private bool? __IsDeleted;

        /// <summary>
        /// Convenience constructor. When the id is null nothing is set, not even UrlProfile, and
        /// ModifiedProperties is created because the parameterless constructor is chained.
        /// </summary>
        public secUser_LoginProviders(Guid? guidUserLoginProvider, string urlProfile) : this()
        {
            if (guidUserLoginProvider.HasValue)
            {
                // GuidUserLoginProvider has no navigation side, so this assignment only stores the
                // value.
                this.GuidUserLoginProvider = guidUserLoginProvider.Value;
                this.UrlProfile = urlProfile;
            }
        }

        /// <summary>
        /// The key is the row id alone, in the hyphenated 36-character Guid form, so the getter's
        /// output always parses back through the setter.
        /// </summary>
        [NotMapped]
        public string Key { 
            get {
                StringBuilder compositePrimaryKeys = new StringBuilder();
                compositePrimaryKeys.Append(this.GuidUserLoginProvider.ToString());
                
                return compositePrimaryKeys.ToString();
            } 
            // Guid.Parse throws on null or malformed text, so only strings in a Guid format
            // round-trip through Key.
            set { 
                this.GuidUserLoginProvider = Guid.Parse(value);
            } 
        }				
        /// <summary>
        /// Gives seconds since the Unix epoch as a double and keeps fractions: a value 90 seconds
        /// and 500 milliseconds past the epoch gives 90.5. DateTime subtraction ignores Kind, so a
        /// local-time value is measured as if it were UTC.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS { 
            get { 
                if ( this.UpdatedDate.HasValue ) {
                    return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                } else {
                    return null;
                }
            }
        }		
        /// <summary>
        /// Same conversion for CreatedDate, and null when CreatedDate has no value.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS { 
            get { 
                if ( this.CreatedDate.HasValue ) {
                    return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Not mapped. Nothing in this class sets it, so a new instance holds null.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Create a string representation of this model
        /// </summary>
        /// <returns>String representation of the model</returns>
        public override string ToString()
        {
            // Null UrlProfile yields an empty string, so ToString never returns null.
            if (this.UrlProfile != null)
                return this.UrlProfile.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Entity name and set name are the same string here, and both equal the table name in the
        /// Table attribute.
        /// </summary>
        public static readonly string EntityName = "secUser_LoginProviders";
        public static readonly string EntitySetName = "secUser_LoginProviders";
        /// <summary>
        /// One constant per property name, including UIDFirebase, which has no backing field, and
        /// the three navigation properties.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string UrlProfile = "UrlProfile";
            public static readonly string UserName = "UserName";
            public static readonly string FavoriteName = "FavoriteName";
            public static readonly string FirstName = "FirstName";
            public static readonly string LastName = "LastName";
            public static readonly string Email = "Email";
            public static readonly string IsEmailValid = "IsEmailValid";
            public static readonly string GuidUser = "GuidUser";
            public static readonly string GuidUserLoginProvider = "GuidUserLoginProvider";
            public static readonly string GuidLoginProvider = "GuidLoginProvider";
            public static readonly string IdUserProvider = "IdUserProvider";
            public static readonly string UIDFirebase = "UIDFirebase";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string GuidFile = "GuidFile";
            public static readonly string AccessToken = "AccessToken";
            public static readonly string AvatarUrl = "AvatarUrl";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string secLoginProvider = "secLoginProvider";
            public static readonly string secUser = "secUser";
            public static readonly string secFile = "secFile";
        }

        /// <summary>
        /// ModifiedProperties starts empty here; the other constructor chains to this one.
        /// </summary>
        public secUser_LoginProviders()
        {
            this.ModifiedProperties = new List<string>();
        }
		
        #region Navigation Properties
		
        [DataMember]
        public virtual secLoginProvider secLoginProvider
        {
            get
            {
                return this.__secLoginProvider;
            }
            set
            {
                // The reference is stored before the key is copied, so after this setter
                // GuidLoginProvider matches the assigned object; clearing it keeps the key.
                this.__secLoginProvider = value;
                if (value != null)
                {
                    this.__GuidLoginProvider = value.GuidLoginProvider;
                }
            }
        }

        [DataMember]
        public virtual secUser secUser
        {
            get
            {
                return this.__secUser;
            }
            set
            {
                this.__secUser = value;
                // Same order for secUser: the object is stored, then GuidUser is copied when the
                // object is non-null. Writing the field directly keeps the GuidUser setter's stub
                // logic from running, and a null user leaves the id as it was.
                if (value != null)
                {
                    this.__GuidUser = value.GuidUser;
                }
            }
        }

        [DataMember]
        public virtual secFile secFile
        {
            get
            {
                return this.__secFile;
            }
            set
            {
                this.__secFile = value;
                // Same rule for secFile: a non-null file's GuidFile is copied, and null leaves
                // GuidFile in place.
                if (value != null)
                {
                    this.__GuidFile = value.GuidFile;
                }
            }
        }

        #endregion
		
        #region Base Properties - Direct mapping with the database physical entity			
		
        [DataMember]
        public string UrlProfile
        {
            get
            {
                return this.__UrlProfile;
            }
            set
            {
                // UrlProfile is the display text through ToString and is named as the default text
                // in EntityInfo. No format check is made on the value.
                this.__UrlProfile = value;
            }
        }
        [DataMember]
        public string UserName
        {
            get
            {
                return this.__UserName;
            }
            set
            {
                this.__UserName = value;
            }
        }
        [DataMember]
        public string FavoriteName
        {
            get
            {
                return this.__FavoriteName;
            }
            set
            {
                this.__FavoriteName = value;
            }
        }
        [DataMember]
        public string FirstName
        {
            get
            {
                return this.__FirstName;
            }
            set
            {
                this.__FirstName = value;
            }
        }
        [DataMember]
        public string LastName
        {
            get
            {
                return this.__LastName;
            }
            set
            {
                this.__LastName = value;
            }
        }
        [DataMember]
        public string Email
        {
            get
            {
                return this.__Email;
            }
            set
            {
                // Email is stored as given. IsEmailValid is a separate flag, and nothing here
                // updates it when Email changes.
                this.__Email = value;
            }
        }
        [DataMember]
        public bool? IsEmailValid
        {
            get
            {
                return this.__IsEmailValid;
            }
            set
            {
                this.__IsEmailValid = value;
            }
        }
        [DataMember]
        public Guid? GuidUser
        {
            get
            {
                return this.__GuidUser;
            }
            set
            {
                // Clearing the id drops the navigation object. A different id replaces a loaded
                // secUser with a stub that carries only GuidUser, so a stale object never
                // disagrees with the key. An equal id, or no loaded object, leaves the reference
                // untouched.
                this.__GuidUser = value;
                if (!value.HasValue)
                {
                    this.__secUser = null;
                }
                else
                {
                    if (this.__secUser != null && this.__secUser.GuidUser != value.Value)
                    {
                        this.__secUser = new secUser
                        {
                            GuidUser = value.Value
                        };
                    }
                }
            }
        }
        [DataMember]
        public Guid GuidUserLoginProvider
        {
            get
            {
                return this.__GuidUserLoginProvider;
            }
            set
            {
                // No navigation object depends on the row id, so the setter only stores it.
                this.__GuidUserLoginProvider = value;
            }
        }
        [DataMember]
        public Guid? GuidLoginProvider
        {
            get
            {
                return this.__GuidLoginProvider;
            }
            set
            {
                // Same rule as GuidUser: a null id clears the provider, and a mismatching id swaps
                // in a stub holding only the id.
                this.__GuidLoginProvider = value;
                if (!value.HasValue)
                {
                    this.__secLoginProvider = null;
                }
                else
                {
                    if (this.__secLoginProvider != null && this.__secLoginProvider.GuidLoginProvider != value.Value)
                    {
                        // Example: with provider A loaded, setting B installs a stub holding B.
                        // Setting B again then keeps that stub, because its id now matches.
                        this.__secLoginProvider = new secLoginProvider
                        {
                            GuidLoginProvider = value.Value
                        };
                    }
                }
            }
        }
        /// <summary>The user's id at Firebase, for sign-in through it.</summary>
        [DataMember]
        public string UIDFirebase { get; set; }

        /// <summary>
        /// Kept apart from GuidUser and UIDFirebase, and nothing in this class derives one of these
        /// ids from another.
        /// </summary>
        [DataMember]
        public string IdUserProvider
        {
            get
            {
                return this.__IdUserProvider;
            }
            set
            {
                this.__IdUserProvider = value;
            }
        }
        [DataMember]
        public int? Bytes
        {
            get
            {
                return this.__Bytes;
            }
            set
            {
                this.__Bytes = value;
            }
        }
        [DataMember]
        public DateTime? CreatedDate
        {
            get
            {
                return this.__CreatedDate;
            }
            set
            {
                this.__CreatedDate = value;
            }
        }
        [DataMember]
        public DateTime? UpdatedDate
        {
            get
            {
                return this.__UpdatedDate;
            }
            set
            {
                this.__UpdatedDate = value;
            }
        }
        [DataMember]
        public Guid? GuidFile
        {
            get
            {
                return this.__GuidFile;
            }
            set
            {
                // Same rule as GuidUser, applied to secFile.
                this.__GuidFile = value;
                if (!value.HasValue)
                {
                    this.__secFile = null;
                }
                else
                {
                    if (this.__secFile != null && this.__secFile.GuidFile != value.Value)
                    {
                        // Example: with file A loaded, setting B swaps in a stub holding B.
                        // Setting null then drops it, and GuidFile becomes null.
                        this.__secFile = new secFile
                        {
                            GuidFile = value.Value
                        };
                    }
                }
            }
        }
        /// <summary>
        /// A plain string with no checks. As a DataMember it is part of the serialized contract
        /// along with the other profile fields.
        /// </summary>
        [DataMember]
        public string AccessToken
        {
            get
            {
                return this.__AccessToken;
            }
            set
            {
                this.__AccessToken = value;
            }
        }
        /// <summary>
        /// Independent of secFile and GuidFile, and nothing here keeps the avatar URL and the file
        /// in step.
        /// </summary>
        [DataMember]
        public string AvatarUrl
        {
            get
            {
                return this.__AvatarUrl;
            }
            set
            {
                this.__AvatarUrl = value;
            }
        }
        /// <summary>
        /// Nullable, so a row can hold true, false or null. Nothing in this class reads the flag or
        /// filters on it.
        /// </summary>
        [DataMember]
        public bool? IsDeleted
        {
            get
            {
                return this.__IsDeleted;
            }
            set
            {
                this.__IsDeleted = value;
            }
        }
		
        #endregion
		
        #region ITrackable and IMyEntity Implementation
		
        /// <summary>
        /// Not mapped. No constructor sets it, so a new instance holds the enum's default value.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Starts as an empty List from the parameterless constructor, which the other constructor
        /// chains to. The setter can still replace it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		
        #endregion ITrackable and IMyEntity Implementation
	}
	
}
