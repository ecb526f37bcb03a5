/*
 * Describes one row of dbo.secNotification: a message with a title, body, priority text, sound,
 * per-platform action URIs and recipient fields. It can be tied to a module and to a
 * secNotificationPriority row. Each of those two links is stored as a nullable Guid and as an
 * object, and the setters on either side keep them in step. Assigning an object copies its key
 * into the Guid. Assigning a Guid clears the object or swaps a mismatched one for a stub carrying
 * only the new key. The recipient Guid ToUser has no such paired object, and Key and ToString
 * expose the primary key and the title.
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
    [Table("secNotification", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidNotification", PropertyDefaultText = "Title")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
  	[DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secNotification : ITrackable, IMyEntity
    {

        #region Primitive Properties
		#pragma warning disable
		/// <summary>
		/// Holds a string for each property and navigation member, each equal to its member's name.
		/// Both the Priority text and the GuidNotificationPriority key appear here as separate
		/// entries, and none of these strings is checked against the members at compile time.
		/// </summary>
		public struct PropertyNames 
        { 
          	public static readonly string GuidNotification = "GuidNotification";
          	public static readonly string ToUser = "ToUser";
          	public static readonly string GuidNotificationPriority = "GuidNotificationPriority";
          	public static readonly string Title = "Title";
          	public static readonly string Body = "Body";
          	public static readonly string Priority = "Priority";
          	public static readonly string Sound = "Sound";
          	public static readonly string ToCustom = "ToCustom";
          	public static readonly string GuidModule = "GuidModule";
          	public static readonly string UriActionIOS = "UriActionIOS";
          	public static readonly string UriActionAndroid = "UriActionAndroid";
          	public static readonly string UriActionWeb = "UriActionWeb";
			public static readonly string secModule = "secModule";
			public static readonly string secNotificationPriority = "secNotificationPriority";
        }


        #endregion Primitive Properties
		#pragma warning restore

		#region Navigation Properties
		#pragma warning disable

        #endregion Navigation Properties
		#pragma warning restore

		#region Fields

		/// <summary>
		/// The string __Priority is separate from __GuidNotificationPriority and
		/// __secNotificationPriority. No setter copies one of them into another, so the priority
		/// text and the linked priority row can differ.
		/// </summary>
		private secModule __secModule;
		private secNotificationPriority __secNotificationPriority;
		private System.Guid __GuidNotification;
		private System.Nullable<System.Guid> __ToUser;
		private System.Nullable<System.Guid> __GuidNotificationPriority;
		private System.String __Title;
		private System.String __Body;
		private System.String __Priority;
		private System.String __Sound;
		private System.String __ToCustom;
		private System.Nullable<System.Guid> __GuidModule;
		private System.String __UriActionIOS;
		private System.String __UriActionAndroid;
		private System.String __UriActionWeb;
		#pragma warning restore

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets the key and title only when a key is given; with a null key both stay at their
        /// defaults. This constructor chains to the parameterless one, so ModifiedProperties
        /// starts empty.
        /// </summary>
        public secNotification(Guid? guidNotification, string title) : this()
        {
			if (guidNotification != null)
            {
                this.GuidNotification = (Guid)guidNotification;
				this.Title = title;
            }
        }



        #endregion Constructors

        #region Non-Mapped Properties
		/// <summary>
		/// Text form of GuidNotification, the only part of the key, in the Guid's default
		/// hyphenated form. The setter parses it back, and Guid.Parse throws on null or malformed
		/// text without changing the key.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidNotification.ToString());
				return key.ToString();
			}
			set
			{
				this.GuidNotification = Guid.Parse(value);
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
        /// Returns the title, or an empty string when it is null. Title is also the property named
        /// as PropertyDefaultText in the class attributes.
        /// </summary>
        public override string ToString()
        {
            return this.Title != null ? this.Title.ToString() : string.Empty;
        }
        #endregion ToString

		#region Parameterized Constructor
			
        /// <summary>
        /// No collections are created here; the only member set up is ModifiedProperties, as an
        /// empty list. The two-argument constructor runs this one first.
        /// </summary>
        public secNotification()
        {
			ModifiedProperties = new List<string>();
		}
		#endregion Parameterized Constructor

		#region Navigation Properties

        [DataMember]
        public virtual secModule secModule
        {
		    get
            {
                return __secModule;
            }
		    set
            {
                // Assigning the related module also overwrites GuidModule: a null module keeps
                // it, and any other module copies its GuidModule. The GuidModule setter is
                // bypassed, so no stub object is made here.
                __secModule = value;
				if (value != null)
				{
        			__GuidModule = value.GuidModule;
				}
            }
		}


        [DataMember]
        public virtual secNotificationPriority secNotificationPriority
        {
		    get
            {
                return __secNotificationPriority;
            }
		    set
            {
                // Same rule as secModule: the priority's key is copied into
                // GuidNotificationPriority, or kept when the priority is null.
                __secNotificationPriority = value;
				if (value != null)
				{
        			__GuidNotificationPriority = value.GuidNotificationPriority;
				}
            }
		}
		#endregion Navigation Properties

		#region Primitive Properties

        [DataMember]
        public System.Guid GuidNotification
        {
            get
            {
                return __GuidNotification;
            }
            set
            {
                __GuidNotification = value;
            }
        }

        /// <summary>
        /// A bare nullable Guid with no navigation object, so setting it has no side effects,
        /// unlike GuidModule and GuidNotificationPriority.
        /// </summary>
        [DataMember]
        public System.Nullable<System.Guid> ToUser
        {
            get
            {
                return __ToUser;
            }
            set
            {
                __ToUser = value;
            }
        }

        [DataMember]
        public System.Nullable<System.Guid> GuidNotificationPriority
        {
            get
            {
                return __GuidNotificationPriority;
            }
            set
            {
                __GuidNotificationPriority = value;

				// Null clears the linked priority object. A key that differs from the loaded
				// priority's GuidNotificationPriority swaps in a new secNotificationPriority
				// carrying only that key. A matching key keeps the loaded object, and an unloaded
				// priority stays null. For example, with priority P loaded, setting Q leaves a
				// fresh object keyed Q with no Name.
				if(value == null)
				{
					__secNotificationPriority = null;
				}
				else
				{
					if(__secNotificationPriority != null && __secNotificationPriority.GuidNotificationPriority != value.Value)
					{
						 __secNotificationPriority = new secNotificationPriority(){ GuidNotificationPriority = value.Value};
					}
				}
            }
        }

        [DataMember]
        public System.String Title
        {
            get
            {
                return __Title;
            }
            set
            {
                __Title = value;
            }
        }

        [DataMember]
        public System.String Body
        {
            get
            {
                return __Body;
            }
            set
            {
                __Body = value;
            }
        }

        [DataMember]
        public System.String Priority
        {
            get
            {
                return __Priority;
            }
            set
            {
                __Priority = value;
            }
        }

        [DataMember]
        public System.String Sound
        {
            get
            {
                return __Sound;
            }
            set
            {
                __Sound = value;
            }
        }

        /// <summary>
        /// Free text stored as given, kept apart from ToUser. Nothing here checks how the two
        /// recipient fields relate, so both, one or neither may be set.
        /// </summary>
        [DataMember]
        public System.String ToCustom
        {
            get
            {
                return __ToCustom;
            }
            set
            {
                __ToCustom = value;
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

				// Same rule as GuidNotificationPriority, applied to the module. Null clears
				// __secModule. A key that differs from the loaded module's GuidModule swaps in a
				// new secModule carrying only that key, and otherwise the object is left
				// untouched.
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

        /// <summary>
        /// The three action URIs are plain strings. Nothing parses or validates them on set, so
        /// malformed text is stored unchanged.
        /// </summary>
        [DataMember]
        public System.String UriActionIOS
        {
            get
            {
                return __UriActionIOS;
            }
            set
            {
                __UriActionIOS = value;
            }
        }

        [DataMember]
        public System.String UriActionAndroid
        {
            get
            {
                return __UriActionAndroid;
            }
            set
            {
                __UriActionAndroid = value;
            }
        }

        [DataMember]
        public System.String UriActionWeb
        {
            get
            {
                return __UriActionWeb;
            }
            set
            {
                __UriActionWeb = value;
            }
        }


        #endregion Primitive Properties

		#region ITrackable Members

		/// <summary>
		/// Entity parent name
		/// </summary>
		public static readonly string EntityName = "secNotification";


		/// <summary>
		/// EntitySets name
		/// </summary>
		public static readonly string EntitySetName = "secNotifications";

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
