/*
 * Represents one row of the dbo.secModuleUser table: a link between a module and a user, with a
 * notification token and new and total notification counters, plus a set of device records. The
 * setters keep each foreign key in step with its navigation object. Assigning a navigation copies
 * its key, and assigning a key clears or replaces a navigation that no longer matches. Key exposes
 * GuidModuleUser as text, and ToString returns the token or an empty string. Both constructors
 * start with an empty ModifiedProperties list and an empty device set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// IsReference on both the DataContract and the Newtonsoft JsonObject attribute makes the
    /// serializers write an object reached twice through navigations once, and refer back to it
    /// afterwards.
    /// </summary>
    [Serializable()]
    [EntityInfo(PropertyKeyName = "GuidModuleUser", PropertyDefaultText = "AppNotificationToken")]
    [Table("secModuleUser", Schema="dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secModuleUser : ITrackable, IMyEntity
    {
		/// <summary>
		/// The navigation fields and the nullable key fields below are written by each other's
		/// setters, so writing one field directly skips that synchronisation.
		/// </summary>
		private SOLLAVO.Core.Security.BusinessObjects.secModule __secModule;
		private SOLLAVO.Core.Security.BusinessObjects.secUser __secUser;
		private System.Guid __GuidModuleUser;
		private System.Nullable<System.Guid> __GuidModule;
		private System.Nullable<System.Guid> __GuidUser;
		private string __AppNotificationToken;
		private System.Nullable<int> __NewNotifications;
		private System.Nullable<int> __TotalNotifications;
		
		/// <summary>
		/// Inicialize una nueva instancia de la clase
		/// </summary>
		/// <param name="guidModuleUser">Inserte un valor para la propiedad 'GuidModuleUser'</param>
		/// <param name="appNotificationToken">Inserte un valor para la propiedad 'AppNotificationToken'</param>
		public secModuleUser(System.Nullable<System.Guid> guidModuleUser, string appNotificationToken) : this()
        {
			// Without a key, the token is not stored either; ModifiedProperties and the device
			// set still start empty.
			if (guidModuleUser.HasValue)
            {
				this.GuidModuleUser = guidModuleUser.Value;
				this.AppNotificationToken = appNotificationToken;
			}
        }
		
		[NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidModuleUser.ToString());
                return sb.ToString();
            }
            set
            {
                // Guid.Parse throws ArgumentNullException for null and FormatException for text
                // that is not a GUID, and in both cases the current key is left unchanged.
                this.GuidModuleUser = Guid.Parse(value);
            }
        }
		
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
           
            if (this.AppNotificationToken != null)
                return this.AppNotificationToken.ToString();
            else
				return "";
        }

        /// <summary>
        /// Inicialize una nueva instancia de la clase
        /// </summary>
        public secModuleUser()
        {
			this.ModifiedProperties = new List<string>();
			// A HashSet holds the device records, so adding the same object twice stores it once.
			this.secModuleUserDevices = new HashSet<SOLLAVO.Core.Security.BusinessObjects.secModuleUserDevice>();
        }

        /// <summary>
        /// This property has no DataMember attribute, so DataContract serialization of this class
        /// leaves the device collection out. Being virtual lets an EF proxy override it.
        /// </summary>
        public virtual ICollection<SOLLAVO.Core.Security.BusinessObjects.secModuleUserDevice> secModuleUserDevices { get; set; }

        [DataMember]
		public virtual SOLLAVO.Core.Security.BusinessObjects.secModule secModule
		{
			get { return __secModule; }
			set
			{
				// Setting the module also writes its key into GuidModule, and null keeps it.
				__secModule = value;
				if(value != null)
				{
					// Writes the backing field rather than the GuidModule property, so the stub
					// replacement in that setter does not run against the module just stored.
					this.__GuidModule = value.GuidModule;
				}
			}
		}

        [DataMember]
		public virtual SOLLAVO.Core.Security.BusinessObjects.secUser secUser
		{
			get { return __secUser; }
			set
			{
				// Setting the user also writes its key into GuidUser, and null keeps it.
				__secUser = value;
				if(value != null)
				{
					this.__GuidUser = value.GuidUser;
				}
			}
		}

        [DataMember]
        public System.Guid GuidModuleUser
        {
            get { return __GuidModuleUser; }
            set { __GuidModuleUser = value; }
        }

        [DataMember]
		public Nullable<System.Guid> GuidModule
		{
			get { return __GuidModule; }
			set { 
                __GuidModule = value;
				if (value == null)
				{
                    this.__secModule = null;
				}
				else
				{
					// A loaded module whose key differs is swapped for a new secModule that
					// carries only the new key. For example, with module A loaded, setting
					// GuidModule to B leaves a bare module B. If no module is loaded, it stays
					// null and only the key changes.
					if(this.__secModule != null && this.__secModule.GuidModule != value.Value)
					{
						this.__secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule{ GuidModule = value.Value};
					}
				}
			}

		}
		
		[DataMember]
		public Nullable<System.Guid> GuidUser
		{
			get { return __GuidUser; }
			set { 
                __GuidUser = value;
				// Same rules as GuidModule: null clears secUser, a loaded user with a different
				// key is replaced by a stub that holds only the new key, and an unloaded user
				// stays null.
				if (value == null)
				{
                    this.__secUser = null;
				}
				else
				{
					if(this.__secUser != null && this.__secUser.GuidUser != value.Value)
					{
						this.__secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser{ GuidUser = value.Value};
					}
				}
			}

		}

        [DataMember]
        public string AppNotificationToken
        {
            get { return __AppNotificationToken; }
            set { __AppNotificationToken = value; }
        }

        /// <summary>
        /// The counters are nullable, so null is kept distinct from zero. Nothing here keeps
        /// NewNotifications at or below TotalNotifications.
        /// </summary>
        [DataMember]
        public Nullable<int> NewNotifications
        {
            get { return __NewNotifications; }
            set { __NewNotifications = value; }
        }

        [DataMember]
        public Nullable<int> TotalNotifications
        {
            get { return __TotalNotifications; }
            set { __TotalNotifications = value; }
        }

        #region Change-Tracking
		
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
       
        #endregion
		
		/// <summary>
		/// Property names as strings. Each value equals its property's name, so a renamed property
		/// needs its entry renamed too.
		/// </summary>
		public struct PropertyNames
        {
			public static readonly string GuidModuleUser = "GuidModuleUser";
			public static readonly string GuidModule = "GuidModule";
			public static readonly string GuidUser = "GuidUser";
			public static readonly string AppNotificationToken = "AppNotificationToken";
			public static readonly string NewNotifications = "NewNotifications";
			public static readonly string TotalNotifications = "TotalNotifications";
			public static readonly string secModule = "secModule";
			public static readonly string secUser = "secUser";
			public static readonly string secModuleUserDevices = "secModuleUserDevices";
        }
		
		public static readonly string EntityName = "secModuleUser";
		public static readonly string EntitySetName = "secModuleUsers";
    }
}
