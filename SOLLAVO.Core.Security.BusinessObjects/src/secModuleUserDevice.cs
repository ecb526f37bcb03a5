/*
 * Describes one row of dbo.secModuleUserDevice: a device record with an OS, a device ID and a
 * notification token, linked to one secModuleUser. The link is held both as the nullable
 * GuidModuleUser and as the secModuleUser object. The object's setter copies its key into the
 * Guid. The Guid's setter clears the object or replaces a mismatched one with a stub carrying only
 * the new key. Key and ToString read the primary key and the OS text, and the parameterless
 * constructor creates an empty ModifiedProperties list.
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
    [Table("secModuleUserDevice", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidModuleUserDevice", PropertyDefaultText = "OS")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
  	[DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secModuleUserDevice : ITrackable, IMyEntity
    {

        #region Primitive Properties
		#pragma warning disable
		/// <summary>
		/// Holds a string for each property and the navigation member, each equal to its member's
		/// name. A renamed property needs its string updated here by hand.
		/// </summary>
		public struct PropertyNames 
        { 
          	public static readonly string GuidModuleUserDevice = "GuidModuleUserDevice";
          	public static readonly string GuidModuleUser = "GuidModuleUser";
          	public static readonly string OS = "OS";
          	public static readonly string AppFirebaseNotificationToken = "AppFirebaseNotificationToken";
          	public static readonly string DeviceID = "DeviceID";
			public static readonly string secModuleUser = "secModuleUser";
        }


        #endregion Primitive Properties
		#pragma warning restore

		#region Navigation Properties
		#pragma warning disable
        #endregion Navigation Properties
		#pragma warning restore

		#region Fields

		/// <summary>
		/// Backing fields. The navigation setter and the GuidModuleUser setter write each other's
		/// field directly instead of calling the other property.
		/// </summary>
		private secModuleUser __secModuleUser;
		private System.Guid __GuidModuleUserDevice;
		private System.Nullable<System.Guid> __GuidModuleUser;
		private System.String __OS;
		private System.String __AppFirebaseNotificationToken;
		private System.String __DeviceID;
		#pragma warning restore

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets the key and OS only for a non-null key. ModifiedProperties starts empty with this
        /// constructor too.
        /// </summary>
        public secModuleUserDevice(Guid? guidModuleUserDevice, string oS) : this()
        {
			if (guidModuleUserDevice != null)
            {
                this.GuidModuleUserDevice = (Guid)guidModuleUserDevice;
				this.OS = oS;
            }
        }



        #endregion Constructors

        #region Non-Mapped Properties
		/// <summary>
		/// Text form of the primary key, GuidModuleUserDevice alone, in the Guid's default
		/// hyphenated form. Guid.Parse in the setter throws on null or malformed text, and the key
		/// is then left as it was.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidModuleUserDevice.ToString());
				return key.ToString();
			}
			set
			{
				this.GuidModuleUserDevice = Guid.Parse(value);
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
        /// Returns OS as given, or an empty string when OS is null. Because ToString on a string
        /// returns the same text, an empty OS and a null OS print alike.
        /// </summary>
        public override string ToString()
        {
            return this.OS != null ? this.OS.ToString() : string.Empty;
        }
        #endregion ToString

		#region Parameterized Constructor
			
        public secModuleUserDevice()
        {
			ModifiedProperties = new List<string>();
		}
		#endregion Parameterized Constructor


		#region Navigation Properties

        /// <summary>
        /// Writes __GuidModuleUser directly, so the stub logic in the GuidModuleUser setter never
        /// runs when a user object is assigned.
        /// </summary>
        [DataMember]
        public virtual secModuleUser secModuleUser
        {
		    get
            {
                return __secModuleUser;
            }
		    set
            {
                // Keeps GuidModuleUser equal to the assigned user's key, and as it is when the
                // user is set to null.
                __secModuleUser = value;
				if (value != null)
				{
        			__GuidModuleUser = value.GuidModuleUser;
				}
            }
		}
		#endregion Navigation Properties

		#region Primitive Properties

        [DataMember]
        public System.Guid GuidModuleUserDevice
        {
            get
            {
                return __GuidModuleUserDevice;
            }
            set
            {
                __GuidModuleUserDevice = value;
            }
        }

        [DataMember]
        public System.Nullable<System.Guid> GuidModuleUser
        {
            get
            {
                return __GuidModuleUser;
            }
            set
            {
                __GuidModuleUser = value;

				// A null key also drops the loaded user. A key that differs from the loaded user's
				// GuidModuleUser replaces it with a new secModuleUser carrying only that key. A
				// matching key, or no loaded user, leaves the object as it is. For example, with
				// user A loaded, setting B leaves a fresh object keyed B.
				if(value == null)
				{
					__secModuleUser = null;
				}
				else
				{
					if(__secModuleUser != null && __secModuleUser.GuidModuleUser != value.Value)
					{
						 __secModuleUser = new secModuleUser(){ GuidModuleUser = value.Value};
					}
				}
            }
        }

        [DataMember]
        public System.String OS
        {
            get
            {
                return __OS;
            }
            set
            {
                __OS = value;
            }
        }

        /// <summary>
        /// The token, device ID and OS are stored as given, with no length or format checks, and
        /// each of them may be null.
        /// </summary>
        [DataMember]
        public System.String AppFirebaseNotificationToken
        {
            get
            {
                return __AppFirebaseNotificationToken;
            }
            set
            {
                __AppFirebaseNotificationToken = value;
            }
        }

        [DataMember]
        public System.String DeviceID
        {
            get
            {
                return __DeviceID;
            }
            set
            {
                __DeviceID = value;
            }
        }


        #endregion Primitive Properties

		#region ITrackable Members

		/// <summary>
		/// Entity parent name
		/// </summary>
		public static readonly string EntityName = "secModuleUserDevice";


		/// <summary>
		/// EntitySets name
		/// </summary>
		public static readonly string EntitySetName = "secModuleUserDevices";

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
