/*
 * Describes one row of dbo.secModuleUserCompany, which ties a module, a company and a user
 * together. It holds three nullable counters: new notifications, total notifications and new
 * messages. Each link is stored both as a nullable Guid and as an object, and the setters keep the
 * two sides in step. Assigning an object copies its key into the Guid. Assigning a Guid clears the
 * object or swaps a mismatched one for a stub carrying only the new key. The parameterless
 * constructor creates an empty ModifiedProperties list, and Key and ToString read the primary key
 * and NewNotifications.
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
    [Table("secModuleUserCompany", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidModuleUserCompany", PropertyDefaultText = "NewNotifications", CompanyPropertyName = "GuidCompany")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
  	[DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secModuleUserCompany : ITrackable, IMyEntity
    {

        #region Primitive Properties
		#pragma warning disable
		/// <summary>
		/// Holds a string for each property and navigation member, each equal to its member's name.
		/// Since nothing ties them to the members at compile time, a renamed property needs its
		/// string changed here too.
		/// </summary>
		public struct PropertyNames 
        { 
          	public static readonly string GuidModuleUserCompany = "GuidModuleUserCompany";
          	public static readonly string GuidModule = "GuidModule";
          	public static readonly string GuidCompany = "GuidCompany";
          	public static readonly string GuidUser = "GuidUser";
          	public static readonly string NewNotifications = "NewNotifications";
          	public static readonly string TotalNotifications = "TotalNotifications";
          	public static readonly string NewMessages = "NewMessages";
			public static readonly string secCompany = "secCompany";
			public static readonly string secModule = "secModule";
			public static readonly string secUser = "secUser";
        }


        #endregion Primitive Properties
		#pragma warning restore

		#region Navigation Properties
		#pragma warning disable
        #endregion Navigation Properties
		#pragma warning restore

		#region Fields

		/// <summary>
		/// Backing fields for the three links. Navigation setters write the Guid fields directly,
		/// and the Guid setters write the object fields directly, so neither side triggers the
		/// other's logic.
		/// </summary>
		private secCompany __secCompany;
		private secModule __secModule;
		private secUser __secUser;
		private System.Guid __GuidModuleUserCompany;
		private System.Nullable<System.Guid> __GuidModule;
		private System.Nullable<System.Guid> __GuidCompany;
		private System.Nullable<System.Guid> __GuidUser;
		private System.Int32? __NewNotifications;
		private System.Int32? __TotalNotifications;
		private System.Int32? __NewMessages;
		#pragma warning restore

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets the key and NewNotifications only for a non-null key; the other counters stay null.
        /// ModifiedProperties comes from the parameterless constructor.
        /// </summary>
        public secModuleUserCompany(Guid? guidModuleUserCompany, int newNotifications) : this()
        {
			if (guidModuleUserCompany != null)
            {
                this.GuidModuleUserCompany = (Guid)guidModuleUserCompany;
				this.NewNotifications = newNotifications;
            }
        }



        #endregion Constructors

        #region Non-Mapped Properties
		/// <summary>
		/// Exposes GuidModuleUserCompany alone as text in the Guid's default hyphenated form. The
		/// setter throws through Guid.Parse on null or malformed input, and it assigns nothing in
		/// that case.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidModuleUserCompany.ToString());
				return key.ToString();
			}
			set
			{
				this.GuidModuleUserCompany = Guid.Parse(value);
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
        /// Shows NewNotifications as text, so 0 gives "0" rather than an empty string. The empty
        /// string comes back only when the counter is null.
        /// </summary>
        public override string ToString()
        {
            return this.NewNotifications != null ? this.NewNotifications.ToString() : string.Empty;
        }
        #endregion ToString

		#region Parameterized Constructor
			
        /// <summary>
        /// This entity has no collection to create, so ModifiedProperties is the only member set up
        /// here. The two-argument constructor runs this one first.
        /// </summary>
        public secModuleUserCompany()
        {
			ModifiedProperties = new List<string>();
		}
		#endregion Parameterized Constructor


		#region Navigation Properties

        [DataMember]
        public virtual secCompany secCompany
        {
		    get
            {
                return __secCompany;
            }
		    set
            {
                // Copies the company's GuidCompany into the foreign key, or keeps the key when
                // the company is null.
                __secCompany = value;
				if (value != null)
				{
        			__GuidCompany = value.GuidCompany;
				}
            }
		}


        /// <summary>
        /// Assigning a module copies its GuidModule into __GuidModule directly, skipping the stub
        /// logic in the GuidModule setter. Assigning null keeps the stored key, so GuidModule can
        /// name a module that is not loaded.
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
                __secModule = value;
				if (value != null)
				{
        			__GuidModule = value.GuidModule;
				}
            }
		}


        /// <summary>
        /// Same pattern for the user. A non-null user's GuidUser becomes the foreign key, and null
        /// keeps the old key in place.
        /// </summary>
        [DataMember]
        public virtual secUser secUser
        {
		    get
            {
                return __secUser;
            }
		    set
            {
                __secUser = value;
				if (value != null)
				{
        			__GuidUser = value.GuidUser;
				}
            }
		}
		#endregion Navigation Properties

		#region Primitive Properties

        [DataMember]
        public System.Guid GuidModuleUserCompany
        {
            get
            {
                return __GuidModuleUserCompany;
            }
            set
            {
                __GuidModuleUserCompany = value;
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

				// A null key drops the loaded module as well. A different key replaces a loaded
				// module with a new secModule carrying only that key. A matching key keeps the
				// loaded object, and an unloaded module stays null. For example, with module A
				// loaded, setting B leaves a fresh object keyed B in __secModule.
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
        public System.Nullable<System.Guid> GuidCompany
        {
            get
            {
                return __GuidCompany;
            }
            set
            {
                __GuidCompany = value;

				// Same rule for the company. Null clears it, and a key that differs from the
				// loaded company's GuidCompany swaps in a new secCompany carrying just that key.
				// Otherwise the object is left untouched.
				if(value == null)
				{
					__secCompany = null;
				}
				else
				{
					if(__secCompany != null && __secCompany.GuidCompany != value.Value)
					{
						 __secCompany = new secCompany(){ GuidCompany = value.Value};
					}
				}
            }
        }

        [DataMember]
        public System.Nullable<System.Guid> GuidUser
        {
            get
            {
                return __GuidUser;
            }
            set
            {
                __GuidUser = value;

				// Same rule for the user. Null clears __secUser, and a key that differs from the
				// loaded user's GuidUser swaps in a new secUser carrying only that key.
				if(value == null)
				{
					__secUser = null;
				}
				else
				{
					if(__secUser != null && __secUser.GuidUser != value.Value)
					{
						 __secUser = new secUser(){ GuidUser = value.Value};
					}
				}
            }
        }

        /// <summary>
        /// The three counters are plain nullable values with no checks, so negative or null counts
        /// are stored as given. Nothing in this class changes them when notifications or messages
        /// change.
        /// </summary>
        [DataMember]
        public System.Nullable<System.Int32> NewNotifications
        {
            get
            {
                return __NewNotifications;
            }
            set
            {
                __NewNotifications = value;
            }
        }

        [DataMember]
        public System.Nullable<System.Int32> TotalNotifications
        {
            get
            {
                return __TotalNotifications;
            }
            set
            {
                __TotalNotifications = value;
            }
        }

        [DataMember]
        public System.Nullable<System.Int32> NewMessages
        {
            get
            {
                return __NewMessages;
            }
            set
            {
                __NewMessages = value;
            }
        }


        #endregion Primitive Properties

		#region ITrackable Members

		/// <summary>
		/// Entity parent name
		/// </summary>
		public static readonly string EntityName = "secModuleUserCompany";


		/// <summary>
		/// EntitySets name
		/// </summary>
		public static readonly string EntitySetName = "secModuleUserCompanies";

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
