/*
 * Describes one row of the dbo.secChatGroup table as an entity with a key, created and updated
 * timestamps, a person count and optional links to a module and a user-company record. Each link
 * is stored twice, as a nullable Guid and as an object, and the setters on both sides keep the two
 * in step. Assigning an object copies its key into the Guid. Assigning a Guid clears the object or
 * replaces a mismatched one. Key, the epoch-second properties and ToString all read the same
 * backing fields, and the parameterless constructor creates ModifiedProperties and the member
 * collection empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using Newtonsoft.Json;
using System.Runtime.Serialization;


namespace SOLLAVO.Core.Security.BusinessObjects
{

    [Serializable]
    [Table("secChatGroup", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidChatGroup", PropertyDefaultText = "NumPersons", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
  	[DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secChatGroup : ITrackable, IMyEntity
    {

        #region Primitive Properties
		#pragma warning disable
		/// <summary>
		/// Holds a string for each property name, navigation members included, and each string
		/// equals the name of its member. Nothing checks these at compile time, so renaming a
		/// property means changing its string here as well.
		/// </summary>
		public struct PropertyNames 
        { 
          	public static readonly string GuidChatGroup = "GuidChatGroup";
          	public static readonly string CreatedDate = "CreatedDate";
          	public static readonly string UpdatedDate = "UpdatedDate";
          	public static readonly string NumPersons = "NumPersons";
          	public static readonly string GuidModule = "GuidModule";
          	public static readonly string GuidUserCompany = "GuidUserCompany";
			public static readonly string secModule = "secModule";
			public static readonly string secUserCompany = "secUserCompany";
			public static readonly string secChatGroupUsers = "secChatGroupUsers";
        }


        #endregion Primitive Properties
		#pragma warning restore

		#region Fields

		/// <summary>
		/// Backing fields. The navigation setters and the Guid setters write each other's fields
		/// directly rather than going through the properties, so the two setters never call back
		/// into one another.
		/// </summary>
		private secModule __secModule;
		private secUserCompany __secUserCompany;
		private System.Guid __GuidChatGroup;
		private System.DateTime? __CreatedDate;
		private System.DateTime? __UpdatedDate;
		private System.Int32? __NumPersons;
		private System.Nullable<System.Guid> __GuidModule;
		private System.Nullable<System.Guid> __GuidUserCompany;
		#pragma warning restore

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets the key and NumPersons only for a non-null key. ModifiedProperties and
        /// secChatGroupUsers start empty with this constructor too.
        /// </summary>
        public secChatGroup(Guid? guidChatGroup, int numPersons) : this()
        {
			if (guidChatGroup != null)
            {
                this.GuidChatGroup = (Guid)guidChatGroup;
				this.NumPersons = numPersons;
            }
        }



        #endregion Constructors

        #region Non-Mapped Properties
		/// <summary>
		/// Text form of the primary key, with GuidChatGroup as its only part. The getter returns
		/// the Guid's default hyphenated 36-character form. The setter parses that form back, so
		/// Guid.Parse throws on null or malformed text before anything is assigned, and the key
		/// stays unchanged.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidChatGroup.ToString());
				return key.ToString();
			}
			set
			{
				this.GuidChatGroup = Guid.Parse(value);
			}
		}
		/// <summary>
		/// UpdatedDates in Time Stamp format (1 January 1970)
		/// </summary>
		[NotMapped]
		public double? _UpdatedDateTS 
		{
          get 
          {
			  if (UpdatedDate.HasValue) 
			  {
            	// Subtracts the Unix epoch and returns the whole and fractional seconds as a
            	// double. For example, a value one day and half a second after the epoch gives
            	// 86400.5.
            	return ((DateTime)UpdatedDate-new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc)).TotalSeconds;
			  }
			  else
			  {
				return null;
			  }
          }
		}
		/// <summary>
		/// CreatedDates in Time Stamp format (1 January 1970)
		/// </summary>
		[NotMapped]
		public double? _CreatedDateTS 
		{
          get 
          {
			  if (CreatedDate.HasValue) 
			  {
            	// Same conversion as _UpdatedDateTS. A value before the epoch gives a negative
            	// number of seconds.
            	return ((DateTime)CreatedDate-new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc)).TotalSeconds;
			  }
			  else
			  {
				return null;
			  }
          }
		}
		/// <summary>
		/// CreatedByUser object to show who user created this record.
		/// </summary>
        [NotMapped]
		public UserInfo CreatedByUser { get; set; }
        #endregion Non-Mapped Properties

        #region ToString
        /// <summary>
        /// Shows the person count as text, so 4 gives "4". A null count gives an empty string.
        /// NumPersons is also the property named as PropertyDefaultText in the class attributes.
        /// </summary>
        public override string ToString()
        {
            return this.NumPersons != null ? this.NumPersons.ToString() : string.Empty;
        }
        #endregion ToString

		#region Parameterized Constructor
			
        /// <summary>
        /// Creates the member collection as an empty HashSet, so the same secChatGroupUser instance
        /// added twice is held only once. It also creates an empty ModifiedProperties list. The
        /// two-argument constructor runs this one first.
        /// </summary>
        public secChatGroup()
        {
			secChatGroupUsers = new HashSet<secChatGroupUser>();
			ModifiedProperties = new List<string>();
		}
		#endregion Parameterized Constructor


		#region Navigation Properties

        /// <summary>
        /// Has no DataMember attribute, so DataContractSerializer leaves the member list out when
        /// it serializes this class.
        /// </summary>
        public virtual ICollection<secChatGroupUser> secChatGroupUsers { get; set; }

        /// <summary>
        /// Writes __GuidModule directly instead of going through the GuidModule setter, so
        /// assigning a module never creates the stub object that the GuidModule setter can make.
        /// </summary>
        [DataMember]
        public virtual secModule secModule
        {
		    get
            {
                return __secModule;
            }
		    set
            {
                // Keeps GuidModule equal to the assigned module's key, and as it is when the
                // module is null.
                __secModule = value;
				if (value != null)
				{
        			__GuidModule = value.GuidModule;
				}
            }
		}


        [DataMember]
        public virtual secUserCompany secUserCompany
        {
		    get
            {
                return __secUserCompany;
            }
		    set
            {
                // Keeps GuidUserCompany equal to the assigned record's key, and as it is when the
                // record is null.
                __secUserCompany = value;
				if (value != null)
				{
        			__GuidUserCompany = value.GuidUserCompany;
				}
            }
		}
		#endregion Navigation Properties

		#region Primitive Properties

        [DataMember]
        public System.Guid GuidChatGroup
        {
            get
            {
                return __GuidChatGroup;
            }
            set
            {
                __GuidChatGroup = value;
            }
        }

        /// <summary>
        /// No setter in this class fills CreatedDate or UpdatedDate; they hold whatever the caller
        /// or the data layer stores, and both feed the epoch-second properties above.
        /// </summary>
        [DataMember]
        public System.DateTime? CreatedDate
        {
            get
            {
                return __CreatedDate;
            }
            set
            {
                __CreatedDate = value;
            }
        }

        [DataMember]
        public System.DateTime? UpdatedDate
        {
            get
            {
                return __UpdatedDate;
            }
            set
            {
                __UpdatedDate = value;
            }
        }

        [DataMember]
        public System.Int32? NumPersons
        {
            get
            {
                return __NumPersons;
            }
            set
            {
                __NumPersons = value;
            }
        }

        [DataMember]
        public System.Nullable<System.Guid> GuidModule
        {
            get
            {
                return __GuidModule;
            }
            set
            {
                __GuidModule = value;

				// A null key also drops the loaded module. A new key that differs from the loaded
				// module's GuidModule replaces that module with a new secModule carrying only the
				// new key. An equal key keeps the loaded object, and when no module is loaded it
				// stays null. For example, with a module keyed A loaded, setting B swaps in a new
				// object keyed B, and setting A again changes nothing.
				if(value == null)
				{
					__secModule = null;
				}
				else
				{
					if(__secModule != null && __secModule.GuidModule != value.Value)
					{
						 __secModule = new secModule(){ GuidModule = value.Value};
					}
				}
            }
        }

        [DataMember]
        public System.Nullable<System.Guid> GuidUserCompany
        {
            get
            {
                return __GuidUserCompany;
            }
            set
            {
                __GuidUserCompany = value;

				// Same rule as GuidModule, applied to the user-company record. Null clears the
				// record, and a different key swaps in a new secUserCompany carrying only that
				// key. A matching key, or a record that was never loaded, leaves it as it is.
				if(value == null)
				{
					__secUserCompany = null;
				}
				else
				{
					if(__secUserCompany != null && __secUserCompany.GuidUserCompany != value.Value)
					{
						 __secUserCompany = new secUserCompany(){ GuidUserCompany = value.Value};
					}
				}
            }
        }


        #endregion Primitive Properties

		#region ITrackable Members

		/// <summary>
		/// Entity parent name
		/// </summary>
		public static readonly string EntityName = "secChatGroup";


		/// <summary>
		/// EntitySets name
		/// </summary>
		public static readonly string EntitySetName = "secChatGroups";

		/// <summary>
		/// TrackableEntities implementation
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }

		/// <summary>
		/// TrackableEntities & TrackableEntities.EntityFramework Core implementation
		/// </summary>
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }
		#endregion

  }
}
